using System;
using System.Collections.Generic;

namespace Assets.Game.Tools
{
    /// <summary>
    /// Picks the dark and glass row templates from Resources Levels/Templates
    /// (GamePrefs.ReadTemplates). Group 0 of the file holds the dark templates, group 1 the glass
    /// ones. In the file a template is [line, column]: its lines in the order they are added to
    /// the board, each of at most 7 cells, where 1 marks a dark or glass ball. Both methods return
    /// it turned to [column, line], the way BallContainer reads it.
    /// </summary>
    public static class TemplatesTool
    {
        private const int DarkGroup = 0;
        private const int GlassGroup = 1;

        private static List<List<byte[,]>> _groups;

        /// <summary>
        /// Dark template i is the one for i + 1 dark balls; a count beyond the group takes its last
        /// template.
        /// </summary>
        public static byte[,] GetBlackTemplate(int blackBallsCount)
        {
            var group = GetGroups()[DarkGroup];
            return Turn(group[Math.Min(blackBallsCount, group.Count) - 1]);
        }

        /// <summary>
        /// Seeded by the level index, so a level always gets the same template. A missing or empty
        /// glass group, or a 0 x 0 template, gives a template of no lines: the level has no glass.
        /// </summary>
        public static byte[,] GetGlassTemplates(int levelIndex)
        {
            var groups = GetGroups();
            if (groups.Count <= GlassGroup || groups[GlassGroup].Count == 0)
            {
                return new byte[0, 0];
            }

            var group = groups[GlassGroup];
            return Turn(group[new Random(levelIndex).Next(0, group.Count)]);
        }

        private static List<List<byte[,]>> GetGroups()
        {
            // Read once: the file does not change while the game runs.
            if (_groups == null)
            {
                _groups = GamePrefs.ReadTemplates();
            }

            return _groups;
        }

        private static byte[,] Turn(byte[,] template)
        {
            var result = new byte[template.GetLength(1), template.GetLength(0)];
            for (int line = 0; line < template.GetLength(0); line++)
            {
                for (int column = 0; column < template.GetLength(1); column++)
                {
                    result[column, line] = template[line, column];
                }
            }

            return result;
        }
    }
}

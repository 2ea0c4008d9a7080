using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Game.Contracts;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ToolTests
    {
        // The auto player fires bombs on its own (one has hit or sits on the board); the game's
        // debug button ends the level, which the tool records before it begins level 1, and its
        // result button lists the record.
        [Fact]
        public void TheAutoPlayerRecordsAResultForLevel0()
        {
            var output = PlayerProcess.Run("wait 5; show; click TestEndGameButton; wait 0.3; click ShowResultButton; show", null, "autotest");

            var level1 = output.Substring(0, output.IndexOf("Level Begin Level 2"));
            Assert.Matches(@"game: level 1, score [1-9]|board: .*\+bomb", level1);
            Assert.Contains("text TestLevelIndexText: LEVEL:1", output);
            Assert.Contains("input InputField: 0\tTrue", output);
        }

        [Fact]
        public void TheBeginTestReachesLevel2()
        {
            var output = PlayerProcess.Run("wait 4.5; show", null, "begintest");

            Assert.Contains("text TestLevelIndexText: LEVEL:2", output);
            Assert.Contains("game: level 3,", output);
        }

        // Glass balls placed below schema 0's three rows, in the middle and at the left edge, are
        // saved as a row of their own, first, in the middle and first columns; the schema file
        // reads back through the game's reader.
        [Fact]
        public void TheEditorSavesAPlacedBallIntoTheSchema()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var output = PlayerProcess.Run("wait 0.5; tap 240 300 0; tap 0 300 0; click SaveButton; show", Path.Combine(folder, "prefs.txt"), "editor");

            Assert.Contains("2 glass glass", output);
            var levels = Path.Combine(folder, "Levels");
            Directory.CreateDirectory(levels);
            File.Copy(Path.Combine(folder, "Shema636.bytes"), Path.Combine(levels, "Shema599.bytes"));
            var resources = Resources.Folder;
            try
            {
                Resources.Folder = folder;
                var schema = LevelContract.ReadFromResources()[0];
                Assert.Equal(4, schema.Rows.Count);
                Assert.Equal(new byte[] { 2, 0, 0, 2, 0, 0, 0 }, schema.Rows[0]);
            }
            finally
            {
                Resources.Folder = resources;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheEffectSamplesMoveWhatTheyDrive()
        {
            var output = PlayerProcess.Run("show; wait 0.5; show", null, "effects");

            var shows = output.Split("[Effects]").Skip(1).Select(s => s.Split('\n')).ToList();
            Assert.Equal(2, shows.Count);
            foreach (var driven in new[] { "F3DTurnTable: ", "F3DNebula: ", "F3DTrailExample: ", "_BurnOut: ", "_GlowColorMult: " })
                Assert.NotEqual(shows[0].Single(l => l.Contains(driven)), shows[1].Single(l => l.Contains(driven)));
        }
    }
}

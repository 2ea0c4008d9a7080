/*
 * Holds a level as a list of byte rows and converts levels to and from a flat byte format. Each
 * level is one byte with its row count, followed by the bytes of every row. SaveToResource writes
 * that format to SchemaFile. ReadFromResources parses the Levels/Shema599 text asset and reads
 * exactly seven bytes per row. BallCount and IsGlassLevel scan the cells for values 1 and 2.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Game.Contracts
{
    public class LevelContract
    {
        public List<byte[]> Rows;

        // Where SaveToResource writes; a path on the makers' Windows machine, set by the host.
        public static string SchemaFile = "C:\\tmp\\Shema636.bytes";

        /// <summary>
        /// Compares the row counts first, then each byte, using this level's row lengths.
        /// </summary>
        public bool IsEqual(LevelContract l2)
        {
            if (Rows.Count != l2.Rows.Count)
            {
                return false;
            }

            for (int i = 0; i < Rows.Count; i++)
            {
                for (int y = 0; y < Rows[i].Length; y++)
                {
                    if (Rows[i][y] != l2.Rows[i][y])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The row count is cast to a byte, so it must stay at or below 255. Rows are written as
        /// they are, with no length, so the reader expects seven bytes each.
        /// </summary>
        public static void SaveToResource(List<LevelContract> levels)
        {
            List<byte> bytes = new List<byte>();
            foreach (var level in levels)
            {
                bytes.Add((byte)level.Rows.Count);
                foreach (var row in level.Rows)
                {
                    foreach (var b in row)
                    {
                        bytes.Add(b);
                    }
                }
            }
            File.WriteAllBytes(SchemaFile, bytes.ToArray());
        }

        /// <summary>
        /// Reads level after level until the stream ends. A level with row count 2 takes 1 + 14
        /// bytes.
        /// </summary>
        public static List<LevelContract> ReadFromResources()
        {
            List<LevelContract> rows = new List<LevelContract>();
            TextAsset levelFile = Resources.Load<TextAsset>("Levels/Shema599");
            using (MemoryStream mem = new MemoryStream(levelFile.bytes))
            {
                int maxRowCount = 0;
                while (mem.Position < mem.Length)
                {
                    int rowCount = mem.ReadByte();
                    if (rowCount > maxRowCount)
                    {
                        maxRowCount = rowCount;
                    }
                    List<byte[]> bytes = new List<byte[]>();
                    for (int i = 0; i < rowCount; i++)
                    {
                        byte[] rowBytes = new byte[7];
                        for (int j = 0; j < 7; j++)
                        {
                            rowBytes[j] = (byte)mem.ReadByte();
                        }
                        bytes.Add(rowBytes);
                    }
                    rows.Add(new LevelContract
                    {
                        Rows = bytes,
                    });
                }
                mem.Close();
                mem.Dispose();
            }
            return rows;
        }

        /// <summary>
        /// Counts cells equal to 1.
        /// </summary>
        public int BallCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i < Rows.Count; i++)
                {
                    for (int j = 0; j < Rows[i].Length; j++)
                    {
                        if (Rows[i][j] == 1)
                        {
                            count++;
                        }
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// True as soon as any cell equals 2.
        /// </summary>
        public bool IsGlassLevel()
        {
            for (int i = 0; i < Rows.Count; i++)
            {
                for (int j = 0; j < Rows[i].Length; j++)
                {
                    if (Rows[i][j] == 2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes each cell followed by "0", and every second row gets an extra leading "0". Row
        /// {1,2,0,0,0,0,0} gives "10200000000000".
        /// </summary>
        public override string ToString()
        {
            string result = string.Empty;
            bool flag = false;
            foreach (byte[] row in Rows)
            {
                if (flag)
                {
                    result += "0";
                }
                for (int i = 0; i < 7; i++)
                {
                    result += row[i] + "0";
                }
                result += "\r\n";
                flag = !flag;
            }
            return result;
        }
    }
}

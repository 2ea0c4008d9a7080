/*
 * Rebuilds a SaveGameInfo from a flat little-endian byte stream, read field by field with
 * BinaryReader, so the byte layout is exactly the order of the reads. Lists carry an Int32 length
 * prefix, where -1 means null. Balls are fixed-size records, while random entries carry a presence
 * byte and may nest. A short or misordered stream shifts every later field or ends in an
 * EndOfStreamException.
 */
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Game.Tools
{
    public static class DeserializeTool
    {
        /// <summary>
        /// Reading one field out of order, or adding one, misaligns everything after it, since
        /// nothing in the stream marks where fields begin.
        /// </summary>
        public static SaveGameInfo DeserializeSaveGame(byte[] bytes)
        {
            var save = new SaveGameInfo();

            using (var stream = new MemoryStream(bytes))
            {
                stream.Position = 0;

                using (var reader = new BinaryReader(stream))
                {
                    save.LevelIndex = reader.ReadInt32();
                    save.CurrentYPosition = reader.ReadSingle();
                    save.PrevLine = ReadAllInt(reader);
                    save.PrevTypes = ReadAllInt(reader);
                    save.Randoms = ReadAllRandom(reader);
                    save.IsSeven = reader.ReadBoolean();
                    save.BlackBallsCount = reader.ReadInt32();
                    save.MaxBlackBallsCount = reader.ReadInt32();
                    save.MaxLineCount = reader.ReadInt32();
                    save.LineIndex = reader.ReadInt32();
                    // The three ReadSingle calls run left to right, giving x, y and z from 12
                    // bytes.
                    save.CameraPosition = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                    save.TypesExists = ReadAllBool(reader);
                    save.Balls = ReadAllBall(reader);
                    save.Count = reader.ReadInt32();
                    save.GameCount = reader.ReadInt32();
                    save.MaxScore = reader.ReadSingle();
                    save.IsFromLevels = reader.ReadBoolean();
                    save.BallCount = reader.ReadInt32();
                    save.MaxBallCount = reader.ReadInt32();
                    save.Score = reader.ReadInt32();
                    save.Queue = ReadAllInt(reader);
                    save.ForceMax = reader.ReadInt32();
                    save.BallMax = reader.ReadInt32();
                    save.ForceCount = reader.ReadInt32();
                    save.SelectedBall = reader.ReadInt32();
                    save.IsBallReady = reader.ReadBoolean();

                    return save;
                }
            }
        }

        /// <summary>
        /// A leading 0 byte means null, with 1 byte consumed. Otherwise the initializer reads in
        /// its written order, so the nested GameRandom sits between State and TypeCount. A non-null
        /// entry with a null GameRandom takes 1 + 1 + 1 + 12 = 15 bytes.
        /// </summary>
        private static RandomInfo DeserializeRandomInfo(BinaryReader reader)
        {
            RandomInfo result = null;
            if (reader.ReadByte() == 0)
                return result;

            return new RandomInfo()
            {
                State = (BallState)reader.ReadByte(),
                GameRandom = DeserializeRandomInfo(reader),
                TypeCount = reader.ReadInt32(),
                Seed = reader.ReadInt32(),
                NextCount = reader.ReadInt32()
            };
        }

        /// <summary>
        /// Each ball is a fixed 49-byte record: 3 single-byte fields, 24 bytes of position and
        /// velocity, 1 flag, two Int32s, 2 enum bytes, 2 flags, an 8-byte direction and a final
        /// flag.
        /// </summary>
        private static BallInfo DeserializeBallInfo(BinaryReader reader)
        {
            return new BallInfo()
            {
                LayerType = (LayerType)reader.ReadByte(),
                IsKinematic = reader.ReadBoolean(),
                IsRbKinematic = reader.ReadBoolean(),
                Position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()),
                Velocity = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()),
                IsBombChecked = reader.ReadBoolean(),
                Id = reader.ReadInt32(),
                TypeId = reader.ReadInt32(),
                State = (BallState)reader.ReadByte(),
                SpecState = (SpecState)reader.ReadByte(),
                IsFromQueue = reader.ReadBoolean(),
                IsDeadAsElectro = reader.ReadBoolean(),
                CurrentDirection = new Vector2(reader.ReadSingle(), reader.ReadSingle()),
                IsForseSpecBall = reader.ReadBoolean()
            };
        }

        private static List<BallInfo> ReadAllBall(BinaryReader reader)
        {
            // A list of 2 balls takes 4 + 2 × 49 = 102 bytes; a length of -1 gives null, and 0
            // gives an empty list.
            int length = reader.ReadInt32();
            if (length == -1)
                return null;

            var lists = new List<BallInfo>();
            for (int i = 0; i < length; i++)
            {
                lists.Add(DeserializeBallInfo(reader));
            }

            return lists;
        }

        private static List<RandomInfo> ReadAllRandom(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            if (length == -1)
                return null;

            var lists = new List<RandomInfo>();
            for (int i = 0; i < length; i++)
            {
                lists.Add(DeserializeRandomInfo(reader));
            }

            return lists;
        }

        private static List<bool> ReadAllBool(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            if (length == -1)
                return null;

            var lists = new List<bool>();
            for (int i = 0; i < length; i++)
            {
                // ReadBoolean takes one byte per entry, and any nonzero byte means true.
                lists.Add(reader.ReadBoolean());
            }

            return lists;
        }

        private static List<int> ReadAllInt(BinaryReader reader)
        {
            // Any other negative length skips the loop and yields an empty list rather than null.
            // A list of 3 ints takes 4 + 12 = 16 bytes.
            int length = reader.ReadInt32();
            if (length == -1)
                return null;

            var lists = new List<int>();
            for (int i = 0; i < length; i++)
            {
                lists.Add(reader.ReadInt32());
            }

            return lists;
        }
    }
}

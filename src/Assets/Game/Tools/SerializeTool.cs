using Assets.Game.Contracts.Serialize;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Game.Tools
{
    /// <summary>
    /// Writes a saved game in the fixed field order that DeserializeTool reads. Each write must
    /// match the read order and types exactly; the two change together.
    /// </summary>
    public static class SerializeTool
    {
        public static byte[] SerializeSaveGame(SaveGameInfo info)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream))
                {
                    writer.Write(info.LevelIndex);
                    writer.Write(info.CurrentYPosition);
                    WriteList(writer, info.PrevLine, writer.Write);
                    WriteList(writer, info.PrevTypes, writer.Write);
                    WriteList(writer, info.Randoms, r => SerializeRandomInfo(writer, r));
                    writer.Write(info.IsSeven);
                    writer.Write(info.BlackBallsCount);
                    writer.Write(info.MaxBlackBallsCount);
                    writer.Write(info.MaxLineCount);
                    writer.Write(info.LineIndex);
                    WriteVector3(writer, info.CameraPosition);
                    WriteList(writer, info.TypesExists, writer.Write);
                    WriteList(writer, info.Balls, b => SerializeBallInfo(writer, b));
                    writer.Write(info.Count);
                    writer.Write(info.GameCount);
                    writer.Write(info.MaxScore);
                    writer.Write(info.IsFromLevels);
                    writer.Write(info.BallCount);
                    writer.Write(info.MaxBallCount);
                    writer.Write(info.Score);
                    WriteList(writer, info.Queue, writer.Write);
                    writer.Write(info.ForceMax);
                    writer.Write(info.BallMax);
                    writer.Write(info.ForceCount);
                    writer.Write(info.SelectedBall);
                    writer.Write(info.IsBallReady);

                    writer.Flush();
                    return stream.ToArray();
                }
            }
        }

        private static void SerializeRandomInfo(BinaryWriter writer, RandomInfo info)
        {
            // A leading 0 byte stands for null, 1 for a record that follows.
            if (info == null)
            {
                writer.Write((byte)0);
                return;
            }

            writer.Write((byte)1);
            writer.Write((byte)info.State);
            SerializeRandomInfo(writer, info.GameRandom);
            writer.Write(info.TypeCount);
            writer.Write(info.Seed);
            writer.Write(info.NextCount);
        }

        private static void SerializeBallInfo(BinaryWriter writer, BallInfo info)
        {
            writer.Write((byte)info.LayerType);
            writer.Write(info.IsKinematic);
            writer.Write(info.IsRbKinematic);
            WriteVector3(writer, info.Position);
            WriteVector3(writer, info.Velocity);
            writer.Write(info.IsBombChecked);
            writer.Write(info.Id);
            writer.Write(info.TypeId);
            writer.Write((byte)info.State);
            writer.Write((byte)info.SpecState);
            writer.Write(info.IsFromQueue);
            writer.Write(info.IsDeadAsElectro);
            writer.Write(info.CurrentDirection.x);
            writer.Write(info.CurrentDirection.y);
            writer.Write(info.IsForseSpecBall);
        }

        /// <summary>
        /// A Vector3 is three floats in the order x, y, z.
        /// </summary>
        private static void WriteVector3(BinaryWriter writer, Vector3 value)
        {
            writer.Write(value.x);
            writer.Write(value.y);
            writer.Write(value.z);
        }

        /// <summary>
        /// The item count, then the items; a null list is written as the count -1, so it is read
        /// back as null and not as an empty list.
        /// </summary>
        private static void WriteList<T>(BinaryWriter writer, List<T> list, Action<T> writeItem)
        {
            if (list == null)
            {
                writer.Write(-1);
                return;
            }

            writer.Write(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                writeItem(list[i]);
            }
        }
    }
}

/*
 * Wraps PropertyWriter and PropertyReader so that an ISerialize value or list becomes bytes and
 * back, always under property index 0. WriteArray stores that index byte, then an Int32 count,
 * then each element's own Write output.
 */
using Assets.Game.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Game.Serialization
{
    public static class SerializeHelper
    {
        public static byte[] Serialize<T>(T value)
            where T : ISerialize
        {
            PropertyWriter writer = new PropertyWriter();
            // A single value is written with a four-byte presence flag of 1, which DeSerialize reads
            // as a list of one.
            writer.Write(0, value);
            return writer.ToArray();
        }

        public static byte[] Serialize<T>(List<T> values)
            where T : ISerialize
        {
            PropertyWriter writer = new PropertyWriter();
            writer.WriteArray(0, values);
            return writer.ToArray();
        }

        public static T DeSerializeOne<T>(byte[] bytes)
           where T : ISerialize, new()
        {
            // Returns the first decoded element; an empty list makes the index throw.
            return DeSerialize<T>(bytes)[0];
        }

        public static List<T> DeSerialize<T>(byte[] bytes)
            where T : ISerialize, new()
        {
            PropertyReader reader = new PropertyReader(bytes);
            return reader.ReadList<T>(0);
        }
    }
}

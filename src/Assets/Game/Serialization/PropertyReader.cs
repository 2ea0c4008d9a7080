/*
 * Reads the binary format in which every value is preceded by a one-byte property index.
 * Properties must be read in the order they were written, because each read checks the next index
 * and throws NotSupportedException on a mismatch. Collections are stored as an Int32 count
 * followed by the items, and nested ISerialize objects read themselves from this same reader.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Game.Serialization
{
    public class PropertyReader
    {
        private MemoryStream _stream;
        private BinaryReader _reader;

        public PropertyReader(byte[] bytes)
        {
            _stream = new MemoryStream(bytes);
            _reader = new BinaryReader(_stream);
        }

        /// <summary>
        /// Consumes one byte and compares it with the expected index. A mismatch means the reader
        /// is out of step with the data.
        /// </summary>
        private void CheckPropertyIndex(byte propertyIndex)
        {
            var tmpIndex = _reader.ReadByte();
            if (tmpIndex != propertyIndex)
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Reads an Int32 count, then that many values; a count of 0 gives an empty list.
        /// </summary>
        private List<int> ReadIntValues()
        {
            var count = _reader.ReadInt32();
            var list = new List<int>();
            for (int i = 0; i < count; i++)
            {
                list.Add(_reader.ReadInt32());
            }
            return list;
        }

        private List<bool> ReadBoolValues()
        {
            var count = _reader.ReadInt32();
            var list = new List<bool>();
            for (int i = 0; i < count; i++)
            {
                list.Add(_reader.ReadBoolean());
            }
            return list;
        }

        private List<byte> ReadByteValues()
        {
            var count = _reader.ReadInt32();
            var list = new List<byte>();
            for (int i = 0; i < count; i++)
            {
                list.Add(_reader.ReadByte());
            }
            return list;
        }


        /// <summary>
        /// Only int, bool and byte lists are supported. Any other type throws after the index byte
        /// has already been consumed. The cast through object lets the concrete list be returned as
        /// List&lt;T&gt;.
        /// </summary>
        public List<T> ReadValues<T>(byte propertyIndex) where T : struct
        {
            CheckPropertyIndex(propertyIndex);
            if (typeof(T) == typeof(int))
            {
                return (List<T>)(object)ReadIntValues();
            }
            if (typeof(T) == typeof(bool))
            {
                return (List<T>)(object)ReadBoolValues();
            }
            if (typeof(T) == typeof(byte))
            {
                return (List<T>)(object)ReadByteValues();
            }
            throw new System.NotSupportedException();
        }

        public T[] ReadArray<T>(byte propertyIndex) where T : ISerialize, new()
        {
            return ReadList<T>(propertyIndex).ToArray();
        }

        /// <summary>
        /// Reads into objects already in the list rather than creating new ones, so the list must
        /// hold at least as many items as the stored count.
        /// </summary>
        public void ReadListTo<T>(byte propertyIndex, List<T> list) where T : ISerialize
        {
            CheckPropertyIndex(propertyIndex);
            var tmpCount = _reader.ReadInt32();
            for (int i = 0; i < tmpCount; i++)
            {
                list[i].Read(this);
            }
        }

        /// <summary>
        /// Creates each item with new T() and lets it read its own properties, which advances this
        /// same reader.
        /// </summary>
        public List<T> ReadList<T>(byte propertyIndex) where T : ISerialize, new()
        {
            CheckPropertyIndex(propertyIndex);
            var list = new List<T>();
            var tmpCount = _reader.ReadInt32();
            for (int i = 0; i < tmpCount; i++)
            {
                var tmp = new T();
                tmp.Read(this);
                list.Add(tmp);
            }
            return list;
        }

        /// <summary>
        /// A single object is read as a list. An empty list gives default(T), which is null for a
        /// class, and when more than one item is stored only the first is returned.
        /// </summary>
        public T Read<T>(byte propertyIndex) where T : ISerialize, new()
        {
            var tmp = ReadList<T>(propertyIndex);
            if (tmp.Count == 0)
            {
                return default(T);
            }
            return tmp[0];
        }

        /// <summary>
        /// Three floats are read as Euler angles in x, y, z order and turned into a rotation.
        /// </summary>
        public Quaternion ReadQuaternion(byte propertyIndex)
        {
            CheckPropertyIndex(propertyIndex);
            return Quaternion.Euler(new Vector3(_reader.ReadSingle(), _reader.ReadSingle(), _reader.ReadSingle()));
        }

        public System.DateTime ReadDateTime(byte propertyIndex)
        {
            CheckPropertyIndex(propertyIndex);
            // The stored Int64 is taken as DateTime ticks.
            return new System.DateTime(_reader.ReadInt64());
        }

        public Vector3 ReadVector3(byte propertyIndex)
        {
            CheckPropertyIndex(propertyIndex);
            return new Vector3(_reader.ReadSingle(), _reader.ReadSingle(), _reader.ReadSingle());
        }

        public string ReadString(byte propertyIndex)
        {
            CheckPropertyIndex(propertyIndex);
            // Uses BinaryReader's length-prefixed string format.
            return _reader.ReadString();
        }

        public bool ReadBool(byte propertyIndex)
        {
            CheckPropertyIndex(propertyIndex);
            return _reader.ReadBoolean();
        }

        public int ReadInt(byte propertyIndex)
        {
            CheckPropertyIndex(propertyIndex);
            return _reader.ReadInt32();
        }

        public byte ReadByte(byte propertyIndex)
        {
            CheckPropertyIndex(propertyIndex);
            return _reader.ReadByte();
        }

        public long ReadLong(byte propertyIndex)
        {
            CheckPropertyIndex(propertyIndex);
            return _reader.ReadInt64();
        }

        public float ReadFloat(byte propertyIndex)
        {
            CheckPropertyIndex(propertyIndex);
            return _reader.ReadSingle();
        }
    }
}

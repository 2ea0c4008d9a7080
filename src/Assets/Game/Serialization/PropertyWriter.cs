using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Game.Serialization
{
    /// <summary>
    /// Builds a binary record in memory where each value is preceded by a one-byte property index.
    /// The bytes are only ever produced here, so any reader must consume them in the same order and
    /// with the same widths.
    /// </summary>
    public class PropertyWriter
    {
        MemoryStream _stream;

        BinaryWriter _writer;

        public PropertyWriter()
        {
            // The stream and writer live for the whole object, so every Write call appends to one
            // growing buffer.
            _stream = new MemoryStream();
            _writer = new BinaryWriter(_stream);
        }

        public byte[] ToArray()
        {
            // Flush before copying so that nothing still buffered in the writer is missing from
            // the array.
            _writer.Flush();

            // The copy holds everything written so far, and writing may continue afterwards.
            return _stream.ToArray();
        }

        /// <summary>
        /// Writes the Quaternion.
        /// </summary>
        /// <param name="propertyIndex">Index of the property.</param>
        /// <param name="value">The value.</param>
        public void Write(byte propertyIndex, Quaternion value)
        {
            // Only the Euler angles are stored, as three floats under the same index. The rotation
            // comes back from those angles, not from the raw quaternion components.
            Write(propertyIndex, value.eulerAngles);
        }

        /// <summary>
        /// Writes the date time.
        /// </summary>
        /// <param name="propertyIndex">Index of the property.</param>
        /// <param name="value">The value.</param>
        public void Write(byte propertyIndex, DateTime value)
        {
            // Stored as the tick count, an 8-byte long. The DateTime kind is not part of the
            // ticks, so it is not written.
            Write(propertyIndex, value.Ticks);
        }

        /// <summary>
        /// Writes the specified vector.
        /// </summary>
        /// <param name="propertyIndex">Index of the property.</param>
        /// <param name="value">The value.</param>
        public void Write(byte propertyIndex, Vector3 value)
        {

            // The layout is the index byte followed by three 4-byte floats, 13 bytes in all.
            _writer.Write(propertyIndex);
            _writer.Write(value.x);
            _writer.Write(value.y);
            _writer.Write(value.z);
        }

        /// <summary>
        /// Writes the specified string.
        /// </summary>
        /// <param name="propertyIndex">Index of the property.</param>
        /// <param name="value">The value.</param>
        public void Write(byte propertyIndex, string value)
        {

            _writer.Write(propertyIndex);
            // BinaryWriter puts a variable-length byte count in front of the UTF-8 text, so the
            // reader needs no separate length field.
            _writer.Write(value);
        }

        /// <summary>
        /// Writes the specified bool.
        /// </summary>
        /// <param name="propertyIndex">Index of the property.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void Write(byte propertyIndex, bool value)
        {

            _writer.Write(propertyIndex);
            // A bool takes one byte after the index.
            _writer.Write(value);
        }

        /// <summary>
        /// Writes the specified int.
        /// </summary>
        /// <param name="propertyIndex">Index of the property.</param>
        /// <param name="value">The value.</param>
        public void Write(byte propertyIndex, int value)
        {

            _writer.Write(propertyIndex);
            // An int takes four little-endian bytes after the index.
            _writer.Write(value);
        }

        /// <summary>
        /// Writes the specified byte.
        /// </summary>
        /// <param name="propertyIndex">Index of the property.</param>
        /// <param name="value">The value.</param>
        public void Write(byte propertyIndex, byte value)
        {

            _writer.Write(propertyIndex);
            _writer.Write(value);
        }

        /// <summary>
        /// Writes the specified long.
        /// </summary>
        /// <param name="propertyIndex">Index of the property.</param>
        /// <param name="value">The value.</param>
        public void Write(byte propertyIndex, long value)
        {

            _writer.Write(propertyIndex);
            _writer.Write(value);
        }

        /// <summary>
        /// Writes the specified float.
        /// </summary>
        /// <param name="propertyIndex">Index of the property.</param>
        /// <param name="value">The value.</param>
        public void Write(byte propertyIndex, float value)
        {

            _writer.Write(propertyIndex);
            _writer.Write(value);
        }


        /// <summary>
        /// Writes the specified serializable value.
        /// </summary>
        /// <param name="propertyIndex">Index of the property.</param>
        /// <param name="value">The value.</param>
        public void Write<T>(byte propertyIndex, T value) where T : ISerialize
        {

            // The index is followed by a presence flag. The literal 0 and 1 are ints, so the flag
            // takes four bytes, not one.
            _writer.Write(propertyIndex);
            if (value == null)
                _writer.Write(0);
            else
            {
                _writer.Write(1);
                // The nested object appends its own properties to this same writer, directly after
                // the flag.
                value.Write(this);
            }
        }

        /// <summary>
        /// Writes the values.
        /// </summary>
        /// <param name="propertyIndex">Index of the property.</param>
        /// <param name="values">The values.</param>
        /// <exception cref="System.NotSupportedException"></exception>
        public void WriteValues<T>(byte propertyIndex, IList<T> values)
           where T : struct
        {

            _writer.Write(propertyIndex);
            // The element count comes first. An empty list writes just the index and a count of 0.
            _writer.Write(values.Count);
            for (int i = 0; i < values.Count; i++)
            {
                // The element type is checked on every element. Only int, bool and byte are
                // written; any other struct type throws on the first element, after the index and
                // count are already written.
                if (typeof(T) == typeof(Int32))
                    _writer.Write((Int32)(object)values[i]);
                else if (typeof(T) == typeof(bool))
                    _writer.Write((bool)(object)values[i]);
                else if (typeof(T) == typeof(byte))
                    _writer.Write((byte)(object)values[i]);
                else
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Writes the array.
        /// </summary>
        /// <param name="propertyIndex">Index of the property.</param>
        /// <param name="values">The values.</param>
        public void WriteArray<T>(byte propertyIndex, IList<T> values)
            where T : ISerialize
        {
            // Elements are written back to back with no per-element presence flag. A null element
            // fails when its Write method is called.
            _writer.Write(propertyIndex);
            _writer.Write(values.Count);
            for (int i = 0; i < values.Count; i++)
            {
                values[i].Write(this);
            }
        }
    }
}

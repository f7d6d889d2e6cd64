/*
 * Reads and writes one typed property value: a 4-byte type code from PropertyType followed by the
 * data in the layout that type calls for. Load reads the code and sends scalars to Deserialize and
 * vectors to DeserializeVector, which reuses Deserialize per element; WriteData mirrors this
 * through the Serialize overloads and pads the total to four bytes. RawValue holds the property id
 * and decides two special cases: id 10 keeps DateTime values unconverted, and id 0 makes WriteData
 * write Data as an id-to-name dictionary. Kind and Data are the shared state that loading fills
 * and writing reads, and CompareTo sorts values by id.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace Spire.CompoundFile.Doc
{
    class PropertyValue : IPropertyValue, IComparable
    {
        /// <summary>
        /// Marks an id as indexed; Index strips it, so RawValue 0x1000005 gives IsIndexed true and
        /// Index 5, while RawValue 7 gives Index 7.
        /// </summary>
        const int IndexedFlag = 0x1000000;
        /// <summary>
        /// Added to the stored 64-bit time when reading and subtracted when writing, turning the
        /// file's value into DateTime ticks and back.
        /// </summary>
        const long FileTimeEpochTicks = 504911232000000000L;

        #region Fields
        int rawValue;
        string name;
        /// <summary>
        /// Type code as read or set; WriteData writes it unchanged as the leading 4 bytes, so it
        /// must match the runtime type of Data.
        /// </summary>
        public PropertyType Kind;
        /// <summary>
        /// Holds a scalar, an IList for vector kinds, or a Dictionary&lt;int, string&gt; when
        /// RawValue is 0.
        /// </summary>
        public object Data;
        #endregion

        #region Properties
        public bool IsIndexed
        {
            get { return (RawValue & IndexedFlag) != 0; }
        }

        public int Index
        {
            get
            {
                if (!IsIndexed)
                {
                    return RawValue;
                }

                return RawValue - IndexedFlag;
            }
        }

        public int RawValue
        {
            get
            {
                return rawValue;
            }
            set
            {
                rawValue = value;
            }
        }

        public object Value
        {
            get
            {
                return Data;
            }
            set
            {
                Data = value;
            }
        }

        public VarEnum VariantType
        {
            get { return (VarEnum)Kind; }
            // Plain numeric cast in both directions, so any VarEnum code is accepted here even if
            // Deserialize and Serialize throw for it.
            set { Kind = (PropertyType)value; }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        #endregion

        /// <summary>
        /// Leaves RawValue at 0, which WriteData treats as the dictionary case.
        /// </summary>
        internal PropertyValue(){}
        public PropertyValue(int id)
        {
            RawValue = id;
        }

        #region Serializing
        /// <summary>
        /// The stream must be placed at the type code; size is the byte count for the whole value,
        /// and string readers get it minus the code.
        /// </summary>
        public void Load(Stream stream, int size)
        {
            byte[] buffer = new byte[4];
            Kind = (PropertyType)BinaryStreamHelper.ReadInt32(stream, buffer);

            if ((Kind & PropertyType.Vector) == 0)
            {
                Data = Deserialize(Kind, stream, size);
            }
            else
            {
                Data = DeserializeVector(stream, size);
            }

            // Every AsciiString bit must be set; those bits are then swapped for String, so a
            // later WriteData writes the text back as Unicode.
            if ((Kind & PropertyType.AsciiString) == PropertyType.AsciiString)
            {
                Kind &= ~PropertyType.AsciiString;
                Kind |= PropertyType.String;
            }
        }

        /// <summary>
        /// Format: [count] [elements ...]
        /// </summary>
        IList DeserializeVector(Stream stream, int size)
        {
            byte[] buffer = new byte[4];
            // Count is checked against the bytes left in the stream, so a negative or oversized
            // count fails with InvalidDataException before any array is allocated.
            int count = BinaryStreamHelper.ReadInt32(stream, buffer);
            CheckLength(stream, count);
            PropertyType type = Kind & ~PropertyType.Vector;
            IList result = CreateList(type, count);

            for (int i = 0; i < count; i++)
            {
                // Each element is read with the size minus the count field, and Object elements
                // carry their own type code.
                result[i] = Deserialize(type, stream, size - 4);
                // 16-bit vector elements are packed with no per-element padding.
                if (type == PropertyType.Int16)
                {
                    // Deserialize skips two padding bytes after each Int16; stepping back undoes
                    // that, so three Int16 elements take 6 bytes after the count, not 12.
                    stream.Position -= 2;
                }
            }

            return result;
        }

        /// <summary>
        /// Int32 and Int get int[] and the string kinds get string[]; everything else, Int16
        /// included, goes into object[], so callers must not assume a typed array.
        /// </summary>
        IList CreateList(PropertyType type, int elemCount)
        {
            switch (type)
            {
                case PropertyType.Int32:
                case PropertyType.Int:
                    return new int[elemCount];

                case PropertyType.String:
                case PropertyType.AsciiString:
                    return new string[elemCount];

                default:
                    return new object[elemCount];
            }
        }

        object Deserialize(PropertyType type, Stream stream, int size)
        {
            // Eight bytes so the same buffer serves both 4-byte reads and the Double read.
            byte[] buffer = new byte[8];
            object result = null;

            switch (type)
            {
                case PropertyType.Empty:
                case PropertyType.Null:
                    result = null;
                    break;

                case PropertyType.Int16:
                    result = BinaryStreamHelper.ReadInt16(stream, buffer);
                    // A lone Int16 fills 4 bytes; the two after the value are skipped to stay
                    // aligned.
                    stream.Position += 2;
                    break;

                case PropertyType.Int32:
                case PropertyType.Int:
                    result = BinaryStreamHelper.ReadInt32(stream, buffer);
                    break;

                case PropertyType.UInt32:
                    result = (uint)BinaryStreamHelper.ReadInt32(stream, buffer);
                    break;

                case PropertyType.Double:
                    result = BinaryStreamHelper.ReadDouble(stream, buffer);
                    break;

                case PropertyType.Bool:
                    result = BinaryStreamHelper.ReadInt32(stream, buffer) != 0;
                    break;

                case PropertyType.Object:
                    // A variant carries its own 4-byte type code, which DeserializeVariant reads
                    // and then recurses on, so the remaining size drops by 4 here and again there.
                    result = DeserializeVariant(stream, size - 4);
                    break;

                case PropertyType.AsciiString:
                    result = BinaryStreamHelper.ReadAnsiString(stream, size - 4);
                    break;

                case PropertyType.String:
                    result = BinaryStreamHelper.ReadUnicodeString(stream, size - 4);
                    break;

                case PropertyType.DateTime:
                    result = DeserializeDateTime(stream, buffer);
                    break;

                case PropertyType.Blob:
                    result = DeserializeBlob(stream, buffer);
                    break;

                case PropertyType.ClipboardData:
                    result = DeserializeClipboardData(stream, buffer);
                    break;

                default:
                    // Any code not listed, including a nested vector code inside a variant, stops
                    // the load with NotSupportedException.
                    throw new NotSupportedException();
            }

            return result;
        }

        object DeserializeBlob(Stream stream, byte[] buffer)
        {
            int size = BinaryStreamHelper.ReadInt32(stream, buffer);
            CheckLength(stream, size);
            byte[] data = new byte[size];

            // A short read means the stream ended before the declared length and throws.
            if (stream.Read(data, 0, size) != size)
            {
                throw new Exception();
            }

            return data;
        }

        private static void CheckLength(Stream stream, int length)
        {
            // For example, with Length 100 and Position 90, a length of 12 throws and a length of
            // 10 passes.
            if (length < 0 || length > stream.Length - stream.Position)
            {
                throw new InvalidDataException();
            }
        }

        object DeserializeClipboardData(Stream stream, byte[] buffer)
        {
            ClipboardData clipboardData = new ClipboardData();
            // ClipboardData reads its own layout from the stream, so the stream position after
            // this call depends on Parse.
            clipboardData.Parse(stream);
            return clipboardData;
        }

        object DeserializeDateTime(Stream stream, byte[] buffer)
        {
            stream.Read(buffer, 0, 8);
            long ticks = BitConverter.ToInt64(buffer, 0) + FileTimeEpochTicks;
            DateTime result = new DateTime(ticks);

            // Every id other than 10 is read as UTC and moved to local time; id 10 keeps the raw
            // value, and the write path applies the reverse rule.
            if (RawValue != 10)
            {
                result = result.ToLocalTime();
            }

            return result;
        }

        object DeserializeVariant(Stream stream, int size)
        {
            byte[] buffer = new byte[4];
            PropertyType type = (PropertyType)BinaryStreamHelper.ReadInt32(stream, buffer);
            return Deserialize(type, stream, size - 4);
        }
        #endregion

        #region Blob
        /// <summary>
        /// Picks the type code from the runtime type (int, double, bool or string only; a long or
        /// DateTime throws), writes that code, then the value; the added 4 counts the code.
        /// </summary>
        int SerializeVariant(Stream stream, object value)
        {
            PropertyType type;

            if (value is int)
            {
                type = PropertyType.Int32;
            }
            else if (value is double)
            {
                type = PropertyType.Double;
            }
            else if (value is bool)
            {
                type = PropertyType.Bool;
            }
            else if (value is string)
            {
                type = PropertyType.String;
            }
            else
            {
                throw new NotSupportedException();
            }

            BinaryStreamHelper.WriteInt32(stream, (int)type);
            return Serialize(stream, value, type) + 4;
        }

        public int WriteData(Stream stream)
        {
            // Size starts with the bytes written for the type code.
            int size = BinaryStreamHelper.WriteInt32(stream, (int)Kind);

            if ((Kind & PropertyType.Vector) == PropertyType.Vector)
            {
                size += Serialize(stream, (IList)Data);
            }
            else if (RawValue != 0)
            {
                // A non-zero id means an ordinary scalar of type Kind.
                size += Serialize(stream, Data, Kind);
            }
            else if (Data != null)
            {
                // Id 0 rewinds over the type code just written, so the dictionary starts where the
                // code was and the size drops back by those 4 bytes; with id 0 and null Data only
                // the type code stays.
                stream.Position -= 4;
                size -= 4;
                size += Serialize(stream, (Dictionary<int, string>)Data);
            }

            // Only the total is padded, so vector elements and dictionary entries are packed
            // without padding between them.
            BinaryStreamHelper.PadToFourByteBoundary(stream, ref size);
            return size;
        }

        int Serialize(Stream stream, Dictionary<int, string> dict)
        {
            int size = 0;
            size += BinaryStreamHelper.WriteInt32(stream, dict.Count);
            // Entries are written in the dictionary's enumeration order, each as a 4-byte key
            // followed by an ANSI string.
            foreach (KeyValuePair<int, string> kvp in dict)
            {
                size += BinaryStreamHelper.WriteInt32(stream, kvp.Key);
                size += BinaryStreamHelper.WriteAnsiString(stream, kvp.Value);
            }

            return size;
        }

        int Serialize(Stream stream, IList list)
        {
            int count = list.Count;
            BinaryStreamHelper.WriteInt32(stream, count);
            // Starts at 4 to count the element-count field written just above.
            int size = 4;
            PropertyType varType = Kind & ~PropertyType.Vector;
            for (int i = 0; i < count; i++)
            {
                size += Serialize(stream, list[i], varType);
            }

            return size;
        }

        int Serialize(Stream stream, object value, PropertyType type)
        {
            int size = 0;

            switch (type)
            {
                case PropertyType.Empty:
                case PropertyType.Null:
                    break;

                case PropertyType.Int16:
                    // The casts unbox, so Data must hold exactly the CLR type of the code, for
                    // example a short for Int16; an int stored under Int16 throws
                    // InvalidCastException.
                    size += BinaryStreamHelper.WriteInt16(stream, (short)value);
                    break;

                case PropertyType.Int32:
                case PropertyType.Int:
                    size += BinaryStreamHelper.WriteInt32(stream, (int)value);
                    break;

                case PropertyType.UInt32:
                    size += BinaryStreamHelper.WriteInt32(stream, (int)(uint)value);
                    break;

                case PropertyType.Double:
                    size += BinaryStreamHelper.WriteDouble(stream, (double)value);
                    break;

                case PropertyType.Bool:
                    size += BinaryStreamHelper.WriteInt32(stream, (bool)value ? 1 : 0);
                    break;

                case PropertyType.Object:
                    size += SerializeVariant(stream, value);
                    break;

                case PropertyType.AsciiString:
                    size += BinaryStreamHelper.WriteAnsiString(stream, (string)value);
                    break;

                case PropertyType.String:
                    size += BinaryStreamHelper.WriteUnicodeString(stream, (string)value);
                    break;

                case PropertyType.DateTime:
                    DateTime dt;
                    if (value is TimeSpan)
                    {
                        TimeSpan span = (TimeSpan)value;
                        // A TimeSpan is taken as a tick count through DateTime.FromBinary, which
                        // reads the bits of Ticks as a DateTime.
                        dt = DateTime.FromBinary(span.Ticks);
                    }
                    else
                    {
                        dt = (DateTime)value;
                    }

                    // Mirrors DeserializeDateTime: every id except 10 is turned to UTC before
                    // writing, so a loaded value is stored back unchanged.
                    if (RawValue != 10)
                    {
                        dt = dt.ToUniversalTime();
                    }

                    // Ticks minus the epoch constant, written as 8 bytes in BitConverter's byte
                    // order, the same order DeserializeDateTime reads with.
                    ulong u = (ulong)(dt.Ticks - FileTimeEpochTicks);
                    byte[] buffer = BitConverter.GetBytes(u);
                    stream.Write(buffer, 0, buffer.Length);
                    size += buffer.Length;
                    break;

                case PropertyType.Blob:
                    size += Serialize(stream, (byte[])value);
                    break;

                default:
                    throw new NotSupportedException();
            }

            return size;
        }

        int Serialize(Stream stream, byte[] buffer)
        {
            int size = 0;
            int length = buffer.Length;
            // Length prefix first, then the raw bytes, matching DeserializeBlob.
            size += BinaryStreamHelper.WriteInt32(stream, length);
            stream.Write(buffer, 0, length);
            size += length;
            return size;
        }
        #endregion

        /// <summary>
        /// The value itself is not inspected: for each listed code it is stored as-is and Kind is
        /// replaced, and any other code, ClipboardData among them, returns false and leaves the
        /// property unchanged.
        /// </summary>
        public bool IsCompatible(object value, PropertyType type)
        {
            switch (type)
            {
                case PropertyType.Empty:
                case PropertyType.Null:
                case PropertyType.Int16:
                case PropertyType.Int32:
                case PropertyType.Double:
                case PropertyType.Bool:
                case PropertyType.Object:
                case PropertyType.UInt32:
                case PropertyType.Int:
                case PropertyType.AsciiString:
                case PropertyType.String:
                case PropertyType.DateTime:
                case PropertyType.Blob:
                case PropertyType.Vector:
                case PropertyType.ObjectArray:
                case PropertyType.AsciiStringArray:
                case PropertyType.StringArray:
                    Value = value;
                    VariantType = (VarEnum)type;
                    return true;

                default:
                    return false;
            }
        }

        #region IComparable Members
        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException for any object that is not a PropertyValue.
            PropertyValue other = (PropertyValue)obj;
            // Orders by the full raw id, so indexed ids with the flag set sort after all plain
            // ones.
            return RawValue.CompareTo(other.RawValue);
        }

        #endregion
    }
}

/*
 * Reads and writes one typed property value from a property-set stream and exposes it through
 * IDocumentProperty. ReadProperty reads a type word, then hands off to ReadValue, or to ReadVector
 * for vector types; ReadValue calls back into itself through ReadVariant for Object entries. Write
 * follows the same path in reverse through WriteValue, WriteVector, WriteVariant, WriteBlob and,
 * for identifier 0, WriteDictionary, and returns a byte count. Kind and Data are the shared state:
 * reading fills them, and writing and IsCompatible use or replace them. Both date paths read Id,
 * so the identifier must be set before reading or writing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Spire.CompoundFile.Doc
{
    /// <summary>
    /// CompareTo orders instances by identifier, so a sorted list of properties comes out in
    /// ascending Id order.
    /// </summary>
    internal class DocumentProperty : IDocumentProperty, IComparable
    {
        /// <summary>
        /// Marks an identifier as indirect; IsIndirect tests this bit and Index strips it.
        /// </summary>
        private const int IndirectFlag = 0x01000000;
        /// <summary>
        /// Added to a stored date value to get DateTime ticks, and subtracted when writing. A
        /// stored value of 0 reads back as a DateTime whose Ticks equal this constant.
        /// </summary>
        private const long FileTimeOffset = 504911232000000000L;
        private int id;
        private string name;
        /// <summary>
        /// Holds the raw type code, including the Vector bit when present; VarType and SetVarType
        /// cast between it and VarEnum.
        /// </summary>
        public PropertyType Kind;
        /// <summary>
        /// Holds a scalar, a typed array for vectors, a ClipboardValue, a byte array for blobs, or
        /// a Dictionary&lt;int, string&gt; when Id is 0.
        /// </summary>
        public object Data;

        public bool IsIndirect
        {
            get
            {
                return (this.Id & IndirectFlag) != 0;
            }
        }

        /// <summary>
        /// Example: Id 0x01000005 has the flag set, so Index is 5. Id 7 has no flag, so Index stays
        /// 7.
        /// </summary>
        public int Index
        {
            get
            {
                return this.IsIndirect ? this.Id - IndirectFlag : this.Id;
            }
        }

        public int Id
        {
            get
            {
                return this.id;
            }
        }

        int IDocumentProperty.Id
        {
            get
            {
                return this.Id;
            }
        }

        public void SetId(int value)
        {
            this.id = value;
        }

        internal DocumentProperty()
        {
        }

        public DocumentProperty(int id)
        {
            this.SetId(id);
        }

        /// <summary>
        /// Kind must be read first, because it decides both the branch taken and how each element
        /// is read.
        /// </summary>
        public void ReadProperty(Stream stream, int size)
        {
            byte[] buffer = new byte[4];
            this.Kind = (PropertyType)sprᾨ.ᜁ(stream, buffer);

            if ((this.Kind & PropertyType.Vector) == 0)
            {
                this.Data = this.ReadValue(this.Kind, stream, size);
            }
            else
            {
                this.Data = this.ReadVector(stream, size);
            }

            // Read values of this kind are relabelled as String, so a later Write emits them
            // through the String branch and not the AsciiString one.
            if ((this.Kind & PropertyType.AsciiString) == PropertyType.AsciiString)
            {
                this.Kind &= ~PropertyType.AsciiString;
                this.Kind |= PropertyType.String;
            }
        }

        /// <summary>
        /// Reads a count word, then count elements of the element type. Each element is read with
        /// the size reduced by four for the count word.
        /// </summary>
        private IList ReadVector(Stream stream, int size)
        {
            byte[] buffer = new byte[4];
            int count = sprᾨ.ᜁ(stream, buffer);

            // Rejects negative counts and counts larger than the bytes left in the stream before
            // any array is allocated.
            if (count < 0 || count > stream.Length - stream.Position)
            {
                throw new Exception();
            }

            // Computed from Kind before ReadProperty relabels ASCII strings, so ASCII vector
            // elements are still read as AsciiString.
            PropertyType itemType = this.Kind & ~PropertyType.Vector;
            IList items = this.CreateList(itemType, count);

            for (int i = 0; i < count; i++)
            {
                items[i] = this.ReadValue(itemType, stream, size - 4);
            }
            return items;
        }

        /// <summary>
        /// Int32 and Int vectors come back as int[], both string kinds as string[], and every other
        /// kind as object[]. Callers that cast Data should expect these concrete array types.
        /// </summary>
        private IList CreateList(PropertyType itemType, int count)
        {
            switch (itemType)
            {
                case PropertyType.Int32:
                case PropertyType.Int:
                    return new int[count];
                case PropertyType.AsciiString:
                case PropertyType.String:
                    return new string[count];
            }
            return new object[count];
        }

        /// <summary>
        /// Reads one value of the given type. Empty and Null consume no bytes and give null, and
        /// any kind not listed throws NotSupportedException.
        /// </summary>
        private object ReadValue(PropertyType type, Stream stream, int size)
        {
            byte[] buffer = new byte[8];
            object result = null;

            switch (type)
            {
                case PropertyType.Empty:
                case PropertyType.Null:
                    result = null;
                    break;

                case PropertyType.Int16:
                    result = sprᾨ.ᜂ(stream, buffer);
                    // Skips two further bytes after the 16-bit read, so the stream moves four
                    // bytes in total for this kind.
                    stream.Position += 2;
                    break;

                case PropertyType.Int32:
                case PropertyType.Int:
                    result = sprᾨ.ᜁ(stream, buffer);
                    break;

                case PropertyType.UInt32:
                    result = (uint)sprᾨ.ᜁ(stream, buffer);
                    break;

                case PropertyType.Double:
                    result = sprᾨ.ᜀ(stream, buffer);
                    break;

                case PropertyType.Bool:
                    result = sprᾨ.ᜁ(stream, buffer) != 0;
                    break;

                case PropertyType.Object:
                    // The Object entry carries its own type word, so four bytes are taken off the
                    // size before the inner read.
                    result = this.ReadVariant(stream, size - 4);
                    break;

                case PropertyType.AsciiString:
                    result = sprᾨ.ᜁ(stream, size - 4);
                    break;

                case PropertyType.String:
                    result = sprᾨ.ᜀ(stream, size - 4);
                    break;

                case PropertyType.DateTime:
                    result = this.ReadDateTime(stream, buffer);
                    break;

                case PropertyType.Blob:
                    result = this.ReadBlob(stream, buffer);
                    break;

                case PropertyType.ClipboardData:
                    result = this.ReadClipboardData(stream, buffer);
                    break;

                default:
                    throw new NotSupportedException();
            }

            return result;
        }

        /// <summary>
        /// The length word is checked against the remaining stream length, and a short read also
        /// throws. A length of 0 gives an empty array.
        /// </summary>
        private object ReadBlob(Stream stream, byte[] buffer)
        {
            int length = sprᾨ.ᜁ(stream, buffer);

            if (length < 0 || length > stream.Length - stream.Position)
            {
                throw new Exception();
            }

            byte[] data = new byte[length];

            if (stream.Read(data, 0, length) != length)
            {
                throw new Exception();
            }
            return data;
        }

        private object ReadClipboardData(Stream stream, byte[] buffer)
        {
            ClipboardValue data = new ClipboardValue();
            data.Parse(stream);
            return data;
        }

        /// <summary>
        /// Identifier 10 keeps the converted time as read. Every other identifier is converted to
        /// local time, and the writer applies the matching universal-time conversion.
        /// </summary>
        private object ReadDateTime(Stream stream, byte[] buffer)
        {
            stream.Read(buffer, 0, 8);
            long ticks = BitConverter.ToInt64(buffer, 0) + FileTimeOffset;
            DateTime date = new DateTime(ticks);

            if (this.Id != 10)
            {
                date = date.ToLocalTime();
            }
            return date;
        }

        private object ReadVariant(Stream stream, int size)
        {
            byte[] buffer = new byte[4];
            PropertyType type = (PropertyType)sprᾨ.ᜁ(stream, buffer);

            return this.ReadValue(type, stream, size - 4);
        }

        /// <summary>
        /// Supports only int, double, bool and string, which are written as Int32, Double, Bool and
        /// String. Any other runtime type throws before anything is written.
        /// </summary>
        private int WriteVariant(Stream stream, object value)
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

            sprᾨ.ᜂ(stream, (int)type);

            // The type word's own return value is not used; four bytes are added for it instead.
            return this.WriteValue(stream, value, type) + 4;
        }

        /// <summary>
        /// Returns the number of bytes counted for this property. For identifier 0 with null Data,
        /// only the type word is written.
        /// </summary>
        public int Write(Stream stream)
        {
            int size = sprᾨ.ᜂ(stream, (int)this.Kind);

            if ((this.Kind & PropertyType.Vector) == PropertyType.Vector)
            {
                size += this.WriteVector(stream, (IList)this.Data);
            }
            else if (this.Id != 0)
            {
                size += this.WriteValue(stream, this.Data, this.Kind);
            }
            else if (this.Data != null)
            {
                // Identifier 0 holds the name table, which has no type word of its own, so the
                // four bytes just written are rewound and overwritten by the entry count. The size
                // is taken from the dictionary alone, which already counts the count word.
                stream.Position -= 4;
                size = this.WriteDictionary(stream, (Dictionary<int, string>)this.Data);
            }

            // size is passed by reference here, so the value returned is whatever this call leaves
            // in it.
            sprᾨ.ᜀ(stream, ref size);
            return size;
        }

        /// <summary>
        /// Writes the entry count followed by each key and its string, and sums the sizes the
        /// helper calls return. Entries are written in the dictionary's enumeration order.
        /// </summary>
        private int WriteDictionary(Stream stream, Dictionary<int, string> dictionary)
        {
            int size = 0;

            int count = dictionary.Count;
            size += sprᾨ.ᜂ(stream, count);

            foreach (KeyValuePair<int, string> entry in dictionary)
            {
                size += sprᾨ.ᜂ(stream, entry.Key);
                size += sprᾨ.ᜁ(stream, entry.Value);
            }

            return size;
        }

        /// <summary>
        /// The count write's return value is not used; the initial four bytes stand for the count
        /// word.
        /// </summary>
        private int WriteVector(Stream stream, IList items)
        {
            int count = items.Count;
            sprᾨ.ᜂ(stream, count);

            int size = 4;
            PropertyType itemType = this.Kind & ~PropertyType.Vector;

            for (int i = 0; i < count; i++)
            {
                size += this.WriteValue(stream, items[i], itemType);
            }

            return size;
        }

        private int WriteValue(Stream stream, object value, PropertyType type)
        {
            int size = 0;

            switch (type)
            {
                case PropertyType.Empty:
                case PropertyType.Null:
                    break;

                case PropertyType.Int16:
                    size += sprᾨ.ᜀ(stream, (short)value);
                    break;

                case PropertyType.Int32:
                case PropertyType.Int:
                    size += sprᾨ.ᜂ(stream, (int)value);
                    break;

                case PropertyType.UInt32:
                    size += sprᾨ.ᜂ(stream, (int)(uint)value);
                    break;

                case PropertyType.Double:
                    size += sprᾨ.ᜀ(stream, (double)value);
                    break;

                case PropertyType.Bool:
                    bool flag = (bool)value;
                    size += sprᾨ.ᜂ(stream, flag ? 1 : 0);
                    break;

                case PropertyType.Object:
                    size += this.WriteVariant(stream, value);
                    break;

                case PropertyType.AsciiString:
                    size += sprᾨ.ᜁ(stream, (string)value);
                    break;

                case PropertyType.String:
                    size += sprᾨ.ᜀ(stream, (string)value);
                    break;

                // A TimeSpan is turned into a DateTime from its tick count, so a value stored
                // either way is written in the same eight-byte form.
                case PropertyType.DateTime:
                    DateTime date;
                    if (value is TimeSpan)
                    {
                        TimeSpan span = (TimeSpan)value;
                        date = DateTime.FromBinary(span.Ticks);
                    }
                    else
                    {
                        date = (DateTime)value;
                    }

                    if (this.Id != 10)
                    {
                        date = date.ToUniversalTime();
                    }

                    // Example: a DateTime whose Ticks equal FileTimeOffset writes 0, which
                    // ReadDateTime turns back into the same ticks.
                    ulong fileTime = (ulong)(date.Ticks - FileTimeOffset);
                    byte[] bytes = BitConverter.GetBytes(fileTime);
                    stream.Write(bytes, 0, bytes.Length);
                    size += bytes.Length;
                    break;

                case PropertyType.Blob:
                    size += this.WriteBlob(stream, (byte[])value);
                    break;

                default:
                    throw new NotSupportedException();
            }

            return size;
        }

        /// <summary>
        /// Writes a length word and then the raw bytes, and returns both counted together. A null
        /// array throws when its Length is read.
        /// </summary>
        private int WriteBlob(Stream stream, byte[] data)
        {
            int size = 0;

            int length = data.Length;
            size += sprᾨ.ᜂ(stream, length);

            stream.Write(data, 0, length);

            size += length;

            return size;
        }

        /// <summary>
        /// For any listed type, stores the value and retypes the property unconditionally and
        /// returns true; the value itself is not checked against the type. Unlisted types leave the
        /// property unchanged and return false.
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
                    this.SetValue(value);
                    this.SetVarType((VarEnum)type);
                    return true;

                default:
                    return false;
            }
        }

        public object Value
        {
            get
            {
                return this.Data;
            }
        }

        object IDocumentProperty.Value
        {
            get
            {
                return this.Value;
            }
        }

        public void SetValue(object value)
        {
            this.Data = value;
        }

        public VarEnum VarType
        {
            get
            {
                return (VarEnum)this.Kind;
            }
        }

        VarEnum IDocumentProperty.VarType
        {
            get
            {
                return this.VarType;
            }
        }

        public void SetVarType(VarEnum value)
        {
            this.Kind = (PropertyType)value;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        string IDocumentProperty.Name
        {
            get
            {
                return this.Name;
            }
        }

        public void SetName(string value)
        {
            this.name = value;
        }

        /// <summary>
        /// Throws when obj is not a DocumentProperty. The result is negative, zero or positive as
        /// this Id is below, equal to or above the other's.
        /// </summary>
        public int CompareTo(object obj)
        {
            DocumentProperty other = (DocumentProperty)obj;
            return this.Id - other.Id;
        }
    }
}

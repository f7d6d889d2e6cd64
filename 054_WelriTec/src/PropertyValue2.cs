/*
 * Reads and writes one typed property value in a binary stream, laid out as a 4-byte type tag
 * followed by a payload whose layout depends on that tag. ReadValue reads the tag and sends the
 * rest either to ParseVector or to Parse, which dispatches on the type and calls the
 * BinaryStreamCodec helpers. Write mirrors this. It picks a vector, a single typed value or an
 * int-to-string dictionary from Type, Payload and RawKey, then pads the total to alignment. RawKey
 * should be set before reading or writing, because date handling and the dictionary branch depend
 * on it. Content and VarType expose Payload and Type through the IVariant interface, and CompareTo
 * orders values by RawKey.
 */
using System;
using System.IO;
using System.Text;
using Spire.CompoundFile.Doc;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;

internal class PropertyValue2 : IVariant, IComparable
{
    /// <summary>
    /// Single bit in RawKey that IsVector tests and Key removes.
    /// </summary>
    const int CodePageMask = 16777216;
    /// <summary>
    /// Byte width of every type tag and count prefix, so sizes passed down shrink by this amount at
    /// each nested level.
    /// </summary>
    const int SmallPropertySize = 4;
    /// <summary>
    /// Byte width of a date payload; Parse sizes its scratch buffer to this so doubles and dates
    /// fit.
    /// </summary>
    const int LargeSize = 8;

    private string m_Text;

    internal PropertyValue2()
    {
    }

    public PropertyValue2(int id)
    {
        RawKey = id;
    }

    /// <summary>
    /// Identifier with an optional flag bit; CompareTo and the date conversion read it directly.
    /// </summary>
    public int RawKey { get; set; }
    /// <summary>
    /// Tag read from or written to the stream. An AsciiString tag becomes String after ReadValue.
    /// </summary>
    public PropertyType Type;
    /// <summary>
    /// Parsed value: a scalar, a typed or object array for vectors, or a Dictionary&lt;int,
    /// string&gt; when RawKey is 0.
    /// </summary>
    public object Payload;

    public bool IsVector
    {
        get
        {
            return (RawKey & CodePageMask) != 0;
        }
    }

    /// <summary>
    /// Identifier without the flag bit. For example, RawKey 16777221 has the bit set and gives Key
    /// 5, while RawKey 5 gives 5 unchanged.
    /// </summary>
    public int Key
    {
        get
        {
            if (!IsVector)
            {
                return RawKey;
            }

            return RawKey - CodePageMask;
        }
    }

    #region Parsing

    /// <summary>
    /// size is the byte budget for the whole value including the tag. Callee string readers use it
    /// to bound their length.
    /// </summary>
    public void ReadValue(Stream reader, int size)
    {
        byte[] sizeBuffer = new byte[SmallPropertySize];

        Type = (PropertyType)BinaryStreamCodec.ReadInt(reader, sizeBuffer);

        // A vector bit in the tag means a count-prefixed list of elements that all share the
        // remaining type bits.
        if ((Type & PropertyType.Vector) != 0)
        {
            Payload = ParseVector(reader, size);
        }
        else
        {
            Payload = Parse(Type, reader, size);
        }

        // Runs after parsing, so the payload is still read with the ANSI reader but the stored tag
        // reports String. As a result, Write later emits it in the Unicode form.
        if ((Type & PropertyType.AsciiString) == PropertyType.AsciiString)
        {
            Type &= ~PropertyType.AsciiString;
            Type |= PropertyType.String;
        }
    }

    /// <summary>
    /// Reads a 4-byte element count, then parses count elements of the tag type with the vector bit
    /// removed. Each element gets a budget of size minus one prefix.
    /// </summary>
    IList ParseVector(Stream reader, int size)
    {
        byte[] sizeBuffer = new byte[SmallPropertySize];

        int count = BinaryStreamCodec.ReadInt(reader, sizeBuffer);

        // Rejects negative counts and counts larger than the bytes left in the stream. This
        // catches corrupt input before a huge array is allocated; for example, a count of 50 with
        // 20 bytes remaining throws.
        if (count < 0 || count > reader.Length - reader.Position)
        {
            throw new Exception();
        }

        PropertyType specificType = Type & ~PropertyType.Vector;

        IList array = ParseEmptyVector(specificType, count);

        for (int i = 0; i < count; i++)
        {
            array[i] = Parse(specificType, reader, size - SmallPropertySize);
            // 16-bit vector elements are packed with no per-element padding.
            if (specificType == PropertyType.Int16)
            {
                reader.Position -= 2;
            }
        }
        return array;
    }

    /// <summary>
    /// Returns string[] or int[] for those element types so callers can cast the payload to a typed
    /// array. Every other element type gets an object[].
    /// </summary>
    IList ParseEmptyVector(PropertyType specificType, int count)
    {
        switch (specificType)
        {
            case PropertyType.AsciiString:
            case PropertyType.String:
            {
                return new string[count];
            }
            case PropertyType.Int:
            case PropertyType.Int32:
            {
                return new int[count];
            }
            default:
            {
                return new object[count];
            }
        }
    }

    /// <summary>
    /// Reads a 4-byte length and then exactly that many bytes. It throws if the length is negative,
    /// exceeds what remains in the stream, or the read comes back short.
    /// </summary>
    byte[] ParseBlob(Stream reader, byte[] sizeBuffer)
    {
        int count = BinaryStreamCodec.ReadInt(reader, sizeBuffer);

        if (count < 0 || count > reader.Length - reader.Position)
        {
            throw new Exception();
        }

        byte[] buffer = new byte[count];

        int read = reader.Read(buffer, 0, count);

        if (read != count)
        {
            throw new Exception();
        }

        return buffer;
    }

    /// <summary>
    /// Delegates to ClipboardData.Parse, which advances the stream itself; the buffer argument goes
    /// unused.
    /// </summary>
    object ParseClipboardData(Stream reader, byte[] buffer)
    {
        var cd = new ClipboardData();

        cd.Parse(reader);

        return cd;
    }

    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/dd952784.aspx
    /// </summary>
    object ParseDateTime(Stream reader, byte[] buffer)
    {
        // Fills the 8-byte buffer and shifts the stored tick count by a fixed offset so it can be
        // passed to the DateTime constructor.
        reader.Read(buffer, 0, LargeSize);

        long uniTicks = BitConverter.ToInt64(buffer, 0);

        uniTicks += 504911232000000000;

        DateTime dt = new DateTime(uniTicks);

        // A RawKey of 10 keeps the time as decoded. All other keys are converted to local time,
        // and WriteDateTime reverses this with ToUniversalTime.
        if (RawKey == 10)
        {
            return dt;
        }
        else
        {
            dt = dt.ToLocalTime();
        }

        return dt;
    }

    /// <summary>
    /// A nested value carries its own type tag, so the budget drops by that tag's 4 bytes before
    /// the inner Parse.
    /// </summary>
    object ParseObject(Stream reader, int size)
    {
        byte[] sizeBuffer = new byte[SmallPropertySize];

        PropertyType type = (PropertyType)BinaryStreamCodec.ReadInt(reader, sizeBuffer);

        return Parse(type, reader, size - SmallPropertySize);
    }

    /// <summary>
    /// Core dispatcher used for scalars, vector elements and nested objects. Empty and Null give a
    /// null value, and unknown tags throw NotSupportedException.
    /// </summary>
    object Parse(PropertyType specificType, Stream reader, int size)
    {
        byte[] sizeBuffer = new byte[LargeSize];

        object value = null;

        switch (specificType)
        {
            case PropertyType.DateTime:
                value = ParseDateTime(reader, sizeBuffer);

                break;
            case PropertyType.AsciiString:
                // The string length budget excludes the 4-byte prefix that precedes the
                // characters.
                value = BinaryStreamCodec.ReadAnsiString(reader, size - SmallPropertySize);

                break;
            case PropertyType.Blob:
                value = ParseBlob(reader, sizeBuffer);

                break;
            case PropertyType.Bool:
                value = Convert.ToBoolean(BinaryStreamCodec.ReadInt(reader, sizeBuffer));
                break;
            case PropertyType.Double:
                value = BinaryStreamCodec.ReadDouble(reader, sizeBuffer);
                break;
            case PropertyType.Int16:
                value = BinaryStreamCodec.ReadShort(reader, sizeBuffer);
                // A 16-bit value occupies a 4-byte slot in a scalar property, so the two padding
                // bytes are skipped. ParseVector moves back over them.
                reader.Position += 2;
                break;
            case PropertyType.Int32:
                value = BinaryStreamCodec.ReadInt(reader, sizeBuffer);
                break;
            case PropertyType.Int:
                value = BinaryStreamCodec.ReadInt(reader, sizeBuffer);
                break;
            case PropertyType.Object:
                value = ParseObject(reader, size - SmallPropertySize);

                break;
            case PropertyType.String:
                value = BinaryStreamCodec.ReadUnicodeString(reader, size - SmallPropertySize);
                break;
            case PropertyType.UInt32:
                value = unchecked((uint)BinaryStreamCodec.ReadInt(reader, sizeBuffer));
                break;
            case PropertyType.Empty:
            case PropertyType.Null:
                value = null;
                break;
            case PropertyType.ClipboardData:
                value = ParseClipboardData(reader, sizeBuffer);
                break;
            default:
                throw new NotSupportedException();
        }

        return value;
    }

    #endregion

    #region Writing

    /// <summary>
    /// Returns the byte count written including the tag and alignment padding. Callers can use it
    /// to place the next value.
    /// </summary>
    public int Write(Stream writer)
    {
        int size = BinaryStreamCodec.WriteInt(writer, ((int)Type));

        if ((Type & PropertyType.Vector) == PropertyType.Vector)
        {
            size += Write(writer, (IList)Payload);
        }
        else if (RawKey != 0)
        {
            size += Write(writer, Payload, Type);
        }
        else if (Payload != null)
        {
            // Steps back over the tag just written so the dictionary count lands where the tag
            // was. The dictionary therefore has no type tag of its own in the stream.
            writer.Position -= 4;
            size += Write(writer, (Dictionary<int, string>)Payload);
        }

        // Pads to the alignment boundary and adds the padding bytes to size through the ref
        // argument.
        BinaryStreamCodec.WriteAlignmentPadding(writer, ref size);

        return size;
    }

    /// <summary>
    /// Writes the entry count, then each key followed by its ANSI string, in the dictionary's
    /// enumeration order. It returns the bytes written.
    /// </summary>
    int Write(Stream writer, Dictionary<int, string> dict)
    {
        int count = 0;

        int key;
        string value;

        count += BinaryStreamCodec.WriteInt(writer, dict.Count);

        foreach (KeyValuePair<int, string> pair in dict)
        {
            key = pair.Key;
            value = pair.Value;

            count += BinaryStreamCodec.WriteInt(writer, key);
            count += BinaryStreamCodec.WriteAnsiString(writer, value);
        }

        return count;
    }

    /// <summary>
    /// Writes the element count and each element using the vector's element type. Elements carry no
    /// individual tags, which matches how ParseVector reads them.
    /// </summary>
    int Write(Stream writer, IList array)
    {
        int size;

        size = 0;

        int count;

        count = array.Count;

        BinaryStreamCodec.WriteInt(writer, count);

        size += SmallPropertySize;

        PropertyType specifiedType = Type & ~PropertyType.Vector;

        for (int i = 0; i < count; i++)
        {
            size += Write(writer, array[i], specifiedType);
        }

        return size;
    }

    /// <summary>
    /// Used for Object-typed values. It infers the tag from the runtime type, so only int, double,
    /// bool and string are accepted, and it adds the tag's 4 bytes to the returned size.
    /// </summary>
    int Write(Stream writer, object value)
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

        BinaryStreamCodec.WriteInt(writer, (int)type);

        return Write(writer, value, type) + SmallPropertySize;
    }

    /// <summary>
    /// Writes the payload only, with no tag, and returns its byte count. The cast for each case
    /// must match the value's runtime type or the cast throws.
    /// </summary>
    int Write(Stream writer, object value, PropertyType type)
    {
        int size;

        size = 0;

        switch (type)
        {
            case PropertyType.AsciiString:
                size += BinaryStreamCodec.WriteAnsiString(writer, ((string)value));

                break;
            case PropertyType.Blob:
                size += Write(writer, ((byte[])value));

                break;
            case PropertyType.Bool:
                size += BinaryStreamCodec.WriteInt(writer, Convert.ToInt32(((bool)value)));

                break;
            case PropertyType.DateTime:
                size += WriteDateTime(writer, value);

                break;
            case PropertyType.Double:
                size += BinaryStreamCodec.WriteDouble(writer, ((double)value));

                break;
            case PropertyType.Int16:
                // Unlike Parse, no padding follows the 16-bit value here; Write(Stream) relies on
                // the final alignment step for that.
                size += BinaryStreamCodec.WriteShort(writer, ((short)value));

                break;
            case PropertyType.Int32:
                size += BinaryStreamCodec.WriteInt(writer, ((int)value));

                break;
            case PropertyType.Int:
                size += BinaryStreamCodec.WriteInt(writer, ((int)value));
                break;
            case PropertyType.Object:
                size += Write(writer, value);

                break;
            case PropertyType.String:
                size += BinaryStreamCodec.WriteUnicodeString(writer, ((string)value));

                break;
            case PropertyType.UInt32:
                size += BinaryStreamCodec.WriteInt(writer, unchecked((int)((uint)value)));

                break;
            case PropertyType.Empty:
            case PropertyType.Null:
                break;
            default:
                throw new NotSupportedException();
        }

        return size;
    }

    /// <summary>
    /// A TimeSpan is first turned into a DateTime from its ticks. The value is then shifted by the
    /// same offset ParseDateTime adds, and the result is written as 8 bytes.
    /// </summary>
    int WriteDateTime(Stream writer, object value)
    {
        DateTime date;

        if (value is TimeSpan)
        {
            date = DateTime.FromBinary(((TimeSpan)value).Ticks);
        }
        else
        {
            date = (DateTime)value;
        }

        // Matches the read side: key 10 is written as is, and every other key is converted to
        // universal time first.
        if (RawKey != 10)
        {
            date = date.ToUniversalTime();
        }

        byte[] bytes = BitConverter.GetBytes((ulong)(date.Ticks - 504911232000000000L));

        writer.Write(bytes, 0, bytes.Length);

        return bytes.Length;
    }

    /// <summary>
    /// Length-prefixed byte array, the inverse of ParseBlob; it returns 4 plus the array length.
    /// </summary>
    int Write(Stream writer, byte[] bytes)
    {
        int size;

        size = 0;

        int len;

        len = bytes.Length;

        size += BinaryStreamCodec.WriteInt(writer, len);

        writer.Write(bytes, 0, len);

        size += len;

        return size;
    }

    /// <summary>
    /// For any listed type, the method stores the value and type and returns true. Any other tag
    /// leaves the instance unchanged and returns false, with no check that the value suits the
    /// type.
    /// </summary>
    public bool IsCompatible(object value, PropertyType vt)
    {
        bool result = false;

        switch (vt)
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
                Content = value;

                VarType = (VarEnum)vt;

                result = true;
                break;
        }

        return result;
    }

    #endregion // Writing

    #region Properties

    public object Content
    {
        get
        {
            return Payload;
        }
        set
        {
            Payload = value;
        }
    }

    public VarEnum VarType
    {
        get
        {
            return (VarEnum)Type;
        }
        set
        {
            Type = (PropertyType)value;
        }
    }

    public string Text
    {
        get
        {
            return m_Text;
        }

        set
        {
            m_Text = value;
        }
    }

    /// <summary>
    /// Orders by RawKey difference, so sorting a list of values puts them in ascending identifier
    /// order. The cast throws if obj is not a PropertyValue2.
    /// </summary>
    public int CompareTo(object obj)
    {
        var other = (PropertyValue2)obj;

        return this.RawKey - other.RawKey;
    }

    #endregion
}

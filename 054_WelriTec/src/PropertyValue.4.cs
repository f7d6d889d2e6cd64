/*
 * Reads and writes one typed property value in a stream. Serialize and Deserialize both start with
 * a 4-byte type tag. After the tag comes one scalar, a vector of scalars, or, for Id 0, a
 * dictionary of int keys to strings. ReadValue and WriteValue share one switch over PropertyType,
 * which ReadVector/WriteVector and the variant helpers call for each element. The Id sets two
 * rules: Id 0 picks the dictionary path in Serialize, and Id 10 turns off local/UTC conversion of
 * DateTime values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc;

internal class PropertyValue : PropertyDescriptor, IComparable
{
    /// <summary>
    /// Bit 24 of the Id. HasVectorFlag tests this bit, and TypeIndex removes it.
    /// </summary>
    private const int VectorFlag = 16777216;

    private const int NoFlags = 0x0;

    private int id;

    private string name;

    public PropertyType type;

    public object value;

    #region properties

    public bool HasVectorFlag()
    {
        return !((get_Id() & VectorFlag) == NoFlags);
    }

    /// <summary>
    /// Returns the Id without the vector bit. For example, Id 16777221 has the bit set, so the
    /// result is 16777221 - 16777216 = 5.
    /// </summary>
    public int TypeIndex()
    {
        if (!HasVectorFlag())
        {
            return get_Id();
        }
        return get_Id() - VectorFlag;
    }

    public int get_Id()
    {
        return id;
    }

    public void set_Id(int newId)
    {
        id = newId;
    }
    #endregion

    #region constructor

    internal PropertyValue()
    { }

    public PropertyValue(int newId)
    {
        set_Id(newId);
    }
    #endregion

    /// <summary>
    /// size is passed down to the string, variant and element reads. Each nested level subtracts 4
    /// from it.
    /// </summary>
    public void Deserialize(Stream stream, int size)
    {
        byte[] buffer = new byte[4];
        type = (PropertyType)StreamHelper.woj(stream, buffer);
        if ((type & PropertyType.Vector) == 0)
        {
            value = ReadValue(type, stream, size);
        }
        else
        {
            value = ReadVector(stream, size);
        }
        // Normalises the type after reading, so a later Serialize writes this value through the
        // String branch rather than the AsciiString one.
        if ((type & PropertyType.AsciiString) == PropertyType.AsciiString)
        {
            type &= ~PropertyType.AsciiString;
            type |= PropertyType.String;
        }
    }

    private IList ReadVector(Stream stream, int size)
    {
        byte[] buffer = new byte[4];
        int count = StreamHelper.woj(stream, buffer);
        // Rejects a negative count, or one larger than the bytes left in the stream. This keeps
        // the array allocation below the stream length before any element is read.
        if (count < 0 || count > stream.Length - stream.Position)
        {
            throw new Exception();
        }
        // The element type is the vector type with the Vector bit cleared, so every element shares
        // one type.
        PropertyType elementType = type & ~PropertyType.Vector;
        // For Int32/Int the list is an int[], so each boxed int that ReadValue returns is unboxed
        // on assignment. For strings it is a string[], and for any other type an object[].
        IList list = CreateList(elementType, count);
        for (int i = 0; i < count; i++)
        {
            // Every element gets the same size - 4. The value is not reduced by the bytes already
            // read.
            list[i] = ReadValue(elementType, stream, size - 4);
        }
        return list;
    }

    private IList CreateList(PropertyType elementType, int count)
    {
        switch (elementType)
        {
            case PropertyType.Int32:
            case PropertyType.Int:
                return new int[count];
            case PropertyType.AsciiString:
            case PropertyType.String:
                return new string[count];
            default:
                return new object[count];
        }
    }

    private object ReadValue(PropertyType valueType, Stream stream, int size)
    {
        byte[] buffer = new byte[8];
        object result = null;
        switch (valueType)
        {
            case PropertyType.Empty:
            case PropertyType.Null:
                result = null;
                break;
            case PropertyType.Int16:
                // After woi returns the value, the position moves on 2 more bytes before the next
                // value is read.
                result = StreamHelper.woi(stream, buffer);
                stream.Position += 2;
                break;
            case PropertyType.Int32:
            case PropertyType.Int:
                result = StreamHelper.woj(stream, buffer);
                break;
            case PropertyType.Double:
                result = StreamHelper.wok(stream, buffer);
                break;
            case PropertyType.Bool:
                // Any nonzero 32-bit value becomes true. WriteValue writes only 1 or 0.
                result = StreamHelper.woj(stream, buffer) != 0;
                break;
            case PropertyType.Object:
                // A variant carries its own 4-byte type tag. ReadVariant reads that tag and
                // re-enters this switch.
                result = ReadVariant(stream, size - 4);
                break;
            case PropertyType.UInt32:
                result = (uint)StreamHelper.woj(stream, buffer);
                break;
            case PropertyType.AsciiString:
                result = StreamHelper.woj(stream, size - 4);
                break;
            case PropertyType.String:
                result = StreamHelper.wok(stream, size - 4);
                break;
            case PropertyType.DateTime:
                result = ReadDateTime(stream, buffer);
                break;
            case PropertyType.Blob:
                result = ReadBlob(stream, buffer);
                break;
            case PropertyType.ClipboardData:
                result = ReadClipboardData(stream, buffer);
                break;
            // Any type not listed here throws NotSupportedException, including a vector type
            // passed without the Vector check.
            default:
                throw new NotSupportedException();
        }
        return result;
    }

    private object ReadBlob(Stream stream, byte[] buffer)
    {
        int length = StreamHelper.woj(stream, buffer);
        // Checks the declared length against the remaining bytes before allocating. A short Read
        // afterwards also throws, so a returned array is always fully filled.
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
        ClipboardData clipboardData = new ClipboardData();
        clipboardData.Parse(stream);
        return clipboardData;
    }

    private object ReadDateTime(Stream stream, byte[] buffer)
    {
        // Reads 8 bytes as a little/big-endian Int64 in machine order. The return count of Read is
        // not checked here.
        stream.Read(buffer, 0, 8);
        // The stored value is shifted by a fixed tick offset. A stored 0 gives a DateTime whose
        // Ticks are 504911232000000000. WriteValue subtracts the same offset.
        long ticks = BitConverter.ToInt64(buffer, 0) + 504911232000000000;
        DateTime date = new DateTime(ticks);
        // For every Id except 10, the value is converted to local time on read. WriteValue
        // converts back to UTC for the same Ids.
        if (get_Id() != 10)
        {
            date = date.ToLocalTime();
        }
        return date;
    }

    private object ReadVariant(Stream stream, int size)
    {
        byte[] buffer = new byte[4];
        PropertyType variantType = (PropertyType)StreamHelper.woj(stream, buffer);
        return ReadValue(variantType, stream, size - 4);
    }

    /// <summary>
    /// Only int, double, bool and string can be written as a variant. The tag is written before the
    /// value, and the 4 tag bytes are added to the returned size.
    /// </summary>
    private int WriteVariant(Stream stream, object obj)
    {
        PropertyType variantType;
        if (obj is int)
        {
            variantType = PropertyType.Int32;
        }
        else if (obj is double)
        {
            variantType = PropertyType.Double;
        }
        else if (obj is bool)
        {
            variantType = PropertyType.Bool;
        }
        else if (obj is string)
        {
            variantType = PropertyType.String;
        }
        else
        {
            throw new NotSupportedException();
        }
        StreamHelper.woi(stream, (int)variantType);
        return WriteValue(stream, obj, variantType) + 4;
    }

    /// <summary>
    /// Returns the number of bytes written. The value is first passed by reference to
    /// StreamHelper.wok, so that call may change it.
    /// </summary>
    public int Serialize(Stream stream)
    {
        int size = StreamHelper.woi(stream, (int)type);
        if ((type & PropertyType.Vector) == PropertyType.Vector)
        {
            size += WriteVector(stream, (IList)value);
        }
        else if (get_Id() != 0)
        {
            size += WriteValue(stream, value, type);
        }
        else if (value != null)
        {
            stream.Position -= 4;
            size = WriteDictionary(stream, (Dictionary<int, string>)value);
        }
        StreamHelper.wok(stream, ref size);
        return size;
    }

    /// <summary>
    /// Writes the entry count, then each key followed by its string. The sum of the byte counts
    /// returned by the helpers is the result. Entries are written in the Dictionary's enumeration
    /// order.
    /// </summary>
    private int WriteDictionary(Stream stream, Dictionary<int, string> dictionary)
    {
        int size = 0;
        int count = dictionary.Count;
        size += StreamHelper.woi(stream, count);
        foreach (KeyValuePair<int, string> entry in dictionary)
        {
            size += StreamHelper.woi(stream, entry.Key);
            size += StreamHelper.woj(stream, entry.Value);
        }
        return size;
    }

    private int WriteVector(Stream stream, IList list)
    {
        int count = list.Count;
        StreamHelper.woi(stream, count);
        // The 4 bytes of the count are counted as sizeof(uint) instead of the value woi returns.
        int size = sizeof(uint);
        PropertyType elementType = type & ~PropertyType.Vector;
        for (int i = 0; i < count; i++)
        {
            size += WriteValue(stream, list[i], elementType);
        }
        return size;
    }

    private int WriteValue(Stream stream, object obj, PropertyType valueType)
    {
        int size = 0;
        switch (valueType)
        {
            case PropertyType.Empty:
            case PropertyType.Null:
                break;
            case PropertyType.Int16:
                size += StreamHelper.wok(stream, (short)obj);
                break;
            case PropertyType.Int32:
            case PropertyType.Int:
                size += StreamHelper.woi(stream, (int)obj);
                break;
            case PropertyType.Double:
                size += StreamHelper.wok(stream, (double)obj);
                break;
            case PropertyType.Bool:
                size += StreamHelper.woi(stream, (bool)obj ? 1 : 0);
                break;
            case PropertyType.Object:
                size += WriteVariant(stream, obj);
                break;
            case PropertyType.UInt32:
                size += StreamHelper.woi(stream, (int)(uint)obj);
                break;
            case PropertyType.AsciiString:
                size += StreamHelper.woj(stream, (string)obj);
                break;
            case PropertyType.String:
                size += StreamHelper.wok(stream, (string)obj);
                break;
            // A TimeSpan is accepted by treating its Ticks as binary DateTime data. Then the UTC
            // conversion (skipped for Id 10) and the tick offset are applied. For example, a date
            // whose Ticks are 504911232000000010 is written as the 8-byte value 10.
            case PropertyType.DateTime:
                {
                    DateTime date;
                    if (obj is TimeSpan)
                    {
                        TimeSpan span = (TimeSpan)obj;
                        date = DateTime.FromBinary(span.Ticks);
                    }
                    else
                    {
                        date = (DateTime)obj;
                    }
                    if (get_Id() != 10)
                    {
                        date = date.ToUniversalTime();
                    }
                    ulong fileTime = (ulong)(date.Ticks - 504911232000000000);
                    byte[] bytes = BitConverter.GetBytes(fileTime);
                    stream.Write(bytes, 0, bytes.Length);
                    size += bytes.Length;
                    break;
                }
            case PropertyType.Blob:
                size += WriteBlob(stream, (byte[])obj);
                break;
            default:
                throw new NotSupportedException();
        }
        return size;
    }

    /// <summary>
    /// Writes the length as a 4-byte prefix, then the raw bytes. The result is that prefix's byte
    /// count plus the data length.
    /// </summary>
    private int WriteBlob(Stream stream, byte[] data)
    {
        int size = 0;
        int length = data.Length;
        size += StreamHelper.woi(stream, length);
        stream.Write(data, 0, length);
        size += length;
        return size;
    }

    /// <summary>
    /// Stores the value and the type only for the listed types, and returns true. For any other
    /// type nothing changes and false is returned. The value is not checked against the type, so a
    /// mismatch appears only when WriteValue casts it.
    /// </summary>
    public bool SetValue(object obj, PropertyType valueType)
    {
        switch (valueType)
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
                set_Value(obj);
                set_VarType((VarEnum)valueType);
                return true;
            default:
                return false;
        }
    }

    #region misc

    public object get_Value()
    {
        return value;
    }

    public void set_Value(object newValue)
    {
        value = newValue;
    }

    public VarEnum get_VarType()
    {
        return (VarEnum)type;
    }

    public void set_VarType(VarEnum varType)
    {
        type = (PropertyType)varType;
    }

    public string get_Name()
    {
        return name;
    }

    public void set_Name(string newName)
    {
        name = newName;
    }

    /// <summary>
    /// Orders properties by Id alone. A non-PropertyValue argument throws InvalidCastException from
    /// the cast. A null argument throws NullReferenceException from the Id read.
    /// </summary>
    public int CompareTo(object obj)
    {
        PropertyValue other = (PropertyValue)obj;
        return get_Id().CompareTo(other.get_Id());
    }
    #endregion
}

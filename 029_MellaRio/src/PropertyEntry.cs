/*
 * Reads and writes one typed property value: a four-byte type word, followed by either one value
 * or a count-prefixed vector of values. ReadValue sets valueType from the type word and fills
 * rawValue through ReadVector or ReadSingleValue. Write reverses this through WriteVector or
 * WriteSingleValue, and writes an entry with identifier 0 as a dictionary of identifier and name
 * pairs. Object-typed values nest a second type word, which ReadVariant and WriteVariant handle.
 * SetValue, SetRawValue and SetValueType fill the same two fields that Write serializes, and
 * CompareTo orders entries by identifier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using Spire.CompoundFile.XLS;
using Spire.CompoundFile.XLS.Net;

[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
internal partial class PropertyEntry :
    IPropertyData, IComparable
{
    /// <summary>
    /// Tests the VectorIdFlag bit of the identifier, not of the value type; for example, identifier
    /// 0x1000005 is a vector identifier whose BaseId is 5.
    /// </summary>
    public bool IsVectorType()
    {
        return (this.GetId() & VectorIdFlag) != 0;
    }

    public int BaseId()
    {
        // Plain identifiers come back unchanged; subtracting the flag is exact only because
        // IsVectorType has just confirmed the bit is set.
        if (!this.IsVectorType())
            return this.GetId();
        return this.GetId() - VectorIdFlag;
    }

    int IPropertyData.Id
    {
        // Reads and writes the id field directly, bypassing SetId.
        get { return this.id; }
        set { this.id = value; }
    }

    /// <summary>
    /// Leaves id at 0 and name and value null; an entry left at identifier 0 is written by Write as
    /// a dictionary.
    /// </summary>
    internal PropertyEntry()
    {

    }

    public PropertyEntry(int id)
    {
        this.SetId(id);
    }

    /// <summary>
    /// The Vector bit of the type word chooses between a count-prefixed list and one value;
    /// remaining is passed down as a length budget, and the string and variant reads subtract 4
    /// from it.
    /// </summary>
    public void ReadValue(Stream stream, int remaining)
    {

        byte[] buffer = new byte[4];
        // buffer is scratch space for the four-byte read of the type word.
        this.valueType = (PropertyType)StreamBinaryHelper.ReadInt32(stream, buffer);

        if ((this.valueType & PropertyType.Vector) != 0)
            this.rawValue = this.ReadVector(stream, remaining);
        else
            this.rawValue = this.ReadSingleValue(this.valueType, stream, remaining);
    }

    private IList ReadVector(Stream stream, int remaining)
    {
        byte[] buffer = new byte[4];
        int count = StreamBinaryHelper.ReadInt32(stream, buffer);
        // Bounds the count by the bytes left in the stream before the array is sized, so a corrupt
        // count throws here instead of driving a huge allocation.
        if (count < 0 || count > stream.Length - stream.Position)
            throw new Exception();
        // Clearing the Vector bit leaves the element type, so a vector of String entries reads
        // each element as String.
        var singleType = this.valueType & ~PropertyType.Vector;
        // Int32 and Int elements go into int[] and string elements into string[]; every other
        // element type, including Int16 and UInt32, is boxed into object[].
        var list = this.CreateArray(singleType, count);
        for (int i = 0; i < count; ++i)
        {
            // Every element gets the same budget, remaining less 4 for the count word.
            list[i] = ReadSingleValue(singleType, stream, remaining - 4);
            // Vector elements of 16 bits are packed, without the padding of a single value.
            if (singleType == Spire.CompoundFile.XLS.PropertyType.Int16)
                stream.Position -= 2;
        }
        return list;
    }

    private IList CreateArray(PropertyType vt, int count)
    {
        switch (vt)
        {
            case Spire.CompoundFile.XLS.PropertyType.Int32:
            case Spire.CompoundFile.XLS.PropertyType.Int:
                return new int[count];

            case Spire.CompoundFile.XLS.PropertyType.AsciiString:
            case Spire.CompoundFile.XLS.PropertyType.String:
                return new string[count];

            default:
                return new object[count];
        }
    }

    /// <summary>
    /// Reads one value of type vt at the current position and returns it boxed. Empty and Null
    /// consume no bytes and return null, and any type not listed throws NotImplementedException.
    /// buffer holds eight bytes because the widest fixed reads are the eight-byte Double and
    /// DateTime.
    /// </summary>
    private object ReadSingleValue(PropertyType vt, Stream stream, int remaining)
    {
        byte[] buffer = new byte[8];
        object value = null;
        switch (vt)
        {
            case Spire.CompoundFile.XLS.PropertyType.Int16:
                value = StreamBinaryHelper.ReadInt16(stream, buffer);
                // Skips two padding bytes so that a single Int16 takes four bytes; ReadVector
                // rewinds this skip for vector elements.
                stream.Position += 2;
                break;

            case Spire.CompoundFile.XLS.PropertyType.UInt32:
                // Reinterprets the bits, so a stored word of -1 reads as 4294967295.
                value = (uint)StreamBinaryHelper.ReadInt32(stream, buffer);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Int32:
            case Spire.CompoundFile.XLS.PropertyType.Int:
                value = StreamBinaryHelper.ReadInt32(stream, buffer);
                break;

            case Spire.CompoundFile.XLS.PropertyType.AsciiString:
                value = StreamBinaryHelper.ReadAnsiString(stream, remaining - 4);
                break;

            case Spire.CompoundFile.XLS.PropertyType.String:
                value = StreamBinaryHelper.ReadUnicodeString(stream, remaining - 4);
                break;

            case Spire.CompoundFile.XLS.PropertyType.DateTime:
                value = this.ReadDateTime(stream, buffer);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Blob:
                value = this.ReadBlob(stream, buffer);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Bool:
                // Any nonzero word reads as true, not only 1.
                value = StreamBinaryHelper.ReadInt32(stream, buffer) != 0;
                break;

            case Spire.CompoundFile.XLS.PropertyType.Double:
                value = StreamBinaryHelper.ReadDouble(stream, buffer);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Object:
                // Object values carry their own type word, read by ReadVariant.
                value = this.ReadVariant(stream, remaining - 4);
                break;

            case Spire.CompoundFile.XLS.PropertyType.ClipboardData:
                value = this.ReadClipboardData(stream, buffer);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Empty:
            case Spire.CompoundFile.XLS.PropertyType.Null:
                value = null;
                break;

            default:
                throw new NotImplementedException();
        }

        return value;
    }

    /// <summary>
    /// Reads eight bytes as a signed count and adds a fixed tick offset to get DateTime ticks;
    /// WriteSingleValue subtracts the same offset.
    /// </summary>
    private object ReadDateTime(Stream stream, byte[] buffer)
    {
        long filetime;
        DateTime utcDateTime;

        stream.Read(buffer, 0, 8);
        filetime = BitConverter.ToInt64(buffer, 0);
        filetime += 504911232000000000;
        utcDateTime = new DateTime(filetime);

        // new DateTime(long) has Unspecified kind, which ToLocalTime treats as UTC; identifier
        // 0x0a skips this conversion here, and it skips the matching ToUniversalTime on write.
        if (this.GetId() != 0x0a)
            utcDateTime = utcDateTime.ToLocalTime();


        return utcDateTime;
    }

    private object ReadBlob(Stream stream, byte[] buffer)
    {
        // A blob is a four-byte length followed by that many bytes.
        int length = StreamBinaryHelper.ReadInt32(stream, buffer);
        if (length < 0 || length > stream.Length - stream.Position)
            throw new Exception();
        byte[] ret = new byte[length];
        // A short read throws, so a truncated blob is never returned as partly filled.
        if (stream.Read(ret, 0, length) != length)
            throw new Exception();
        return ret;
    }

    private object ReadClipboardData(Stream stream, byte[] buffer)
    {
        // Parsing and the stream position after it are left to ClipboardData.Parse.
        ClipboardData cd = new ClipboardData();
        cd.Parse(stream);
        return cd;
    }

    private object ReadVariant(Stream stream, int remaining)
    {
        byte[] buffer = new byte[4];
        PropertyType vt = (PropertyType)StreamBinaryHelper.ReadInt32(stream, buffer);
        // The budget drops by 4 for the nested type word just read.
        return this.ReadSingleValue(vt, stream, remaining - 4);
    }

    /// <summary>
    /// Chooses the nested type word from the runtime type of data; only int, string, bool and
    /// double are mapped, and anything else throws. The return value adds 4 for the type word to
    /// the bytes of the value.
    /// </summary>
    private int WriteVariant(Stream stream, object data)
    {
        PropertyType vt;

        if (data is int)
            vt = Spire.CompoundFile.XLS.PropertyType.Int32;
        else if (data is string)
            vt = Spire.CompoundFile.XLS.PropertyType.String;
        else if (data is bool)
            vt = Spire.CompoundFile.XLS.PropertyType.Bool;
        else if (data is double)
            vt = Spire.CompoundFile.XLS.PropertyType.Double;
        else
            throw new NotImplementedException();

        StreamBinaryHelper.WriteInt32(stream, (int)vt);
        return this.WriteSingleValue(stream, data, vt) + 4;
    }

    /// <summary>
    /// Returns the number of bytes counted for this property, type word included. The vector test
    /// comes before the identifier test, so a vector at identifier 0 is still written as a vector.
    /// </summary>
    public int Write(Stream stream)
    {
        int ret;

        ret = StreamBinaryHelper.WriteInt32(stream, (int)this.valueType);

        if ((this.valueType & PropertyType.Vector) == PropertyType.Vector)
            ret += this.WriteVector(stream, (IList)this.rawValue);
        else if (this.GetId() != 0)
            ret += this.WriteSingleValue(stream, this.rawValue, this.valueType);
        else
        {
            // The dictionary (identifier 0) has no type word, so the four bytes just written are
            // rewound and overwritten; the dictionary's size already counts the count word.
            stream.Position -= 4;
            // ret is assigned, not added to, because the four type-word bytes were overwritten.
            ret = this.WriteDictionary(stream, (Dictionary<int, string>)this.rawValue);
        }

        // AsciiString values skip the AlignStream call; every other type passes through it with
        // the running count.
        if (this.valueType != Spire.CompoundFile.XLS.PropertyType.AsciiString)
            StreamBinaryHelper.AlignStream(stream, ref ret);

        return ret;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private int WriteDictionary(Stream stream, Dictionary<int, string> dict)
    {
        int ret;
        int max;

        ret = 0;
        max = dict.Count;
        ret += StreamBinaryHelper.WriteInt32(stream, max);

        foreach (var item in dict)
        {
            ret += StreamBinaryHelper.WriteInt32(stream, item.Key);
            ret += StreamBinaryHelper.WriteString(stream, item.Value, false);
        }

        return ret;
    }

    private int WriteVector(Stream stream, IList list)
    {
        int ret;
        int count;
        PropertyType vt;

        ret = 0;
        count = list.Count;
        // The count word is tallied as a fixed 4 bytes.
        StreamBinaryHelper.WriteInt32(stream, count);
        ret += 4;
        vt = this.valueType & ~PropertyType.Vector;

        for (int i = 0; i < count; ++i)
            ret += this.WriteSingleValue(stream, list[i], vt);

        return ret;
    }

    /// <summary>
    /// Unboxes value to the type ReadSingleValue returns for vt; unboxing must match exactly, so
    /// for example a boxed int stored under Int16 throws InvalidCastException.
    /// </summary>
    private int WriteSingleValue(Stream stream, object value, PropertyType vt)
    {
        int ret = 0;

        switch (vt)
        {
            case Spire.CompoundFile.XLS.PropertyType.Int16:
                ret += StreamBinaryHelper.WriteInt16(stream, (short)value);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Int32:
            case Spire.CompoundFile.XLS.PropertyType.Int:
                ret += StreamBinaryHelper.WriteInt32(stream, (int)value);
                break;

            case Spire.CompoundFile.XLS.PropertyType.UInt32:
                // Writes the same bits back, so 4294967295 becomes a word of -1.
                ret += StreamBinaryHelper.WriteInt32(stream, (int)(uint)value);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Double:
                ret += StreamBinaryHelper.WriteDouble(stream, (double)value);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Object:
                ret += this.WriteVariant(stream, value);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Bool:
                bool val = (bool)value;
                ret += StreamBinaryHelper.WriteInt32(stream, val ? 1 : 0);
                break;

            case Spire.CompoundFile.XLS.PropertyType.AsciiString:
                ret += StreamBinaryHelper.WriteString(stream, (string)value, false);
                break;

            case Spire.CompoundFile.XLS.PropertyType.String:
                ret += StreamBinaryHelper.WriteString(stream, (string)value);
                break;

            case Spire.CompoundFile.XLS.PropertyType.DateTime:
                DateTime utc = (DateTime)value;
                if (this.GetId() != 0x0a)
                    utc = utc.ToUniversalTime();
                // A DateTime whose Ticks equal the offset writes 0.
                ulong filetime = (ulong)(utc.Ticks - 504911232000000000);
                byte[] buf = BitConverter.GetBytes(filetime);
                stream.Write(buf, 0, buf.Length);
                ret += buf.Length;
                break;

            case Spire.CompoundFile.XLS.PropertyType.Blob:
                byte[] buffer = (byte[])value;
                ret += this.WriteBlob(stream, buffer);
                break;

            case Spire.CompoundFile.XLS.PropertyType.ClipboardData:
                ClipboardData cd = (ClipboardData)value;
                ret += this.WriteClipboardData(stream, cd);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Empty:
            case Spire.CompoundFile.XLS.PropertyType.Null:
                break;

            default:
                throw new NotImplementedException();
        }
        return ret;
    }

    private int WriteClipboardData(Stream stream, ClipboardData cd)
    {
        return cd.Serialize(stream);
    }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    private int WriteBlob(Stream stream, byte[] value)
    {
        int ret = 0;
        int length = value.Length;
        ret += StreamBinaryHelper.WriteInt32(stream, length);
        stream.Write(value, 0, length);
        ret += length;
        return ret;
    }

    /// <summary>
    /// Stores value and vt and returns true for the listed types; any other type leaves the entry
    /// unchanged and returns false. value is not checked against vt, so a mismatch surfaces only
    /// when Write casts it.
    /// </summary>
    public bool SetValue(object value, PropertyType vt)
    {
        bool ret = false;
        switch (vt)
        {
            case Spire.CompoundFile.XLS.PropertyType.AsciiStringArray:
            case Spire.CompoundFile.XLS.PropertyType.AsciiString:
            case Spire.CompoundFile.XLS.PropertyType.StringArray:
            case Spire.CompoundFile.XLS.PropertyType.String:
            case Spire.CompoundFile.XLS.PropertyType.Empty:
            case Spire.CompoundFile.XLS.PropertyType.Null:
            case Spire.CompoundFile.XLS.PropertyType.Int16:
            case Spire.CompoundFile.XLS.PropertyType.Int32:
            case Spire.CompoundFile.XLS.PropertyType.Int:
            case Spire.CompoundFile.XLS.PropertyType.DateTime:
            case Spire.CompoundFile.XLS.PropertyType.UInt32:
            case Spire.CompoundFile.XLS.PropertyType.Blob:
            case Spire.CompoundFile.XLS.PropertyType.Bool:
            case Spire.CompoundFile.XLS.PropertyType.Double:
            case Spire.CompoundFile.XLS.PropertyType.Object:
            case Spire.CompoundFile.XLS.PropertyType.ObjectArray:
            case Spire.CompoundFile.XLS.PropertyType.Vector:
                this.SetRawValue(value);
                // SetValueType takes VarEnum, so vt is cast through it and back to PropertyType.
                this.SetValueType((VarEnum)vt);
                ret = true;
                break;

            default:
                ret = false;
                break;
        }

        return ret;
    }

    object IPropertyData.Value
    {
        get { return this.rawValue; }
    }

    public void SetRawValue(object value)
    {
        this.rawValue = value;
    }

    VarEnum IPropertyData.Type
    {
        get { return (VarEnum)this.valueType; }
    }

    public void SetValueType(VarEnum value)
    {
        this.valueType = (PropertyType)value;
    }

    string IPropertyData.Name
    {
        get { return this.name; }
    }

    public void SetName(string value)
    {
        this.name = value;
    }

    public int CompareTo(object obj)
    {
        var p = (PropertyEntry)obj;
        // Sorts by ascending identifier; obj must be a PropertyEntry.
        return this.GetId().CompareTo(p.GetId());
    }

    private int id;
    private string name;

    /// <summary>
    /// Holds the full type word, Vector bit included, exactly as read or as set.
    /// </summary>
    public PropertyType valueType;

    /// <summary>
    /// Holds a list for vectors, and for identifier 0 the Dictionary&lt;int, string&gt; that Write
    /// expects.
    /// </summary>
    public object rawValue;

    /// <summary>
    /// Marks vector identifiers; it is separate from the Vector bit in valueType.
    /// </summary>
    private const int VectorIdFlag = 0x1000000;
}

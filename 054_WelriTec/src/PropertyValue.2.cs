using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Spire.CompoundFile.Doc;

/// <summary>
/// Represents a summary or document property of a certain type for a CompoundFile. 
/// </summary>
internal partial class PropertyValue : IVariantValue, IComparable
{
    internal PropertyValue()
    { }

    //The mask to signal that the property is extended.
    private const int HAS_EXTENDED = 0x01000000;
    private const int EXTENDED_MASK = 0;
    private int _id;
    private string _name;

    //the type of this property
    /// <summary>
    /// The type of this property, from the library
    /// of possible types.
    /// </summary>
    /// <value>One of the valid VT_xxx types.</value>
    public PropertyType Kind;

    //the value for this property
    /// <summary>
    /// The value of this property.
    /// </summary>
    /// <value>The valids types according to the type variable</value>
    public object Data;

    /// <summary>
    /// Returns true if the property has an extended ID.
    /// </summary>
    /// <value>Returns true or false depending on the condition of the ID</value>
    public bool IsVector
    {
        // The flag is checked on the identifier, not on Kind; ElementCount subtracts it, which
        // equals clearing the bit only because the bit is known to be set.
        get { return (RawCount & HAS_EXTENDED) != 0; }
    }

    /// <summary>
    /// The actual id, without potential extention masking.
    /// </summary>
    /// <value>Return the full Id depending on the end condition of the extended mask</value>
    public int ElementCount
    {
        get
        {
            if (IsVector)
            {
                return RawCount - HAS_EXTENDED;
            }
            else
            {
                return RawCount;
            }
        }
    }  // ElementCount


    /// <summary>
    /// The id of this property, used for comparison purposes.
    /// </summary>
    /// <value>The ID of this property</value>
    public int RawCount
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }	// RawCount

    /// <summary>
    /// For internal use.
    /// </summary>
    /// <param name="id">ID of the property as an int</param>
    public PropertyValue(int id)
    {
        RawCount = id;
    }  // ctor

    /// <summary>
    /// Internal method used to get stream-form data.
    /// </summary>
    /// <param name="stream">The stream containing the properties</param>
    /// <param name="length">The length of the properties</param>
    public void ReadValue(Stream stream, int length)
    {
        byte[] data = new byte[4];

        Kind = (PropertyType)StreamHelper.ReadInt32(stream, data);

        // A set vector flag means a count followed by that many values of the base type.
        if ((Kind & PropertyType.Vector) != 0)
        {
            Data = GetArray(stream, length);
        }
        else
        {
            Data = GetValue(Kind, stream, length);
        }

        // Strings read as ANSI are relabelled as Unicode, so a later Serialize writes them in
        // Unicode form. The AsciiString test is bitwise and also matches any type sharing its
        // bits.
        if ((Kind & PropertyType.AsciiString) == PropertyType.AsciiString)
        {
            Kind &= ~PropertyType.AsciiString;
            Kind |= PropertyType.String;
        }
    }	//ReadValue

    private IList GetArray(Stream stream, int length)
    {
        byte[] data = new byte[4];

        //get the number of items to expect
        int size = StreamHelper.ReadInt32(stream, data);

        // Rejects a negative count or one that could not fit in the bytes left, so a corrupt
        // header never allocates an oversized array.
        if (size < 0 || size > stream.Length - stream.Position)
        {
            throw new Exception();
        }

        //get the type, masking off the vector indicator
        PropertyType type = this.Kind &
            ~PropertyType.Vector;

        IList arrayPropData = GetArray(type, size);

        for (int col = 0; col < size; ++col)
        {
            // Each element receives the same remaining length, not a share of it, so string
            // elements are bounded by the whole entry.
            arrayPropData[col] = GetValue(type, stream, length - 4);
            // 16-bit vector elements are packed with no per-element padding.
            if (type == PropertyType.Int16)
            {
                stream.Position -= 2;
            }
        }	//for each thing to read

        return arrayPropData;
    }  // GetArray

    /// <summary>
    /// Strings and integers get typed arrays so element assignment stays type-checked; every other
    /// type falls back to object[].
    /// </summary>
    private IList GetArray(PropertyType type, int size)
    {
        switch (type)
        {
            case PropertyType.AsciiString:
            case PropertyType.String:
                //string has special array type
                return new string[size];
            case PropertyType.Int32:
            case PropertyType.Int:
                return new int[size];
            case PropertyType.Object:
            default:
                return new object[size];
        }	//switch, get type of array to return
    }	//GetArray


    private object GetValue(PropertyType type, Stream stream, int length)
    {
        byte[] data = new byte[8];

        //assume the value is null until we load it,
        //this should never trickle back to the caller
        object value = null;

        switch (type)
        {
            case PropertyType.Empty:
            case PropertyType.Null:
                //these have no associated data
                value = null;
                break;
            case PropertyType.Int16:
                value = StreamHelper.ReadInt16(stream, data);
                // A two-byte value occupies a four-byte slot, so the position skips the two
                // padding bytes. The matching write emits only two bytes and relies on the padding
                // step.
                stream.Position += 2;
                break;
            case PropertyType.Int32:
                value = StreamHelper.ReadInt32(stream, data);
                break;
            case PropertyType.Double:
                value = StreamHelper.ReadDouble(stream, data);
                break;
            case PropertyType.Bool:
                //0 = false, anything else is true.
                value = StreamHelper.ReadInt32(stream, data) != 0;
                break;
            case PropertyType.DateTime:
                value = GetDateTimeValue(stream, data);
                break;
            case PropertyType.Blob:
                value = GetStreamValue(stream, data);
                break;
            case PropertyType.ClipboardData:
                value = GetClipboardValue(stream, data);
                break;
            case PropertyType.Object:
                // The stored type takes four more bytes, so the length left for the nested value
                // shrinks by four; the nested read subtracts another four.
                value = GetOlePropertyValue(stream, length - 4);
                break;
            case PropertyType.AsciiString:
                value = StreamHelper.ReadAnsiString(stream, length - 4);
                break;
            case PropertyType.String:
                value = StreamHelper.ReadUnicodeString(stream, length - 4);
                break;
            case PropertyType.UInt32:
                value = (uint)StreamHelper.ReadInt32(stream, data);
                break;
            case PropertyType.Int:
                value = StreamHelper.ReadInt32(stream, data);
                break;
            default:
                throw new NotSupportedException();
        }	//
        return value;
    }	//Get value


    private object GetStreamValue(Stream stream, byte[] data)
    {
        int length = StreamHelper.ReadInt32(stream, data);

        // Same guard for binary data: a negative or oversize length fails before allocating the
        // buffer.
        if (length < 0 || length > stream.Length - stream.Position)
        {
            throw new Exception();
        }

        byte[] val = new byte[length];

        // A short read means the stream ended inside the data.
        if (stream.Read(val, 0, length) != length)
        {
            throw new Exception();
        }
        return val;
    }

    private object GetClipboardValue(Stream stream, byte[] data)
    {
        ClipboardValue val = new ClipboardValue();

        val.Parse(stream);

        return val;
    }

    private object GetDateTimeValue(Stream stream, byte[] data)
    {
        // The constant is the tick count of the stored epoch measured from DateTime.MinValue;
        // adding it turns the stored 64-bit count of 100-ns intervals into DateTime ticks, and the
        // write path subtracts the same value.
        const long factor = 504911232000000000L;

        // The read count is not checked, so a stream that ends early leaves stale bytes from an
        // earlier read in the buffer.
        stream.Read(data, 0, 8);

        long tick = BitConverter.ToInt64(data, 0) + factor;

        DateTime dt = new DateTime(tick);

        // Only the entry with identifier 10 keeps the stored value as is; every other date is
        // converted to local time here and back to universal time on write, so both checks must
        // stay in step.
        if (RawCount != 10)
            dt = dt.ToLocalTime();
        return dt;
    }

    /// <summary>
    /// Get a value with the type of an Object.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    private object GetOlePropertyValue(Stream stream, int length)
    {
        byte[] data = new byte[4];

        PropertyType type = (PropertyType)StreamHelper.ReadInt32(stream, data);

        return this.GetValue(type, stream, length - 4);
    }	//GetOleProperty

    private int WriteOlePropertyValue(Stream stream, object val)
    {
        PropertyType type;
        // Only int, bool, string and double can be nested; each is written with its own type
        // marker first, which the extra four bytes account for.
        if (val is int)
            type = PropertyType.Int32;
        else if (val is bool)
            type = PropertyType.Bool;
        else if (val is string)
            type = PropertyType.String;
        else if (val is double)
            type = PropertyType.Double;
        else
            throw new NotSupportedException();

        StreamHelper.WriteInt32(stream, (int)type);
        return this.Write(stream, val, type) + 4;
    }

    /// <summary>
    /// Serializes the value to the stream. 
    /// </summary>
    /// <param name="stream">The stream to write to.</param>
    /// <returns>The number of bytes written to the stream.</returns>
    public int Serialize(Stream stream)
    {
        int length = StreamHelper.WriteInt32(stream, (int)Kind);

        if ((Kind & PropertyType.Vector) == PropertyType.Vector)
        {
            length += this.Write(stream, (IList)this.Data);
        }
        else if (this.RawCount == 0)
        {
            if (this.Data != null)
            {
                //the dictionary is written without a type marker
                stream.Position -= 4;
                length = this.Write(stream, (Dictionary<int, string>)this.Data);
            }
        }
        else
        {
            length += this.Write(stream, this.Data, Kind);
        }

        // Pads the entry to a four-byte boundary and adds the padding to the returned length.
        StreamHelper.WritePadding(stream, ref length);
        return length;
    }	//Serialize

    private int Write(Stream stream, Dictionary<int, string> dic)
    {
        int length = 0;

        //write all dictionary entries
        length += StreamHelper.WriteInt32(stream, dic.Count);
        foreach (KeyValuePair<int, string> kv in dic)
        {
            length += StreamHelper.WriteInt32(stream, kv.Key);
            length += StreamHelper.WriteAnsiString(stream, kv.Value);
        }	//foreach
        return length;
    }  // Write

    private int Write(Stream stream, IList array)
    {
        //number of entries in the list
        int size = array.Count;
        StreamHelper.WriteInt32(stream, size);

        //always start writing the array data at 4.
        int arrayOffset = 4;
        PropertyType type = this.Kind & ~PropertyType.Vector;

        //for every entry in the array
        for (int row = 0; row < size; ++row)
        {
            arrayOffset += this.Write(stream, array[row], type);
        }	//for every row in the list

        return arrayOffset;
    }  // Write

    private int Write(Stream stream, object val, PropertyType type)
    {
        int length = 0;
        DateTime dt;

        switch (type)
        {
            case PropertyType.Empty:
            case PropertyType.Null:
                //these have no associated data
                break;
            case PropertyType.Int16:
                length += StreamHelper.WriteInt16(stream, (short)val);
                break;
            case PropertyType.Int32:
                length += StreamHelper.WriteInt32(stream, (int)val);
                break;
            case PropertyType.UInt32:
                // The unsigned value is reinterpreted as int so all 32 bits are written; values
                // over int.MaxValue become negative but keep their bits.
                length += StreamHelper.WriteInt32(stream, (int)(uint)val);
                break;
            case PropertyType.Double:
                length += StreamHelper.WriteDouble(stream, (double)val);
                break;
            case PropertyType.Bool:
                bool b = (bool)val;
                length += StreamHelper.WriteInt32(stream, b ? 1 : 0);
                break;
            case PropertyType.DateTime:
                if (val is TimeSpan)
                {
                    // A TimeSpan's ticks are read as a binary DateTime value, so the span is
                    // treated as a point in time measured from DateTime.MinValue.
                    dt = DateTime.FromBinary(((TimeSpan)val).Ticks);
                }
                else
                {
                    dt = (DateTime)val;
                }
                if (this.RawCount != 10)
                {
                    dt = dt.ToUniversalTime();
                }
                const Int64 factor = 504911232000000000L;
                // A date before the stored epoch gives a negative difference, which the unsigned
                // cast wraps to a large value.
                ulong tick = (ulong)(dt.Ticks - factor);
                byte[] data = BitConverter.GetBytes(tick);
                stream.Write(data, 0, data.Length);
                length += data.Length;
                break;
            case PropertyType.Blob:
                length += this.Write(stream, (byte[])val);
                break;
            case PropertyType.AsciiString:
                length += StreamHelper.WriteAnsiString(stream, (string)val);
                break;
            case PropertyType.Int:
                length += StreamHelper.WriteInt32(stream, (int)val);
                break;
            case PropertyType.Object:
                length += WriteOlePropertyValue(stream, val);
                break;
            case PropertyType.String:
                length += StreamHelper.WriteUnicodeString(stream, (string)val);
                break;
            default:
                throw new NotSupportedException();
        }	//
        return length;
    }	//Write

    private int Write(Stream stream, byte[] val)
    {
        int length = 0;
        int size = val.Length;

        length += StreamHelper.WriteInt32(stream, size);
        stream.Write(val, 0, size);
        length += size;

        return length;
    }  // Write

    /// <summary>
    /// Determine if the object provided is compatible with the
    /// type provided, and if so store both in this property.
    /// </summary>
    /// <param name="obj">The object in question</param>
    /// <param name="type">The type to check against</param>
    /// <returns>True if compatible, false if not.</returns>
    public bool IsCompatible(object obj, PropertyType type)
    {
        // Any listed type is accepted without checking obj against it; the value and type are
        // stored as given, and unlisted types leave the entry unchanged.
        bool result = false;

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
                Value = obj;
                VarType = (VarEnum)type;
                result = true;
                break;
        }   //end switch
        return result;
    }  // IsCompatible

    /// <summary>
    /// The unencoded data from the value member.
    /// </summary>
    /// <value>Object where type is depending on the PropertyType of the object which is unencoded</value>
    public object Value
    {
        get
        {
            return this.Data;
        }
        set
        {
            this.Data = value;
        }
    }  // Value


    /// <summary>
    /// The encoded type representation of the type member.
    /// </summary>
    /// <value>The type of object for this property.</value>
    public VarEnum VarType
    {
        get
        {
            return (VarEnum)Kind;
        }
        set
        {
            Kind = (PropertyType)value;
        }
    }	//Vartype


    /// <summary>
    /// The name of the property.
    /// </summary>
    public string Text
    {
        get { return _name; }
    }  // Text

    /// <summary>
    /// Sets the name of the property.
    /// </summary>
    public string Label
    {
        set { _name = value; }
    }  // Label

    /// <summary>
    /// Returns a comparison between this property
    /// and another object (if provided).
    /// </summary>
    /// <param name="obj">An object to compare to</param>
    /// <returns>The difference of the ids</returns>
    public int CompareTo(Object obj)
    {
        PropertyValue p = (PropertyValue)obj;

        // Identifiers are ordered ascending. A null or non-PropertyValue argument throws.
        return RawCount.CompareTo(p.RawCount);
    }  // CompareTo
}	//PropertyValue

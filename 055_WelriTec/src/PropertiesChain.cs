using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc;
using ComTypes = System.Runtime.InteropServices.ComTypes;

/// <summary>
/// Class representing a single property item of a property set.
/// </summary>
internal class PropertiesChain : IPropertyItem, IComparable
{
    #region Fields
    private const int priorityFlagMask = 0x01000000;
    private const int maxPriority = 0x00000000;

    private int priorityAndHeader;
    private string name;

    /// <summary>
    /// Type of the property.
    /// </summary>
    public PropertyType Kind;
   
    /// <summary>
    /// Value od the property.
    /// </summary>
    public object Value;
    #endregion

    #region Constructors
    internal PropertiesChain()
    {
    }

    public PropertiesChain(int id)
    {
        SetId(id);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets whether the identifier carries the flag bit.
    /// </summary>
    public bool IsFlagged
    {
        get
        {
            return (Id & priorityFlagMask) != 0;
        }
    }

    /// <summary>
    /// Gets the identifier without the flag bit.
    /// </summary>
    public int FlaglessId
    {
        get
        {
            if (!IsFlagged)
            {
                return Id;
            }
            // Subtracting the mask clears the flag bit only because IsFlagged has already
            // confirmed it is set.
            return Id - priorityFlagMask;
        }
    }

    /// <summary>
    /// Gets the property identifier.
    /// </summary>
    public int Id
    {
        get
        {
            return priorityAndHeader;
        }
    }

    int IPropertyItem.Id
    {
        get { return Id; }
    }

    /// <summary>
    /// Sets the property identifier.
    /// </summary>
    public void SetId(int value)
    {
        priorityAndHeader = value;
    }

    /// <summary>
    /// Gets the value of the property.
    /// </summary>
    public object Value2
    {
        get { return Value; }
    }

    object IPropertyItem.Value
    {
        get { return Value2; }
    }

    /// <summary>
    /// Sets the value of the property.
    /// </summary>
    public void SetValue(object value)
    {
        Value = value;
    }

    /// <summary>
    /// Gets the name of the property.
    /// </summary>
    public string Name
    {
        get { return name; }
    }

    string IPropertyItem.Name
    {
        get { return Name; }
    }

    /// <summary>
    /// Sets the name of the property.
    /// </summary>
    public void SetName(string value)
    {
        name = value;
    }

    /// <summary>
    /// Gets the type of the value representation in file.
    /// </summary>
    public VarEnum VarType
    {
        get { return (VarEnum)Kind; }
    }

    VarEnum IPropertyItem.Type
    {
        get { return VarType; }
    }

    /// <summary>
    /// Sets the type of the value representation in file.
    /// </summary>
    public void SetVarType(VarEnum value)
    {
        Kind = (PropertyType)value;
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Binary file reading method.
    /// </summary>
    /// <param name="source">Binary stream that is a source of data.</param>
    /// <param name="length">Length of the field.</param>
    public void ReadValue(Stream source, int length)
    {
        byte[] buffer = new byte[4];

        Kind = (PropertyType)WordDecoder.DecodeInt32(source, buffer);
        if ((Kind & PropertyType.Vector) == 0)
        {
            //single value (not vector) parsing
            Value = Parse(Kind, source, length);
        }
        else
        {
            //Parse the 'Vector' type
            Value = ParseVector(source, length);
        }

        // An ASCII string kind is rewritten to the Unicode string kind after reading, so a later
        // serialization writes the value with EncodeUnicode rather than in its original encoding.
        if ((Kind & PropertyType.AsciiString) == PropertyType.AsciiString)
        {
            Kind &= ~PropertyType.AsciiString;
            Kind |= PropertyType.String;
        }
    }

    /// <summary>
    /// Reads vector from the input stream.
    /// </summary>
    /// <param name="source">Input stream that is data provider.</param>
    /// <param name="length">Length of the input.</param>
    /// <returns>Result vector.</returns>
    private System.Collections.IList ParseVector(Stream source, int length)
    {
        //Read vector information
        byte[] buffer = new byte[4];
        int count = WordDecoder.DecodeInt32(source, buffer);
        // A count that is negative or larger than the bytes left in the stream is rejected before
        // the array is allocated, so a corrupt count cannot trigger a huge allocation.
        if (count < 0 || count > source.Length - source.Position)
        {
            throw new Exception();
        }
        PropertyType baseType = Kind & (~PropertyType.Vector);

        // Int32, Int and string element kinds get typed arrays; any other kind is stored in an
        // object array.
        IList result = AllocateArray(baseType, count);

        for (int i = 0; i < count; i++)
        {
            //Parse the value and append it to the result
            result[i] = Parse(baseType, source, length - 4);
        }

        return result;
    }

    private IList AllocateArray(PropertyType baseType, int count)
    {
        switch (baseType)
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

    /// <summary>
    /// Reads a single value of the given type.
    /// </summary>
    private object Parse(PropertyType type, Stream source, int length)
    {
        byte[] buffer = new byte[8];

        switch (type)
        {
            case PropertyType.UInt32:
                {
                    // Four bytes are decoded for this kind, and its value is cast to uint.
                    return (uint)WordDecoder.DecodeInt32(source, buffer);
                }
            case PropertyType.Bool:
                {
                    return WordDecoder.DecodeInt32(source, buffer) != 0;
                }
            case PropertyType.Blob:
                {
                    return ParseBlob(source, buffer);
                }
            case PropertyType.ClipboardData:
                {
                    return ParseClipboardData(source, buffer);
                }
            case PropertyType.DateTime:
                {
                    return ParseDateTime(source, buffer);
                }
            case PropertyType.AsciiString:
                {
                    return WordDecoder.DecodeString(source, length - 4);
                }
            case PropertyType.String:
                {
                    return WordDecoder.DecodeUnicodeString(source, length - 4);
                }
            case PropertyType.Int16:
                {
                    var res = WordDecoder.DecodeInt16(source, buffer);
                    // An Int16 occupies a four-byte slot; the two padding bytes after it are
                    // skipped to keep the stream aligned.
                    source.Position += 2;
                    return res;
                }
            case PropertyType.Int32:
                {
                    return WordDecoder.DecodeInt32(source, buffer);
                }
            case PropertyType.Int:
                {
                    return WordDecoder.DecodeInt32(source, buffer);
                }
            case PropertyType.Object:
                {
                    // An Object entry carries its own type word, read first, then the value is
                    // parsed with that inner type.
                    return ParseObject(source, length - 4);
                }
            case PropertyType.Double:
                {
                    return WordDecoder.DecodeDouble(source, buffer);
                }
            case PropertyType.Empty:
                {
                    return null;
                }
            case PropertyType.Null:
                {
                    return null;
                }
            default:
                {
                    throw new NotSupportedException();
                }
        }
    }

    private object ParseBlob(Stream source, byte[] buffer)
    {
        int length = WordDecoder.DecodeInt32(source, buffer);
        // The blob length is checked against the remaining bytes for the same reason before
        // allocating the buffer.
        if (length < 0 || length > source.Length - source.Position)
        {
            throw new Exception();
        }

        //Just read the stream and prepare to file reader/writer
        byte[] result = new byte[length];

        // A short read means the stream ended inside the blob, so the blob is rejected rather than
        // returned partly filled.
        if (source.Read(result, 0, length) != length)
        {
            throw new Exception();
        }

        return result;
    }

    private ClipboardData ParseClipboardData(Stream source, byte[] buffer)
    {
        ClipboardData result = new ClipboardData();
        result.Parse(source);

        return result;
    }

    private object ParseDateTime(Stream source, byte[] buffer)
    {
        source.Read(buffer, 0, 8);
        // The constant is the tick count from 0001-01-01 to 1601-01-01, so adding it turns a
        // FILETIME (100 ns units since 1601) into .NET ticks. Example: a stored value of 0 becomes
        // 1601-01-01 00:00.
        var ticks = BitConverter.ToInt64(buffer, 0) + 504911232000000000;
        var dt = new DateTime(ticks);
        // Identifier 10 is returned as read, without conversion to local time; every other
        // identifier is treated as UTC and converted. Serialization mirrors this rule, so both
        // sides must change together.
        if (Id == 10) return dt;
        return dt.ToLocalTime();
    }

    private object ParseObject(Stream source, int length)
    {
        byte[] buffer = new byte[4];
        PropertyType type = (PropertyType)WordDecoder.DecodeInt32(source, buffer);

        return Parse(type, source, length - 4);
    }

    /// <summary>
    /// Writes a variant value together with its type.
    /// </summary>
    /// <returns>Written bytes length.</returns>
    private int Serialize(Stream destination, object value)
    {
        PropertyType type;

        // Only int, double, bool and string can be written as a variant; any other value type
        // throws NotSupportedException.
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

        WordDecoder.Encode(destination, (int)type);
        // Four is added for the type word written just above.
        return Serialize(destination, value, type) + 4;
    }

    /// <summary>
    /// Binary file writting method.
    /// </summary>
    /// <param name="destination">Binary stream that is a receiver of data.</param>
    public int Serialize(Stream destination)
    {
        int length = WordDecoder.Encode(destination, (int)Kind);

        if ((Kind & PropertyType.Vector) == PropertyType.Vector)
        {
            // A vector is written as a count followed by each element using the kind with the
            // vector flag removed.
            length += Serialize(destination, (IList)Value);
        }
        else if (Id != 0)
        {
            length += Serialize(destination, Value, Kind);
        }
        else if (Value != null)
        {
            // With identifier 0 and a value, the entry holds a dictionary of names, which is
            // written without the type word; stepping back four bytes lets the dictionary
            // overwrite the type just written. The length still counts those four bytes.
            destination.Position -= 4;

            length += Serialize(destination, (Dictionary<int, string>)Value);
        }

        // Padding brings the written length to an alignment boundary, so the returned length
        // includes the padding bytes.
        WordDecoder.Align(destination, ref length);
        return length;
    }

    /// <summary>
    /// Serialize dictionary.
    /// </summary>
    /// <returns>Written bytes length.</returns>
    private int Serialize(Stream destination, Dictionary<int, string> dictionary)
    {
        int length = 0;

        //1. Write count
        int count = dictionary.Count;
        length += WordDecoder.Encode(destination, count);

        //2. Write names one by one
        foreach (KeyValuePair<int, string> pair in dictionary)
        {
            length += WordDecoder.Encode(destination, pair.Key);
            length += WordDecoder.Encode(destination, pair.Value);
        }

        return length;
    }

    /// <summary>
    /// Serialize vector.
    /// </summary>
    /// <returns>Written bytes length.</returns>
    private int Serialize(Stream destination, IList list)
    {
        int length, count;

        //1. Write element count
        count = list.Count;
        WordDecoder.Encode(destination, count);
        // The count word is counted as four bytes here because the return value of Encode is not
        // used.
        length = 4;

        PropertyType vectorlessType = Kind & (~PropertyType.Vector);

        //2. Write all values one by one
        for (int i = 0; i < count; i++)
        {
            length += Serialize(destination, list[i], vectorlessType);
        }

        return length;
    }

    /// <summary>
    /// Binary file writting method.
    /// </summary>
    private int Serialize(Stream destination, object value, PropertyType type)
    {
        int length = 0;

        switch (type)
        {
            case PropertyType.Empty:
            case PropertyType.Null:
                break;
            case PropertyType.Bool:
                {
                    bool truthValue = (bool)value;
                    length += WordDecoder.Encode(destination, truthValue ? 1 : 0);
                }
                break;
            case PropertyType.Object:
                {
                    length += Serialize(destination, value);
                }
                break;
            case PropertyType.Blob:
                {
                    length += Serialize(destination, (byte[])value);
                }
                break;
            case PropertyType.UInt32:
                {
                    length += WordDecoder.Encode(destination, (int)(uint)value);
                }
                break;
            case PropertyType.Int16:
                {
                    length += WordDecoder.Encode(destination, (short)value);
                }
                break;
            case PropertyType.Int:
                {
                    length += WordDecoder.Encode(destination, (int)value);
                }
                break;
            case PropertyType.Int32:
                {
                    length += WordDecoder.Encode(destination, (int)value);
                }
                break;
            case PropertyType.Double:
                {
                    length += WordDecoder.Encode(destination, (double)value);
                }
                break;
            case PropertyType.String:
                {
                    length += WordDecoder.EncodeUnicode(destination, (string)value);
                }
                break;
            case PropertyType.DateTime:
                {
                    DateTime dateTime;
                    if (value is TimeSpan)
                    {
                        TimeSpan span = (TimeSpan)value;
                        // A TimeSpan is accepted as a date by taking its ticks as a binary
                        // DateTime value.
                        dateTime = DateTime.FromBinary(span.Ticks);
                    }
                    else
                    {
                        dateTime = (DateTime)value;
                    }
                    // Every identifier except 10 is converted to UTC before writing, matching the
                    // local-time conversion on read.
                    if (Id != 10)
                    {
                        dateTime = dateTime.ToUniversalTime();
                    }
                    // Subtracting the same 1601 offset used when reading turns .NET ticks back
                    // into a FILETIME. A date before 1601 gives a negative difference that wraps
                    // when cast to ulong.
                    var time = (ulong)(dateTime.Ticks - 504911232000000000);
                    var bytes = BitConverter.GetBytes(time);
                    destination.Write(bytes, 0, bytes.Length);
                    length += bytes.Length;
                }
                break;
            case PropertyType.AsciiString:
                {
                    length += WordDecoder.Encode(destination, (string)value);
                }
                break;
            default:
                {
                    throw new NotSupportedException();
                }
        }
        return length;
    }

    /// <summary>
    /// Serialize binary blob.
    /// </summary>
    /// <returns>Length of written block.</returns>
    private int Serialize(Stream destination, byte[] blob)
    {
        int length = 0;

        int realLength = blob.Length;

        length += WordDecoder.Encode(destination, realLength);

        destination.Write(blob, 0, realLength);
        length += realLength;

        return length;
    }

    /// <summary>
    /// Checks that the property type is supported and, if so, assigns the value and the type.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <param name="type">Property type.</param>
    /// <returns>TRUE if the type is supported, FALSE otherwise.</returns>
    public bool IsCompatible(object value, PropertyType type)
    {
        // Any type outside the listed set leaves the value and type unchanged and returns false.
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
            case PropertyType.String:
            case PropertyType.AsciiString:
            case PropertyType.Blob:
            case PropertyType.DateTime:
            case PropertyType.Vector:
            case PropertyType.ObjectArray:
            case PropertyType.StringArray:
            case PropertyType.AsciiStringArray:
                {
                    SetValue(value);
                    SetVarType((VarEnum)type);

                    result = true;
                }
                break;
        }

        return result;
    }
    #endregion

    #region IComparable Members

    public int CompareTo(object obj)
    {
        // The argument must be a PropertiesChain; any other object throws InvalidCastException.
        PropertiesChain other = (PropertiesChain)obj;
        // Identifiers are compared as signed integers.
        return Id.CompareTo(other.Id);
    }

    #endregion
}

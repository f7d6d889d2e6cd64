/*
 * Wraps one message property: a 16-bit id and a type code that pack into one 32-bit key, flags,
 * and a value that is never null, plus a name, size, GUID and named-property type that can be set
 * afterwards. The As* accessors read the value as a given CLR type and return a default instead of
 * throwing when it holds something else.
 */
using System;
using System.Collections;

using RenvoNex.Implementation.Parsing.Outlook.Message;

/// <summary>
/// Represents a named message property.
/// </summary>
internal sealed class OutlookProperty
{
    private OutlookType propertyType;

    private OutlookPropertyFlags flags;

    private int id;

    private object propertyValue;

    private string name;

    private uint size;

    private NamedPropertyDataType namedType;

    private Guid guid;

    public OutlookType PropertyType
    {
        get { return (propertyType); }
    }

    public OutlookPropertyFlags Flags
    {
        get { return (flags); }
    }

    public int Id
    {
        get { return (id); }
    }

    /// <summary>
    /// Packs the id into the high 16 bits and the type into the low 16; the mask turns a negative
    /// int into its unsigned 32-bit value, so id 0x8000 with type 0x001F gives 0x8000001F rather
    /// than a negative number.
    /// </summary>
    public long Key
    {
        get { return (((id << 16) | (int)(propertyType)) & 4294967295L); }
    }

    public Guid Guid
    {
        get { return (guid); }
        set { guid = value; }
    }

    public NamedPropertyDataType NamedType
    {
        get { return (namedType); }
        set { namedType = value; }
    }

    public string Name
    {
        get { return (name); }
        set { name = value; }
    }

    public uint Size
    {
        get { return (size); }
        set { size = value; }
    }

    /// <summary>
    /// True for ids 32768 through 65534 inclusive; 65535 and anything below 32768 give false.
    /// </summary>
    public bool IsNamedId()
    {
        if (id >= 32768)
        {
            return (id <= 65534);
        }

        return (false);
    }

    public bool IsMultiValued()
    {
        return ((PropertyType & OutlookType.Multivalue) > 0);
    }

    public object Value
    {
        get { return (propertyValue); }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            propertyValue = value;
        }
    }

    /// <summary>
    /// Inverse of Key: bits 16 to 31 become the id and bits 0 to 15 the type, so a key read from
    /// Key round-trips.
    /// </summary>
    public OutlookProperty(long key, OutlookPropertyFlags flags, object value)
        : this((int)((key >> 16) & 0xffff), (OutlookType)(key & 0xffff), flags, value)
    {
    }

    public OutlookProperty(int id, OutlookType propertyType, OutlookPropertyFlags flags, object value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        this.id = id;
        this.propertyType = propertyType;
        this.flags = flags;
        this.propertyValue = value;
    }

    /// <summary>
    /// Unboxing succeeds only when the value is a boxed int; a boxed short, long or string throws
    /// InvalidCastException and yields 0.
    /// </summary>
    public int AsInt32()
    {
        try
        {
            return ((int)this.propertyValue);
        }
        catch (InvalidCastException)
        {
            return 0;
        }
    }

    public DateTime AsDateTime()
    {
        if (this.propertyValue is DateTime)
        {
            return ((DateTime)this.propertyValue);
        }

        return DateTime.MinValue;
    }

    public string AsString()
    {
        string text = (this.propertyValue as string);
        return text ?? string.Empty;
    }

    /// <summary>
    /// AsList and AsBytes return a new empty instance on each mismatch, so changes to that result
    /// are not kept on the property.
    /// </summary>
    public IList AsList()
    {
        IList iList = (this.propertyValue as IList);
        return iList ?? new ArrayList();
    }

    public Guid AsGuid()
    {
        if (this.propertyValue is Guid)
        {
            return (Guid)this.propertyValue;
        }

        return Guid.Empty;
    }

    internal byte[] AsBytes()
    {
        byte[] array = (this.propertyValue as byte[]);
        return array ?? new byte[0];
    }
}

/*
 * Holds one typed value tagged with an index, a kind and a group, and packs the index and kind
 * into a single 32-bit key used for lookup. The value can never be null, and each As accessor
 * returns a fallback instead of throwing when the stored value has another type.
 */
using System;
using System.Collections;

internal sealed class ContentLine2
{
    private PropertyType kind;
    private Permissions2 group;
    private int index;
    private object value;
    private string label;
    private uint sequence;
    private ToggleState owner;
    private Guid identifier;

    /// <summary>
    /// Unpacks the key, with bits 16 to 31 giving the index and bits 0 to 15 the kind, so key
    /// 0x00050003 yields index 5 and kind 3.
    /// </summary>
    public ContentLine2(long key, Permissions2 group, object value)
        : this((int)(key >> 16 & 0xFFFFL), (PropertyType)(int)(key & 0xFFFFL), group, value)
    {
    }

    public ContentLine2(int index, PropertyType kind, Permissions2 group, object value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        this.index = index;
        this.kind = kind;
        this.group = group;
        this.value = value;
    }

    public PropertyType Kind
    {
        get { return kind; }
    }

    public Permissions2 Group
    {
        get { return group; }
    }

    public int Index
    {
        get { return index; }
    }

    public long Key
    {
        // Reverses the packing, and the mask keeps a high index from going negative: index 32768
        // with kind 1 gives 2147483649 rather than a negative number.
        get { return (index << 16 | (int)kind) & 0xFFFFFFFFL; }
    }

    public Guid Identifier
    {
        get { return identifier; }
        set { identifier = value; }
    }

    public ToggleState Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    public string Label
    {
        get { return label; }
        set { label = value; }
    }

    public uint Sequence
    {
        get { return sequence; }
        set { sequence = value; }
    }

    public bool IsCustom
    {
        // Covers the upper half of the 16-bit index range, excluding 65535.
        get { return index >= 32768 && index <= 65534; }
    }

    public bool IsHidden
    {
        get { return ((int)Kind & 4096) > 0; }
    }

    public object Value
    {
        get { return value; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            this.value = value;
        }
    }

    public int AsInt()
    {
        try
        {
            // Unboxing needs an exact int, so a boxed long or short also returns 0.
            return (int)value;
        }
        catch (InvalidCastException)
        {
            return 0;
        }
    }

    public DateTime AsDateTime()
    {
        if (value != null && value is DateTime)
        {
            return (DateTime)value;
        }
        return DateTime.MinValue;
    }

    public string AsTextOrEmpty()
    {
        return value as string ?? string.Empty;
    }

    public IList AsList()
    {
        return value as IList ?? new ArrayList();
    }

    public Guid AsGuid()
    {
        if (value != null && value is Guid)
        {
            return (Guid)value;
        }
        return Guid.Empty;
    }

    internal byte[] AsBytes()
    {
        return value as byte[] ?? new byte[0];
    }
}

/// <summary>
/// Holds one value tagged by an index and a StatusCode2 code, with owner, name, flags, parameters
/// and identifier attached. Index, code and owner are set only by the constructor, and index and
/// code form the key ComponentKeyedCollection uses. The value is never null; each As... reader
/// returns it when it has the requested type and a fixed empty default otherwise.
/// </summary>
internal sealed class PropertyItem2
{
    private StatusCode2 code;

    private SearchFlags owner;

    private int index;

    private object value;

    private string name;

    private uint flags;

    private AvailabilityState parameters;

    private System.Guid identifier;

    public StatusCode2 GetCode()
    {
        return code;
    }
    
    public SearchFlags GetOwner()
    {
        return owner;
    }
    
    public int GetIndex()
    {
        return index;
    }
    
    public long GetKey()
    {
        // Index fills the upper 16 bits and code the lower 16: index 3, code 5 gives 196613. The
        // mask keeps the key unsigned: index 32768 shifts to a negative int, which the mask turns
        // into 2147483648.
        return ((index << 16) | (int)code) & 4294967295L;
    }
    
    public System.Guid GetIdentifier()
    {
        return identifier;
    }
    
    public void SetIdentifier(System.Guid newIdentifier)
    {
        identifier = newIdentifier;
    }
    
    public AvailabilityState GetParameters()
    {
        return parameters;
    }
    
    public void SetParameters(AvailabilityState newParameters)
    {
        parameters = newParameters;
    }
    
    public string GetName()
    {
        return name;
    }
    
    public void SetName(string newName)
    {
        name = newName;
    }
    
    public uint GetFlags()
    {
        return flags;
    }
    
    public void SetFlags(uint newFlags)
    {
        flags = newFlags;
    }
    
    public bool IsExtendedIndex()
    {
        // True only for indexes 32768 through 65534.
        if (index >= 32768)
        {
            return index <= 65534;
        }

        return false;
    }
    
    public bool HasExtendedFlag()
    {
        return ((int)GetCode() & 4096) > 0;
    }
    
    public object GetValue()
    {
        return value;
    }
    
    public void SetValue(object newValue)
    {
        if (newValue == null)
        {
            throw new System.ArgumentNullException("value");
        }

        value = newValue;
    }

    /// <summary>
    /// Reverses GetKey: bits 16 to 31 become the index and bits 0 to 15 the code, so key 196613
    /// yields index 3 and code 5.
    /// </summary>
    public PropertyItem2(long key, SearchFlags owner, object value) : this((int)(key >> 16 & 0xFFFF), (StatusCode2)(int)(key & 0xFFFF), owner, value)
    {
    }

    public PropertyItem2(int index, StatusCode2 code, SearchFlags owner, object value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException("value");
        }

        this.index = index;
        this.code = code;
        this.owner = owner;
        this.value = value;
    }

    public int AsInt()
    {
        try
        {
            // Unboxing needs an exact int, so a boxed long or a string raises InvalidCastException
            // and yields 0.
            return (int)value;
        }
        catch (System.InvalidCastException)
        {
            return 0;
        }
    }

    public System.DateTime AsDateTime()
    {
        if (value == null || !(value is System.DateTime))
        {
            return System.DateTime.MinValue;
        }

        return (System.DateTime)value;
    }

    public string AsString()
    {
        string text = value as string;
        return text ?? string.Empty;
    }
    
    public System.Collections.IList AsList()
    {
        System.Collections.IList list = value as System.Collections.IList;
        // A non-list value yields a new empty ArrayList on every call, so items added to it are
        // not kept here.
        return list ?? new System.Collections.ArrayList();
    }
    
    public System.Guid AsGuid()
    {
        if (value == null || !(value is System.Guid))
        {
            return System.Guid.Empty;
        }

        return (System.Guid)value;
    }
    
    internal byte[] AsBytes()
    {
        byte[] bytes = value as byte[];
        return bytes ?? new byte[0];
    }
}

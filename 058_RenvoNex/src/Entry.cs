/// <summary>
/// Pairs a ushort key with an OperandValue in a mutable struct. Key 0 marks an empty entry, so both
/// the default value and Empty count as empty. Set overwrites both fields at once, which lets the
/// enumerator refill one instance in place.
/// </summary>
internal struct Entry
{
    private ushort key;
    private OperandValue entryValue;
    internal static readonly Entry Empty;

    internal Entry(ushort key, OperandValue value)
    {
        this.key = key;
        this.entryValue = value;
    }

    internal bool IsEmpty
    {
        get
        {
            return (this.key == 0);
        }
    }

    internal ushort Key
    {
        get
        {
            return this.key;
        }
        set
        {
            this.key = value;
        }
    }

    internal OperandValue Value
    {
        get
        {
            return this.entryValue;
        }
        set
        {
            this.entryValue = value;
        }
    }

    internal void Set(ushort key, OperandValue value)
    {
        this.key = key;
        this.entryValue = value;
    }

    public override string ToString()
    {
        return (this.key.ToString() + " = " + this.entryValue.ToString());
    }

    static Entry()
    {
        Empty = new Entry();
    }
}

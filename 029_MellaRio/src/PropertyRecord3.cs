/// <summary>
/// Pairs a 16-bit flags word with a key and a boxed value. IsFlagSet tests only the top bit, 32768.
/// For example, flags 32772 gives true and 32767 gives false. The constructor and setters store
/// their arguments without checking them.
/// </summary>
internal class PropertyRecord3
{
    private ushort flags;

    private PropertyKind key;

    private object value;

    internal bool IsFlagSet()
    {
        return (flags & 32768) != 0;
    }

    internal ushort GetFlags()
    {
        return flags;
    }

    internal void SetFlags(ushort value)
    {
        flags = value;
    }

    internal PropertyKind GetKey()
    {
        return key;
    }

    internal void SetKey(PropertyKind value)
    {
        key = value;
    }

    internal object GetValue()
    {
        return this.value;
    }

    internal void SetValue(object value)
    {
        this.value = value;
    }

    internal PropertyRecord3(ushort flags, PropertyKind key, object value)
    {
        this.flags = flags;
        this.value = value;
        this.key = key;
    }
}

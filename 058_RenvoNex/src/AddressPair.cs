// A .pst block id together with the file format it belongs to (the id is 32 bits wide in ANSI
// files and 64 bits in Unicode files).
internal class AddressPair
{
    private ulong value;
    private VisibilityLevel format;

    public AddressPair()
    {
    }

    public AddressPair(ulong value, VisibilityLevel format)
    {
        this.value = value;
        this.format = format;
    }

    // The id as stored (the callers read it as Value, RawValue, ToUInt64(), qzs() and qzt()).
    public ulong Value
    {
        get { return value; }
    }

    public ulong RawValue
    {
        get { return value; }
    }

    public VisibilityLevel Format
    {
        get { return format; }
    }

    // Bit 1 of the id marks an internal block (block list, block tree or subnode block) rather than
    // raw data, as the twin BlockReference.HasFlag reads it; DataStore.LoadPageNode reads the others
    // as data blocks.
    public bool IsInternal
    {
        get { return (value & 2ul) != 0; }
    }

    public ulong ToUInt64()
    {
        return value;
    }

    public ulong qzs()
    {
        return value;
    }

    public ulong qzt()
    {
        return value;
    }
}

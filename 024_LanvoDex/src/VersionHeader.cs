internal partial class VersionHeader : SerializableBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal short Primary()
    {
        return primaryValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Primary(short value)
    {
        primaryValue = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short Secondary()
    {
        return secondaryValue;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal void Secondary(short value)
    {
        secondaryValue = value;
    }

    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        // A non-zero Primary alone decides the count. Only when Primary is zero is a second value
        // read into Secondary; otherwise Secondary keeps its previous value.
        primaryValue = (short)BinaryHelper.eso(reader);
        if (Primary() == 0)
        {
            secondaryValue = (short)BinaryHelper.eso(reader);
        }
        // For example, Primary 3 gives 5, and Primary 0 with Secondary 4 gives 8. The counter is
        // set before it reads.
        lengthCounter.aeke((Primary() != 0) ? (2 * Primary() - 1) : (2 * Secondary()));
        lengthCounter.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        // Primary is recomputed from the counter with integer division, so 5 gives 3, and the
        // short cast wraps counts too large for 16 bits. Secondary is never written, and Primary
        // comes out at least 1 for any aekg() of -1 or more.
        primaryValue = (short)(lengthCounter.aekg() / 2 + 1);
        BinaryHelper.eso(writer, Primary());
        lengthCounter.__n0e6523810856a138a75dec70(writer);
    }

    public VersionHeader()
    {
        lengthCounter = new CountingStream();
    }
}

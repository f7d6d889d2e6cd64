internal partial class ReferenceEntry : SerializableBase
{

    [System.Runtime.CompilerServices.SpecialName]
    internal long Offset()
    {
        return offsetValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Offset(long value)
    {
        offsetValue = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ListRecord Payload()
    {
        return payloadValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Payload(ListRecord value)
    {
        payloadValue = value;
    }

    public ReferenceEntry()
    {
        payloadValue = new ListRecord();
    }

    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        // The first byte must be 2, the tag WriteFields emits. Any other value aborts with an
        // exception after that byte has been consumed.
        if (2 != reader.ReadByte())
        {
            throw new System.Exception();
        }
        Offset(BinaryHelper.esp(reader));
        // Payload is replaced by a new ListRecord built from the offset just read, so any instance
        // set earlier is discarded.
        Payload(new ListRecord(Offset()));
        Payload().__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        // Payload is non-null after construction, but the setter accepts null, and this check
        // rejects that before anything is written.
        if (Payload() == null)
        {
            throw new System.Exception();
        }
        // Fields go out in the order ReadFields expects: tag, offset, then payload.
        writer.Write((byte)2);
        BinaryHelper.eso(writer, Offset());
        Payload().__n0e6523810856a138a75dec70(writer);
    }
}

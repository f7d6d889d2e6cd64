internal partial class PackedHeader : ActionBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal short Channel()
    {
        return channel;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Channel(short value)
    {
        channel = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal long Payload()
    {
        return payload;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Payload(long value)
    {
        payload = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Tag()
    {
        return tag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Tag(int value)
    {
        tag = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short Kind()
    {
        return kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Kind(short value)
    {
        kind = value;
    }

    /// <summary>
    /// The first 32-bit word packs three fields: bits 0 to 3 hold Kind, bits 4 to 15 hold Channel
    /// and bits 16 to 31 hold Tag; the second word is Payload.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        long packed = ActionIo.ReadUInt32(reader);
        Kind((short)(packed & 0xF));
        // Shifting past Kind and masking with 4095 keeps exactly the 12 Channel bits.
        Channel((short)((packed >> 4) & 4095L));
        Tag((int)(packed >> 16));
        Payload(ActionIo.ReadUInt32(reader));
    }

    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        // Kind 3, channel 5 and tag 2 pack to 2 << 16 | 5 << 4 | 3 = 131155, and ReadFields
        // recovers 131155 & 0xF = 3, (131155 >> 4) & 4095 = 5 and 131155 >> 16 = 2.
        long val = Tag() << 16 | Channel() << 4 | Kind();
        ActionIo.WriteUInt32(writer, val);
        ActionIo.WriteUInt32(writer, Payload());
    }
}

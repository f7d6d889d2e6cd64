/// <summary>
/// SetSlot builds a 12-byte payload whose bytes 0–1 repeat tag 0x855 and whose byte 4 holds the
/// value's low byte.
/// </summary>
internal class SlotRecord : PacketBase
{
    internal SlotRecord()
    {
        base.Tag(0x855);
    }

    internal void SetSlot(int value)
    {
        base.Size(12);
        base.data = new byte[12];
        base.data[0] = 0x55;
        base.data[1] = 8;
        base.data[4] = (byte) value;
    }
}

/// <summary>
/// Holds seven public unsigned 32-bit fields, each of which the constructor sets to zero before any
/// caller fills them.
/// </summary>
internal class SlotRecord
{
    public uint Slot1;

    public uint Slot2;

    public uint Slot3;

    public uint Slot4;

    public uint Slot5;

    public uint Slot6;

    public uint Slot7;

    public SlotRecord()
    {
        Slot1 = 0u;
        Slot2 = 0u;
        Slot3 = 0u;
        Slot4 = 0u;
        Slot5 = 0u;
        Slot6 = 0u;
        Slot7 = 0u;
    }
}

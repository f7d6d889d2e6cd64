/// <summary>
/// Eight values from 0 to 7, which fit in three bits.
/// </summary>
internal enum Alignment2
{
    Slot0 = 0x0,
    Slot1 = 0x1,
    Slot2 = 0x2,
    Slot3 = 0x3,
    Slot4 = 0x4,
    Slot5 = 0x5,
    Slot6 = 0x6,
    Slot7 = 0x7,
}

/// <summary>
/// Eight consecutive slots, 0 to 7; Slot0 is the default value.
/// </summary>
internal enum SlotIndex
{
	Slot0 = 0,
	Slot1 = 1,
	Slot2 = 2,
	Slot3 = 3,
	Slot4 = 4,
	Slot5 = 5,
	Slot6 = 6,
	Slot7 = 7
}

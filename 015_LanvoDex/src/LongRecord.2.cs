/// <summary>
/// Stores eight 64-bit slots inline in one value type.
/// </summary>
internal struct LongRecord
{
	public long Slot0;

	public long Slot1;

	public long Slot2;

	public long Slot3;

	public long Slot4;

	public long Slot5;

	public long Slot6;

	public long Slot7;
}

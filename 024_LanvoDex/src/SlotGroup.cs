/// <summary>
/// Groups an id, an array of Slot objects and a count, all set at construction.
/// </summary>
internal class SlotGroup
{
	private int id;

	private Slot[] slots;

	private int count;

	internal SlotGroup(int id, Slot[] slots, int count)
	{
		this.id = id;
		this.slots = slots;
		this.count = count;
	}
}

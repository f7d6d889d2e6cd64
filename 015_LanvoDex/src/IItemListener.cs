/// <summary>
/// Receives notifications as ItemHandler items are added or removed.
/// </summary>
internal interface IItemListener
{
	void OnItemAdded(ItemHandler item);

	void OnItemRemoved(ItemHandler item);
}

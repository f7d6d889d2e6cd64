/*
 * Wraps a ComponentKeyedCollection, either newly created or passed in, and exposes it through
 * Items.
 */
using System.Runtime.CompilerServices;

internal class StorageItem : IItemProvider
{
	private ComponentKeyedCollection values;

	public ComponentKeyedCollection Items
	{
		get { return values; }
	}

	public StorageItem()
	{
		values = new ComponentKeyedCollection();
	}

	internal StorageItem(ComponentKeyedCollection values)
	{
		this.values = values;
	}
}

/*
 * Reads a short count, or a short index when the count is zero, and sets the item list's weight
 * from it before reading the items. Count 3 gives weight 5, and count 0 with index 4 gives weight
 * 8.
 */
using System.IO;

internal class CountedShortValue : RecordBase2
{
	private short count;

	private short index;

	private ItemList items;

	internal short Count()
	{
		return count;
	}

	internal void Count(short value)
	{
		count = value;
	}

	internal short Index()
	{
		return index;
	}

	internal void Index(short value)
	{
		index = value;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		Count(BinaryHelper.ddb(reader));
		if (Count() == 0)
		{
			Index(BinaryHelper.ddb(reader));
		}
		items.Weight(Count() != 0 ? 2 * Count() - 1 : 2 * Index());
		items.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		// Writing always emits the count form as weight / 2 + 1 and never an index; weight 5 gives
		// count 3.
		Count((short)(items.Weight() / 2 + 1));
		BinaryHelper.ddb(writer, Count());
		items.__n353767b239099863e13ca954(writer);
	}

	public CountedShortValue()
	{
		items = new ItemList();
	}
}

/*
 * Reads a 16-bit count and that many group headers first, then, for each group in order, a
 * ContainerRecord2 for every slot of its Children array. All headers therefore come before all
 * children in the stream, and the writer follows the same two-pass layout.
 */
using System.Collections;
using System.IO;

internal class ItemList2 : SerializableBase
{
	private short count;

	private ArrayList items;

	public ArrayList GetItems()
	{
		return items;
	}

	public void SetItems(ArrayList value)
	{
		items = value;
	}

	protected override void SerializeBody(BinaryReader reader)
	{
		count = reader.ReadInt16();
		// Reading appends to whatever items already holds, and a zero or negative count reads no
		// groups.
		for (int i = 0; i < count; i++)
		{
			ShapeGroupRecord group = new ShapeGroupRecord();
			group.Read(reader);
			items.Add(group);
		}
		foreach (ShapeGroupRecord group in items)
		{
			// Children must already be sized by group.Read, since its length decides how many
			// child records are consumed.
			for (int j = 0; j < group.Children.Length; j++)
			{
				ContainerRecord2 child = new ContainerRecord2();
				child.Read(reader);
				group.Children[j] = child;
			}
		}
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		// The count written is the one last read, not items.Count.
		writer.Write(count);
		foreach (ShapeGroupRecord group in items)
		{
			group.Write(writer);
		}
		foreach (ShapeGroupRecord group in items)
		{
			for (int j = 0; j < group.Children.Length; j++)
			{
				group.Children[j].Write(writer);
			}
		}
	}

	public ItemList2()
	{
		items = new ArrayList();
	}
}

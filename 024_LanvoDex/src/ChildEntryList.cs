/*
 * Holds child entries in list order and moves them through a binary stream. Reading takes a length
 * prefix and parses ChildEntry items until the stream position passes that many bytes beyond the
 * prefix. Writing emits the sum of each child's ajse() value as the prefix, then every child in
 * order. Equality needs the same count and children that are equal pairwise by position.
 */
using System.Collections;
using System.IO;

internal partial class ChildEntryList : EntryBase
{
	public ChildEntryList()
	{
		children = new ArrayList();
	}

	public ArrayList Children()
	{
		return children;
	}

	public void SetChildren(ArrayList value)
	{
		children = value;
	}

	protected override void ReadChildren(BinaryReader reader)
	{
		int num = BinaryFieldIO.hqc(reader);
		long num2 = reader.BaseStream.Position + num;
		while (reader.BaseStream.Position < num2)
		{
			ChildEntry child = new ChildEntry();
			child.__n5feceb66ffc86f38d952786c(reader);
			Children().Add(child);
		}
	}

	protected override void WriteChildren(BinaryWriter writer)
	{
		int num = 0;
		foreach (ChildEntry child in Children())
		{
			num += child.ajse();
		}
		BinaryFieldIO.hqa(writer, num);
		foreach (ChildEntry child in Children())
		{
			child.__n353767b239099863e13ca954(writer);
		}
	}

	public override bool Equals2(object obj)
	{
		ChildEntryList other = obj as ChildEntryList;
		if (other == null)
		{
			return false;
		}
		if (Children().Count != other.Children().Count)
		{
			return false;
		}
		int num = 0;
		while (num < Children().Count)
		{
			if (Children()[num].Equals(other.Children()[num]))
			{
				num++;
				continue;
			}
			return false;
		}
		return true;
	}
}

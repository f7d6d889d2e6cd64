using System.Collections.Generic;

[System.Reflection.DefaultMember("Item")]
internal class EntryCollection2 : System.Collections.CollectionBase
{
	private CellBuffer buffer;

	internal EntryCollection2(CellBuffer buffer)
	{
		this.buffer = buffer;
	}

	public int AppendBlock(int row, int column, int first, int last)
	{
		this.buffer.atey(row, 0, column, 0, first, last);
		return this.Count - 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LabelCell Item(int index)
	{
		return (LabelCell)base.InnerList[index];
	}

	internal void Add(LabelCell cell)
	{
		base.InnerList.Add(cell);
	}

	internal void Remove(LabelCell cell)
	{
		base.InnerList.Remove(cell);
	}
}

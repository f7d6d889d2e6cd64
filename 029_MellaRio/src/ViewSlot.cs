/*
 * Stores a border kind and an index for a StyleEntry2 owner; the index starts at -1, and CopyFrom
 * copies both values while keeping the owner.
 */
using System;
using System.Windows.Forms;

internal class ViewSlot
{
	private StyleEntry2 owner;

	private BorderKind target;

	private int index = -1;

	internal ViewSlot(StyleEntry2 entry)
	{
		owner = entry;
	}

	internal void CopyFrom(ViewSlot source)
	{
		target = source.target;
		index = source.index;
	}

	public BorderKind Target()
	{
		return target;
	}

	public void Target(BorderKind value)
	{
		target = value;
	}

	public int Index()
	{
		return index;
	}

	public void Index(int value)
	{
		index = value;
	}

	/// <summary>
	/// Every cell is accepted.
	/// </summary>
	internal bool Accepts(Cell cell)
	{
		return true;
	}
}

/*
 * A handle to one row of a NodeTable by index, reading the row's operands and keeping its
 * reference count, with Release handing the row back to the table at zero.
 */
using System;
internal struct TableRowRef
{
	internal NodeTable table;

	internal int index;

	internal TableRowRef(NodeTable table, int index)
	{
		this.table = table;
		this.index = index;
	}

	internal Operand ToKey
	{
		get
		{
			return new Operand(4, this.index);
		}
	}

	internal int Index
	{
		get
		{
			return this.index;
		}
	}

	internal int Count
	{
		get
		{
			return this.table.Rows[this.index].Operands.Length;
		}
	}

	internal Operand this[int position]
	{
		get
		{
			return this.table.Rows[this.index].Operands[position];
		}
	}

	internal Packet GetEntry(int position)
	{
		return this.table.GetPacket(this.table.Rows[this.index].Operands[position]);
	}

	/// <summary>
	/// A count of int.MaxValue is never changed by AddRef or Release, so that row is never
	/// released.
	/// </summary>
	internal void AddRef()
	{
		if (this.table.Rows[this.index].RefCount != int.MaxValue)
		{
			this.table.Rows[this.index].RefCount++;
		}
	}

	internal void Release()
	{
		if (this.table.Rows[this.index].RefCount != int.MaxValue)
		{
			int remaining = --this.table.Rows[this.index].RefCount;
			if (remaining == 0)
			{
				this.table.ReleaseRow(this);
			}
		}
		// Only this copy of the struct is invalidated; other copies keep the old index.
		this.index = -1;
	}
}

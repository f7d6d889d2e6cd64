/*
 * Reads and rewrites one cell of a CodeBackend's kee array by index, so cursors on one table see
 * each other's changes. Cells form a tree: kfi is the parent, kfk the next cell in a circular
 * sibling ring, and a parent's kfj one member of its child ring, with 0 in kfi or kfj meaning
 * none. Keys 1 to 16 go to the kfo BitPairSet, other keys to the key-sorted kfq array flagged in
 * kfp.
 */
using System;

internal struct TreeCursor
{
	/// <summary>
	/// Default value with a null Table and index 0, returned by the navigation methods when no cell
	/// exists.
	/// </summary>
	internal static readonly TreeCursor Empty;

	internal CodeBackend Table;

	private int index;

	internal TreeCursor(CodeBackend table, int index)
	{
		Table = table;
		this.index = index;
	}

	internal int GetIndex()
	{
		return index;
	}

	internal bool IsRoot()
	{
		return index == 0;
	}

	internal bool IsActive()
	{
		return 0 == (byte)((byte)Table.kee[index].kfg & 8);
	}

	internal bool IsOpen()
	{
		return (byte)((byte)Table.kee[index].kfg & 1) != 0;
	}

	internal bool IsReadOnly()
	{
		return (byte)((byte)Table.kee[index].kfg & 2) != 0;
	}

	internal bool IsPinned()
	{
		return (byte)((byte)Table.kee[index].kfg & 4) != 0;
	}

	internal ByteCategory GetKind()
	{
		return Table.kee[index].kff;
	}

	internal void SetKind(ByteCategory kind)
	{
		Table.kee[index].kff = kind;
	}

	internal ByteCategory GetKindValue()
	{
		return Table.kee[index].kff;
	}

	internal bool IsSpecialKind()
	{
		return Table.kee[index].kff == (ByteCategory)30;
	}

	internal TreeCursor GetParent()
	{
		if (Table.kee[index].kfi != 0)
		{
			return new TreeCursor(Table, Table.kee[index].kfi);
		}
		return Empty;
	}

	internal bool IsAlone()
	{
		return Table.kee[index].kfk == index;
	}

	internal TreeCursor GetLastChild()
	{
		// AttachChild leaves kfj on the newest child, whose kfk is the oldest: after attaching A,
		// B, C the ring is A, B, C, then back to A, with kfj on C, so this returns A and GetChild
		// returns C.
		CodeBackend.Cell[] cells = Table.kee;
		if (cells[index].kfj != 0)
		{
			return new TreeCursor(Table, cells[cells[index].kfj].kfk);
		}
		return Empty;
	}

	internal TreeCursor GetChild()
	{
		CodeBackend.Cell[] cells = Table.kee;
		if (cells[index].kfj != 0)
		{
			return new TreeCursor(Table, cells[index].kfj);
		}
		return Empty;
	}

	internal TreeCursor GetPreviousSibling()
	{
		CodeBackend.Cell[] cells = Table.kee;
		// Returns the ring successor kfk, except for the cell kfj points to or a cell without a
		// parent; in the example A gives B, B gives C, C gives Empty.
		if (cells[index].kfi == 0)
		{
			return Empty;
		}
		if (index == cells[cells[index].kfi].kfj)
		{
			return Empty;
		}
		return new TreeCursor(Table, cells[index].kfk);
	}

	internal TreeCursor GetNextNode()
	{
		// Walks from the parent's GetLastChild cell until the next step would reach this cell, so
		// it returns the ring predecessor: B for C, and Empty for A.
		TreeCursor parent = GetParent();
		TreeCursor node = parent.GetLastChild();
		if (Equality(this, node))
		{
			return Empty;
		}
		while (Inequality(node.GetPreviousSibling(), this))
		{
			node = node.GetPreviousSibling();
		}
		return node;
	}

	internal uint GetWeight()
	{
		return Table.kee[index].kfl;
	}

	internal void SetWeight(uint weight)
	{
		Table.kee[index].kfl = weight;
	}

	internal uint GetSize()
	{
		return Table.kee[index].kfm;
	}

	internal void SetSize(uint size)
	{
		Table.kee[index].kfm = size;
	}

	internal PropertyMap GetData()
	{
		return Table.kee[index].kfn;
	}

	internal void SetData(PropertyMap data)
	{
		Table.kee[index].kfn = data;
	}

	internal BitPairSet GetRules()
	{
		return Table.kee[index].kfo;
	}

	internal void SetRules(BitPairSet rules)
	{
		Table.kee[index].kfo = rules;
	}

	internal BitFlags GetMembers()
	{
		return Table.kee[index].kfp;
	}

	internal void SetMembers(BitFlags members)
	{
		Table.kee[index].kfp = members;
	}

	internal Entry[] GetItems()
	{
		return Table.kee[index].kfq;
	}

	internal void SetItems(Entry[] items)
	{
		Table.kee[index].kfq = items;
	}

	internal CellEnumerator GetChildren()
	{
		return new CellEnumerator(this);
	}

	internal EntryEnumerator GetDescendants()
	{
		return new EntryEnumerator(this);
	}

	internal OperandValue FindValue(ushort key)
	{
		if (BitPairSet.IsValidSlot(key))
		{
			return Table.kee[index].kfo.GetSlotValue(key);
		}
		// The kfp flag check skips the scan for absent keys, and the sorted order lets the scan
		// stop early: with keys 20 and 35, looking up 30 ends at 35.
		if (!Table.kee[index].kfp.HasFlag(key))
		{
			return OperandValue.ncw;
		}
		for (int i = 0; i < Table.kee[index].kfq.Length; i++)
		{
			Entry entry = Table.kee[index].kfq[i];
			if (entry.Key == key)
			{
				return entry.Value;
			}
			if (entry.Key > key)
			{
				return OperandValue.ncw;
			}
		}
		return OperandValue.ncw;
	}

	internal void StoreValue(ushort key, OperandValue value)
	{
		if (BitPairSet.IsValidSlot(key))
		{
			Table.kee[index].kfo.SetSlotValue(key, value);
			return;
		}
		int i;
		// Finds the first entry whose key is not below key; each insertion below builds an array
		// one longer, so storing 30 into keys 20 and 35 gives 20, 30, 35.
		for (i = 0; Table.kee[index].kfq != null && i < Table.kee[index].kfq.Length && Table.kee[index].kfq[i].Key < key; i++)
		{
		}
		Entry[] array;
		if (Table.kee[index].kfq == null)
		{
			Table.kee[index].kfq = new Entry[1];
			Table.kee[index].kfq[0].Set(key, value);
		}
		else if (i == Table.kee[index].kfq.Length)
		{
			array = new Entry[Table.kee[index].kfq.Length + 1];
			Array.Copy(Table.kee[index].kfq, 0, array, 0, i);
			array[i].Set(key, value);
			Table.kee[index].kfq = array;
		}
		else
		{
			// An existing key is overwritten in place and returns early, as its kfp flag is
			// already set.
			if (Table.kee[index].kfq[i].Key == key)
			{
				Table.kee[index].kfq[i].Set(key, value);
				return;
			}
			array = new Entry[Table.kee[index].kfq.Length + 1];
			Array.Copy(Table.kee[index].kfq, 0, array, 0, i);
			array[i].Set(key, value);
			Array.Copy(Table.kee[index].kfq, i, array, i + 1, Table.kee[index].kfq.Length - i);
			Table.kee[index].kfq = array;
		}
		Table.kee[index].kfp.SetFlag(key);
	}

	internal static void AttachChild(CodeBackend table, int parent, int child)
	{
		// InsertSibling puts child after the current kfj; moving kfj to child then marks it as the
		// newest member.
		InsertSibling(table, parent, child);
		table.kee[parent].kfj = child;
	}

	internal static void InsertSibling(CodeBackend table, int parent, int child)
	{
		CodeBackend.Cell[] cells = table.kee;
		if (cells[parent].kfj != 0)
		{
			int last = cells[parent].kfj;
			cells[child].kfk = cells[last].kfk;
			cells[last].kfk = child;
			cells[child].kfi = parent;
		}
		else
		{
			cells[child].kfk = child;
			cells[child].kfi = parent;
		}
	}

	internal void AddChild(TreeCursor child)
	{
		AttachChild(Table, index, child.GetIndex());
	}

	internal void AddSibling(TreeCursor sibling)
	{
		// Passes this cell as the parent, so sibling joins this cell's own child ring after kfj
		// without moving kfj.
		InsertSibling(Table, index, sibling.GetIndex());
	}

	internal void ReplaceWith(TreeCursor other)
	{
		CodeBackend.Cell[] cells = Table.kee;
		// Links other right after this cell with the same parent and gives it kfj if this cell
		// held it; this cell stays linked.
		int num = other.index;
		int parent = cells[index].kfi;
		cells[num].kfi = parent;
		cells[num].kfk = cells[index].kfk;
		cells[index].kfk = num;
		if (index == cells[parent].kfj)
		{
			cells[parent].kfj = num;
		}
	}

	internal void Remove()
	{
		CodeBackend.Cell[] cells = Table.kee;
		int parent = cells[index].kfi;
		int next = cells[index].kfk;
		// A sole member empties the parent's ring; otherwise the walk from kfj finds the
		// predecessor, which also takes kfj if this cell held it, so removing C from the example
		// leaves A and B with kfj on B.
		if (index == next)
		{
			cells[parent].kfj = 0;
		}
		else
		{
			int previous = cells[parent].kfj;
			while (cells[previous].kfk != index)
			{
				previous = cells[previous].kfk;
			}
			cells[previous].kfk = cells[index].kfk;
			if (cells[parent].kfj == index)
			{
				cells[parent].kfj = previous;
			}
		}
		cells[index].kfi = 0;
	}

	internal void Deactivate()
	{
		Table.kee[index].kfg = (CodeBackend.NodeFlags)(byte)((byte)Table.kee[index].kfg | 8);
	}

	public static bool Equality(TreeCursor left, TreeCursor right)
	{
		if (left.Table == right.Table)
		{
			return left.index == right.index;
		}
		return false;
	}

	public static bool Inequality(TreeCursor left, TreeCursor right)
	{
		if (left.Table == right.Table)
		{
			return left.index != right.index;
		}
		return true;
	}

	public override bool Equals(object obj)
	{
		if (!(obj is TreeCursor))
		{
			return false;
		}
		if (Table != ((TreeCursor)obj).Table)
		{
			return false;
		}
		return index == ((TreeCursor)obj).index;
	}

	public override int GetHashCode()
	{
		return index;
	}
}

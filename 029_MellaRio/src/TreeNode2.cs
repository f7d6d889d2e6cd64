/*
 * Builds a tree of nodes, each with a level and a leaf flag, and walks it to produce lists of int
 * arrays, called records here. Each record has four header slots followed by one slot per field
 * from index 4, and that slot holds the node level at that depth. BuildBlocks drives the recursive
 * WriteBlock and may first subdivide children once per value. BuildSequence drives the recursive
 * WriteLevel. During a walk, one shared array carries the path of the last written record. Its
 * slot 0 is reset to -1 before each top-level child, and leaves with distinct levels are gathered
 * for trailing records.
 */
using System;
using System.Collections;

/// <summary>
///  Node of a tree of field items, used to lay out the index records
///   of a row or column area.
/// </summary>
internal class TreeNode2
{
	/// <summary>
	///  the parent of this node </summary>
	TreeNode2 parent;

	/// <summary>
	///  the item level of this node </summary>
	int level;

	/// <summary>
	///  leaf flag </summary>
	bool isLeaf;

	/// <summary>
	///  list of child nodes </summary>
	internal ArrayList Nodes;

	/// <summary>
	///  level accessor
	/// </summary>
	internal int Level
	{
		get
		{
			return this.level;
		}
		set
		{
			this.level = value;
		}
	}

	/// <summary>
	///  leaf flag accessor
	/// </summary>
	internal bool IsLeaf
	{
		get
		{
			return this.isLeaf;
		}
		set
		{
			this.isLeaf = value;
		}
	}

	/// <summary>
	///  children accessor
	/// </summary>
	internal ArrayList Children
	{
		get
		{
			return this.Nodes;
		}
		set
		{
			this.Nodes = value;
		}
	}

	/// <summary>
	///  is this the root of the tree?
	/// </summary>
	internal bool IsRoot
	{
		get
		{
			return this.parent == null;
		}
	}

	/// <summary>
	/// Sets the parent before inserting, so IsRoot and the upward walks in WriteBlock and
	/// WriteLevel work. A_0 must be between 0 and Count, or ArrayList throws.
	/// </summary>
	internal void InsertChild(int A_0, TreeNode2 A_1)
	{
		//  create list if frequired
		if (this.Nodes == null)
		{
			this.Nodes = new ArrayList();
		}
		//  insert node at requested position
		A_1.parent = this;
		this.Nodes.Insert(A_0, A_1);
	}

	/// <summary>
	/// Deep copy: level and leaf flag here, then children recursively through CopySubtree.
	/// </summary>
	internal void CopyFrom(TreeNode2 A_0)
	{
		this.level = A_0.level;
		this.isLeaf = A_0.isLeaf;
		this.CopySubtree(A_0);
	}

	/// <summary>
	/// The child list is replaced only when the source has children; otherwise this node keeps its
	/// own list. Each child is a fresh node filled by CopyFrom, so no node is shared between trees.
	/// </summary>
	internal void CopySubtree(TreeNode2 A_0)
	{
		int a = 0;
		if (A_0.Nodes != null && A_0.Nodes.Count != 0)
		{
			this.Nodes = new ArrayList();
			foreach (TreeNode2 old in A_0.Nodes)
			{
				TreeNode2 @new = new TreeNode2();
				@new.CopyFrom(old);
				this.InsertChild(a++, @new);
			}
		}
	}

	internal bool HasChildren()
	{
		return ((this.Nodes != null)) && (this.Nodes.Count != 0);
	}

	/// <summary>
	/// Replaces each child with A_0 siblings at levels 0 to A_0-1, each with a copy of its subtree
	/// and all marked as leaves. For example, A_0=3 turns [X,Y] into [X0,X1,X2,Y0,Y1,Y2]. Nodes
	/// must be non-null.
	/// </summary>
	internal void Subdivide(int A_0)
	{
		int a = 0;
		while (a < this.Nodes.Count)
		{
			TreeNode2 node = (TreeNode2) this.Nodes[a];
			node.level = 0;
			node.isLeaf = true;
			for (int itemNum = 1; itemNum < A_0; itemNum++)
			{
				TreeNode2 copy = new TreeNode2();
				copy.level = itemNum;
				copy.isLeaf = true;
				// Inserting right after the original makes the list grow, and the step of A_0
				// below skips over the inserted copies.
				this.InsertChild(a + itemNum, copy);
				copy.CopySubtree(node);
			}
			a += A_0;
		}
	}

	/// <summary>
	///  Builds the index records of the area, one block per value.
	/// </summary>
	internal ArrayList BuildBlocks(CellRangeScanner A_0, bool A_1, int A_2)
	{
		if (!this.HasChildren())
		{
			return null;
		}
		// One record slot per field of the chosen axis follows the four header slots.
		RecordList2 fields = A_1 ? A_0.Columns() : A_0.Rows();
		int[] next = new int[4 + fields.Count()];
		ArrayList group = new ArrayList();
		int valueCount = A_0.Values().Count();
		NumberFormatId method = A_0.GetKind();
		ArrayList leaves = null;
		PivotField2 lastField = fields.ItemAt(fields.Count() - 1);
		int fieldCount = fields.Count();
		// Total records are only added on the columns side (A_1 true) with more than one field.
		bool addTotals = A_1 && fieldCount > 1 && A_0.IsStateValid();
		int[] totalRow = null;
		if (addTotals)
		{
			totalRow = new int[next.Length];
			totalRow[1] = 14;
			totalRow[2] = 1;
			totalRow[3] = 8192;
		}
		// The leaves list is only collected when the last field is not a placeholder and is
		// neither locked nor visible.
		if (fieldCount > 1 && !lastField.IsPlaceholder() && !lastField.IsLocked2() && !lastField.IsVisible())
		{
			leaves = new ArrayList();
		}
		// A single field gives one record per value and no tree walk. In row[3], << binds before
		// |, so i=2 gives 4096|4 = 4100.
		if (fieldCount == 1)
		{
			for (int i = 0; i < valueCount; i++)
			{
				int[] row = new int[next.Length];
				row[0] = 0;
				row[1] = 0;
				row[2] = 1;
				row[3] = 4096 | i << 1;
				row[4] = i;
				group.Add(row);
			}
			return group;
		}
		// With A_2 of 0 the values split the top level here; otherwise WriteBlock splits at depth
		// A_2.
		if (A_2 == 0)
		{
			this.Subdivide(valueCount);
		}
		foreach (TreeNode2 node in this.Nodes)
		{
			// -1 tells the first leaf under this node to write its full path.
			next[0] = -1;
			node.WriteBlock(group, fields, 0, valueCount, method, next, 0, A_2, leaves);
			if (addTotals)
			{
				int[] total = new int[next.Length];
				// Each total record copies the template and takes the top-level node's level in
				// slot 4.
				Array.Copy(totalRow, 0, total, 0, total.Length);
				total[4] = node.level;
				group.Add(total);
			}
		}
		if (leaves != null)
		{
			bool first = true;
			foreach (TreeNode2 leaf in leaves)
			{
				for (int bit = 1; bit < 12; bit++)
				{
					// Bits 1 to 11 of the last field each give one set of records. For example,
					// bit 3 puts 4 in row[1].
					if (!lastField.HasBit(1 << bit))
					{
						continue;
					}
					for (int i = 0; i < valueCount; i++)
					{
						int[] row = new int[next.Length];
						// Only the first record gets 0 in slot 0; later ones get the last field's
						// depth.
						row[0] = first ? 0 : fieldCount - 1;
						first = false;
						row[1] = bit + 1;
						row[2] = fieldCount;
						row[3] = 5121 | i << 1;
						group.Add(row);
						for (int j = 0; j < fields.Count() - 1; j++)
						{
							row[4 + j] = 32767;
						}
						// Earlier field slots hold 32767, and the leaf's level goes in the last
						// field's slot. The row was already added by reference, so filling it
						// after Add still counts.
						row[4 + fields.Count() - 1] = leaf.level;
					}
				}
			}
		}
		// Appends one record per value when the option for this axis is set.
		if ((A_0.IsOptionOneSet() && A_1) || (A_0.IsOptionTwoSet() && !A_1))
		{
			for (int i = 0; i < valueCount; i++)
			{
				int[] row = new int[next.Length];
				row[0] = 0;
				row[1] = 13;
				row[2] = 1;
				row[3] = 6657 | i << 1;
				group.Add(row);
			}
		}
		return group;
	}

	/// <summary>
	///  Method recursively called by BuildBlocks.
	/// </summary>
	private void WriteBlock(ArrayList A_0, RecordList2 A_1, int A_2, int A_3, NumberFormatId A_4, int[] A_5, int A_6, int A_7, ArrayList A_8)
	{
		// The children of a node at depth A_7-1 sit at depth A_7, so the values are split at that
		// depth.
		if (A_2 == A_7 - 1)
		{
			this.Subdivide(A_3);
		}
		if (this.HasChildren())
		{
			foreach (TreeNode2 child in this.Nodes)
			{
				child.WriteBlock(A_0, A_1, A_2 + 1, A_3, A_4, A_5, A_6, A_7, A_8);
			}
			// After the children, slot 0 keeps this depth, so the next leaf knows how far up its
			// path changed.
			A_5[0] = A_2;
			if (A_2 == A_7)
			{
				return;
			}
			// No subtotal records are written at the split depth, or one above it when that is the
			// last field.
			if (A_2 == A_7 - 1 && A_7 == A_1.Count() - 1)
			{
				return;
			}
			PivotField2 field = A_1.ItemAt(A_2);
			if (field.IsLocked2())
			{
				return;
			}
			if (field.IsVisible())
			{
				for (int i = 0; i < A_3; i++)
				{
					int[] row = new int[A_5.Length];
					// Subtotal records copy the current path from slot 4 on, and their header
					// gives this depth.
					Array.Copy(A_5, 4, row, 4, row.Length - 4);
					row[0] = A_2;
					row[1] = 1;
					row[2] = A_2 + 1;
					row[3] = 4609 | i << 1;
					A_0.Add(row);
				}
				return;
			}
			for (int bit = 1; bit < 12; bit++)
			{
				if (!field.HasBit(1 << bit))
				{
					continue;
				}
				for (int i = 0; i < A_3; i++)
				{
					int[] row = new int[A_5.Length];
					Array.Copy(A_5, 4, row, 4, row.Length - 4);
					row[0] = A_2;
					row[1] = bit + 1;
					row[2] = A_2 + 1;
					row[3] = 4609 | i << 1;
					A_0.Add(row);
				}
			}
			return;
		}
		if (A_8 != null)
		{
			bool found = false;
			foreach (TreeNode2 node in A_8)
			{
				// A leaf is collected only if no collected leaf has the same level, so the first
				// one met wins.
				if (node.level == this.level)
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				A_8.Add(this);
			}
		}
		int[] next = new int[A_5.Length];
		// First leaf under a top-level node: its whole path is filled from its depth up to depth
		// 0, and each leaf-flagged node on the way ORs its level shifted left by one into slot 3.
		if (A_5[0] == -1)
		{
			next[0] = 0;
			next[1] = 0;
			next[2] = A_1.Count();
			next[3] = 4096;
			TreeNode2 node = this;
			for (int i = A_2; i >= 0; i--)
			{
				next[4 + i] = node.level;
				if (node.isLeaf)
				{
					next[3] |= node.level << 1;
				}
				node = node.parent;
			}
			// Stores the record as the shared path for the following leaves.
			Array.Copy(next, 0, A_5, 0, next.Length);
		}
		else
		{
			Array.Copy(A_5, 0, next, 0, next.Length);
			// A first child has new ancestors, so slots are rewritten from its depth up to the
			// depth saved in slot 0.
			if (this.parent.Nodes[0] == this)
			{
				TreeNode2 node = this;
				for (int i = A_2; i >= A_5[0]; i--)
				{
					next[4 + i] = A_5[4 + i] = node.level;
					if (node.isLeaf)
					{
						// Clears the bits outside 65025, then ORs in the level shifted by one.
						// Both the record and the shared path get the result.
						next[3] &= 65025;
						next[3] |= node.level << 1;
						A_5[3] = next[3];
					}
					node = node.parent;
				}
			}
			else
			{
				// A later sibling changes only its own slot and sets this depth as the changed
				// depth.
				next[0] = A_5[0] = A_2;
				next[4 + A_2] = A_5[4 + A_2] = this.level;
				if (A_2 == A_7)
				{
					next[3] &= 65025;
					next[3] |= this.level << 1;
					A_5[3] = next[3];
				}
			}
		}
		A_0.Add(next);
	}

	/// <summary>
	///  Builds the index records of the area in a single sequence.
	/// </summary>
	internal ArrayList BuildSequence(CellRangeScanner A_0, bool A_1)
	{
		if (!this.HasChildren())
		{
			return null;
		}
		RecordList2 blockSet = A_1 ? A_0.Columns() : A_0.Rows();
		int[] target = new int[4 + blockSet.Count()];
		ArrayList group = new ArrayList();
		A_0.GetKind();
		ArrayList leaves = null;
		int num2 = blockSet.Count();
		PivotField2 anyVectorItr = blockSet.ItemAt(num2 - 1);
		bool[] flagArray = new bool[blockSet.Count()];
		// For a row axis with several fields, every field but the last is checked with
		// IsRemovable. WriteLevel then writes a total record at each depth whose flag is set.
		if (blockSet.Kind() == MellaRio.AxisTypes.Row && blockSet.Count() > 1)
		{
			for (int i = 0; i < flagArray.Length - 1; i++)
			{
				flagArray[i] = blockSet.ItemAt(i).IsRemovable();
			}
		}
		if (num2 > 1 && !anyVectorItr.IsPlaceholder() && !anyVectorItr.IsLocked2() && !anyVectorItr.IsVisible())
		{
			leaves = new ArrayList();
		}
		foreach (TreeNode2 node in this.Nodes)
		{
			target[0] = -1;
			node.WriteLevel(group, blockSet, 0, flagArray, target, leaves);
		}
		PivotField2 firstField = blockSet.ItemAt(0);
		if (firstField.HasChecked())
		{
			// Each calculated item of the first field adds a record with its item index in slot 4,
			// over the path left in target.
			for (int i = 0; i < firstField.items.Count(); i++)
			{
				if (firstField.items.ItemAt(i).IsCalculated())
				{
					int[] row = new int[target.Length];
					Array.Copy(target, 4, row, 4, row.Length - 4);
					row[0] = 0;
					row[1] = 0;
					row[2] = 1;
					row[4] = i;
					group.Add(row);
				}
			}
		}
		if (leaves != null)
		{
			bool first = true;
			foreach (TreeNode2 leaf in leaves)
			{
				for (int bit = 1; bit < 12; bit++)
				{
					if (!anyVectorItr.HasBit(1 << bit))
					{
						continue;
					}
					// Unlike BuildBlocks, there is one record per set bit with no loop over
					// values.
					int[] row = new int[target.Length];
					row[0] = first ? 0 : num2 - 1;
					first = false;
					row[1] = bit + 1;
					row[2] = num2;
					row[3] = 1024;
					group.Add(row);
					for (int j = 0; j < blockSet.Count() - 1; j++)
					{
						row[4 + j] = 32767;
					}
					row[4 + blockSet.Count() - 1] = leaf.level;
				}
			}
		}
		if ((A_0.IsOptionOneSet() && A_1) || (A_0.IsOptionTwoSet() && !A_1))
		{
			// Each leaf writes one record, so group is not empty here, and the total reuses the
			// path of the first record.
			int[] head = (int[]) group[0];
			int[] total = new int[head.Length];
			Array.Copy(head, 4, total, 4, total.Length - 4);
			total[1] = 13;
			total[2] = 1;
			total[3] = 2560;
			group.Add(total);
		}
		return group;
	}

	/// <summary>
	///  Method recursively called by BuildSequence.
	/// </summary>
	internal void WriteLevel(ArrayList A_0, RecordList2 A_1, int A_2, bool[] A_3, int[] A_4, ArrayList A_5)
	{
		if (this.HasChildren())
		{
			foreach (TreeNode2 child in this.Nodes)
			{
				child.WriteLevel(A_0, A_1, A_2 + 1, A_3, A_4, A_5);
			}
			// The field one depth below this node, the children's depth, decides the extra
			// records, so the tree must be shallower than the field count.
			PivotField2 field = A_1.ItemAt(A_2 + 1);
			int[] last = null;
			if (field.HasChecked())
			{
				for (int i = 0; i < field.items.Count(); i++)
				{
					if (field.items.ItemAt(i).IsCalculated())
					{
						int[] row = new int[A_4.Length];
						Array.Copy(A_4, 0, row, 0, row.Length);
						// A calculated item's record copies the current path and puts the item
						// index in the children's slot.
						row[4 + A_2 + 1] = i;
						A_0.Add(row);
						last = row;
					}
				}
			}
			if (last != null)
			{
				// From here A_4 is a local copy of the last item record, so the writes below do
				// not reach the caller's array.
				A_4 = new int[A_4.Length];
				Array.Copy(last, A_4, A_4.Length);
			}
			A_4[0] = A_2;
			if (field.IsMergeable())
			{
				if (field.IsVisible())
				{
					int[] row = new int[A_4.Length];
					Array.Copy(A_4, 4, row, 4, row.Length - 4);
					row[0] = A_2;
					row[1] = 1;
					row[2] = A_2 + 1;
					row[3] = 512;
					A_0.Add(row);
				}
				else if (!field.IsLocked2())
				{
					for (int bit = 1; bit < 12; bit++)
					{
						if (!field.HasBit(1 << bit))
						{
							continue;
						}
						int[] row = new int[A_4.Length];
						Array.Copy(A_4, 4, row, 4, row.Length - 4);
						row[0] = A_2;
						row[1] = bit + 1;
						row[2] = A_2 + 1;
						row[3] = 512;
						A_0.Add(row);
					}
				}
			}
			// The total record keeps the A_2 ancestor slots, and this node's level goes in its own
			// slot.
			if (A_3[A_2])
			{
				int[] total = new int[A_4.Length];
				total[0] = A_2;
				total[1] = 14;
				total[2] = 1;
				total[3] = 8192;
				if (A_2 != 0)
				{
					// Copies the A_2 parent indexes starting at index 4; the current level's slot
					// is set just below.
					Array.Copy(A_4, 4, total, 4, A_2);
				}
				total[4 + A_2] = this.level;
				A_0.Add(total);
			}
			return;
		}
		if (A_5 != null)
		{
			bool found = false;
			foreach (TreeNode2 node in A_5)
			{
				if (node.level == this.level)
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				A_5.Add(this);
			}
		}
		int[] next = new int[A_4.Length];
		// This works like the leaf path in WriteBlock, except slot 3 is never changed.
		if (A_4[0] != -1)
		{
			Array.Copy(A_4, 0, next, 0, next.Length);
			if (this.parent.Nodes[0] == this)
			{
				TreeNode2 node = this;
				for (int i = A_2; i >= A_4[0]; i--)
				{
					next[4 + i] = A_4[4 + i] = node.level;
					node = node.parent;
				}
			}
			else
			{
				next[0] = A_4[0] = A_2;
				next[4 + A_2] = A_4[4 + A_2] = this.level;
			}
		}
		else
		{
			// First leaf: slot 3 is 0, slot 2 is the field count, and the parent chain fills the
			// ancestor slots.
			next[0] = 0;
			next[1] = 0;
			next[2] = A_1.Count();
			next[3] = 0;
			next[4 + A_2] = this.level;
			TreeNode2 node = this.parent;
			for (int i = A_2 - 1; i >= 0; i--)
			{
				next[4 + i] = node.level;
				node = node.parent;
			}
			Array.Copy(next, 0, A_4, 0, next.Length);
		}
		A_0.Add(next);
	}
}

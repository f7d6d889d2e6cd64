/*
 * Copies, validates and queries the state of a range scanner that groups source records by field.
 * CopyFrom duplicates another instance: it deep-copies the arrays and rebuilds the owned
 * sub-objects against this instance. BuildRangeTree filters the rows of Data.ItemStoreData, and
 * FillRangeTree inserts the remaining rows into a sorted tree. The Write and Find methods find a
 * field by display name or index in Cells() and route it to the axis list that SelectCollection
 * chooses. All of these lists live on CacheFields.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRangeScanner
{
	internal void CopyFrom(CellRangeScanner source)
	{
		// When the source has a blob list, only the blobs are deep-copied and the method returns,
		// leaving every other member unchanged.
		if (source.BlobList != null)
		{
			BlobList = new ArrayList();
			foreach (byte[] blob in source.BlobList)
			{
				byte[] copy = new byte[blob.Length];
				Array.Copy(blob, copy, copy.Length);
				BlobList.Add(copy);
			}
			return;
		}
		BaseIndex = source.BaseIndex;
		BaseColumn = source.BaseColumn;
		FirstRow = source.FirstRow;
		ColumnSpan = source.ColumnSpan;
		AnchorBottom = source.AnchorBottom;
		AnchorRight = source.AnchorRight;
		AnchorLeft = source.AnchorLeft;
		HasErrors = source.HasErrors;
		// This tests the target's own IsLocked, which takes the source's value only at the very
		// end, so the row and column maps are copied only into a target that is already locked.
		if (IsLocked)
		{
			if (source.Lines != null)
			{
				Lines = new ArrayList(source.Lines.Count);
				foreach (int[] line in source.Lines)
				{
					int[] copy = new int[line.Length];
					Array.Copy(line, copy, copy.Length);
					Lines.Add(copy);
				}
			}
			if (source.ColumnFields != null)
			{
				ColumnFields = new ArrayList(source.ColumnFields.Count);
				foreach (int[] column in source.ColumnFields)
				{
					int[] copy = new int[column.Length];
					Array.Copy(column, copy, copy.Length);
					ColumnFields.Add(copy);
				}
			}
		}
		// Each sub-object is created new with this instance as owner and only then takes the
		// source's contents.
		CellStyles = new CellFormat5(this);
		CellStyles.CopyFrom(source.CellStyles);
		Text = source.Text;
		Level2 = source.Level2;
		IsDirty = source.IsDirty;
		IsEnabled = source.IsEnabled;
		AllowPaste = source.AllowPaste;
		AllowClear = source.AllowClear;
		AllowCopy = source.AllowCopy;
		AllowMove = source.AllowMove;
		AllowEdit = source.AllowEdit;
		Tag = source.Tag;
		Hyperlink = source.Hyperlink;
		Worksheet2 sheet = Book.rob;
		// Data is not assigned directly; it is fetched from the sheet's pivot cache collection
		// using the source's Data.
		Data = sheet.Records().PivotCaches().AcquireEntry(source.Data, sheet);
		CacheFields = new SheetTableRecord(this, source.GetOptionText());
		// The primary records are first rebuilt to the source's count. Cells() then reads this new
		// CacheFields, so the full copy runs only when that count is above zero.
		CacheFields.RebuildPrimary(source.CacheFields.PrimaryRecords.Count());
		if (Cells().Count() > 0)
		{
			CacheFields.CopyFrom(source.CacheFields);
		}
		Charts = new PropertyRecord5(this);
		Charts.CopyFrom(source.Charts);
		Attributes = new FormatSpec();
		Attributes.CopyFrom(source.Attributes);
		BinaryBlockStore.CopyFrom(source.BinaryBlockStore);
		IsLocked = source.IsLocked;
	}

	internal bool IsStateValid()
	{
		// Example: with option 8 set, kind 18 gives true, while kind 17, 1 or 19 gives false.
		if (!IsOption8Set())
		{
			return false;
		}
		int kind = (int)GetKind();
		return kind >= 2 && kind <= 18 && kind != 17;
	}

	internal void Prepare()
	{
		// The lock is set before the early return, so it stays set even when there is no data
		// store and the caches are not refreshed.
		IsLocked = true;
		SheetRecordWriter writer = new SheetRecordWriter(this);
		if (Data == null || Data.ItemStoreData == null)
		{
			return;
		}
		writer.RefreshCaches();
	}

	private TreeNode2 BuildRangeTree(ArrayList filters, RecordList2 rowFields, RecordList2 columnFields, bool option)
	{
		// With no row fields there is nothing to group by, so callers get null.
		if (rowFields.Count() == 0)
		{
			CacheFields.ExtraRecords.Count();
			return null;
		}
		int[] rowIndexes = new int[rowFields.Count()];
		int index = 0;
		// Each field maps to its parent index, a position in a record's object array, or to -1 for
		// a placeholder, which the exclusion checks below skip.
		foreach (PivotField2 field in rowFields.anyl)
		{
			rowIndexes[index++] = field.IsPlaceholder() ? -1 : field.GetParentIndex();
		}
		int[] columnIndexes = new int[columnFields.Count()];
		index = 0;
		foreach (PivotField2 field in columnFields.anyl)
		{
			columnIndexes[index++] = field.IsPlaceholder() ? -1 : field.GetParentIndex();
		}
		TreeNode2 root = new TreeNode2();
		root.Nodes = new ArrayList();
		ArrayList records = Data.ItemStoreData.rows;
		for (index = 0; index < records.Count; index++)
		{
			bool excluded = false;
			object[] record = (object[])records[index];
			if (filters != null)
			{
				// Each filter is a pair: filter[0] is a position in the record and filter[1] is
				// the value it must equal, and a single mismatch excludes the record.
				foreach (int[] filter in filters)
				{
					if ((int)record[filter[0]] != filter[1])
					{
						excluded = true;
						break;
					}
				}
			}
			if (!excluded)
			{
				for (int r = 0; r < rowIndexes.Length; r++)
				{
					// A record is also dropped when any row field, and below this any column
					// field, reports an item at the record's value. Null values are not checked.
					if (rowIndexes[r] != -1 && record[rowIndexes[r]] != null && rowFields.anyq(r).HasItemAt((int)record[rowIndexes[r]]))
					{
						excluded = true;
						break;
					}
				}
			}
			if (!excluded)
			{
				for (int s = 0; s < columnIndexes.Length; s++)
				{
					if (columnIndexes[s] != -1 && record[columnIndexes[s]] != null && columnFields.anyq(s).HasItemAt((int)record[columnIndexes[s]]))
					{
						excluded = true;
						break;
					}
				}
			}
			if (!excluded)
			{
				// Only the row indexes shape the tree; here the column fields act only as filters.
				FillRangeTree(record, rowIndexes, 0, root);
			}
		}
		return root;
	}

	private void FillRangeTree(object[] record, int[] indexes, int level, TreeNode2 parent)
	{
		// Children stay sorted by ascending Level. The scan stops at the first matching child to
		// descend into it, or at the first larger one to insert before it.
		int key = indexes[level] == -1 ? -1 : indexes[level];
		int position = 0;
		foreach (TreeNode2 child in parent.Nodes)
		{
			if (child.Level == key)
			{
				if (level != indexes.Length - 1)
				{
					FillRangeTree(record, indexes, level + 1, child);
				}
				return;
			}
			if (child.Level > key)
			{
				break;
			}
			position++;
		}
		// When nothing matches, a chain of new nodes is built for the remaining levels. The first
		// goes at the sorted position, and each later one becomes the first child of the node
		// above it. Example: indexes [3,5] on an empty root add node 3 under the root and node 5
		// under node 3.
		while (level < indexes.Length)
		{
			TreeNode2 node = new TreeNode2();
			key = indexes[level] == -1 ? -1 : indexes[level];
			node.Level = key;
			parent.InsertChild(position, node);
			position = 0;
			if (level != indexes.Length - 1)
			{
				parent = node;
			}
			level++;
		}
	}

	public void WriteNamed(MellaRio.AxisTypes axis, string name)
	{
		// The anchor field is checked before Cells(). Within Cells() the first display-name match
		// wins, and if nothing matches, nothing is written.
		if (CurrentAnchor() != null && name == CurrentAnchor().GetDisplayName())
		{
			WriteCell(axis, CurrentAnchor());
			return;
		}
		for (int i = 0; i < Cells().Count(); i++)
		{
			if (Cells().anyq(i).GetDisplayName() == name)
			{
				WriteCell(axis, Cells().anyq(i));
				return;
			}
		}
	}

	public void WriteIndexed(MellaRio.AxisTypes axis, int index)
	{
		WriteCell(axis, Cells().anyq(index));
	}

	public void WriteCell(MellaRio.AxisTypes axis, PivotField2 field)
	{
		if (axis == MellaRio.AxisTypes.None)
		{
			return;
		}
		// A field with an Sx definition may go only to the Data axis; any other axis throws
		// ArgumentException, while None has already returned above.
		if (field.HasSxDefinition() && axis != MellaRio.AxisTypes.Data)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 3));
		}
		SelectCollection(axis).Release(field);
	}

	public int FindNamedIndex(MellaRio.AxisTypes axis, string name)
	{
		for (int i = 0; i < Cells().Count(); i++)
		{
			if (Cells().anyq(i).GetDisplayName() == name)
			{
				return FindCellIndex(axis, Cells().anyq(i));
			}
		}
		// -1 means no field in Cells() has that display name.
		return -1;
	}

	public int ResolveIndex(MellaRio.AxisTypes axis, int index)
	{
		return FindCellIndex(axis, Cells().anyq(index));
	}

	public int FindCellIndex(MellaRio.AxisTypes axis, PivotField2 field)
	{
		if (axis == MellaRio.AxisTypes.None)
		{
			return -1;
		}
		if (field.HasSxDefinition() && axis != MellaRio.AxisTypes.Data)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 6));
		}
		return SelectCollection(axis).Attach(field);
	}

	public void AddNamedEntry(string name, string value, bool addToValues)
	{
		Data.AddCalculatedField(name, value);
		if (addToValues)
		{
			// With addToValues set, the last entry of Cells() is attached to the Data axis and the
			// index that comes back is discarded.
			ResolveIndex(MellaRio.AxisTypes.Data, CacheFields.PrimaryRecords.Count() - 1);
		}
	}

	public void AddEntry(string name, string value)
	{
		AddNamedEntry(name, value, true);
	}

	public RecordList2 SelectCollection(MellaRio.AxisTypes axis)
	{
		switch (axis)
		{
		case MellaRio.AxisTypes.None:
			// None returns the full field list rather than an axis list.
			return Cells();
		// Each axis gives the list built with its code (SheetTableRecord): Columns() holds the code-1 (row) fields, Rows() the code-2 ones.
		case MellaRio.AxisTypes.Row:
			return Columns();
		case MellaRio.AxisTypes.Column:
			return Rows();
		case MellaRio.AxisTypes.Page:
			return Names();
		case MellaRio.AxisTypes.Data:
			return Values();
		default:
			// Any value other than the five listed axes throws ArgumentException.
			throw new ArgumentException(RecordTableEnumerator.b("", 10));
		}
	}

	public RecordList2 Rows()
	{
		return CacheFields.TrailRecords;
	}

	public RecordList2 Columns()
	{
		return CacheFields.LeadRecords;
	}

	public RecordList2 Names()
	{
		return CacheFields.AuxRecords;
	}

	public RecordList2 Values()
	{
		return CacheFields.ExtraRecords;
	}

	public PivotField2 CurrentAnchor()
	{
		return Anchor;
	}

	public RecordList2 Cells()
	{
		return CacheFields.PrimaryRecords;
	}

	public ItemCollection GetDocument()
	{
		return Document;
	}

	internal int RowMapCount()
	{
		// A null map counts as empty, so the result is 0 rather than an exception.
		if (Lines != null)
		{
			return Lines.Count;
		}
		return 0;
	}

	internal int ColumnMapCount()
	{
		if (ColumnFields != null)
		{
			return ColumnFields.Count;
		}
		return 0;
	}
}

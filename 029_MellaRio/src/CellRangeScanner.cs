/*
 * Holds the position, permission flags and field record lists of a pivot table bound to a
 * PivotCache2, and keeps those records in step with the cache. The constructor fixes defaults and
 * layout from the base row and column, builds the helper objects and, for consolidation sources,
 * assigns axes to the first cache fields. ReconcileRecords matches the table's field records
 * against a fresh RecordList2 by display name, dropping or inserting records and then renumbering
 * them. RefreshCells rebuilds each plain field's item list from the cache entries, keeping
 * calculated items, flags and the page selection. BuildRowList and FindIndex turn lines and fields
 * into positions offset by the anchor and base values.
 */
using System.Collections;

internal partial class CellRangeScanner
{
	internal PivotTableList Book;
	internal SheetTableRecord CacheFields;
	internal PropertyRecord5 Charts;
	internal PivotCache2 Data;
	internal SheetProtection Styles;
	internal CellFormat5 CellStyles;
	internal PivotField2 Anchor;
	internal System.Collections.ArrayList Lines;
	internal System.Collections.ArrayList ColumnFields;
	internal int BaseIndex;
	internal int FirstRow;
	internal int BaseColumn;
	internal int ColumnSpan;
	internal int AnchorLeft;
	internal int AnchorRight;
	internal int AnchorBottom;
	internal bool IsSelected;
	internal bool IsLocked;
	internal bool HasErrors;
	internal bool IsDirty;
	internal bool IsEnabled;
	internal bool IsHidden;
	internal int Level;
	internal bool IsMerged;
	internal int MinIndex;
	internal int Level2;
	internal string Label;
	internal bool AllowEdit;
	internal bool AllowSort;
	internal bool AllowFilter;
	internal bool AllowGroup;
	internal bool AllowResize;
	internal bool AllowMove;
	internal bool AllowCopy;
	internal bool AllowPaste;
	internal bool AllowClear;
	internal bool AllowFormat;
	internal bool AllowCalc;
	internal bool AllowPrint;
	internal string Name;
	internal string AlternativeText;
	internal string Prefix;
	internal string Suffix;
	internal int Priority;
	internal System.Collections.ArrayList BlobList;
	internal FormatSpec Attributes;
	internal int Slot;
	internal CellRecordList BinaryBlockStore;
	internal CellFormat7[,] Grid;
	internal CellFormat7[,] SecondaryGrid;
	internal bool IsInitialized;
	internal WorkbookItems Items;
	internal bool IsEnabled2;
	internal ItemCollection Document;
	internal EntryCollection8 Options;
	internal PivotField2 Anchor2;
	private object Result;
	private bool IsTracking;
	private bool Bordered;
	private string Hyperlink;
	private string Tag;
	internal int Revision;
	internal bool IsVisible;
	private byte alignmentCode;

	internal void FlushView()
	{
		SheetRecordWriter writer = new SheetRecordWriter(this);
		writer.TryRebuildSafely();
	}

	internal bool HasPending()
	{
		return BlobList != null;
	}

	private void InitLayout()
	{
		// Worked example: BaseIndex 4 and BaseColumn 2 give FirstRow 17, ColumnSpan 8, AnchorLeft
		// and AnchorRight 5, and AnchorBottom 3.
		FirstRow = BaseIndex + 13;
		// The short cast truncates the sum before it is widened back to int, so values outside the
		// short range wrap.
		ColumnSpan = (short)(BaseColumn + 6);
		AnchorLeft = AnchorRight = BaseIndex + 1;
		AnchorBottom = BaseColumn + 1;
	}

	internal void ReconcileRecords(RangeBounds bounds)
	{
		// The loop works over a cloned snapshot because records are removed from
		// PrimaryRecords.anyl while it runs. Count is taken before any removal.
		System.Collections.ArrayList records = (System.Collections.ArrayList)CacheFields.PrimaryRecords.anyl.Clone();
		int count = records.Count;
		RecordList2 current = new RecordList2(this, Data);
		// Starts with every current name; each name matched by an existing record is struck off,
		// so the names left over need new records.
		System.Collections.ArrayList missingNames = new System.Collections.ArrayList();
		for (int i = 0; i < current.Count(); i++)
		{
			missingNames.Add(current.anyq(i).GetDisplayName());
		}
		for (int i = 0; i < count; i++)
		{
			bool keep = false;
			for (int j = 0; j < current.Count(); j++)
			{
				if (current.anyq(j).GetDisplayName().Equals(((PivotField2)records[i]).GetDisplayName()))
				{
					keep = true;
					missingNames.Remove(current.anyq(j).GetDisplayName());
					break;
				}
			}
			PivotField2 field = (PivotField2)records[i];
			// A record is also kept when it has an SX definition or a range with group items, even
			// if no current field shares its name.
			if (field.HasSxDefinition())
			{
				keep = true;
			}
			else if (field.GetSxRange() != null && field.GetSxRange().groupItems.Count > 0)
			{
				keep = true;
			}
			if (keep)
			{
				continue;
			}
			CacheFields.PrimaryRecords.anyl.Remove(field);
			// Besides the primary list, the record is removed from the list for its axis; records
			// on no axis instead take along any ExtraRecords entries whose parent they are.
			switch (field.kind)
			{
				case MellaRio.AxisTypes.Row:
					CacheFields.LeadRecords.anyl.Remove(field);
					break;
				case MellaRio.AxisTypes.Column:
					CacheFields.TrailRecords.anyl.Remove(field);
					break;
				case MellaRio.AxisTypes.Page:
					CacheFields.AuxRecords.anyl.Remove(field);
					break;
				case MellaRio.AxisTypes.Data:
					CacheFields.ExtraRecords.anyl.Remove(field);
					break;
				default:
					if (field.IsSelectedInParent())
					{
						for (int r = 0; r < CacheFields.ExtraRecords.anyl.Count; r++)
						{
							if (((PivotField2)CacheFields.ExtraRecords.anyl[r]).parent.Equals(field))
							{
								CacheFields.ExtraRecords.anyl.RemoveAt(r);
							}
						}
					}
					break;
			}
		}
		if (missingNames.Count > 0)
		{
			foreach (string name in missingNames)
			{
				PivotField2 added = current[name];
				// ArrayList.Insert throws if added.index is greater than the list's count at that
				// moment.
				CacheFields.PrimaryRecords.anyl.Insert(added.index, added);
			}
		}
		// Renumbers after the removals and inserts, so each record's index equals its position,
		// from 0 to Count minus 1.
		for (int i = 0; i < CacheFields.PrimaryRecords.anyl.Count; i++)
		{
			PivotField2 field = (PivotField2)CacheFields.PrimaryRecords.anyl[i];
			field.SetIndex(i);
		}
	}

	internal void RefreshCells()
	{
		if (Data == null)
		{
			return;
		}
		for (int fieldIndex = 0; fieldIndex < Data.ajng.Count; fieldIndex++)
		{
			object currentValue = null;
			bool hasCurrent = false;
			PivotField2 field = Cells().anyq(fieldIndex);
			if (field.HasSxDefinition() || field.GetSxRange() != null)
			{
				continue;
			}
			int offset = 0;
			int blankIndex = -1;
			bool blankAdded = false;
			if (field.kind == MellaRio.AxisTypes.Page)
			{
				offset = field.GetOffset();
				if (offset >= 0 && offset < field.GetItems().oqv())
				{
					currentValue = field.GetItems().oqu(offset).GetValue();
					hasCurrent = true;
				}
			}
			field.RefreshItemIndices();
			// Snapshot of the old items, used later to copy Flags onto rebuilt items that hold the
			// same value.
			ArrayList oldItems = (ArrayList)field.GetItems().oqt.Clone();
			field.sxCache = (SheetRecord)Data.ajng[fieldIndex];
			if (field.items == null || field.items.oqv() <= 0)
			{
				continue;
			}
			Hashtable indexByValue = new Hashtable();
			if (field.sxCache.antf == null)
			{
				continue;
			}
			int cacheCount = field.sxCache.antf.Count;
			// Maps each non-null cache payload to its cache position. A null payload only records
			// its position in blankIndex, and if several are null the last one counts.
			for (int i = 0; i < field.sxCache.antf.Count; i++)
			{
				object payload = ((SharedState)field.sxCache.antf[i]).Payload;
				if (payload == null)
				{
					blankIndex = i;
				}
				else
				{
					indexByValue.Add(payload, i);
				}
			}
			ArrayList calculated = new ArrayList();
			// oqv(i--) passes the current index and steps i back, so the same position is read
			// again on the next pass. Calculated items are also set aside and their Tag taken out
			// of the map so that no plain item is built for them.
			for (int i = 0; i < field.items.oqv(); i++)
			{
				CellRecord4 item = field.items.oqu(i);
				if (item.IsCalculated())
				{
					field.items.oqv(i--);
					indexByValue.Remove(item.Tag);
					calculated.Add(item);
				}
				else if (item.Tag != null)
				{
					field.items.oqv(i--);
				}
				else if (!field.sxCache.HasEntries() || item.ItemIndex() < cacheCount)
				{
					field.items.oqv(i--);
				}
			}
			if (indexByValue.Count > 0)
			{
				// The remaining cache positions are handled in ascending order. For each one the
				// inner loop finds the map entry with that value and stops at the first match.
				ArrayList sortedIndices = new ArrayList(indexByValue.Values);
				sortedIndices.Sort();
				foreach (int cacheIndex in sortedIndices)
				{
					foreach (DictionaryEntry entry in indexByValue)
					{
						if ((int)entry.Value != cacheIndex)
						{
							continue;
						}
						// Items are only added while their count is below the cache's entry count.
						if (field.items.oqv() < cacheCount)
						{
							CellRecord4 added = new CellRecord4(field.items);
							field.items.oqu(added);
							if (blankIndex == -1)
							{
								added.SetItemIndex(field.items.oqv() - 1);
							}
							else if (field.items.oqv() != blankIndex + 1)
							{
								added.SetItemIndex(field.items.oqv() - 1);
							}
							else
							{
								added.SetItemIndex(blankIndex);
								CellRecord4 next = new CellRecord4(field.items);
								field.items.oqu(next);
								next.SetItemIndex(field.items.oqv() - 1);
								blankAdded = true;
							}
							foreach (CellRecord4 oldItem in oldItems)
							{
								if (oldItem.GetValue() == added.GetValue())
								{
									added.Flags = oldItem.Flags;
								}
							}
						}
						break;
					}
				}
			}
			// Adds a blank item with index blankIndex unless the loop above already placed it,
			// copying Flags from an old item whose value was null.
			if (field.sxCache.HasEntries() && !blankAdded && blankIndex < cacheCount)
			{
				CellRecord4 blank = new CellRecord4(field.items);
				field.items.oqu(blank);
				blank.SetItemIndex(blankIndex);
				foreach (CellRecord4 oldItem in oldItems)
				{
					if (oldItem.GetValue() == null)
					{
						blank.Flags = oldItem.Flags;
					}
				}
			}
			// Calculated items set aside earlier go back at the end of the list, after all
			// cache-based items.
			if (calculated.Count > 0)
			{
				foreach (CellRecord4 item in calculated)
				{
					field.items.oqu(item);
				}
			}
			if (hasCurrent)
			{
				// Sets the offset to the first item whose value equals the remembered page value.
				// If none matches, the offset is left as it was.
				for (int i = 0; i < field.items.oqv(); i++)
				{
					CellRecord4 item = field.items.oqu(i);
					if (currentValue.Equals(item.GetValue()))
					{
						field.SetOffset((short)i);
						break;
					}
				}
			}
		}
	}

	internal CellRangeScanner(PivotTableList book, PivotCache2 cache, int baseIndex, short baseColumn, string name)
	{
		int stringKey = 0;
		Level2 = -1;
		AllowFilter = true;
		AllowGroup = true;
		AllowResize = true;
		AllowMove = true;
		Prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		IsInitialized = true;
		IsTracking = true;
		Bordered = true;
		Revision = -1;
		alignmentCode = 19;
		Book = book;
		BaseIndex = baseIndex;
		BaseColumn = baseColumn;
		// Must run after BaseIndex and BaseColumn are assigned, because every layout field is
		// derived from them.
		InitLayout();
		IsLocked = true;
		AllowEdit = true;
		AllowSort = true;
		CellStyles = new CellFormat5(this);
		Data = cache;
		// Each scanner built on a cache increments that cache's ChangeCount.
		cache.ChangeCount++;
		CacheFields = new SheetTableRecord(this, name);
		Charts = new PropertyRecord5(this);
		Attributes = new FormatSpec(name);
		BinaryBlockStore = new CellRecordList();
		BinaryBlockStore.AddTextCell(this);
		Items = new WorkbookItems(this);
		Document = new ItemCollection(this);
		// For consolidation sources, cache fields 0, 1 and 2 go to the row, column and data axes,
		// and every later field goes to the page axis.
		if (cache.SourceKind == SourceKind.Consolidation)
		{
			ResolveIndex(MellaRio.AxisTypes.Row, 0);
			ResolveIndex(MellaRio.AxisTypes.Column, 1);
			ResolveIndex(MellaRio.AxisTypes.Data, 2);
			for (int i = 3; i < Cells().Count(); i++)
			{
				ResolveIndex(MellaRio.AxisTypes.Page, i);
			}
		}
	}

	internal System.Collections.ArrayList BuildRowList(int kind)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < this.Lines.Count; i++)
		{
			int[] line = (int[])this.Lines[i];
			if (line[0] == kind)
			{
				arrayList.Add(i + this.AnchorRight);
			}
		}
		return arrayList;
	}

	internal int FindIndex(PivotField2 field)
	{
		// Column-kind fields are looked up in Rows() and their position is shifted by BaseIndex
		// plus 1. Row-kind fields are looked up in Columns(), and all other kinds in Values(),
		// both returning the plain position. Any kind returns -1 when the field is not found.
		if (field.kind == MellaRio.AxisTypes.Column)
		{
			for (int i = 0; i < this.Rows().Count(); i++)
			{
				PivotField2 candidate = this.Rows().anyq(i);
				if (candidate.Equals(field))
				{
					return i + this.BaseIndex + 1;
				}
			}
			return -1;
		}
		if (field.kind == MellaRio.AxisTypes.Row)
		{
			for (int i = 0; i < this.Columns().Count(); i++)
			{
				PivotField2 candidate = this.Columns().anyq(i);
				if (candidate.Equals(field))
				{
					return i;
				}
			}
			return -1;
		}
		for (int i = 0; i < this.Values().Count(); i++)
		{
			PivotField2 candidate = this.Values().anyq(i);
			if (candidate.Equals(field))
			{
				return i;
			}
		}
		return -1;
	}
}

/*
 * Keeps the ordered list of PivotField2 entries for one axis kind (Row, Column, Page, Data or
 * None) under a CellRangeScanner, and moves fields between such lists. Attach and InsertAt check a
 * field's option bits and item-count limits through ValidateField, pull it off its previous axis
 * via Discard, then add it here and stamp it with this list's kind. Data lists instead add a new
 * field wrapping the source, and UpdateDataAnchor keeps one anchor field while more than one value
 * field exists. Detach and Release undo membership; Release also tears down that anchor. Attach,
 * InsertAt, Detach and Release clear owner.IsLocked before changing membership.
 */
using System;
using System.Collections;

internal partial class RecordList2
{
	/// <summary>
	/// Holds PivotField2 objects in axis order; the constructors and AppendEntry call SetIndex with
	/// each field's position here.
	/// </summary>
	internal ArrayList items;

	internal CellRangeScanner owner;

	/// <summary>
	/// Axis this list represents; with None, Attach and InsertAt throw, while Detach and Release
	/// return without changing anything.
	/// </summary>
	internal MellaRio.AxisTypes kind;

	internal int tag;

	internal RecordList2(CellRangeScanner scanner, MellaRio.AxisTypes listKind)
	{
		owner = scanner;
		items = new ArrayList();
		kind = listKind;
	}

	/// <summary>
	/// Builds one field per cache field. sxCache comes from cache.ajng only where that list has an
	/// entry at i, so with FieldCount 5 and ajng.Count 3, fields 3 and 4 get no record from it.
	/// </summary>
	internal RecordList2(CellRangeScanner scanner, PivotCache2 cache)
	{
		owner = scanner;
		items = new ArrayList();
		kind = MellaRio.AxisTypes.None;
		for (int i = 0; i < cache.FieldCount; i++)
		{
			PivotField2 field = new PivotField2(this);
			if (i < cache.ajng.Count)
			{
				field.sxCache = (SheetRecord)cache.ajng[i];
			}
			field.SetIndex(i);
			items.Add(field);
		}
	}

	/// <summary>
	/// Creates count fields, each with its own new SheetRecord built from cache, whatever
	/// cache.FieldCount is.
	/// </summary>
	internal RecordList2(CellRangeScanner scanner, PivotCache2 cache, int count)
	{
		owner = scanner;
		items = new ArrayList();
		kind = MellaRio.AxisTypes.None;
		for (int i = 0; i < count; i++)
		{
			PivotField2 field = new PivotField2(this);
			field.sxCache = new SheetRecord(cache);
			field.SetIndex(i);
			items.Add(field);
		}
	}

	/// <summary>
	/// The new field's index is Count() before the add, which is exactly the position it lands at.
	/// </summary>
	internal void AppendEntry(SheetRecord record)
	{
		PivotField2 field = new PivotField2(this);
		field.flagSet.Flags = 0;
		field.optionSet.Flags = 13328;
		field.sxCache = record;
		field.SetIndex(Count());
		items.Add(field);
	}

	public MellaRio.AxisTypes Kind()
	{
		return kind;
	}

	public int Count()
	{
		return items.Count;
	}

	public PivotField2 this[int index]
	{
		get
		{
			return (PivotField2)items[index];
		}
	}

	/// <summary>
	/// Case-insensitive match by upper-casing both sides; fields with a null display name are
	/// skipped, the first match wins, and null means none matched.
	/// </summary>
	public PivotField2 this[string name]
	{
		get
		{
			foreach (PivotField2 item in items)
			{
				if (item.GetDisplayName() == null)
				{
					continue;
				}
				if (item.GetDisplayName().ToUpper().Equals(name.ToUpper()))
				{
					return item;
				}
			}
			return null;
		}
	}

	internal void Refresh(int index)
	{
	}

	internal int CountVisible()
	{
		int num = 0;
		for (int i = 0; i < items.Count; i++)
		{
			PivotField2 field = (PivotField2)items[i];
			if (field.IsSelected)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Attaches the owner's cell field at that index to this list and returns Attach's position.
	/// </summary>
	public int AddFromOwner(int index)
	{
		return Attach(owner.Cells()[index]);
	}

	/// <summary>
	/// Returns quietly for placeholder fields, fields with an sx definition, or fields with no
	/// cached record. If antf is already loaded only its count is checked; otherwise the record
	/// must not be dirty, is read through the owner's ItemStoreData when present, then rechecked
	/// for dirtiness and count. With limit 255 and antf.Count 300 it throws.
	/// </summary>
	private void ValidateField(PivotField2 field, int limit)
	{
		if (field.IsPlaceholder() || field.HasSxDefinition())
		{
			return;
		}
		SheetRecord record = field.sxCache;
		if (record == null)
		{
			return;
		}
		if (record.antf != null)
		{
			if (record.antf.Count > limit)
			{
				throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
			}
			return;
		}
		if (record.IsDirty())
		{
			throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		}
		if (record.GetOwner().ItemStoreData != null)
		{
			record.GetOwner().ItemStoreData.ReadRecord(record);
		}
		if (record.IsDirty())
		{
			throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		}
		if (record.antf != null && record.antf.Count > limit)
		{
			throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		}
	}

	/// <summary>
	/// Returns the field's position in this list, or -1 for an axis kind the switch does not
	/// handle. A field whose sheet has a non-None kind is refused; a field already of this kind
	/// just reports its current index.
	/// </summary>
	public int Attach(PivotField2 field)
	{
		if (field == null)
		{
			throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		}
		if (field.sheet.kind != MellaRio.AxisTypes.None)
		{
			throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		}
		MellaRio.AxisTypes previous = field.kind;
		if (kind == previous)
		{
			return IndexOf(field);
		}
		// Cleared before the switch, so even the None branch that throws leaves the owner
		// unlocked.
		owner.IsLocked = false;
		switch (kind)
		{
		case MellaRio.AxisTypes.None:
			throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		case MellaRio.AxisTypes.Row:
		{
			if (!field.IsOption2Set())
			{
				throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
			}
			// Row fields are checked against 32767 only when adcb() is false; Page always uses
			// 32767.
			if (!owner.Book.rob.jvg().adcb())
			{
				ValidateField(field, 32767);
			}
			// A field coming from another axis is first removed from that axis's list; a field
			// coming from None has its items expanded instead.
			if (previous != MellaRio.AxisTypes.None)
			{
				Discard(field);
			}
			else
			{
				field.ExpandItems();
			}
			field.kind = kind;
			int result = items.Add(field);
			UpdateNeighbors(result);
			return result;
		}
		case MellaRio.AxisTypes.Column:
		{
			if (!field.IsOption4Set())
			{
				throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
			}
			// Example: adcb() true gives 16383 items allowed, false gives 255.
			int limit = owner.Book.rob.jvg().adcb() ? 16383 : 255;
			ValidateField(field, limit);
			if (previous != MellaRio.AxisTypes.None)
			{
				Discard(field);
			}
			else
			{
				field.ExpandItems();
			}
			field.kind = kind;
			items.Add(field);
			return Count() - 1;
		}
		case MellaRio.AxisTypes.Page:
		{
			if (!field.IsOption8Set())
			{
				throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
			}
			if (field.book != null)
			{
				throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
			}
			ValidateField(field, 32767);
			if (previous != MellaRio.AxisTypes.None)
			{
				Discard(field);
			}
			else
			{
				field.ExpandItems();
			}
			// Count() is taken before the add. With Count 2 and BaseIndex 2, 3 > 2 so BaseIndex
			// becomes 4; with Count 1 and BaseIndex 2 it becomes 3; with Count 0 and BaseIndex 5
			// it stays 5.
			if (Count() + 1 > owner.BaseIndex)
			{
				owner.BaseIndex += 2;
			}
			else if (Count() + 1 == owner.BaseIndex)
			{
				owner.BaseIndex++;
			}
			// Page fields get a SheetSpan extension; Discard unlinks and drops it when the field
			// leaves the page axis.
			field.extension = new SheetSpan(field);
			field.kind = kind;
			items.Add(field);
			return Count() - 1;
		}
		case MellaRio.AxisTypes.Data:
		{
			// The source field stays where it is and is only marked selected; a new wrapping field
			// is appended, given its list position as index, and the anchor is updated for it.
			field.SetSelected(true);
			PivotField2 dataField = new PivotField2(this, field);
			dataField.SetIndex(items.Add(dataField));
			UpdateDataAnchor(true, Count() - 1);
			return Count() - 1;
		}
		default:
			return -1;
		}
	}

	/// <summary>
	/// Follows Attach but places Row, Column and Page fields at index. Row is always validated
	/// against 32767, and Data additionally refuses a field whose book is set and appends rather
	/// than inserting.
	/// </summary>
	internal int InsertAt(PivotField2 field, int index)
	{
		if (field == null)
		{
			throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		}
		if (field.sheet.kind != MellaRio.AxisTypes.None)
		{
			throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		}
		MellaRio.AxisTypes previous = field.kind;
		if (kind == previous)
		{
			return IndexOf(field);
		}
		owner.IsLocked = false;
		switch (kind)
		{
		case MellaRio.AxisTypes.None:
			throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		case MellaRio.AxisTypes.Row:
		{
			if (!field.IsOption2Set())
			{
				throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			}
			ValidateField(field, 32767);
			if (previous != MellaRio.AxisTypes.None)
			{
				Discard(field);
			}
			else
			{
				field.ExpandItems();
			}
			field.kind = kind;
			// ArrayList.Insert throws ArgumentOutOfRangeException when index is negative or
			// greater than Count.
			items.Insert(index, field);
			UpdateNeighbors(index);
			return index;
		}
		case MellaRio.AxisTypes.Column:
		{
			if (!field.IsOption4Set())
			{
				throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			}
			int limit = owner.Book.rob.jvg().adcb() ? 16383 : 255;
			ValidateField(field, limit);
			if (previous != MellaRio.AxisTypes.None)
			{
				Discard(field);
			}
			else
			{
				field.ExpandItems();
			}
			field.kind = kind;
			items.Insert(index, field);
			return Count() - 1;
		}
		case MellaRio.AxisTypes.Page:
		{
			if (!field.IsOption8Set())
			{
				throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			}
			if (field.book != null)
			{
				throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			}
			ValidateField(field, 32767);
			if (previous != MellaRio.AxisTypes.None)
			{
				Discard(field);
			}
			else
			{
				field.ExpandItems();
			}
			if (Count() + 1 > owner.BaseIndex)
			{
				owner.BaseIndex += 2;
			}
			else if (Count() + 1 == owner.BaseIndex)
			{
				owner.BaseIndex++;
			}
			field.extension = new SheetSpan(field);
			field.kind = kind;
			items.Insert(index, field);
			return Count() - 1;
		}
		case MellaRio.AxisTypes.Data:
		{
			if (field.book != null)
			{
				throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			}
			field.SetSelected(true);
			PivotField2 dataField = new PivotField2(this, field);
			dataField.SetIndex(items.Add(dataField));
			UpdateDataAnchor(true, Count() - 1);
			return Count() - 1;
		}
		default:
			return -1;
		}
	}

	/// <summary>
	/// Keeps option64 consistent after a row field is added. In the first format group only the
	/// first field carries it: inserting at 0 sets the new first and clears the old first, now at
	/// 1. In the second group every field but the last carries it: adding at the end clears the new
	/// last and sets the one before. Other formats are left alone.
	/// </summary>
	private void UpdateNeighbors(int index)
	{
		// With one field or fewer there is no neighbour, and the early return also guarantees
		// index - 1 and 1 exist below.
		if (Count() <= 1)
		{
			return;
		}
		switch (owner.GetKind())
		{
		case NumberFormatId.Format2:
		case NumberFormatId.Format3:
		case NumberFormatId.Format4:
		case NumberFormatId.Format9:
		case NumberFormatId.Format10:
		case NumberFormatId.Format12:
		case NumberFormatId.Format13:
		case NumberFormatId.Format14:
		case NumberFormatId.Format15:
		case NumberFormatId.Format16:
		case NumberFormatId.Format18:
			if (index == 0)
			{
				this[0].SetOption64(true);
				this[1].SetOption64(false);
			}
			else
			{
				this[index].SetOption64(false);
			}
			break;
		case NumberFormatId.Format5:
		case NumberFormatId.Format6:
		case NumberFormatId.Format7:
		case NumberFormatId.Format8:
		case NumberFormatId.Format11:
			if (index == Count() - 1)
			{
				this[index].SetOption64(false);
				this[index - 1].SetOption64(true);
			}
			else
			{
				this[index].SetOption64(true);
			}
			break;
		}
	}

	/// <summary>
	/// Adds without checks, kind change, index update or unlocking the owner.
	/// </summary>
	internal void Append(PivotField2 field)
	{
		items.Add(field);
	}

	/// <summary>
	/// Removes without touching the data anchor; non-data fields return to None, data fields are
	/// only deselected.
	/// </summary>
	internal void Detach(PivotField2 field)
	{
		if (kind == MellaRio.AxisTypes.None)
		{
			return;
		}
		owner.IsLocked = false;
		items.Remove(field);
		if (kind != MellaRio.AxisTypes.Data)
		{
			field.kind = MellaRio.AxisTypes.None;
		}
		else
		{
			field.SetSelected(false);
		}
	}

	internal void Release(PivotField2 field)
	{
		if (kind == MellaRio.AxisTypes.None)
		{
			return;
		}
		owner.IsLocked = false;
		// Read before the removal and before owner.Prepare, so it reflects the value count the
		// field was part of.
		int valueCount = owner.Values().Count();
		items.Remove(field);
		owner.Prepare();
		if (kind == MellaRio.AxisTypes.Data)
		{
			field.SetSelected(false);
			// The anchor is released from the list opposite its kind's name: a Row anchor through
			// Columns() with Lines cleared, a Column anchor through Rows() with ColumnFields
			// cleared.
			if (owner.Anchor.kind == MellaRio.AxisTypes.Row)
			{
				owner.Columns().Release(owner.Anchor);
				owner.Lines = null;
			}
			else if (owner.Anchor.kind == MellaRio.AxisTypes.Column)
			{
				owner.Rows().Release(owner.Anchor);
				owner.ColumnFields = null;
			}
			owner.Anchor = null;
			return;
		}
		// Releasing the anchor itself while several value fields existed empties the ExtraRecords
		// list, drops the anchor and deselects every cell field selected in its parent.
		if (field == owner.Anchor && valueCount > 1)
		{
			owner.CacheFields.ExtraRecords.items.Clear();
			owner.Anchor = null;
			for (int i = 0; i < owner.Cells().Count(); i++)
			{
				PivotField2 cell = owner.Cells()[i];
				if (cell.IsSelectedInParent())
				{
					cell.SetSelected(false);
				}
			}
		}
		field.kind = MellaRio.AxisTypes.None;
	}

	/// <summary>
	/// With more than one value field, creates the anchor on Columns if absent, or else updates its
	/// entries for the added or changed value index; with one or none, releases the anchor from the
	/// axis list it sits on.
	/// </summary>
	private void UpdateDataAnchor(bool added, int index)
	{
		RecordList2 values = owner.Values();
		PivotField2 anchor = owner.Anchor;
		RecordList2 axis = null;
		if (anchor != null)
		{
			// The anchor's axis is Columns if it is found there, otherwise Rows is assumed.
			if (owner.Columns().IndexOf(anchor) != -1)
			{
				axis = owner.Columns();
			}
			else
			{
				axis = owner.Rows();
			}
		}
		if (values.Count() > 1)
		{
			if (anchor == null)
			{
				anchor = new PivotField2(owner, values);
				owner.Anchor = anchor;
				anchor.SetIndex(65534);
				axis = owner.Columns();
				axis.items.Add(anchor);
				return;
			}
			if (added)
			{
				// Each entry records its item index and points at the matching value field.
				CellRecord4 entry = new CellRecord4(anchor.items);
				anchor.items.oqu(entry);
				entry.SetItemIndex(index);
				entry.Record = values[index];
				return;
			}
			// previousCount is read before oqv(index). Example: with 4 entries and index 1 the
			// remaining entries are renumbered from 0, while index 3 skips renumbering.
			int previousCount = anchor.items.oqv();
			anchor.items.oqv(index);
			if (index != previousCount - 1)
			{
				int num = 0;
				foreach (CellRecord4 entry in anchor.items.oqt)
				{
					entry.SetItemIndex(num++);
				}
			}
			return;
		}
		if (anchor != null)
		{
			axis.Release(anchor);
			owner.Anchor = null;
		}
	}

	/// <summary>
	/// Matches by reference, not by name.
	/// </summary>
	internal int IndexOf(PivotField2 field)
	{
		int num = -1;
		foreach (PivotField2 item in items)
		{
			num++;
			if (item == field)
			{
				return num;
			}
		}
		return -1;
	}

	/// <summary>
	/// Same case-insensitive match as the string indexer, but a null name returns null before any
	/// comparison.
	/// </summary>
	internal object FindByName(string name)
	{
		if (name != null)
		{
			foreach (PivotField2 item in items)
			{
				if (item.GetDisplayName().ToUpper().Equals(name.ToUpper()))
				{
					return item;
				}
			}
			return null;
		}
		return null;
	}

	/// <summary>
	/// Removes the field from the owner's list for its current kind (Row from LeadRecords, Column
	/// from TrailRecords, Page from AuxRecords, Data from ExtraRecords), whose Detach resets the
	/// kind or deselects it. Page fields lose their extension first; data fields lose their sheet
	/// and deselect their parent.
	/// </summary>
	internal void Discard(PivotField2 field)
	{
		SheetTableRecord records = owner.CacheFields;
		switch (field.kind)
		{
		case MellaRio.AxisTypes.None:
			throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		case MellaRio.AxisTypes.Row:
			records.LeadRecords.Detach(field);
			break;
		case MellaRio.AxisTypes.Column:
			records.TrailRecords.Detach(field);
			break;
		case MellaRio.AxisTypes.Page:
			field.extension.Sheet = null;
			field.extension = null;
			records.AuxRecords.Detach(field);
			break;
		case MellaRio.AxisTypes.Data:
			field.sheet = null;
			records.ExtraRecords.Detach(field);
			field.parent.SetSelected(false);
			break;
		default:
			throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		}
	}
}

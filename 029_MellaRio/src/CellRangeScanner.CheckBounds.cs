/*
 * Extends CellRangeScanner with bound checks for row and column shifts, accessors over several
 * flag stores, and pivot-field grouping setup. CheckBounds decides whether an insert or delete of
 * rows or columns that spans the scanner's area can shift it, by passing a signed offset to
 * CanMoveRows or CanMoveColumns. Collapsed and Filtered read and write bits of CellStyles, while
 * Visible through Pinned share the single byte alignmentCode. The pivot methods look up a field by
 * index and accept only row or column fields. They then replace the field cache's range with a new
 * PivotRange filled with group items, and reset and expand the field's items.
 */
using MellaRio.Core.Converter.Spreadsheet.PivotTable;

internal partial class CellRangeScanner
{
	/// <summary>
	/// Returns true only when the change covers the scanner along the cross axis and the matching
	/// move check allows it. Any other change kind, or a change that does not span the area, yields
	/// false. Deletions pass the offset negated, so an offset of 3 becomes a move of -3.
	/// </summary>
	internal bool CheckBounds(RangeBounds bounds, int offset, ChangeKind kind)
	{
		switch (kind)
		{
		case ChangeKind.InsertRows:
			if (bounds.FirstY <= BaseColumn && bounds.LastY >= ColumnSpan)
			{
				return CanMoveRows(bounds.FirstX, offset);
			}
			break;
		case ChangeKind.DeleteColumns:
			if (bounds.FirstX <= BaseIndex && bounds.LastX >= FirstRow)
			{
				return CanMoveColumns(bounds.FirstY, -offset);
			}
			break;
		case ChangeKind.InsertColumns:
			if (bounds.FirstX <= BaseIndex && bounds.LastX >= FirstRow)
			{
				return CanMoveColumns(bounds.FirstY, offset);
			}
			break;
		case ChangeKind.DeleteRows:
			if (bounds.FirstY <= BaseColumn && bounds.LastY >= ColumnSpan)
			{
				return CanMoveRows(bounds.FirstX, -offset);
			}
			break;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Collapsed()
	{
		// Bit 32 of CellStyles holds this state, and SetCollapsed writes the same bit.
		return CellStyles.HasFlag(32);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCollapsed(bool value)
	{
		CellStyles.SetFlag(value, 32);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Filtered()
	{
		return CellStyles.HasFlag(2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ApplyFilter(bool value)
	{
		// str is built from the one-based X positions of the base and trimmed bounds. str2 is
		// built from the column letters of the trimmed FirstY.
		RangeBounds sourceRange = GetBaseBounds();
		RangeBounds destRange = GetTrimmedBounds();
		PageSetup2 pageSetup = Book.rob.jwz();
		string str = "" + (sourceRange.FirstX + 1) + "" + (destRange.FirstX + 1);
		string str2 = "" + FormatDetector.ColumnNumberToLetters(destRange.FirstY) + "" + FormatDetector.ColumnNumberToLetters(destRange.FirstY);
		if (value)
		{
			// Turning the filter on fills print titles only when no title rows are set, so titles
			// already on the page setup are kept.
			if (pageSetup.PrintTitleRows() == null || pageSetup.PrintTitleRows().Equals(""))
			{
				pageSetup.PrintTitleRows(str);
				pageSetup.PrintTitleColumns(str2);
			}
		}
		else if (Filtered() && pageSetup.PrintTitleRows() != null && pageSetup.PrintTitleRows().Equals(str))
		{
			// Titles are cleared only when the filter flag was on and the title rows still equal
			// str, so titles set to anything else survive.
			pageSetup.PrintTitleRows(null);
			pageSetup.PrintTitleColumns(null);
		}
		// The flag is written last, so the Filtered check above sees the state from before this
		// call.
		CellStyles.SetFlag(value, 2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ExpandedState()
	{
		return BinaryBlockStore.IsVisible();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetExpandedState(bool value)
	{
		BinaryBlockStore.SetVisible(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSelectedRecursive()
	{
		return Attributes.IsVisible();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSelectedRecursive(bool value)
	{
		CellRangeScanner scanner;
		System.IDisposable disposable;
		if (value)
		{
			// Selecting walks every item in Book, marking this scanner and clearing every other
			// one. Each item is cast to CellRangeScanner, so an item of another type throws.
			System.Collections.IEnumerator enumerator = Book.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					scanner = (CellRangeScanner)enumerator.Current;
					if (scanner == this)
					{
						scanner.Attributes.IsVisible(true);
					}
					else
					{
						scanner.Attributes.IsVisible(false);
					}
				}
			}
			finally
			{
				// Disposing the enumerator when it supports IDisposable matches what a foreach
				// loop does.
				disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		else
		{
			// Deselecting touches only this scanner and leaves the others as they are.
			Attributes.IsVisible(value);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte FlagBits()
	{
		// alignmentCode packs five flags: bit 1 Visible, 2 Locked2, 4 Printable, 8 Hidden and 0x10
		// Pinned. This getter and SetFlagBits read or replace all of them at once.
		return alignmentCode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFlagBits(byte value)
	{
		alignmentCode = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Visible()
	{
		return (alignmentCode & 0x1) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetVisible2(bool value)
	{
		if (value)
		{
			alignmentCode = (byte)(alignmentCode | 1u);
		}
		else
		{
			// -2 is the complement of bit 1, so the AND clears only that bit; for example 0x0B
			// becomes 0x0A. The later setters use -3, -5, -9 and -17 the same way.
			alignmentCode = (byte)(alignmentCode & -2);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Locked2()
	{
		return (alignmentCode & 2) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLocked2(bool value)
	{
		if (value)
		{
			alignmentCode = (byte)(alignmentCode | 2u);
		}
		else
		{
			alignmentCode = (byte)(alignmentCode & -3);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Printable()
	{
		return (alignmentCode & 4) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPrintable2(bool value)
	{
		if (value)
		{
			alignmentCode = (byte)(alignmentCode | 4u);
		}
		else
		{
			alignmentCode = (byte)(alignmentCode & -5);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Hidden()
	{
		return (alignmentCode & 8) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHidden(bool value)
	{
		if (value)
		{
			alignmentCode = (byte)(alignmentCode | 8u);
		}
		else
		{
			alignmentCode = (byte)(alignmentCode & -9);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Pinned()
	{
		return (alignmentCode & 0x10) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPinned(bool value)
	{
		if (value)
		{
			alignmentCode = (byte)(alignmentCode | 0x10u);
		}
		else
		{
			alignmentCode = (byte)(alignmentCode & -17);
		}
	}

	public void SelectPivotField(int index)
	{
		// A missing field and a field not on the row or column axis both raise ArgumentException
		// before any state changes.
		PivotField2 field = Cells().anyq(index);
		if (field == null)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(634));
		}
		if (field.kind != MellaRio.AxisTypes.Row && field.kind != MellaRio.AxisTypes.Column)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(633));
		}
		ConfigurePivotField(field);
	}

	public void ConfigurePivotField(PivotField2 field)
	{
		// Repeats the index-based caller's checks, so callers passing a field directly get the
		// same ArgumentException.
		if (field == null)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(634));
		}
		if (field.kind != MellaRio.AxisTypes.Row && field.kind != MellaRio.AxisTypes.Column)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(633));
		}
		SheetRecord cache = field.sxCache;
		// A fresh PivotRange replaces any earlier one, and bit 16 of ante is set before the branch
		// below. These changes stay even when the finalized check returns early.
		cache.antm = new PivotRange(cache);
		cache.ante |= 16;
		PivotRange range = cache.antm;
		range.autoStart = true;
		range.autoEnd = true;
		range.parentIndex = field.index;
		// A detached cache gets numeric grouping in steps of 1 between the two values parsed from
		// GetDateRange.
		if (cache.IsDetached())
		{
			string[] array2 = cache.GetDateRange();
			range.groupInterval = 1.0;
			range.startNumber = EnumTextConverter2.ParseDouble(array2[0]);
			range.endNumber = EnumTextConverter2.ParseDouble(array2[1]);
			range.groupItems = new System.Collections.ArrayList();
			if (cache.HasEntries())
			{
				// When HasEntries is true, an item with a null payload is added ahead of the
				// labels.
				SharedState emptyState = new SharedState();
				emptyState.Payload = null;
				range.groupItems.Add(emptyState);
			}
			object[] array3 = cache.BuildLabels(range);
			for (int j = 0; j < array3.Length; j++)
			{
				object obj2 = array3[j];
				SharedState state = new SharedState();
				state.Payload = obj2;
				range.groupItems.Add(state);
			}
		}
		else
		{
			if (!cache.IsFinalized())
			{
				// Returning here leaves the new range without group items and skips the item reset
				// below.
				return;
			}
			string[] dates = cache.GetDateRange();
			range.groupLevel = DataValidationType.Days;
			// A parse failure is swallowed, so this method leaves startDate and endDate unset
			// while grouping still proceeds by days.
			try
			{
				range.startDate = System.DateTime.Parse(dates[0]);
				range.endDate = System.DateTime.Parse(dates[1]);
			}
			catch (System.Exception)
			{
			}
			range.groupInterval = 1.0;
			range.groupItems = new System.Collections.ArrayList();
			object[] array4 = cache.BuildLabels(range);
			for (int k = 0; k < array4.Length; k++)
			{
				object obj3 = array4[k];
				SharedState state = new SharedState();
				state.Payload = obj3;
				range.groupItems.Add(state);
			}
		}
		// The items are reset and then expanded, and the numeric path keeps the same order.
		field.ResetItems();
		field.ExpandSxItems();
	}

	public void ApplyNumericFilter(int index, double start, double end, System.Collections.ArrayList groupTypes, double interval)
	{
		PivotField2 field = Cells().anyq(index);
		if (field == null)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(634));
		}
		if (field.kind != MellaRio.AxisTypes.Row && field.kind != MellaRio.AxisTypes.Column)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(633));
		}
		ApplyNumericFilterToField(field, start, end, groupTypes, interval);
	}

	public void ApplyNumericFilterToField(PivotField2 field, double start, double end, System.Collections.ArrayList groupTypes, double interval)
	{
		if (field == null)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(634));
		}
		if (field.kind != MellaRio.AxisTypes.Row && field.kind != MellaRio.AxisTypes.Column)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(633));
		}
		// A null groupTypes returns silently before the cache is touched, unlike the other invalid
		// inputs, which throw.
		if (groupTypes == null)
		{
			return;
		}
		SheetRecord cache = field.sxCache;
		// The cache is collapsed and given a new range with fixed bounds before the argument
		// checks, so a rejected call still leaves these changes in place.
		cache.SetCollapsed(true);
		cache.antm = new PivotRange(cache);
		PivotRange range = cache.antm;
		range.autoEnd = false;
		range.autoStart = false;
		range.parentIndex = field.index;
		// The negated form makes a NaN bound fail as well, and the interval check below works the
		// same way.
		if (!(start <= end))
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(633));
		}
		// Only a list holding exactly one RangeOfValues entry passes, and an empty or longer list
		// throws. A single element that is not a DataValidationType fails at the cast.
		if (groupTypes.Count != 1 || (DataValidationType)groupTypes[0] != DataValidationType.RangeOfValues)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(633));
		}
		if (!(interval > 0.0))
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(633));
		}
		range.startNumber = start;
		range.endNumber = end;
		range.groupInterval = interval;
		range.groupLevel = DataValidationType.RangeOfValues;
		range.groupItems = new System.Collections.ArrayList();
		// BuildTable receives the bounds as strings, plus the same group types and interval. Each
		// returned object becomes the payload of one group item.
		object[] array = cache.BuildTable(start.ToString(), end.ToString(), groupTypes, interval, DataValidationType.RangeOfValues);
		foreach (object obj in array)
		{
			SharedState state = new SharedState();
			state.Payload = obj;
			range.groupItems.Add(state);
		}
		field.ResetItems();
		field.ExpandSxItems();
	}

	public void ApplyDateFilter(int index, System.DateTime start, System.DateTime end, System.Collections.ArrayList groupTypes, int interval)
	{
		// Validates the field the same way as ApplyNumericFilter, then passes the field and the
		// remaining arguments to ApplyDateFilterToField.
		PivotField2 field = Cells().anyq(index);
		if (field == null)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(634));
		}
		if (field.kind != MellaRio.AxisTypes.Row && field.kind != MellaRio.AxisTypes.Column)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(633));
		}
		ApplyDateFilterToField(field, start, end, groupTypes, interval);
	}
}

/*
 * Computes rectangular bounds for the scanner's range from its base, anchor and span fields, and
 * can shift all of them together to a new base cell. It also maps many get/set pairs onto bit
 * flags in CacheFields and Charts, the kind held by CellStyles, and plain properties.
 * GetBaseBounds and GetTrimmedBounds run Prepare whenever IsLocked is false, and ApplyKind clears
 * IsLocked, so the next bounds call after a kind change prepares again. GetCombinedBounds and
 * GetAdjustedBounds build on the other bounds methods rather than reading fields on their own.
 */
using System;

internal partial class CellRangeScanner
{
	public RangeBounds GetBaseBounds()
	{
		if (!IsLocked)
		{
			Prepare();
		}
		// The upper X bound is exclusive in AnchorRight, hence the minus one: AnchorRight 5 gives
		// LastX 4.
		RangeBounds result = default(RangeBounds);
		result.FirstX = BaseIndex;
		result.LastX = AnchorRight - 1;
		result.FirstY = AnchorBottom;
		result.LastY = ColumnSpan;
		return result;
	}

	public RangeBounds GetTrimmedBounds()
	{
		if (!IsLocked)
		{
			Prepare();
		}
		RangeBounds result = default(RangeBounds);
		// With no columns the span starts at AnchorRight instead of AnchorLeft.
		if (Columns().anyp() != 0)
		{
			result.FirstX = AnchorLeft;
		}
		else
		{
			result.FirstX = AnchorRight;
		}
		result.FirstY = BaseColumn;
		// LastY drops by one only when AnchorBottom is past BaseColumn: with BaseColumn 2,
		// AnchorBottom 5 gives LastY 4, but AnchorBottom 2 stays 2.
		if (AnchorBottom <= BaseColumn)
		{
			result.LastY = AnchorBottom;
		}
		else
		{
			result.LastY = AnchorBottom - 1;
		}
		result.LastX = FirstRow;
		return result;
	}

	public RangeBounds GetCombinedBounds()
	{
		// Both calls may run Prepare, so this method needs no check of its own. The result begins
		// one past the base range's last X, which is AnchorRight, and ends at the trimmed LastX,
		// which is FirstRow.
		RangeBounds baseBounds = GetBaseBounds();
		RangeBounds trimmedBounds = GetTrimmedBounds();
		RangeBounds result = new RangeBounds
		{
			FirstX = baseBounds.LastX + 1,
			FirstY = baseBounds.FirstY,
			LastX = trimmedBounds.LastX,
			LastY = baseBounds.LastY
		};
		return result;
	}

	public RangeBounds ReadBoundsFromData()
	{
		RangeBounds result = default(RangeBounds);
		// When data is pending, the first blob must hold at least 14 bytes. Four unsigned 16-bit
		// values are read at byte offsets 4, 6, 8 and 12, skipping 10, in the machine's byte
		// order.
		if (HasPending())
		{
			byte[] array = (byte[])BlobList[0];
			result.FirstX = BitConverter.ToUInt16(array, 4);
			result.LastX = BitConverter.ToUInt16(array, 6);
			result.FirstY = BitConverter.ToUInt16(array, 8);
			result.LastY = BitConverter.ToUInt16(array, 12);
			return result;
		}
		// Only in the non-pending path are caches refreshed first, and only when IsSelected4 is
		// set and item store data exists. The bounds are then taken straight from the fields,
		// without calling Prepare.
		if (IsSelected4 && Data.ItemStoreData != null)
		{
			new SheetRecordWriter(this).RefreshCaches();
		}
		result.FirstX = BaseIndex;
		result.FirstY = BaseColumn;
		result.LastX = FirstRow;
		result.LastY = ColumnSpan;
		return result;
	}

	public RangeBounds GetAdjustedBounds()
	{
		int offset;
		// The offset is the aux record count plus one, or 2 when there are none, so one record and
		// zero records give the same offset. With BaseIndex 10 and three records, FirstX becomes
		// 6, and any result at or below zero is clamped to 0.
		if (CacheFields.AuxRecords.anyp() == 0)
		{
			offset = 2;
		}
		else
		{
			offset = CacheFields.AuxRecords.anyp() + 1;
		}
		int first = BaseIndex - offset;
		if (first <= 0)
		{
			first = 0;
		}
		// Only FirstX is replaced, so the other three bounds come from the blob or fields exactly
		// as ReadBoundsFromData returns them.
		RangeBounds result = ReadBoundsFromData();
		result.FirstX = first;
		return result;
	}

	public void MoveTo(int row, int column)
	{
		SpreadsheetUtilities.ValidateRowIndex(row);
		SpreadsheetUtilities.ValidateColumnIndex(column);
		// Deltas are taken against the old base before it is overwritten, and every dependent
		// field shifts by the same delta to keep the range's size. Moving from base (4, 2) to (10,
		// 3) adds 6 to AnchorRight, AnchorLeft and FirstRow, and 1 to AnchorBottom and ColumnSpan.
		int rowOffset = row - BaseIndex;
		short columnOffset = (short)(column - BaseColumn);
		BaseIndex = row;
		BaseColumn = (short)column;
		AnchorRight += rowOffset;
		AnchorLeft += rowOffset;
		AnchorBottom += columnOffset;
		ColumnSpan += columnOffset;
		FirstRow += rowOffset;
	}

	public void MoveToParsed(string address)
	{
		int row = 0;
		int column = 0;
		// The parsed address is checked by MoveTo's validation, not here.
		FormatDetector.ParseCellAddress(address, out row, out column);
		MoveTo(row, column);
	}

	public bool IsOptionOneSet()
	{
		return CacheFields.HasFlag(1);
	}

	public void SetOptionOne(bool value)
	{
		CacheFields.SetFlag(value, 1);
	}

	public bool IsLocked2()
	{
		return HasErrors;
	}

	public void SetLocked(bool value)
	{
		HasErrors = value;
		// Setting true also raises IsDirty and IsEnabled, while setting false leaves both as they
		// were.
		if (value)
		{
			IsDirty = true;
			IsEnabled = true;
		}
	}

	public bool IsOptionTwoSet()
	{
		return CacheFields.HasFlag(2);
	}

	public void SetOptionTwo(bool value)
	{
		CacheFields.SetFlag(value, 2);
	}

	public bool IsFlag64Set()
	{
		return Charts.HasAttribute(64);
	}

	public void SetFlag64(bool value)
	{
		Charts.SetAttribute(value, 64);
	}

	public string GetDescription()
	{
		if (Charts.Author != null)
		{
			return Charts.Author;
		}
		return "";
	}

	public void SetDescription(string value)
	{
		Charts.Author = value;
	}

	public bool IsFlag32Set()
	{
		return Charts.HasAttribute(32);
	}

	public void SetFlag32(bool value)
	{
		Charts.SetAttribute(value, 32);
	}

	public string GetLabel()
	{
		if (Charts.Title != null)
		{
			return Charts.Title;
		}
		return "";
	}

	public void SetLabel(string value)
	{
		Charts.Title = value;
	}

	public bool IsOption8Set()
	{
		return CacheFields.HasFlag(8);
	}

	public void SetOption8(bool value)
	{
		CacheFields.SetFlag(value, 8);
		// Clearing this flag also applies Format1 through ApplyKind, which clears IsLocked and
		// rewrites every cell; setting it only sets the flag.
		if (!value)
		{
			ApplyKind(NumberFormatId.Format1);
		}
	}

	internal bool IsKindSupported()
	{
		// Format0, Format1 and Format12 through Format21 are supported, and Format2 through
		// Format11 are not.
		switch (CellStyles.GetKind())
		{
		case NumberFormatId.Format0:
		case NumberFormatId.Format1:
		case NumberFormatId.Format12:
		case NumberFormatId.Format13:
		case NumberFormatId.Format14:
		case NumberFormatId.Format15:
		case NumberFormatId.Format16:
		case NumberFormatId.Format17:
		case NumberFormatId.Format18:
		case NumberFormatId.Format19:
		case NumberFormatId.Format20:
		case NumberFormatId.Format21:
			return true;
		default:
			return false;
		}
	}

	internal void AddKind(NumberFormatId kind)
	{
		// Unlike ApplyKind, this only stores the kind and touches neither the cells nor IsLocked.
		CellStyles.SetKind(kind);
	}

	public NumberFormatId GetKind()
	{
		return CellStyles.GetKind();
	}

	public void ApplyKind(NumberFormatId kind)
	{
		IsLocked = false;
		CellStyles.SetKind(kind);
		// Each cell's unit kind is set by kind group. When there is more than one column, the
		// first column, or every column but the last, gets option 64 set. Because this runs inside
		// the cell loop, a range with no cells marks no columns. Kinds not listed, such as
		// Format0, Format1, Format17 and Format19 through Format21, leave the cells unchanged.
		for (int i = 0; i < Cells().anyp(); i++)
		{
			UnitInfo unit = Cells().anyq(i).optionSet;
			switch (kind)
			{
			case NumberFormatId.Format2:
			case NumberFormatId.Format4:
			case NumberFormatId.Format10:
				unit.Kind = 160;
				if (Columns().anyp() > 1)
				{
					Columns().anyq(0).SetOption64(true);
				}
				break;
			case NumberFormatId.Format3:
			case NumberFormatId.Format9:
				unit.Kind = 32;
				if (Columns().anyp() > 1)
				{
					Columns().anyq(0).SetOption64(true);
				}
				break;
			case NumberFormatId.Format5:
			case NumberFormatId.Format6:
			case NumberFormatId.Format8:
				unit.Kind = 32;
				if (Columns().anyp() > 1)
				{
					for (int j = 0; j < Columns().anyp() - 1; j++)
					{
						Columns().anyq(j).SetOption64(true);
					}
				}
				break;
			case NumberFormatId.Format7:
			case NumberFormatId.Format11:
				unit.Kind = 160;
				if (Columns().anyp() > 1)
				{
					for (int j = 0; j < Columns().anyp() - 1; j++)
					{
						Columns().anyq(j).SetOption64(true);
					}
				}
				break;
			case NumberFormatId.Format12:
			case NumberFormatId.Format13:
			case NumberFormatId.Format14:
			case NumberFormatId.Format15:
			case NumberFormatId.Format16:
			case NumberFormatId.Format18:
				unit.Kind = 0;
				if (Columns().anyp() > 1)
				{
					Columns().anyq(0).SetOption64(true);
				}
				break;
			}
		}
	}

	public bool IsChanged()
	{
		return IsVisible;
	}

	public void SetChanged(bool value)
	{
		IsVisible = value;
		// Unlike ApplyKind, which only ever sets option 64, this writes the given value to every
		// column, so false clears it everywhere.
		for (int i = 0; i < Columns().anyp(); i++)
		{
			Columns().anyq(i).SetOption64(value);
		}
	}

	public bool IsFlag16Set()
	{
		return Charts.HasAttribute(16);
	}

	public void SetFlag16(bool value)
	{
		Charts.SetAttribute(value, 16);
	}

	public bool IsFlag8Set()
	{
		return Charts.HasAttribute(8);
	}

	public void SetFlag8(bool value)
	{
		Charts.SetAttribute(value, 8);
	}

	public bool IsGrouped()
	{
		return AllowMove;
	}

	public void SetGrouped(bool value)
	{
		AllowMove = value;
	}

	public bool IsFlag2Set()
	{
		return Charts.HasAttribute(2);
	}

	public void SetFlag2(bool value)
	{
		Charts.SetAttribute(value, 2);
	}

	public bool IsFlag4Set()
	{
		return Charts.HasAttribute(4);
	}

	public void SetFlag4(bool value)
	{
		Charts.SetAttribute(value, 4);
	}

	public bool IsBordered()
	{
		return Bordered;
	}

	public void SetBordered(bool value)
	{
		Bordered = value;
	}

	public bool IsFlag1Set()
	{
		return Charts.HasAttribute(1);
	}

	public void SetFlag1(bool value)
	{
		Charts.SetAttribute(value, 1);
	}

	public bool IsFlag128Set()
	{
		return Charts.HasAttribute(128);
	}

	public void SetFlag128(bool value)
	{
		Charts.SetAttribute(value, 128);
	}

	public string GetStoredName()
	{
		if (CellStyles.Name == null)
		{
			return "";
		}
		return CellStyles.Name;
	}

	public void SetStoredName(string value)
	{
		CellStyles.Name = value;
	}

	public bool IsExtendedFlag64Set()
	{
		return Charts.HasOption(64);
	}

	public void SetExtendedFlag64(bool value)
	{
		Charts.SetOption(value, 64);
	}

	public bool IsSelected3()
	{
		return AllowFilter;
	}

	public void SetSelected(bool value)
	{
		AllowFilter = value;
	}

	public SortOrder2 GetProtection()
	{
		// With no data the result is Automatic. A stream index above 32500 reads as Max and zero
		// reads as None; everything else, negative values included, reads as Automatic.
		if (Data == null)
		{
			return SortOrder2.Automatic;
		}
		if (Data.StreamIndex > 32500)
		{
			return SortOrder2.Max;
		}
		if (Data.StreamIndex == 0)
		{
			return SortOrder2.None;
		}
		return SortOrder2.Automatic;
	}

	public void SetProtection(SortOrder2 value)
	{
		// With no data the call does nothing. Each written value reads back as the same choice
		// through GetProtection, since 1048576 is above 32500 and -1 falls to Automatic.
		if (Data == null)
		{
			return;
		}
		switch (value)
		{
		case SortOrder2.Max:
			Data.StreamIndex = 1048576;
			break;
		case SortOrder2.None:
			Data.StreamIndex = 0;
			break;
		default:
			Data.StreamIndex = -1;
			break;
		}
	}

	public bool IsResized()
	{
		return AllowPrint;
	}

	public void SetResized(bool value)
	{
		AllowPrint = value;
	}

	public bool IsEnabled3()
	{
		return AllowGroup;
	}

	public void SetEnabled(bool value)
	{
		AllowGroup = value;
	}

	public bool IsPrintable()
	{
		return AllowResize;
	}

	public void SetPrintable(bool value)
	{
		AllowResize = value;
	}

	public bool IsEditable()
	{
		// The stored value is the inverse: editable means AllowCopy is false.
		return !AllowCopy;
	}

	public void SetEditable(bool value)
	{
		AllowCopy = !value;
	}

	public bool IsDirty2()
	{
		return AllowPaste;
	}

	public void SetDirty(bool value)
	{
		AllowPaste = value;
	}

	public bool IsVisible2()
	{
		return AllowClear;
	}

	public void SetVisible(bool value)
	{
		AllowClear = value;
	}

	public bool IsRotated()
	{
		return AllowFormat;
	}

	public void SetRotated(bool value)
	{
		AllowFormat = value;
	}

	public bool IsFlipped()
	{
		return AllowCalc;
	}

	public void SetFlipped(bool value)
	{
		AllowCalc = value;
	}

	public string GetName()
	{
		// Unlike GetDescription and GetLabel, this and the string getters below return the stored
		// value as is, null included.
		return Name;
	}

	public void SetName(string value)
	{
		Name = value;
	}

	public string GetAlternativeText()
	{
		return AlternativeText;
	}

	public void SetAlternativeText(string value)
	{
		AlternativeText = value;
	}

	public string GetOptionText()
	{
		return CacheFields.Caption;
	}

	public void SetOptionText(string value)
	{
		CacheFields.Caption = value;
	}

	public string GetHyperlink()
	{
		return Hyperlink;
	}

	public void SetHyperlink(string value)
	{
		Hyperlink = value;
	}

	public int GetZOrder()
	{
		// Level2 value 127 stands for z-order 0, and any other value is stored one below the
		// z-order, so SetZOrder(3) stores 2 and GetZOrder then returns 3.
		if (Level2 != 127)
		{
			return Level2 + 1;
		}
		return 0;
	}

	public void SetZOrder(int value)
	{
		if (value != 0)
		{
			Level2 = value - 1;
		}
		else
		{
			Level2 = 127;
		}
	}

	public string GetTag()
	{
		return Tag;
	}
}

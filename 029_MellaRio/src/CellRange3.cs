using System.Text;

/// <summary>
/// Bounds of a cell range with an optional key address and a flag byte; the bit flags are inverted,
/// so a clear bit means visible, enabled, selected or locked, and a zero flag byte has all four
/// true.
/// </summary>
internal class CellRange3
{
	private const byte HiddenFlag = 128;

	private const byte HiddenMask = byte.MaxValue ^ 0x80;

	private const byte DisabledFlag = 64;

	private const byte DisabledMask = byte.MaxValue ^ 0x40;

	private const byte UnselectedFlag = 32;

	private const byte UnselectedMask = byte.MaxValue ^ 0x20;

	private const byte UnlockedFlag = 16;

	private const byte UnlockedMask = byte.MaxValue ^ 0x10;

	private const byte ReversedFlag = 8;

	private const byte ReversedMask = byte.MaxValue ^ 8;

	private CellAddress key;

	private int firstRow;

	private int lastRow;

	private short firstColumn;

	private short lastColumn;

	private byte flags;

	public CellRange3()
	{
	}

	public CellRange3(CellAddress key, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		this.key = key;
		this.firstRow = firstRow;
		// Columns are stored as short, so values outside the short range wrap when cast.
		this.firstColumn = (short)firstColumn;
		this.lastRow = lastRow;
		this.lastColumn = (short)lastColumn;
	}

	public CellRange3(CellRange3 other)
	{
		CopyFrom(other);
	}

	internal void CopyFrom(CellRange3 other)
	{
		key = other.key;
		firstRow = other.firstRow;
		firstColumn = other.firstColumn;
		lastRow = other.lastRow;
		lastColumn = other.lastColumn;
		flags = other.flags;
	}

	public CellAddress Key()
	{
		return key;
	}

	public void Key(CellAddress value)
	{
		key = value;
	}

	public int FirstRow()
	{
		return firstRow;
	}

	public void FirstRow(int value)
	{
		firstRow = value;
	}

	public bool IsVisible()
	{
		// A clear bit reads as true; setting the property to false sets the bit.
		return (flags & 0x80) == 0;
	}

	public void IsVisible(bool value)
	{
		if (value)
		{
			flags &= 127;
		}
		else
		{
			flags |= 128;
		}
	}

	public int FirstColumn()
	{
		return firstColumn;
	}

	public void FirstColumn(int value)
	{
		firstColumn = (short)value;
	}

	public bool Enabled()
	{
		return (flags & 0x40) == 0;
	}

	public void Enabled(bool value)
	{
		if (value)
		{
			flags &= 191;
		}
		else
		{
			flags |= 64;
		}
	}

	public int LastRow()
	{
		return lastRow;
	}

	public void LastRow(int value)
	{
		lastRow = value;
	}

	public bool Selected()
	{
		return (flags & 0x20) == 0;
	}

	public void Selected(bool value)
	{
		if (value)
		{
			flags &= 223;
		}
		else
		{
			flags |= 32;
		}
	}

	public int LastColumn()
	{
		return lastColumn;
	}

	public void LastColumn(int value)
	{
		lastColumn = (short)value;
	}

	public bool Locked()
	{
		return (flags & 0x10) == 0;
	}

	public void Locked(bool value)
	{
		if (value)
		{
			flags &= 239;
		}
		else
		{
			flags |= 16;
		}
	}

	public bool IsSingleCell
	{
		get
		{
			// Only rows and columns are compared here; flags play no part.
			if (firstRow != lastRow)
			{
				return false;
			}
			if (firstColumn != lastColumn)
			{
				return false;
			}
			// With no key, equal first and last bounds alone make a single cell.
			if (key == null)
			{
				return true;
			}
			return key.RowIndex == key.SheetIndex;
		}
	}

	public int ColumnCount
	{
		get
		{
			// Inclusive count: columns 2 to 4 give 4 - 2 + 1 = 3; a reversed range gives zero or
			// less until Normalize runs.
			return LastColumn() - FirstColumn() + 1;
		}
	}

	public int RowCount
	{
		get
		{
			return LastRow() - FirstRow() + 1;
		}
	}

	internal bool Reversed
	{
		get
		{
			// Unlike the other flags, a set bit here means true.
			return (flags & 8) != 0;
		}
		set
		{
			if (value)
			{
				flags |= 8;
			}
			else
			{
				flags &= 247;
			}
		}
	}

	/// <summary>
	/// Swaps reversed bounds so first is never greater than last; the paired per-edge flags swap
	/// with them so each stays with its edge.
	/// </summary>
	internal void Normalize()
	{
		if (firstRow > lastRow)
		{
			int row = firstRow;
			firstRow = lastRow;
			lastRow = row;
			bool visible = IsVisible();
			// Visible and Selected act as the flags of the first and last row; swapping is only
			// needed when they differ.
			if (visible != Selected())
			{
				IsVisible(!visible);
				Selected(visible);
			}
		}
		if (firstColumn > lastColumn)
		{
			short column = firstColumn;
			firstColumn = lastColumn;
			lastColumn = column;
			bool enabled = Enabled();
			// Enabled and Locked are the matching pair for the first and last column.
			if (enabled != Locked())
			{
				Enabled(!enabled);
				Locked(enabled);
			}
		}
	}

	/// <summary>
	/// Shrinks the range to its first cell and copies the first-edge flags onto the last edge so
	/// both edges agree.
	/// </summary>
	internal void Collapse()
	{
		lastRow = firstRow;
		lastColumn = firstColumn;
		Selected(IsVisible());
		Locked(Enabled());
	}

	/// <summary>
	/// Flags are ignored, so ranges differing only in flags compare equal; no GetHashCode override
	/// is shown alongside this.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (!(obj is CellRange3))
		{
			return false;
		}
		CellRange3 other = (CellRange3)obj;
		if (firstRow != other.firstRow)
		{
			return false;
		}
		if (firstColumn != other.firstColumn)
		{
			return false;
		}
		if (lastRow != other.lastRow)
		{
			return false;
		}
		if (lastColumn != other.lastColumn)
		{
			return false;
		}
		return MatchesKey(other.key);
	}

#if MELLARIO_RANGEFORMATTER_TREE // the IRangeFormatter/Node calc tree over FormulaEvaluationCell: reached by no built path
	public bool Matches(CellRange3 other, FormulaEvaluationCell cell)
	{
		if (firstRow != other.firstRow)
		{
			return false;
		}
		if (firstColumn != other.firstColumn)
		{
			return false;
		}
		if (lastRow != other.lastRow)
		{
			return false;
		}
		if (lastColumn != other.lastColumn)
		{
			return false;
		}
		return MatchesKeyWith(other.key, cell);
	}
#endif

	internal bool MatchesBounds(RangeBounds bounds)
	{
		if (firstRow != bounds.FirstX)
		{
			return false;
		}
		if (firstColumn != bounds.FirstY)
		{
			return false;
		}
		if (lastRow != bounds.LastX)
		{
			return false;
		}
		return lastColumn == bounds.LastY;
	}

	internal bool MatchesKey(CellAddress address)
	{
		if (ReferenceEquals(key, address))
		{
			return true;
		}
		if (key == null)
		{
			return false;
		}
		if (address == null)
		{
			return false;
		}
		if (key.ColumnIndex != address.ColumnIndex)
		{
			return false;
		}
		if (key.RowIndex != address.RowIndex)
		{
			return false;
		}
		return key.SheetIndex == address.SheetIndex;
	}

#if MELLARIO_RANGEFORMATTER_TREE // the IRangeFormatter/Node calc tree over FormulaEvaluationCell: reached by no built path
	internal bool MatchesKeyWith(CellAddress address, FormulaEvaluationCell cell)
	{
		if (ReferenceEquals(key, address))
		{
			return true;
		}
		// A missing key on either side is resolved against the given cell rather than failing the
		// match.
		if (key == null)
		{
			return cell.MatchesAddress(address);
		}
		if (address == null)
		{
			return cell.MatchesAddress(key);
		}
		if (key.ColumnIndex != address.ColumnIndex)
		{
			return false;
		}
		if (key.RowIndex != address.RowIndex)
		{
			return false;
		}
		return key.SheetIndex == address.SheetIndex;
	}
#endif

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append('[');
		if (key != null)
		{
			// Key parts are joined with '-' in column, row, sheet order, inside square brackets
			// that stay empty when there is no key.
			stringBuilder.Append(key.ColumnIndex);
			stringBuilder.Append('-');
			stringBuilder.Append(key.RowIndex);
			stringBuilder.Append('-');
			stringBuilder.Append(key.SheetIndex);
		}
		stringBuilder.Append(']');
		stringBuilder.Append(FormatDetector.FormatCellAddress(FirstRow(), FirstColumn()));
		stringBuilder.Append(':');
		stringBuilder.Append(FormatDetector.FormatCellAddress(LastRow(), LastColumn()));
		return stringBuilder.ToString();
	}
}

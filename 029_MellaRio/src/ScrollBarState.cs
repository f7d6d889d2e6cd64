/*
 * Holds a scroll bar's value, range and step sizes in 16-bit fields; a new bar starts at value 0,
 * range 0..100, steps 1 and 10, and visible. Each public numeric setter first rejects numbers
 * outside 0..30000. SetMinimum and SetMaximum also refuse to cross the other bound and pull the
 * current value back inside. UpdateValue clamps the value into the range and, when the shape's
 * image data parses as a cell reference, writes the value into the first cell of that range.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
internal class ScrollBarState : DrawingObject
{
	private ushort currentValue;
	private ushort minimum;
	private ushort maximum;
	private ushort smallChange;
	private ushort largeChange;
	private bool isVisible;
	private bool isReadOnly;
	internal ScrollBarState(ShapeCollection sheet)
		: base(sheet, ShapeKind.ScrollBar, sheet)
	{
		currentValue = 0;
		minimum = 0;
		maximum = 100;
		smallChange = 1;
		largeChange = 10;
		isVisible = true;
	}
	public int Value()
	{
		return currentValue;
	}
	public void UpdateValue(int newValue)
	{
		ValidateRange(newValue);
		// A value below a raised minimum is clamped up rather than rejected, for example 3 with
		// minimum 10 stores 10.
		if (newValue < minimum)
		{
			currentValue = minimum;
		}
		else if (newValue <= maximum)
		{
			currentValue = (ushort)newValue;
		}
		else
		{
			currentValue = maximum;
		}
		// Without linked data only the field changes and no cell is written.
		if (GetImageData2() == null)
		{
			return;
		}
		byte[] data = GetImageData2();
		bool parsed = false;
		// The data is parsed with zero offsets, and the cell update runs only when the parsed flag
		// comes back true.
		RangeBounds bounds = FormulaReaderDispatcher.DispatchParsed(GetColumnInfo(), data, 0, 0, 0, out parsed);
		if (!parsed)
		{
			return;
		}
		if (newValue < 0)
		{
			GetSheetLayout().jvi().GetCellFlagged(bounds.FirstX, bounds.FirstY, false).ParseAndSetText(null);
		}
		else
		{
			GetSheetLayout().jvi().GetCellFlagged(bounds.FirstX, bounds.FirstY, false).SetInteger(currentValue);
		}
	}
	/// <summary>
	/// Skips validation and clamping and writes no cell; the unchecked cast keeps only the low 16
	/// bits of the number.
	/// </summary>
	internal void SetValue(int newValue)
	{
		currentValue = (ushort)newValue;
	}
	public int Minimum()
	{
		return minimum;
	}
	public void SetMinimum(int newMinimum)
	{
		ValidateRange(newMinimum);
		if (newMinimum > maximum)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 12));
		}
		minimum = (ushort)newMinimum;
		// Raising the minimum above the current value moves the value up with it, so value 5
		// becomes 20 after SetMinimum(20).
		if (currentValue < newMinimum)
		{
			currentValue = (ushort)newMinimum;
		}
	}
	public int Maximum()
	{
		return maximum;
	}
	public void SetMaximum(int newMaximum)
	{
		ValidateRange(newMaximum);
		if (newMaximum < minimum)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 9));
		}
		maximum = (ushort)newMaximum;
		if (currentValue > newMaximum)
		{
			currentValue = (ushort)newMaximum;
		}
	}
	public int SmallChange()
	{
		return smallChange;
	}
	public void SetSmallChange(int newSmallChange)
	{
		ValidateRange(newSmallChange);
		// The step sizes are checked only against 0..30000, not against the current range.
		smallChange = (ushort)newSmallChange;
	}
	public int LargeChange()
	{
		return largeChange;
	}
	public void SetLargeChange(int newLargeChange)
	{
		ValidateRange(newLargeChange);
		largeChange = (ushort)newLargeChange;
	}
	private void ValidateRange(int candidate)
	{
		if (candidate < 0 || candidate > 30000)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 0));
		}
	}
	public bool IsVisible3()
	{
		return isVisible;
	}
	public void SetVisible3(bool visible)
	{
		isVisible = visible;
	}
	public bool IsReadOnly()
	{
		return isReadOnly;
	}
	public void SetReadOnly(bool readOnly)
	{
		isReadOnly = readOnly;
	}
	internal void CopyFrom(ScrollBarState source, PropertyBag properties)
	{
		// The read-only flag is not copied; the remaining fields are copied before the base
		// drawing data.
		minimum = source.minimum;
		maximum = source.maximum;
		largeChange = source.largeChange;
		smallChange = source.smallChange;
		currentValue = source.currentValue;
		isVisible = source.isVisible;
		CopyFrom((DrawingObject)source, properties);
	}
}

/*
 * Holds scroll-bar style bounds and positions as 16-bit values checked to 0..30000. Setting
 * CurrentIndex clamps it to the current minimum and maximum, then writes it into the sheet range
 * decoded from the record data, when one is found. Changing either bound pulls the current index
 * back inside the new range.
 */
using System;

internal class PagingOptions : CellStyle9
{
	private ushort currentIndex;

	private ushort minIndex;

	private ushort maxIndex;

	private ushort stepSize;

	private ushort pageSize;

	private bool isEnabled;

	private bool isVisible;

	internal PagingOptions(SheetContext2 context)
		: base(context, RecordKind.ScrollBar, context)
	{
		currentIndex = 0;
		minIndex = 0;
		// Defaults give a 0..100 range with step 1 and page 10; isVisible starts false.
		maxIndex = 100;
		stepSize = 1;
		pageSize = 10;
		isEnabled = true;
	}

	public int CurrentIndex
	{
		get
		{
			return currentIndex;
		}
		set
		{
			ValidateValue(value);
			// With bounds 0..100, a value of 150 is checked (it is under 30000) and stored as 100.
			if (value < minIndex)
			{
				currentIndex = minIndex;
			}
			else if (value > maxIndex)
			{
				currentIndex = maxIndex;
			}
			else
			{
				currentIndex = (ushort)value;
			}
			// The write-back happens only when record data exists and a segment is decoded from
			// it; otherwise only the field changes.
			if (Data() == null)
			{
				return;
			}
			byte[] data = Data();
			bool found = false;
			CellRange7 range = CodecSelector.ExtractSegment(GetFormat(), data, 0, 0, 0, out found);
			if (!found)
			{
				return;
			}
			GetMetrics().jsq().adzx(range.StartRow, range.EndRow, false).sbk((int)currentIndex);
		}
	}

	internal void AssignCurrentIndex(int value)
	{
		// Skips validation, clamping and the write-back; the ushort cast keeps only the low 16
		// bits.
		currentIndex = (ushort)value;
	}

	public int MinIndex
	{
		get
		{
			return minIndex;
		}
		set
		{
			ValidateValue(value);
			// Equal bounds are allowed; only a minimum above the maximum throws.
			if (value > maxIndex)
			{
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
			}
			minIndex = (ushort)value;
			// With current 5, raising the minimum to 20 moves current to 20.
			if (currentIndex < value)
			{
				currentIndex = (ushort)value;
			}
		}
	}

	public int MaxIndex
	{
		get
		{
			return maxIndex;
		}
		set
		{
			ValidateValue(value);
			if (value < minIndex)
			{
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
			}
			maxIndex = (ushort)value;
			if (currentIndex > value)
			{
				currentIndex = (ushort)value;
			}
		}
	}

	public int StepSize
	{
		get
		{
			return stepSize;
		}
		set
		{
			ValidateValue(value);
			stepSize = (ushort)value;
		}
	}

	public int PageSize
	{
		get
		{
			return pageSize;
		}
		set
		{
			ValidateValue(value);
			pageSize = (ushort)value;
		}
	}

	private void ValidateValue(int value)
	{
		// Both ends are inclusive, so 0 and 30000 pass.
		if (value < 0 || value > 30000)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("奓怕嘪", 13));
		}
	}

	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	internal void CopyFrom(PagingOptions source, CopyOptions options)
	{
		// isVisible is not copied; the base copy runs after the paging fields.
		minIndex = source.minIndex;
		maxIndex = source.maxIndex;
		pageSize = source.pageSize;
		stepSize = source.stepSize;
		currentIndex = source.currentIndex;
		isEnabled = source.isEnabled;
		base.CopyFrom(source, options);
	}
}

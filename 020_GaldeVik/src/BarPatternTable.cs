/*
 * Lazily builds a single table whose constructor fills a static PathList with seven integer rows
 * and rebuilds the inherited collections with fixed entries. It passes row 0 of that list to
 * LoadLayout with three float values. RangeSet returns that static list. The remaining overrides
 * return fixed sizes and paddings.
 */
using System.Collections.Generic;
using GaldeVik.WebUI;

/// <summary>
/// Represents the bar pattern table of a digit-only barcode symbology.
/// </summary>
internal class BarPatternTable : BarcodeTableBase
{
	private static BarPatternTable instance;

	private static PathList rangeSet;

	/// <summary>
	/// Gets the single instance of the pattern table.
	/// </summary>
	internal static BarPatternTable GetInstance()
	{
		// Creates the table on the first call; every later call returns that same object.
		if(instance == null)
			instance = new BarPatternTable();
		return instance;
	}

	/// <summary>
	/// Gets the bars, spaces, and quiet zones on left and right, respresented in pixel.
	/// </summary>
	internal override PathList RangeSet()
	{
		// Returns the static list filled by the constructor, so every caller sees the same rows.
		return BarPatternTable.rangeSet;
	}
	/// <summary>
	/// Initializes the pattern table.
	/// </summary>
	private  BarPatternTable()
	{
		// Seven rows, copied in order into list entries 0 to 6 by the loop below; row 0, with
		// eight values, is the one later passed to LoadLayout.
		int[][] array = new int[][] 
		{
			new int[] { 21, 9, 2, 2, 0, 0, 1, 1 },
			new int[] { -2068552213, -2068552185, -2068544625, -1087321253, -1087313665, -1087313637, -502468273, -502460685, -502460657, 1641569719 },
			new int[] { '1', '5', '4', '3', '6', '2', '8', '0', '7', '9' },
			new int[] { -1337154236 },
			new int[] { 128 },
			new int[] { -1337154237 },
			new int[] { 129 }
		};
		// The same value 1 is passed to every DecodeString call below.
		int num = 1;
		rangeSet = new PathList();
		// The bound 7 matches the row count of array; each new entry is added before ᜀ(i) is
		// called with the same index.
		for (int i = 0; i < 7; i++)
		{
			rangeSet.Add(new sprᤸ());
			rangeSet.ᜀ(i).AddRange(array[i]);
		}
		LoadLayout(rangeSet.ᜀ(0), 6f, 1.8f, 3.5f);
		// Each collection is cleared before its entries are added, so it ends up holding only the
		// entries listed here.
		this.Lines().Clear();
		this.Lines().Add(BarCodeHtmlHelper.DecodeString("", num));
		this.LeftGroup().Clear();
		this.LeftGroup().Add(new sprᤸ(new int[]
		{
			1,
			1,
			1,
			1
		}));
		this.Values().Clear();
		this.Values().Add(BarCodeHtmlHelper.DecodeString("", num));
		this.CenterGroup().Clear();
		this.CenterGroup().Add(new sprᤸ(new int[]
		{
			2,
			1,
			1
		}));
		this.Parts().Clear();
		this.Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		this.Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		this.Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		this.Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		this.Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		this.Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		this.Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		this.Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		this.Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		this.Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		// Ten patterns are added in order, so list position k holds the k-th one below; each has
		// two 3s and eight 1s, summing to 14.
		this.RightGroup().Clear();
		this.RightGroup().Add(new sprᤸ(new int[]
		{
			1,
			1,
			1,
			1,
			3,
			1,
			3,
			1,
			1,
			1
		}));
		this.RightGroup().Add(new sprᤸ(new int[]
		{
			3,
			1,
			1,
			1,
			1,
			1,
			1,
			1,
			3,
			1
		}));
		this.RightGroup().Add(new sprᤸ(new int[]
		{
			1,
			1,
			3,
			1,
			1,
			1,
			1,
			1,
			3,
			1
		}));
		this.RightGroup().Add(new sprᤸ(new int[]
		{
			3,
			1,
			3,
			1,
			1,
			1,
			1,
			1,
			1,
			1
		}));
		this.RightGroup().Add(new sprᤸ(new int[]
		{
			1,
			1,
			1,
			1,
			3,
			1,
			1,
			1,
			3,
			1
		}));
		this.RightGroup().Add(new sprᤸ(new int[]
		{
			3,
			1,
			1,
			1,
			3,
			1,
			1,
			1,
			1,
			1
		}));
		this.RightGroup().Add(new sprᤸ(new int[]
		{
			1,
			1,
			3,
			1,
			3,
			1,
			1,
			1,
			1,
			1
		}));
		this.RightGroup().Add(new sprᤸ(new int[]
		{
			1,
			1,
			1,
			1,
			1,
			1,
			3,
			1,
			3,
			1
		}));
		this.RightGroup().Add(new sprᤸ(new int[]
		{
			3,
			1,
			1,
			1,
			1,
			1,
			3,
			1,
			1,
			1
		}));
		this.RightGroup().Add(new sprᤸ(new int[]
		{
			1,
			1,
			3,
			1,
			1,
			1,
			3,
			1,
			1,
			1
		}));
	}
	internal override int LeftIndex()
	{
		return 4;
	}
	internal override int LeftPadding()
	{
		return 3;
	}
	internal override int RightPadding()
	{
		return 10;
	}
	/// <summary>
	/// TopPadding and BottomPadding both return -1, while LeftPadding and RightPadding return 3 and
	/// 10.
	/// </summary>
	internal override int TopPadding()
	{
		return -1;
	}
	internal override int BottomPadding()
	{
		return -1;
	}
	internal override EncodingMode Orientation()
	{
		return EncodingMode.ᜐ;
	}
	internal override int MeasureChar(char value)
	{
		switch (value)
		{
		case '\u0080':
			return 3;
		case '\u0081':
			return 3;
		}
		return 9;
	}
	internal override int ModuleWidth()
	{
		return 3;
	}
	internal override int DefaultWidth()
	{
		return 3;
	}
}

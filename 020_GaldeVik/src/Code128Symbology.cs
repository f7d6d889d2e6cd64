/*
 * Builds one shared Code128 pattern table, a subclass of BarcodeTableBase, the first time
 * GetInstance is called. The constructor turns a seven-row integer array into a PathList and
 * passes row 0 to LoadLayout. It then refills the base class's Lines, LeftGroup, Values,
 * CenterGroup, Parts and RightGroup collections. The override methods hand fixed index and padding
 * values to the base class.
 */
using GaldeVik;
using GaldeVik.WebUI;

internal partial class Code128Symbology : BarcodeTableBase
{
    private static Code128Symbology adk;
    private PathList adl;

	/// <summary>
	/// Only the first call runs the constructor; every later call returns the object stored in adk,
	/// so the tables are built once.
	/// </summary>
	internal static Code128Symbology GetInstance()
	{
		if (adk == null)
		{
			adk = new Code128Symbology();
		}
		return adk;
	}

	internal override PathList RangeSet()
	{
		return adl;
	}

	private Code128Symbology()
	{
		// Each row becomes one BarPath in adl, in the same order, so RangeSet callers see rows 0
		// to 6 at those indexes.
		int[][] array = new int[7][]
		{
			new int[8] { 17, 5, 2, 2, 1, 1, 1, 1 },
			new int[10] { -1523264250, -1521101789, -1521101561, 42819464, 42819692, 44982151, 435213574, 1999134827, 2001297288, 2001297516 },
			new int[10] { 54, 53, 52, 51, 50, 49, 48, 57, 56, 55 },
			new int[1] { 44982152 },
			new int[1] { 128 },
			new int[1] { 44982152 },
			new int[1] { 129 }
		};
		int num = 3;
		adl = new PathList();
		// The bound 7 has to match the row count of array, or array[i] would throw.
		for (int i = 0; i < 7; i++)
		{
			adl.Add(new BarPath());
			adl[i].AddRange(array[i]);
		}
		// LoadLayout reads adl[0], so it must come after the loop has filled that row.
		LoadLayout(adl[0], 6f, 2f, 6f);
		Lines().Clear();
		// Lines and Values each get one entry from BarCodeHtmlHelper.DecodeString with num, and
		// Parts gets ten.
		Lines().Add(BarCodeHtmlHelper.DecodeString("", num));
		LeftGroup().Clear();
		LeftGroup().Add(new BarPath(new int[6] { 3, 1, 1, 1, 1, 1 }));
		Values().Clear();
		Values().Add(BarCodeHtmlHelper.DecodeString("", num));
		CenterGroup().Clear();
		CenterGroup().Add(new BarPath(new int[6] { 3, 1, 1, 1, 1, 1 }));
		Parts().Clear();
		Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", num));
		RightGroup().Clear();
		// RightGroup gets ten six-element patterns, the same count as the ten Parts entries.
		RightGroup().Add(new BarPath(new int[6] { 1, 1, 3, 3, 1, 1 }));
		RightGroup().Add(new BarPath(new int[6] { 3, 1, 1, 1, 3, 1 }));
		RightGroup().Add(new BarPath(new int[6] { 1, 3, 1, 1, 3, 1 }));
		RightGroup().Add(new BarPath(new int[6] { 3, 3, 1, 1, 1, 1 }));
		RightGroup().Add(new BarPath(new int[6] { 1, 1, 3, 1, 3, 1 }));
		RightGroup().Add(new BarPath(new int[6] { 3, 1, 3, 1, 1, 1 }));
		RightGroup().Add(new BarPath(new int[6] { 1, 3, 3, 1, 1, 1 }));
		RightGroup().Add(new BarPath(new int[6] { 1, 1, 1, 3, 3, 1 }));
		RightGroup().Add(new BarPath(new int[6] { 3, 1, 1, 3, 1, 1 }));
		RightGroup().Add(new BarPath(new int[6] { 1, 3, 1, 3, 1, 1 }));
	}

	internal override int LeftIndex()
	{
		return 6;
	}

	internal override int LeftPadding()
	{
		return 5;
	}

	internal override int RightPadding()
	{
		return 6;
	}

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
		return EncodingMode.Code128;
	}
}

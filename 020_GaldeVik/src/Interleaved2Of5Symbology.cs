/*
 * Builds one shared Interleaved2Of5 table on first use. The constructor copies a seven-row integer
 * array into a PathList and passes row 0 to LoadLayout. It then sets identical five-element left
 * and center guards and eleven five-element right patterns. The override methods report the
 * encoding mode and fixed index and padding values.
 */
using GaldeVik;

internal partial class Interleaved2Of5Symbology : BarcodeTableBase
{
    private static Interleaved2Of5Symbology ye;
    private PathList yf;

	/// <summary>
	/// Only the first call runs the constructor; later calls return the object held in ye.
	/// </summary>
	internal static Interleaved2Of5Symbology GetInstance()
	{
		if (ye == null)
		{
			ye = new Interleaved2Of5Symbology();
		}
		return ye;
	}

	internal override PathList RangeSet()
	{
		return yf;
	}

	private Interleaved2Of5Symbology()
	{
		// Rows 1 and 2 each hold eleven values; rows 3 and 5 are equal, and so are rows 4 and 6.
		int[][] array = new int[7][]
		{
			new int[8] { 17, 5, 1, 2, 2, 2, 2, 2 },
			new int[11]
			{
				-1523264250, -1521101789, -1521101562, -1521101561, 42819464, 42819692, 44982151, 44982152, 44982380, 2001297288,
				2001297516
			},
			new int[11]
			{
				54, 53, 45, 52, 51, 50, 49, 57, 48, 56,
				55
			},
			new int[1] { 435213574 },
			new int[1] { 128 },
			new int[1] { 435213574 },
			new int[1] { 128 }
		};
		yf = new PathList();
		for (int i = 0; i < 7; i++)
		{
			yf.Add(new BarPath());
			yf[i].AddRange(array[i]);
		}
		// LoadLayout must come after the loop, since it reads the filled yf[0].
		LoadLayout(yf[0], 6f, 1.8f, 3.2f);
		LeftGroup().Clear();
		LeftGroup().Add(new BarPath(new int[5] { 1, 1, 2, 2, 1 }));
		CenterGroup().Clear();
		CenterGroup().Add(new BarPath(new int[5] { 1, 1, 2, 2, 1 }));
		RightGroup().Clear();
		// Eleven patterns go in here, the same count as the entries in rows 1 and 2.
		RightGroup().Add(new BarPath(new int[5] { 1, 1, 1, 1, 2 }));
		RightGroup().Add(new BarPath(new int[5] { 2, 1, 1, 1, 2 }));
		RightGroup().Add(new BarPath(new int[5] { 1, 2, 1, 1, 2 }));
		RightGroup().Add(new BarPath(new int[5] { 2, 2, 1, 1, 1 }));
		RightGroup().Add(new BarPath(new int[5] { 1, 1, 2, 1, 2 }));
		RightGroup().Add(new BarPath(new int[5] { 2, 1, 2, 1, 1 }));
		RightGroup().Add(new BarPath(new int[5] { 1, 2, 2, 1, 1 }));
		RightGroup().Add(new BarPath(new int[5] { 1, 1, 1, 2, 2 }));
		RightGroup().Add(new BarPath(new int[5] { 2, 1, 1, 2, 1 }));
		RightGroup().Add(new BarPath(new int[5] { 2, 1, 1, 1, 1 }));
		RightGroup().Add(new BarPath(new int[5] { 1, 1, 2, 1, 1 }));
	}

	internal override int LeftIndex()
	{
		return 5;
	}

	internal override int LeftPadding()
	{
		return 5;
	}

	internal override int RightPadding()
	{
		return 5;
	}

	internal override EncodingMode Orientation()
	{
		return EncodingMode.Interleaved2Of5;
	}
}

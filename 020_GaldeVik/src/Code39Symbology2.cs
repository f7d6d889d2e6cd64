using GaldeVik;

internal partial class Code39Symbology2 : BarcodeTableBase
{
    private static Code39Symbology2 agj;
    private PathList agk;

	/// <summary>
	/// The first call builds the table and stores it in agj; later calls return that same object.
	/// </summary>
	internal static Code39Symbology2 GetInstance()
	{
		if (agj == null)
		{
			agj = new Code39Symbology2();
		}
		return agj;
	}

	internal override PathList RangeSet()
	{
		return agk;
	}

	private Code39Symbology2()
	{
		int[][] array = new int[7][]
		{
			new int[8] { 13, 8, 4, 4, 1, 1, 1, 1 },
			new int[10]
			{
				-1098453424, -1096487116, -1096421581, -325885205, -323918897, -323853362, 1173539136, 1173604671, 1181433307, 1181498842
			},
			new int[10]
			{
				57, 51, 49, 56, 50, 48, 54, 52, 55, 53
			},
			new int[1] { -839272498 },
			new int[1] { 128 },
			new int[1] { -1337219772 },
			new int[1] { 129 }
		};
		agk = new PathList();
		for (int i = 0; i < 7; i++)
		{
			agk.Add(new BarPath());
			agk[i].AddRange(array[i]);
		}
		// LoadLayout reads agk[0], so it must follow the loop that fills it.
		LoadLayout(agk[0], 6f, 1.8f, 3.2f);
		LeftGroup().Clear();
		LeftGroup().Add(new BarPath(new int[2] { 2, 1 }));
		CenterGroup().Clear();
		CenterGroup().Add(new BarPath(new int[3] { 1, 2, 1 }));
		RightGroup().Clear();
		// Each of the ten right patterns has eight elements, four of width 1 and four of width 2.
		RightGroup().Add(new BarPath(new int[8] { 1, 2, 1, 2, 1, 2, 1, 2 }));
		RightGroup().Add(new BarPath(new int[8] { 1, 2, 1, 2, 1, 2, 2, 1 }));
		RightGroup().Add(new BarPath(new int[8] { 1, 2, 1, 2, 2, 1, 1, 2 }));
		RightGroup().Add(new BarPath(new int[8] { 1, 2, 1, 2, 2, 1, 2, 1 }));
		RightGroup().Add(new BarPath(new int[8] { 1, 2, 2, 1, 1, 2, 1, 2 }));
		RightGroup().Add(new BarPath(new int[8] { 1, 2, 2, 1, 1, 2, 2, 1 }));
		RightGroup().Add(new BarPath(new int[8] { 1, 2, 2, 1, 2, 1, 1, 2 }));
		RightGroup().Add(new BarPath(new int[8] { 1, 2, 2, 1, 2, 1, 2, 1 }));
		RightGroup().Add(new BarPath(new int[8] { 2, 1, 1, 2, 1, 2, 1, 2 }));
		RightGroup().Add(new BarPath(new int[8] { 2, 1, 1, 2, 1, 2, 2, 1 }));
	}

	internal override int LeftIndex()
	{
		return 2;
	}

	internal override int LeftPadding()
	{
		return 3;
	}

	internal override int RightPadding()
	{
		return 8;
	}

	// The MSI flag: the one the check digit factory gives the MSI mod 10 check (not Code 39's).
	internal override EncodingMode Orientation()
	{
		return (EncodingMode)0x800000L;
	}

	internal override int Revision()
	{
		return 0;
	}

	internal override int MeasureChar(char c)
	{
		if (c == '\u0080')
		{
			return 2;
		}
		if (c == '\u0081')
		{
			return 3;
		}
		return BarWidth();
	}

	internal override int ModuleWidth()
	{
		return 3;
	}

	internal override int DefaultWidth()
	{
		return 2;
	}
}

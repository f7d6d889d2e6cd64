/*
 * Defines three symbologies that each build their pattern tables once, in the constructor, and
 * expose them to the base through overrides. Code128Symbology2 and Code39Symbology both fill a
 * range set from rows of integers, pass its first row to LoadLayout, then clear and refill the
 * inherited groups with bar and space widths. ExtendedCode39Symbology inherits all of Code39's
 * tables and changes only the EncodingMode it reports. Each class keeps its lazily created shared
 * object in its own static field, so the three accessors never hand out one another's instances.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using GaldeVik.WebUI;

internal class Code128Symbology2 : UpcEanSymbology
{
	private static Code128Symbology2 instance;

	[SpecialName]
	internal override EncodingMode Orientation() { 
	
        return EncodingMode.Default2; 
    }

	/// <summary>
	/// Creates the object on the first call and returns that same one afterwards; the constructor
	/// is protected internal, so other instances can still be made directly.
	/// </summary>
	internal static Code128Symbology2 GetInstance() {
        
        if (instance == null) instance = new Code128Symbology2();
        
        return instance;
    }
	
    // The EAN-8 reading table, which no folder holds (the base's is the UPC-E one): the ten digit
    // patterns of the standard (four bars and spaces over seven modules; the right half repeats the
    // widths), start and stop 111 and the centre guard 11111, stored as the hash the pattern matcher
    // computes, in ascending order, with their values ('0'..'9', start 128, stop 129, centre 130).
    private PathList rangeSet;

    [SpecialName]
    internal override PathList RangeSet() { return rangeSet; }

    internal override int DefaultWidth() { return 3; }

    internal override int ModuleWidth() { return 3; }

    /// <summary>
    /// The codes 128, 129 and 130 are the values the range set gives start, stop and centre. Here
    /// they measure 3, 3 and 5, the element counts of the LeftGroup, CenterGroup and Values
    /// patterns. Every other character measures 4, the number of widths in each digit pattern.
    /// </summary>
    internal override int MeasureChar(char c) { return c == '\u0080' || c == '\u0081' ? 3 : c == '\u0082' ? 5 : 4; }

    protected internal Code128Symbology2()
	{
		// Row 0 is a header that only LoadLayout reads. The remaining rows come in pairs, a key
		// row followed by the value row at the same positions: 1 with 2, 3 with 4, and so on. The
		// digit values follow the key order, not digit order, so the first key maps to 53. Start
		// and stop share one key and differ only in their value rows.
		int[][] tables = new int[][]
		{
			new int[] { 43, 4, 1, 3, 3, 3, 3, 3 },
			new int[] { -1536752876, -1125508642, -743302690, -743171620, 29331064, 419627796, 1213077982, 1595283934, 1595415004, 1985711736 },
			new int[] { 53, 54, 55, 57, 49, 52, 56, 51, 48, 50 },
			new int[] { 1391663582 }, new int[] { 128 },
			new int[] { 1391663582 }, new int[] { 129 },
			new int[] { 433050658 }, new int[] { 130 }
		};
		// Each row becomes its own BarPattern, so rangeSet ends with nine entries and rangeSet[0]
		// is the header.
		rangeSet = new PathList();
		foreach (int[] table in tables)
			rangeSet.Add(new BarPattern(table));
		// Has to follow the loop, since it reads rangeSet[0].
		LoadLayout(rangeSet[0], 4f, 1.7f, 5.2f);
		// Each inherited group is cleared before it is filled, so only the patterns added here
		// remain in it.
		LeftGroup().Clear();
		LeftGroup().Add(new BarPattern(new int[] { 1, 1, 1 }));

		Values().Clear();
		Values().Add(new BarPattern(new int[] { 1, 1, 1, 1, 1 }));

		CenterGroup().Clear();
		CenterGroup().Add(new BarPattern(new int[] { 1, 1, 1 }));

		// Unlike the range set, these are in digit order, so a digit's index is its value: index 0
		// holds 3,2,1,1 and index 9 holds 3,1,1,2.
		Parts().Clear();
	    Parts().Add(new BarPattern(new int[] { 3, 2, 1, 1 }));
	    Parts().Add(new BarPattern(new int[] { 2, 2, 2, 1 }));
	    Parts().Add(new BarPattern(new int[] { 2, 1, 2, 2 }));
	    Parts().Add(new BarPattern(new int[] { 1, 4, 1, 1 }));
	    Parts().Add(new BarPattern(new int[] { 1, 1, 3, 2 }));
	    Parts().Add(new BarPattern(new int[] { 1, 2, 3, 1 }));
	    Parts().Add(new BarPattern(new int[] { 1, 1, 1, 4 }));
	    Parts().Add(new BarPattern(new int[] { 1, 3, 1, 2 }));
	    Parts().Add(new BarPattern(new int[] { 1, 2, 1, 3 }));
	    Parts().Add(new BarPattern(new int[] { 3, 1, 1, 2 }));

	    // Lines gets the same ten width lists as Parts, in the same order.
	    Lines().Clear();
		Lines().Add(new BarPattern(new int[] { 3, 2, 1, 1 }));
		Lines().Add(new BarPattern(new int[] { 2, 2, 2, 1 }));
		Lines().Add(new BarPattern(new int[] { 2, 1, 2, 2 }));
		Lines().Add(new BarPattern(new int[] { 1, 4, 1, 1 }));
		Lines().Add(new BarPattern(new int[] { 1, 1, 3, 2 }));
		Lines().Add(new BarPattern(new int[] { 1, 2, 3, 1 }));
		Lines().Add(new BarPattern(new int[] { 1, 1, 1, 4 }));
		Lines().Add(new BarPattern(new int[] { 1, 3, 1, 2 }));
		Lines().Add(new BarPattern(new int[] { 1, 2, 1, 3 }));
		Lines().Add(new BarPattern(new int[] { 3, 1, 1, 2 }));

        // Appends the Parts entries and then the Lines entries, so among these twenty entries
        // digit d sits at positions d and d+10.
        foreach (BarPattern j in Parts())
            RightGroup().Add(j );
		foreach (BarPattern j in Lines())
            RightGroup().Add(j);
	}
		
	/// <summary>
	/// These three values, 3, 5 and 3, equal the element counts of LeftGroup, Values and
	/// CenterGroup.
	/// </summary>
	[SpecialName]
	internal override int LeftIndex() { return 3; }
	[SpecialName]
	internal override int LeftPadding() { return 5; }
	[SpecialName]
	internal override int RightPadding() { return 3; }

	/// <summary>
	/// 4 equals the number of widths in each digit pattern, and 7 equals their total, for example
	/// 1+4+1+1.
	/// </summary>
	[SpecialName]
	internal override int TopPadding() { return 4; }
	[SpecialName]
	internal override int BottomPadding() { return 7; }
	// Characters follow one another with no gap (MeasureChar holds the widths).
	[SpecialName]
	internal override int Revision() { return 0; }
}

internal class Code39Symbology : BarcodeTableBase
{
	private static Code39Symbology instance;

	private PathList rangeSet;

	[SpecialName]
	internal override PathList RangeSet() { return rangeSet; }

	internal static Code39Symbology Instance() {
       
        if (instance == null) instance = new Code39Symbology();
        
        return instance;
    }

    protected internal Code39Symbology()
    {
        // Equals the total of the nine widths in every explicit pattern below. Six narrow 1s and
        // three wide 3s give 6+9=15, as in the guard 1,3,1,1,3,1,3,1,1.
        const int W = 15;

		
		// Follows the same layout as the Code128Symbology2 table: a header row, then key rows each
		// paired with a value row of character codes. For example, the shared start and stop key
		// maps to 42, '*'.
		int[][] alPatterns = new int[][] {
												 new int[] { 29, 9, 3, 3, 3, 3, 3, 3 },
											     new int[] { -2128903253, -2076446385, -2076438797, -2076438769, -2062064149, -2062064121, -2062056561, -1997183509, -1997183481, -1997175921, -1221211301, -1221203713, -1221203685, -1080833189, -1080825601, -1080825573, -1015952549, -1015944961, -1015944933, -636358321, -636350733, -636350705, -495980209, -495972621, -495972593, -431099569, -431091953, 67591607, 142705579, 207586219, 652436971, 652436999, 652444559, 725975979, 1507679671, 1633667931, 1633675519, 1633675547, 1648057783, 1712938423, 2092525035, 2092525063, 2092532623 },
												 new int[] { 36, 82, 84, 81, 65, 69, 68, 85, 89, 88, 51, 54, 50, 67, 70, 66, 87, 90, 86, 56, 48, 55, 72, 74, 71, 46, 45, 83, 37, 47, 75, 79, 78, 43, 57, 77, 80, 76, 73, 32, 49, 53, 52 },
												 new int[] { -431091981 },
												 new int[] { 42 },
												 new int[] { -431091981 },
												 new int[] { 42 }
														    };
		rangeSet = new PathList();

		// The bound 7 is the number of rows in alPatterns, so a row added there is only read if
		// this bound is raised too. Each row is copied with AddRange into a fresh BarPattern.
		for (int i=0; i<7; i++)
		{
			rangeSet.Add(new BarPattern());
			rangeSet[i].AddRange(alPatterns[i]);
		}

		// Reads rangeSet[0], so it must run after the loop.
		LoadLayout(rangeSet[0], 3.0f, 0.0f, 1e10f);
		
	    Lines().Clear();
		Lines().Add( BarCodeHtmlHelper.DecodeString("", W));

	    // LeftGroup and CenterGroup receive identical nine-width guard patterns.
	    LeftGroup().Clear();
		LeftGroup().Add(new BarPattern(new int[] { 1, 3, 1, 1, 3, 1, 3, 1, 1 }));

	    Values().Clear();
		Values().Add(BarCodeHtmlHelper.DecodeString("", W));

	    CenterGroup().Clear();
		CenterGroup().Add(new BarPattern(new int[] { 1, 3, 1, 1, 3, 1, 3, 1, 1 }));

	    Parts().Clear();
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add((BarCodeHtmlHelper.DecodeString("", W)));
		Parts().Add((BarCodeHtmlHelper.DecodeString("", W)));

		Parts().Add((BarCodeHtmlHelper.DecodeString("", W)));
		Parts().Add((BarCodeHtmlHelper.DecodeString("", W)));
		Parts().Add((BarCodeHtmlHelper.DecodeString("", W)));
		Parts().Add((BarCodeHtmlHelper.DecodeString("", W)));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));

		Parts().Add((BarCodeHtmlHelper.DecodeString("", W)));
		Parts().Add((BarCodeHtmlHelper.DecodeString("", W)));
		Parts().Add((BarCodeHtmlHelper.DecodeString("", W)));
		Parts().Add((BarCodeHtmlHelper.DecodeString("", W)));
		Parts().Add((BarCodeHtmlHelper.DecodeString("", W)));
		Parts().Add((BarCodeHtmlHelper.DecodeString("", W)));
		Parts().Add((BarCodeHtmlHelper.DecodeString("", W)));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
   		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));
		Parts().Add(BarCodeHtmlHelper.DecodeString("", W));

	    // Holds one pattern per character, in the Code 39 character order: 0-9, then A-Z, then - .
	    // space $ / + %. Every pattern has exactly three 3s among its nine widths.
	    RightGroup().Clear();
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 1, 3, 3, 1, 3, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 3, 1, 1, 3, 1, 1, 1, 1, 3 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 3, 3, 1, 1, 1, 1, 3 }));
		RightGroup().Add(new BarPattern(new int[] { 3, 1, 3, 3, 1, 1, 1, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 1, 3, 3, 1, 1, 1, 3 }));
		RightGroup().Add(new BarPattern(new int[]{ 3, 1, 1, 3, 3, 1, 1, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 3, 3, 3, 1, 1, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 1, 3, 1, 1, 3, 1, 3 }));
		RightGroup().Add(new BarPattern(new int[] { 3, 1, 1, 3, 1, 1, 3, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 3, 3, 1, 1, 3, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 3, 1, 1, 1, 1, 3, 1, 1, 3 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 3, 1, 1, 3, 1, 1, 3 }));
		RightGroup().Add(new BarPattern(new int[] { 3, 1, 3, 1, 1, 3, 1, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 1, 1, 3, 3, 1, 1, 3 }));
		RightGroup().Add(new BarPattern(new int[]{ 3, 1, 1, 1, 3, 3, 1, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 3, 1, 3, 3, 1, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 1, 1, 1, 3, 3, 1, 3 }));
		RightGroup().Add(new BarPattern(new int[] { 3, 1, 1, 1, 1, 3, 3, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 3, 1, 1, 3, 3, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 1, 1, 3, 3, 3, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 3, 1, 1, 1, 1, 1, 1, 3, 3 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 3, 1, 1, 1, 1, 3, 3 }));
		RightGroup().Add(new BarPattern(new int[] { 3, 1, 3, 1, 1, 1, 1, 3, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 1, 1, 3, 1, 1, 3, 3 }));
		RightGroup().Add(new BarPattern(new int[] { 3, 1, 1, 1, 3, 1, 1, 3, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 3, 1, 3, 1, 1, 3, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 1, 1, 1, 1, 3, 3, 3 }));
		RightGroup().Add(new BarPattern(new int[] { 3, 1, 1, 1, 1, 1, 3, 3, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 3, 1, 1, 1, 3, 3, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 1, 1, 3, 1, 3, 3, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 3, 3, 1, 1, 1, 1, 1, 1, 3 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 3, 3, 1, 1, 1, 1, 1, 3 }));
		RightGroup().Add(new BarPattern(new int[] { 3, 3, 3, 1, 1, 1, 1, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 3, 1, 1, 3, 1, 1, 1, 3 }));
		RightGroup().Add(new BarPattern(new int[] { 3, 3, 1, 1, 3, 1, 1, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 3, 3, 1, 3, 1, 1, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 3, 1, 1, 1, 1, 3, 1, 3 }));
		RightGroup().Add(new BarPattern(new int[] { 3, 3, 1, 1, 1, 1, 3, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 3, 3, 1, 1, 1, 3, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 3, 1, 3, 1, 3, 1, 1, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 3, 1, 3, 1, 1, 1, 3, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 3, 1, 1, 1, 3, 1, 3, 1 }));
		RightGroup().Add(new BarPattern(new int[] { 1, 1, 1, 3, 1, 3, 1, 3, 1 }));
	}

	/// <summary>
	/// The 9s returned here and by LeftPadding and RightPadding match the nine widths of LeftGroup
	/// and CenterGroup.
	/// </summary>
	[SpecialName]
	internal override int LeftIndex() { return 9; }

	[SpecialName]
	internal override int LeftPadding() { return 9; }
	[SpecialName]
	internal override int RightPadding() { return 9; }

	/// <summary>
	/// Both return -1, where Code128Symbology2 returns 4 and 7.
	/// </summary>
	[SpecialName]
	internal override int TopPadding() { return -1; }
	[SpecialName]
	internal override int BottomPadding() { return -1; }

	[SpecialName]
	internal override EncodingMode Orientation()
	{
		return EncodingMode.Code39;
	}
}

/// <summary>
/// Its constructor runs Code39Symbology's, so each instance rebuilds every Code39 table; only
/// Orientation differs.
/// </summary>
internal class ExtendedCode39Symbology : Code39Symbology
{
	/// <summary>
	/// Kept apart from Code39Symbology's field, so Instance here always yields an
	/// ExtendedCode39Symbology and never the plain Code39 object.
	/// </summary>
	private static ExtendedCode39Symbology instance;

	internal static ExtendedCode39Symbology Instance() {
 
        if (instance == null) instance = new ExtendedCode39Symbology();
        
        return instance;
    }

    /// <summary>
    /// Private, so outside this class Instance is the only way to obtain one.
    /// </summary>
    private ExtendedCode39Symbology()
    {
    }
    
    
	[SpecialName]
	internal override EncodingMode Orientation() { return EncodingMode.Code39Extended ; }
}

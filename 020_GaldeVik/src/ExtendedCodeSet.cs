/// <summary>
/// Builds the Codabar lookup tables on the first Instance() call. The private constructor copies
/// seven numeric rows into a static PathList and loads the layout from the first row. It then
/// clears and refills the base lists with paired strings and width patterns for the left, center
/// and right groups. RightGroup is derived from Parts by parsing each string rather than written
/// out. The remaining overrides return fixed indexes, paddings and the encoding mode, which callers
/// read once the tables exist.
/// </summary>
internal class ExtendedCodeSet : BarcodeTableBase
{
    private static ExtendedCodeSet instance;

    /// <summary>
    /// Static and set only by the private constructor; RangeSet() returns it, and it stays null
    /// until Instance() has run.
    /// </summary>
    private static PathList rows;

    /// <summary>
    /// Creates the instance on the first call and returns that same object afterwards, so the
    /// constructor's table building runs once per cached instance.
    /// </summary>
    internal static ExtendedCodeSet Instance()
    {
        if (instance == null)
        {
            instance = new ExtendedCodeSet();
        }
        return instance;
    }

    internal override PathList RangeSet()
    {
        return rows;
    }

    private ExtendedCodeSet()
    {
        // Here num is only the second argument to DecodeString; the row loop below uses the
        // literal 7, so the two values are independent.
        int num = 4;
        // Rows 1 and 2 have equal lengths (16 each), and rows 3 to 6 have 4 each; rows 3 and 5 are
        // identical, as are rows 4 and 6. Row 0 holds eight values and is the row passed to
        // LoadLayout.
        int[][] array = new int[7][]
        {
            new int[8] { 23, 7, 2, 3, 3, 3, 3, 3 },
            new int[16]
            {
                -1363198729, -1363198501, -778149141, -778148913, -776183061, -776182833, -644455701, -644455473, 202885211, 203082047,
                205048127, 336775487, 787738191, 787935027, 789901107, 921628467
            },
            new int[16]
            {
                47, 43, 53, 49, 51, 55, 57, 45, 46, 52,
                56, 36, 58, 48, 54, 50
            },
            new int[4] { -644258865, 336972095, 921825075, 923791155 },
            new int[4] { 68, 65, 67, 66 },
            new int[4] { -644258865, 336972095, 921825075, 923791155 },
            new int[4] { 68, 65, 67, 66 }
        };
        int[][] array2 = array;
        rows = new PathList();
        // Copies each of the seven arrays into its own sprᤸ, so rows[i] holds array[i]; LoadLayout
        // reads rows[0], so this loop must run first.
        for (int i = 0; i < 7; i++)
        {
            rows.Add(new sprᤸ());
            rows[i].AddRange(array2[i]);
        }
        LoadLayout(rows[0], 6f, 1.8f, 3.5f);
        Lines().Clear();
        Lines().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Lines().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Lines().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Lines().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        // Four seven-element patterns, one for each string added to Lines() above, and each has
        // three 3s and four 1s, e.g. 1,1,3,3,1,3,1 sums to 13.
        LeftGroup().Clear();
        LeftGroup().Add(new sprᤸ(new int[7] { 1, 1, 3, 3, 1, 3, 1 }));
        LeftGroup().Add(new sprᤸ(new int[7] { 1, 1, 1, 3, 1, 3, 3 }));
        LeftGroup().Add(new sprᤸ(new int[7] { 1, 3, 1, 3, 1, 1, 3 }));
        LeftGroup().Add(new sprᤸ(new int[7] { 1, 1, 1, 3, 3, 3, 1 }));
        Values().Clear();
        Values().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Values().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Values().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Values().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        // Repeats the LeftGroup patterns exactly and in the same order, one for each of the four
        // Values() strings.
        CenterGroup().Clear();
        CenterGroup().Add(new sprᤸ(new int[7] { 1, 1, 3, 3, 1, 3, 1 }));
        CenterGroup().Add(new sprᤸ(new int[7] { 1, 1, 1, 3, 1, 3, 3 }));
        CenterGroup().Add(new sprᤸ(new int[7] { 1, 3, 1, 3, 1, 1, 3 }));
        CenterGroup().Add(new sprᤸ(new int[7] { 1, 1, 1, 3, 3, 3, 1 }));
        Parts().Clear();
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        Parts().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        // RightGroup is not written out: each of the 16 Parts strings is parsed by ParseWidths
        // with 3. It therefore ends up with the same count and order as Parts and must be rebuilt
        // after any change to Parts.
        RightGroup().Clear();
        foreach (string value in Parts())
        {
            RightGroup().Add(new sprᤸ(ParseWidths(value, 3)));
        }
    }

    internal override int LeftIndex()
    {
        return 7;
    }

    internal override int LeftPadding()
    {
        return 7;
    }

    internal override int RightPadding()
    {
        return 7;
    }

    /// <summary>
    /// Top and bottom padding both return -1, as in the other two code sets built the same way.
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
        return EncodingMode.Codabar;
    }
}

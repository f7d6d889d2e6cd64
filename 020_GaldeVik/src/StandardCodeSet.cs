/// <summary>
/// Defines the Code25 tables on the first Instance() call. The private constructor copies seven
/// numeric rows into a static PathList and loads the layout from the first row. It then refills the
/// base lists with one LeftGroup and one CenterGroup pattern plus ten ten-element RightGroup
/// patterns, each paired with a decoded string. The remaining overrides return fixed paddings and
/// widths, and MeasureChar gives per-character widths.
/// </summary>
internal class StandardCodeSet : BarcodeTableBase
{
    private static StandardCodeSet instance;

    /// <summary>
    /// Static and set only by the private constructor; RangeSet() returns it, and it stays null
    /// until Instance() has run.
    /// </summary>
    private static PathList rows;

    internal static StandardCodeSet Instance()
    {
        if (instance == null)
        {
            instance = new StandardCodeSet();
        }
        return instance;
    }

    internal override PathList RangeSet()
    {
        return rows;
    }

    private StandardCodeSet()
    {
        // Here num is only the DecodeString argument; the row loop bound is the literal 7.
        int num = 8;
        // Rows 1 and 2 hold ten values each and rows 3 to 6 one each. Rows 4 and 6 contain 128 and
        // 129, the codes of the two characters MeasureChar treats specially.
        int[][] array = new int[7][]
        {
            new int[8] { 21, 9, 2, 2, 2, 2, 2, 2 },
            new int[10]
            {
                -2068552213, -2068552185, -2068544625, -1087321253, -1087313665, -1087313637, -502468273, -502460685, -502460657, 1641569719
            },
            new int[10] { 49, 53, 52, 51, 54, 50, 56, 48, 55, 57 },
            new int[1] { -1521101789 },
            new int[1] { 128 },
            new int[1] { 44982151 },
            new int[1] { 129 }
        };
        int[][] array2 = array;
        rows = new PathList();
        for (int i = 0; i < 7; i++)
        {
            rows.Add(new sprᤸ());
            rows[i].AddRange(array2[i]);
        }
        // The layout is read from rows[0], which the loop above has just filled, so the loop must
        // stay before this call.
        LoadLayout(rows[0], 6f, 1.8f, 3.5f);
        Lines().Clear();
        Lines().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        LeftGroup().Clear();
        // A single six-element pattern for the one Lines() string, and a five-element one follows
        // for the one Values() string.
        LeftGroup().Add(new sprᤸ(new int[6] { 2, 1, 2, 1, 1, 1 }));
        Values().Clear();
        Values().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        CenterGroup().Clear();
        CenterGroup().Add(new sprᤸ(new int[5] { 2, 1, 1, 1, 2 }));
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
        // Each pattern has ten elements. The odd positions are all 1, and the even positions hold
        // exactly two 3s, so every pattern sums to 14. For example, the first has its 3s at
        // positions 4 and 6.
        RightGroup().Clear();
        RightGroup().Add(new sprᤸ(new int[10] { 1, 1, 1, 1, 3, 1, 3, 1, 1, 1 }));
        RightGroup().Add(new sprᤸ(new int[10] { 3, 1, 1, 1, 1, 1, 1, 1, 3, 1 }));
        RightGroup().Add(new sprᤸ(new int[10] { 1, 1, 3, 1, 1, 1, 1, 1, 3, 1 }));
        RightGroup().Add(new sprᤸ(new int[10] { 3, 1, 3, 1, 1, 1, 1, 1, 1, 1 }));
        RightGroup().Add(new sprᤸ(new int[10] { 1, 1, 1, 1, 3, 1, 1, 1, 3, 1 }));
        RightGroup().Add(new sprᤸ(new int[10] { 3, 1, 1, 1, 3, 1, 1, 1, 1, 1 }));
        RightGroup().Add(new sprᤸ(new int[10] { 1, 1, 3, 1, 3, 1, 1, 1, 1, 1 }));
        RightGroup().Add(new sprᤸ(new int[10] { 1, 1, 1, 1, 1, 1, 3, 1, 3, 1 }));
        RightGroup().Add(new sprᤸ(new int[10] { 3, 1, 1, 1, 1, 1, 3, 1, 1, 1 }));
        RightGroup().Add(new sprᤸ(new int[10] { 1, 1, 3, 1, 1, 1, 3, 1, 1, 1 }));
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
        return 10;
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
        return EncodingMode.Code25;
    }

    internal override int MeasureChar(char character)
    {
        if (character == '\u0080')
        {
            return 5;
        }
        if (character == '\u0081')
        {
            return 5;
        }
        return 9;
    }

    /// <summary>
    /// ModuleWidth and DefaultWidth both return 5 here, where PrimaryCodeSet returns 3 and 4.
    /// </summary>
    internal override int ModuleWidth()
    {
        return 5;
    }

    internal override int DefaultWidth()
    {
        return 5;
    }
}

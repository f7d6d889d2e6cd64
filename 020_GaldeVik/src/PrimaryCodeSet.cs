/// <summary>
/// Defines the Interleaved25 tables. The protected internal constructor fills a static seven-row
/// PathList and loads the layout from its first row. It then refills the base lists with one
/// LeftGroup and one CenterGroup pattern plus ten five-element RightGroup patterns, each paired
/// with a decoded string. CompactCodeSet derives from this class, so creating one also runs this
/// constructor and rebuilds the same static rows. Fixed overrides give paddings, module and default
/// widths, and MeasureChar gives per-character widths.
/// </summary>
internal class PrimaryCodeSet : BarcodeTableBase
{
    private static PrimaryCodeSet instance;

    /// <summary>
    /// Static and reassigned on every constructor run, including the run made when a CompactCodeSet
    /// is created, so both classes read this same PathList through RangeSet().
    /// </summary>
    private static PathList rows;

    /// <summary>
    /// Lazily creates and caches a PrimaryCodeSet; CompactCodeSet keeps its own instance field, so
    /// the two caches hold separate objects that share these rows.
    /// </summary>
    internal static PrimaryCodeSet Instance()
    {
        if (instance == null)
        {
            instance = new PrimaryCodeSet();
        }
        return instance;
    }

    internal override PathList RangeSet()
    {
        return rows;
    }

    /// <summary>
    /// Unlike the private constructors of the other sets, this one is protected internal, which is
    /// what lets CompactCodeSet derive from this class.
    /// </summary>
    protected internal PrimaryCodeSet()
    {
        // num does double duty: it is the row-loop bound (7 rows) and the second DecodeString
        // argument, so changing it changes both.
        int num = 7;
        int[][] array = new int[7][]
        {
            new int[8] { 17, 10, 4, 4, 0, 0, 1, 1 },
            new int[100]
            {
                -2127993365, -2127993337, -2127985777, -2081820337, -2081812749, -2081812721, -2071072433, -2071064845, -2071064817, -2062981653,
                -2062981625, -2062974065, -2001997489, -2001989901, -2001989873, -1996003861, -1996003833, -1995996273, -1994168853, -1994168825,
                -1994161265, -1226585253, -1226577665, -1226577637, -1215837349, -1215829761, -1215829733, -1146762405, -1146754817, -1146754789,
                -1081750693, -1081743105, -1081743077, -1014772901, -1014765313, -1014765285, -1012937893, -1012930305, -1012930277, -641732273,
                -641724685, -641724657, -630984369, -630976781, -630976753, -561909425, -561901837, -561901809, -496897713, -496890125,
                -496890097, -453812809, -429919921, -429912333, -429912305, -428084913, -428077325, -428077297, 62217655, 72965559,
                131032555, 131032583, 131040143, 142040503, 647063019, 647063047, 647070607, 657810923, 657810951, 657818511,
                726885867, 726885895, 726893455, 1112263515, 1112271103, 1112271131, 1502305719, 1513053623, 1582128567, 1628293979, 1628301567,
                1628301595, 1639041883, 1639049471, 1639049499, 1647140279, 1697116495, 1697124083, 1697124111, 1708116827, 1708124415, 1708124443, 1714118071,
                1715953079, 2087151083, 2087151111, 2087158671, 2097898987, 2097899015, 2097906575
            },
            new int[100]
            {
                13, 53, 43, 87, 7, 77, 80, 0, 70, 14,
                54, 44, 88, 8, 78, 15, 55, 45, 11, 51,
                41, 32, 62, 22, 36, 66, 26, 33, 63, 23,
                34, 64, 24, 35, 65, 25, 31, 61, 21, 82,
                2, 72, 86, 6, 76, 83, 3, 73, 84, 4,
                74, 99, 85, 5, 75, 81, 1, 71, 97, 90,
                19, 59, 49, 98, 17, 57, 47, 10, 50, 40,
                18, 58, 48, 39, 69, 29, 92, 96, 93, 37,
                67, 27, 30, 60, 20, 94, 89, 9, 79, 38,
                68, 28, 95, 91, 12, 52, 42, 16, 56, 46
            },
            new int[1] { 1205314884 },
            new int[1] { 128 },
            new int[1] { -1337154237 },
            new int[1] { 129 }
        };
        int[][] array2 = array;
        rows = new PathList();
        for (int i = 0; i < num; i++)
        {
            rows.Add(new sprᤸ());
            rows[i].AddRange(array2[i]);
        }
        // The layout comes from rows[0], so the loop above must have filled it first; 3.2f here
        // differs from the 3.5f passed by the other two sets.
        LoadLayout(rows[0], 6f, 1.8f, 3.2f);
        Lines().Clear();
        Lines().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        LeftGroup().Clear();
        // A single four-element pattern, matching the one string added to Lines().
        LeftGroup().Add(new sprᤸ(new int[4] { 1, 1, 1, 1 }));
        Values().Clear();
        Values().Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", num));
        CenterGroup().Clear();
        // A single three-element pattern, matching the one string added to Values().
        CenterGroup().Add(new sprᤸ(new int[3] { 3, 1, 1 }));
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
        // Ten five-element patterns, one per Parts string in the same order, and each has exactly
        // two 3s and three 1s. For example, the first is 1,1,3,3,1, which sums to 9, like every
        // other pattern here.
        RightGroup().Clear();
        RightGroup().Add(new sprᤸ(new int[5] { 1, 1, 3, 3, 1 }));
        RightGroup().Add(new sprᤸ(new int[5] { 3, 1, 1, 1, 3 }));
        RightGroup().Add(new sprᤸ(new int[5] { 1, 3, 1, 1, 3 }));
        RightGroup().Add(new sprᤸ(new int[5] { 3, 3, 1, 1, 1 }));
        RightGroup().Add(new sprᤸ(new int[5] { 1, 1, 3, 1, 3 }));
        RightGroup().Add(new sprᤸ(new int[5] { 3, 1, 3, 1, 1 }));
        RightGroup().Add(new sprᤸ(new int[5] { 1, 3, 3, 1, 1 }));
        RightGroup().Add(new sprᤸ(new int[5] { 1, 1, 1, 3, 3 }));
        RightGroup().Add(new sprᤸ(new int[5] { 3, 1, 1, 3, 1 }));
        RightGroup().Add(new sprᤸ(new int[5] { 1, 3, 1, 3, 1 }));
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
        return 5;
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
        return EncodingMode.Interleaved25;
    }

    /// <summary>
    /// Among the sets shown here, only this one overrides Revision, and it returns 0.
    /// </summary>
    internal override int Revision()
    {
        return 0;
    }

    internal override int ModuleWidth()
    {
        return 3;
    }

    internal override int DefaultWidth()
    {
        return 4;
    }

    internal override int MeasureChar(char character)
    {
        if (character == '\u0080')
        {
            return 4;
        }
        if (character == '\u0081')
        {
            return 3;
        }
        return 10;
    }
}

/*
 * Builds one shared PatternBase subclass, made on the first GetInstance call. Its constructor
 * turns a seven-row integer table into a PathList of sprᤸ entries and passes the first row to
 * Load. It then replaces the left, center and right groups with fixed lists of widths. The other
 * overrides return constants, and MeasureChar gives a width for a char, with two special chars.
 */
using System.Collections.Generic;
internal class SymbolTable2 : PatternBase {
    /// <summary>
    /// Null until the first GetInstance call; every later call returns this same object.
    /// </summary>
    private static SymbolTable2 instance;
    private PathList rangeSet;
    internal static SymbolTable2 GetInstance()
    {
        if (instance == null)
        {
            instance = new SymbolTable2();
        }
        return instance;
    }
    internal override PathList RangeSet()
    {
        return rangeSet;
    }
    private SymbolTable2()
    {
        // Row i becomes entry i of rangeSet in the loop below. Rows 1 and 2 each have twenty
        // values, and row 2 holds each of 0 through 19 exactly once.
        int[][] array2 = new int[][]
        {
            new int[]
            {
                33,
                4,
                1,
                3,
                3,
                3,
                6,
                6
            },
            new int[]
            {
                -1536752876,
                -1536687341,
                -1125508642,
                -743302690,
                -743237155,
                -743171620,
                -352940423,
                29265529,
                29331064,
                29396599,
                419627796,
                1192196015,
                1213077982,
                1213143517,
                1595283934,
                1595349469,
                1595415004,
                1595480539,
                1985646201,
                1985711736
            },
            new int[]
            {
                5,
                17,
                6,
                7,
                12,
                9,
                10,
                15,
                1,
                18,
                4,
                13,
                8,
                19,
                3,
                14,
                0,
                16,
                11,
                2
            },
            new int[]
            {
                1391663582
            },
            new int[]
            {
                128
            },
            new int[]
            {
                440521762
            },
            new int[]
            {
                129
            }
        };
        rangeSet = new PathList();
        // The bound 7 matches the row count of array2. Each pass adds an empty sprᤸ and then fills
        // it, so GetPath(num2) is the entry just added.
        for (int num2 = 0; num2 < 7; num2++)
        {
            rangeSet.Add(new sprᤸ());
            rangeSet.GetPath(num2).AddRange(array2[num2]);
        }
        // Runs after the loop so that row 0 (33, 4, 1, 3, 3, 3, 6, 6) is already in place when
        // Load reads it.
        Load(rangeSet.GetPath(0), 4f, 1.7f, 5.2f);
        // Each group is cleared before it is filled, so it ends with exactly the entries listed
        // here.
        LeftGroup().Clear();
        LeftGroup().Add(new sprᤸ(new int[]
        {
            1,
            1,
            1
        }));
        CenterGroup().Clear();
        CenterGroup().Add(new sprᤸ(new int[]
        {
            1,
            1,
            1,
            1,
            1,
            1
        }));
        RightGroup().Clear();
        // Twenty four-value entries whose values each sum to 7 (3+2+1+1, 2+2+2+1, and so on). That
        // is as many entries as rows 1 and 2 have values, and their order sets each entry's
        // position in the group.
        RightGroup().Add(new sprᤸ(new int[] { 3, 2, 1, 1 }));
        RightGroup().Add(new sprᤸ(new int[] { 2, 2, 2, 1 }));
        RightGroup().Add(new sprᤸ(new int[] { 2, 1, 2, 2 }));
        RightGroup().Add(new sprᤸ(new int[] { 1, 4, 1, 1 }));
        RightGroup().Add(new sprᤸ(new int[] { 1, 1, 3, 2 }));
        RightGroup().Add(new sprᤸ(new int[] { 1, 2, 3, 1 }));
        RightGroup().Add(new sprᤸ(new int[] { 1, 1, 1, 4 }));
        RightGroup().Add(new sprᤸ(new int[] { 1, 3, 1, 2 }));
        RightGroup().Add(new sprᤸ(new int[] { 1, 2, 1, 3 }));
        RightGroup().Add(new sprᤸ(new int[] { 3, 1, 1, 2 }));
        RightGroup().Add(new sprᤸ(new int[] { 1, 1, 2, 3 }));
        RightGroup().Add(new sprᤸ(new int[] { 1, 2, 2, 2 }));
        RightGroup().Add(new sprᤸ(new int[] { 2, 2, 1, 2 }));
        RightGroup().Add(new sprᤸ(new int[] { 1, 1, 4, 1 }));
        RightGroup().Add(new sprᤸ(new int[] { 2, 3, 1, 1 }));
        RightGroup().Add(new sprᤸ(new int[] { 1, 3, 2, 1 }));
        RightGroup().Add(new sprᤸ(new int[] { 4, 1, 1, 1 }));
        RightGroup().Add(new sprᤸ(new int[] { 2, 1, 3, 1 }));
        RightGroup().Add(new sprᤸ(new int[] { 3, 1, 2, 1 }));
        RightGroup().Add(new sprᤸ(new int[] { 2, 1, 1, 3 }));
    }
    internal override int LeftIndex()
    {
        return 3;
    }
    internal override int TopPadding()
    {
        return 7;
    }
    internal override int LeftPadding()
    {
        return 6;
    }
    internal override int RightPadding()
    {
        return 4;
    }
    internal override int BottomPadding()
    {
        return 4;
    }
    internal override EncodingMode Orientation()
    {
        return EncodingMode.UpcA;
    }
    internal override int Revision()
    {
        return 0;
    }
    internal override int DefaultWidth()
    {
        return 3;
    }
    internal override int ModuleWidth()
    {
        return 6;
    }
    internal override int MeasureChar(char c)
    {
        if (c == '\u0080')
        {
            return 3;
        }
        if (c == '\u0081')
        {
            return 6;
        }
        return 4;
    }
}

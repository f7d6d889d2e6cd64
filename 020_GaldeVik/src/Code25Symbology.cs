/*
 * Defines a symbology as a lazily created singleton. Its constructor copies seven fixed integer
 * rows into a BarCollection, passes row 0 with three float settings to InitializeBars, and then
 * replaces the start, stop and character pattern lists with five-element patterns. The size
 * overrides all return 5, and the placement is Placement.Above.
 */
#pragma warning disable
using System.Collections.Generic;
using System.Xml.Serialization;
using GaldeVik.Forms;
internal partial class Code25Symbology : BarcodeSymbologyBase
{
    /// <summary>
    /// Constructs the object only while the static instance field is null; every later call returns
    /// the stored object without building the tables again.
    /// </summary>
    internal static Code25Symbology GetInstance()
    {
        if (instance == null)
        {
            instance = new Code25Symbology();
        }

        return instance;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override BarCollection GetBars()
    {
        return code25Bars;
    }

    private Code25Symbology()
    {
        // Rows 1 and 2 each hold 11 values, the same count as the character patterns added below;
        // row 5 repeats row 3 and row 6 repeats row 4.
        var gk = new int[7][];
        gk[0] = new int[8] { 17, 5, 1, 2, 2, 2, 2, 2 };
        gk[1] = new int[11]
        {
            -1523264250, -1521101789, -1521101562, -1521101561, 42819464, 42819692, 44982151, 44982152, 44982380, 2001297288,
            2001297516
        };
        gk[2] = new int[11] { 54, 53, 45, 52, 51, 50, 49, 57, 48, 56, 55 };
        gk[3] = new int[1] { 435213574 };
        gk[4] = new int[1] { 128 };
        gk[5] = new int[1] { 435213574 };
        gk[6] = new int[1] { 128 };
        code25Bars = new BarCollection();

        for (var i = 0; i < 7; i++)
        {
            code25Bars.Add(new IntList());
            code25Bars.GetRow(i).AddRange(gk[i]);
        }

        // Code39Symbology passes 3.0f, 0.0f and 1e+10f here, while this passes 6.0f, 1.8f and 3.2f
        // along with row 0.
        InitializeBars(code25Bars.GetRow(0), 6.0f, 1.8f, 3.2f);
        GetStartPatterns().Clear();
        GetStartPatterns().Add(new IntList(new int[] { 1, 1, 2, 2, 1 }));
        GetStopPatterns().Clear();
        GetStopPatterns().Add(new IntList(new int[] { 1, 1, 2, 2, 1 }));
        // Only the pattern lists are replaced here, not the start, stop or character strings.
        // Every pattern has five elements made of 1s and 2s, start and stop share 1,1,2,2,1, and
        // clearing first leaves exactly these 11 character patterns.
        GetCharacterPatterns().Clear();
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 1, 1, 2 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 2, 1, 1, 1, 2 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 2, 1, 1, 2 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 2, 2, 1, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 2, 1, 2 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 2, 1, 2, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 2, 2, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 1, 2, 2 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 2, 1, 1, 2, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 2, 1, 1, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 2, 1, 1 }));
    }

    /// <summary>
    /// Returns 5, the element count of each pattern set in the constructor; the minimum length and
    /// module count below report the same 5.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetPatternLength()
    {
        return 5;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetMinimumLength()
    {
        return 5;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetModuleCount()
    {
        return 5;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override Placement GetPlacement()
    {
        return Placement.Above;
    }

    static Code25Symbology()
    {
    }
}

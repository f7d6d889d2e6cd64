/*
 * Sets up the data for one barcode symbology as a lazily created singleton. The constructor copies
 * seven fixed integer rows into a BarCollection, hands row 0 to InitializeBars, and then fills the
 * start, stop and character lists that the base class exposes. The overrides report fixed sizes of
 * 9, return -1 for both check indexes and report Placement.Below. Code128Symbology derives from
 * this class and gets all of these tables through the protected internal constructor, changing
 * only the placement.
 */
#pragma warning disable
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.Serialization;
using GaldeVik.Forms;
internal partial class Code39Symbology : BarcodeSymbologyBase
{
    /// <summary>
    /// Creates the object only on the first call, when the static instance field is still null;
    /// every later call returns that stored object without running the constructor again.
    /// </summary>
    internal static Code39Symbology GetInstance()
    {
        if (instance == null)
        {
            instance = new Code39Symbology();
        }
        return instance;
    }

    /// <summary>
    /// Returns the BarCollection object built in the constructor rather than a new one, so changes
    /// a caller makes to its rows are seen by every later caller of this instance.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override BarCollection GetBars()
    {
        return code39Bars;
    }

    /// <summary>
    /// Declared protected internal rather than private so that a derived symbology can run it; each
    /// construction builds fresh tables and lists from the literals below.
    /// </summary>
    protected internal Code39Symbology()
    {
        // Row 0 holds eight values, rows 1 and 2 hold 43 each, and rows 3 to 6 hold one value
        // each, with row 5 repeating row 3 and row 6 repeating row 4.
        var gk = new int[7][];
        gk[0] = new int[8] { 29, 9, 3, 3, 3, 3, 3, 3 };
        gk[1] = new int[]
        {
            -2128903253, -2076446385, -2076438797, -2076438769, -2062064149, -2062064121, -2062056561, -1997183509, -1997183481, -1997175921,
            -1221211301, -1221203713, -1221203685, -1080833189, -1080825601, -1080825573, -1015952549, -1015944961, -1015944933, -636358321,
            -636350733, -636350705, -495980209, -495972621, -495972593, -431099569, -431091953, 67591607, 142705579, 207586219, 652436971, 652436999,
            652444559, 725975979, 1507679671, 1633667931, 1633675519, 1633675547, 1648057783, 1712938423, 2092525035, 2092525063, 2092532623
        };
        gk[2] = new int[]
        {
            36, 82, 84, 81, 65, 69, 68, 85, 89, 88,
            51, 54, 50, 67, 70, 66, 87, 90, 86, 56,
            48, 55, 72, 74, 71, 46, 45, 83, 37, 47,
            75, 79, 78, 43, 57, 77, 80, 76, 73, 32,
            49, 53, 52
        };
        gk[3] = new int[1] { -431091981 };
        gk[4] = new int[1] { 42 };
        gk[5] = new int[1] { -431091981 };
        gk[6] = new int[1] { 42 };
        code39Bars = new BarCollection();
        // A row is added before it is filled because GetRow(i) reads the row just appended at
        // index i, so the loop keeps table row i equal to gk[i].
        for (var i = 0; i < 7; i++)
        {
            code39Bars.Add(new IntList());
            code39Bars.GetRow(i).AddRange(gk[i]);
        }

        // Only row 0, the eight-value row, is passed on with three fixed float settings; rows 1 to
        // 6 stay in the table for whatever reads GetBars.
        InitializeBars(code39Bars.GetRow(0), 3.0f, 0.0f, 1e+10f);
        // Each list is cleared before its adds, so it ends up holding exactly the entries below,
        // whatever it held before this constructor ran.
        GetStartCharacters().Clear();
        GetStartCharacters().Add(BarCodeControl.DecodeString("", 10));
        // Start and stop each get one character and one nine-element pattern, and the two patterns
        // are identical.
        GetStartPatterns().Clear();
        GetStartPatterns().Add(new IntList(new int[] { 1, 3, 1, 1, 3, 1, 3, 1, 1 }));
        GetStopCharacters().Clear();
        GetStopCharacters().Add(BarCodeControl.DecodeString("", 10));
        GetStopPatterns().Clear();
        GetStopPatterns().Add(new IntList(new int[] { 1, 3, 1, 1, 3, 1, 3, 1, 1 }));
        // 43 entries are appended, the same count as the character patterns added next and as the
        // values in rows 1 and 2. Because entries are appended in order, an entry's index is its
        // position in this sequence, so adding or removing one here moves every later index unless
        // the other lists change with it.
        GetCharacterSet().Clear();
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        GetCharacterSet().Add(BarCodeControl.DecodeString("", 10));
        // Every pattern has nine elements, six 1s and three 3s, so each sums to 6×1 + 3×3 = 15,
        // and the start and stop patterns follow the same rule. For example, the first entry,
        // 1,1,1,3,3,1,3,1,1, has its 3s at positions 3, 4 and 6.
        GetCharacterPatterns().Clear();
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 1, 3, 3, 1, 3, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 1, 1, 3, 1, 1, 1, 1, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 3, 3, 1, 1, 1, 1, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 1, 3, 3, 1, 1, 1, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 1, 3, 3, 1, 1, 1, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 1, 1, 3, 3, 1, 1, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 3, 3, 3, 1, 1, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 1, 3, 1, 1, 3, 1, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 1, 1, 3, 1, 1, 3, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 3, 3, 1, 1, 3, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 1, 1, 1, 1, 3, 1, 1, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 3, 1, 1, 3, 1, 1, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 1, 3, 1, 1, 3, 1, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 1, 1, 3, 3, 1, 1, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 1, 1, 1, 3, 3, 1, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 3, 1, 3, 3, 1, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 1, 1, 1, 3, 3, 1, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 1, 1, 1, 1, 3, 3, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 3, 1, 1, 3, 3, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 1, 1, 3, 3, 3, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 1, 1, 1, 1, 1, 1, 3, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 3, 1, 1, 1, 1, 3, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 1, 3, 1, 1, 1, 1, 3, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 1, 1, 3, 1, 1, 3, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 1, 1, 1, 3, 1, 1, 3, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 3, 1, 3, 1, 1, 3, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 1, 1, 1, 1, 3, 3, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 1, 1, 1, 1, 1, 3, 3, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 3, 1, 1, 1, 3, 3, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 1, 1, 3, 1, 3, 3, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 3, 1, 1, 1, 1, 1, 1, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 3, 3, 1, 1, 1, 1, 1, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 3, 3, 1, 1, 1, 1, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 3, 1, 1, 3, 1, 1, 1, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 3, 1, 1, 3, 1, 1, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 3, 3, 1, 3, 1, 1, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 3, 1, 1, 1, 1, 3, 1, 3 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 3, 3, 1, 1, 1, 1, 3, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 3, 3, 1, 1, 1, 3, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 3, 1, 3, 1, 3, 1, 1, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 3, 1, 3, 1, 1, 1, 3, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 3, 1, 1, 1, 3, 1, 3, 1 }));
        GetCharacterPatterns().Add(new IntList(new int[] { 1, 1, 1, 3, 1, 3, 1, 3, 1 }));
    }

    /// <summary>
    /// Returns 9, the element count of every start, stop and character pattern set in the
    /// constructor; the minimum length and module count below return the same 9.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetPatternLength()
    {
        return 9;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetMinimumLength()
    {
        return 9;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetModuleCount()
    {
        return 9;
    }

    /// <summary>
    /// Returns -1, which is never a valid list index; the second check index below returns the same
    /// value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetFirstCheckIndex()
    {
        return -1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetSecondCheckIndex()
    {
        return -1;
    }

    /// <summary>
    /// Code128Symbology overrides this to report Placement.Center while keeping every table built
    /// here.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override Placement GetPlacement()
    {
        return Placement.Below;
    }

    static Code39Symbology()
    {
    }
}

/// <summary>
/// Holds a barcode table's layout of eight integers. LoadLayout passes the first two to
/// Element.Initialize and stores the other six in fields that both the named getters and the
/// decoder-named count getters read. ParseWidths turns an N/W pattern into widths, RenderText turns
/// widths into one symbol each, and BuildRows splits that text into two interleaved rows.
/// </summary>
internal abstract class BarcodeTableBase : Element
{
    #region Fields
    private int totalHeight;
    private int textHeight;
    private int headerHeight;
    /// <summary>
    /// totalWidth, quietZone and textWidth stay at int.MaxValue, and the other three fields stay at
    /// zero, until LoadLayout runs.
    /// </summary>
    private int totalWidth = 2147483647;
    private int quietZone = 2147483647;
    private int textWidth = 2147483647;
    private System.Collections.ArrayList lines = new System.Collections.ArrayList();
    private System.Collections.ArrayList values = new System.Collections.ArrayList();
    private System.Collections.ArrayList parts = new System.Collections.ArrayList();
    #endregion

    protected BarcodeTableBase()
    {
    }

    protected BarcodeTableBase(int[] layout, float scaleFactor, float marginLeft, float marginRight)
    {
        LoadLayout(new sprᤸ(layout), scaleFactor, marginLeft, marginRight);
    }

    #region Properties

    internal int TotalWidth()
    { return totalWidth; }

    internal int TotalHeight()
    { return totalHeight; }

    internal int QuietZone()
    { return quietZone; }

    internal int TextHeight()
    { return textHeight; }

    internal int TextWidth()
    { return textWidth; }

    internal int HeaderHeight()
    { return headerHeight; }

    internal System.Collections.ArrayList Lines()
    { return lines; }

    internal System.Collections.ArrayList Values()
    { return values; }

    internal System.Collections.ArrayList Parts()
    { return parts; }

    #endregion

    // The element counts of the start, data and stop patterns, as the decoders name them.
    internal int StartWideCount() { return totalWidth; }
    /// <summary>
    /// These are aliases of the layout slots: StartWideCount is slot 2 (totalWidth),
    /// StartNarrowCount slot 3, DataWideCount slot 4, DataNarrowCount slot 5, StopWideCount slot 6
    /// and StopNarrowCount slot 7.
    /// </summary>
    internal int StartNarrowCount() { return totalHeight; }
    internal int DataWideCount() { return quietZone; }
    internal int DataNarrowCount() { return textHeight; }
    internal int StopWideCount() { return textWidth; }
    internal int StopNarrowCount() { return headerHeight; }
    internal int ShiftWidth() { return LeftPadding(); }

    #region Methods

    protected internal void LoadLayout(PathEntry layout, float scaleFactor, float marginLeft, float marginRight)
    {
        // The layout needs at least eight slots. Slots 0 and 1 become Element's start index and
        // bar width.
        Initialize(layout.GetValue(0), layout.GetValue(1), scaleFactor, marginLeft, marginRight);
        totalWidth = layout.GetValue(2);
        totalHeight = layout.GetValue(3);
        quietZone = layout.GetValue(4);
        textHeight = layout.GetValue(5);
        textWidth = layout.GetValue(6);
        headerHeight = layout.GetValue(7);
    }

    internal virtual string RenderText(int[] widths, int narrowWidth)
    {
        if (narrowWidth < 1)
            return null;

        string result = "";
        for (int i = 0; i < widths.Length; i++)
        {
            int width = widths[i];
            string symbol;
            // Widths up to 1.5 times the narrow width count as narrow: with narrowWidth 2, widths
            // 1 to 3 take this branch and widths of 4 or more take the other.
            if (width <= narrowWidth * 1.5)
                symbol = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14);
            else
                symbol = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14);
            result = result + symbol;
        }
        return result;
    }

    internal int[] ParseWidths(string pattern, int wideWidth)
    {
        if (wideWidth < 2)
            return null;

        int[] widths = new int[pattern.Length];
        for (int i = 0; i < pattern.Length; i++)
        {
            char c = char.ToUpper(pattern[i]);
            // Matching ignores case, and any other character rejects the whole pattern. For
            // example, "nWn" with wideWidth 3 gives [1, 3, 1], and an empty pattern gives an empty
            // array.
            if (c != 'N' && c != 'W')
                return null;
            widths[i] = c == 'N' ? 1 : wideWidth;
        }
        return widths;
    }

    internal StringList2 BuildRows(int[] widths, int narrowWidth)
    {
        // The width count must be exactly twice RightPadding. While RightPadding is -1, no array
        // length matches.
        if (widths.Length != RightPadding() * 2)
            return null;

        string text = RenderText(widths, narrowWidth);
        string even = "";
        string odd = "";
        // Even positions of the rendered text go to the first row and odd positions to the second,
        // so "ABCD" becomes the rows "AC" and "BD".
        for (int i = 0; i < text.Length; i++)
        {
            if (i % 2 != 0)
                odd = odd + text[i];
            else
                even = even + text[i];
        }

        StringList2 rows = new StringList2();
        rows.Add(even);
        rows.Add(odd);
        return rows;
    }

    #endregion
}

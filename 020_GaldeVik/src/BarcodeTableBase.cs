internal abstract class BarcodeTableBase : Element
{
    #region Fields
    private int totalHeight;
    private int textHeight;
    private int headerHeight;
    private int totalWidth = 2147483647;
    private int quietZone = 2147483647;
    private int textWidth = 2147483647;
    private StringList2 lines = new StringList2();
    private StringList2 values = new StringList2();
    private StringList2 parts = new StringList2();
    #endregion

    protected BarcodeTableBase()
    {
    }

    #region Properties

    internal int TotalWidth
    {
        get { return totalWidth; }
    }

    internal int TotalHeight
    {
        get { return totalHeight; }
    }

    internal int QuietZone
    {
        get { return quietZone; }
    }

    internal int TextHeight
    {
        get { return textHeight; }
    }

    internal int TextWidth
    {
        get { return textWidth; }
    }

    internal int HeaderHeight
    {
        get { return headerHeight; }
    }

    internal StringList2 Lines
    {
        get { return lines; }
    }

    internal StringList2 Values
    {
        get { return values; }
    }

    internal StringList2 Parts
    {
        get { return parts; }
    }

    #endregion

    #region Methods

    protected internal void LoadLayout(PathEntry layout, float scaleFactor, float marginLeft, float marginRight)
    {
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
            if (c != 'N' && c != 'W')
                return null;
            widths[i] = c == 'N' ? 1 : wideWidth;
        }
        return widths;
    }

    internal StringList2 BuildRows(int[] widths, int narrowWidth)
    {
        if (widths.Length != RightPadding * 2)
            return null;

        string text = RenderText(widths, narrowWidth);
        string even = "";
        string odd = "";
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

/*
 * Holds color and page settings for one item and writes them onto a ColorItem. ColorName accepts
 * only names from a fixed table and throws for any other value. WriteTo first parses the Style
 * text as semicolon-separated key:value pairs into the item's BorderSettings. It then applies each
 * margin that is greater than zero.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class CellColorSpec
{
    private static readonly string[] KnownColorNames = new string[]
    {
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10),
        CellsColor.b("", 10)
    };

    private string colorName;
    internal string Name;
    internal string Style;
    internal string Description;
    internal bool IsLocked = true;
    internal bool IsVisible = true;
    internal bool IsSelected;
    internal bool IsActive;
    /// <summary>
    /// A value of -1 marks a margin as unset. WriteTo applies only values above zero, so zero is
    /// treated as unset too. Scale and HeaderMargin are not used by WriteTo.
    /// </summary>
    internal double BottomMargin = -1;
    internal double RightMargin = -1;
    internal double TopMargin = -1;
    internal double LeftMargin = -1;
    internal double Scale = -1;
    internal double HeaderMargin = -1;

    internal string ColorName
    {
        get
        {
            return colorName;
        }
        set
        {
            // Null, or any name absent from KnownColorNames, throws FormulaException3 with
            // InvalidArgument and leaves the previous name unchanged.
            if (value == null || Array.IndexOf(KnownColorNames, value) < 0)
            {
                throw new FormulaException3(ErrorCode.InvalidArgument, CellsColor.b("", 10));
            }
            colorName = value;
        }
    }

    internal void WriteTo(ColorItem item, int index)
    {
        if (Style != null)
        {
            // The cast requires item to be a BorderSettings at run time; otherwise an
            // InvalidCastException is thrown before any margin is written.
            ParsePairs(Style, (BorderSettings)item, index);
        }
        if (RightMargin > 0)
        {
            item.fml().acjq(RightMargin);
        }
        if (TopMargin > 0)
        {
            item.fml().acjo(TopMargin);
        }
        if (LeftMargin > 0)
        {
            item.fml().acjs(LeftMargin);
        }
        if (BottomMargin > 0)
        {
            item.fml().acjp(BottomMargin);
        }
    }

    internal static void ParsePairs(string text, BorderSettings settings, int index)
    {
        // For example, "a:1;b:2;c" splits into three pairs. "c" is skipped because it has no
        // colon, and so is any pair with more than one colon. Keys are trimmed, but values go to
        // awys untrimmed.
        string[] pairs = text.Split(new char[] { ';' });
        for (int i = 0; i < pairs.Length; i++)
        {
            string[] parts = pairs[i].Split(new char[] { ':' });
            if (parts.Length != 2)
            {
                continue;
            }
            string key = parts[0].Trim();
            if (key == CellsColor.b("", 15))
            {
                settings.fow(SharedStringsLoader.awys(parts[1], CellsColor.b("", 15), index));
            }
            else if (key == CellsColor.b("", 15))
            {
                settings.fnw(SharedStringsLoader.awys(parts[1], CellsColor.b("", 15), index));
            }
        }
    }
}

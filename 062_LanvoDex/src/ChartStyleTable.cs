/*
 * Maps a chart style number from 1 to 48 onto theme colors, tints, scheme indexes, pixel offsets
 * and effect variants. Each non-private method first calls Validate and then splits the number
 * into a row, (n - 1) / 8 giving 0 to 5, and a column, (n - 1) % 8 giving 0 to 7. Column tables
 * give colors and tints, row tables give the rest, and style 41 and styles 33 to 40 are overridden
 * by hand.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ChartStyleTable
{
    /// <summary>
    /// Eight entries, one per column: two scheme color sets, then one accent for each of columns 2
    /// to 7.
    /// </summary>
    private static readonly object[] colorLists =
    {
        SchemeColorTable.BlankColors,
        SchemeColorTable.LightColors,
        new ThemeColor[] { ThemeColor.Accent1 },
        new ThemeColor[] { ThemeColor.Accent2 },
        new ThemeColor[] { ThemeColor.Accent3 },
        new ThemeColor[] { ThemeColor.Accent4 },
        new ThemeColor[] { ThemeColor.Accent5 },
        new ThemeColor[] { ThemeColor.Accent6 },
    };

    /// <summary>
    /// Tints per column; columns 2 to 7 have none, so their styles carry null tints.
    /// </summary>
    private static readonly object[] tintLists =
    {
        SchemeColorTable.LightTints,
        SchemeColorTable.MidTints,
        null,
        null,
        null,
        null,
        null,
        null,
    };

    private static readonly int[] schemeIndexes = { 0, 0, 2, 2, 0, 2 };

    private static readonly int[] defaultSchemeIndexes = new int[6];

    /// <summary>
    /// Pixel offsets per row; for example, style 10 falls in row 1 and gets 5 pixels.
    /// </summary>
    private static readonly int[] offsetPixels = { 3, 5, 5, 7, 5, 5 };

    /// <summary>
    /// Row-indexed; rows 0 and 4 hold null, so GetEffect returns null for styles 1 to 8 and 33 to
    /// 40.
    /// </summary>
    private static readonly ColorSetVariant[] variants =
    {
        null,
        new ColorSetVariant(0, ThemeColor.Dark1, (sprḧ)null),
        new ColorSetVariant(1, ThemeColor.Dark1, (sprḧ)null),
        new ColorSetVariant(2, ThemeColor.Dark1, (sprḧ)null),
        null,
        new ColorSetVariant(2, ThemeColor.Dark1, (sprḧ)null),
    };

    /// <summary>
    /// Only row 1, styles 9 to 16, has a base entry; GetStyle builds styles 33 to 40 itself.
    /// </summary>
    private static readonly OffsetColorSet[] styles =
    {
        null,
        new OffsetColorSet(0, ThemeColor.Light1, (sprḧ)null),
        null,
        null,
        null,
        null,
    };

    internal static OffsetColorSet CreateSizedStyle(int styleNumber)
    {
        Validate(styleNumber);
        int group = (styleNumber - 1) / 8;
        ThemeColor[] colors = GetColors(styleNumber);
        sprḧ[] tints = GetTints(styleNumber);
        // The row's pixel offset is converted to EMUs and passed as the color set's offset.
        float offset = (float)Units.PixelsToEmus(offsetPixels[group]);
        return new OffsetColorSet(0, colors, tints, (double)offset);
    }

    internal static ColorSet GetColorScheme(int styleNumber, bool useDefaultIndex)
    {
        Validate(styleNumber);
        int group = (styleNumber - 1) / 8;
        // For example, style 20 is in row 2 and gets scheme index 2, or 0 when useDefaultIndex
        // picks the all-zero table.
        int schemeIndex = useDefaultIndex ? defaultSchemeIndexes[group] : schemeIndexes[group];
        ThemeColor[] colors = GetColors(styleNumber);
        sprḧ[] tints = GetTints(styleNumber);
        return new ColorSet(schemeIndex, colors, tints);
    }

    internal static OffsetColorSet GetStyle(int styleNumber)
    {
        Validate(styleNumber);
        int group = (styleNumber - 1) / 8;
        OffsetColorSet style = styles[group];
        // Styles 33 to 40 each get one color at 50 percent; styles in rows 0, 2, 3 and 5 return
        // null.
        switch (styleNumber)
        {
            case 33:
                style = new OffsetColorSet(0, ThemeColor.Dark1, (sprḧ)SchemeColorTable.ColorWithPercent(50.0));
                break;
            case 34:
                style = new OffsetColorSet(0, SchemeColorTable.MidColors, SchemeColorTable.DarkTints);
                break;
            case 35:
                style = new OffsetColorSet(0, ThemeColor.Accent1, (sprḧ)SchemeColorTable.ColorWithPercent(50.0));
                break;
            case 36:
                style = new OffsetColorSet(0, ThemeColor.Accent2, (sprḧ)SchemeColorTable.ColorWithPercent(50.0));
                break;
            case 37:
                style = new OffsetColorSet(0, ThemeColor.Accent3, (sprḧ)SchemeColorTable.ColorWithPercent(50.0));
                break;
            case 38:
                style = new OffsetColorSet(0, ThemeColor.Accent4, (sprḧ)SchemeColorTable.ColorWithPercent(50.0));
                break;
            case 39:
                style = new OffsetColorSet(0, ThemeColor.Accent5, (sprḧ)SchemeColorTable.ColorWithPercent(50.0));
                break;
            case 40:
                style = new OffsetColorSet(0, ThemeColor.Accent6, (sprḧ)SchemeColorTable.ColorWithPercent(50.0));
                break;
        }

        return style;
    }

    internal static OffsetColorSet CreateStyle(int styleNumber)
    {
        Validate(styleNumber);
        ThemeColor[] colors = GetColors(styleNumber);
        sprḧ[] tints = GetTints(styleNumber);
        return new OffsetColorSet(0, colors, tints);
    }

    internal static ColorSetVariant GetEffect(int styleNumber)
    {
        Validate(styleNumber);
        int group = (styleNumber - 1) / 8;
        ColorSetVariant variant = variants[group];
        return variant;
    }

    private static void Validate(int styleNumber)
    {
        // Throws ArgumentException outside 1 to 48, so the later indexing into the six-row and
        // eight-column tables stays in range.
        if (styleNumber < 1 || styleNumber > 48)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("", 10));
        }
    }

    private static ThemeColor[] GetColors(int styleNumber)
    {
        int column = (styleNumber - 1) % 8;
        ThemeColor[] colors = (ThemeColor[])colorLists[column];
        // Style 41 (row 5, column 0) replaces the blank colors with the dark set, and GetTints
        // does the same for tints.
        if (styleNumber == 41)
        {
            colors = SchemeColorTable.DarkColors;
        }

        return colors;
    }

    private static sprḧ[] GetTints(int styleNumber)
    {
        int column = (styleNumber - 1) % 8;
        sprḧ[] tints = (sprḧ[])tintLists[column];
        if (styleNumber == 41)
        {
            tints = SchemeColorTable.DarkerTints;
        }

        return tints;
    }
}

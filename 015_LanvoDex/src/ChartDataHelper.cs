/*
 * Turns a style index from 1 to 48 into theme color groups used for chart formatting. Each public
 * method first checks the range, then splits the index two ways: (index - 1) / 8 picks one of six
 * groups, which select the line width, entry index and fixed line or preset format. (index - 1) %
 * 8 picks one of eight color and modifier sets. Index 41 gets its own colors and modifiers, and
 * indices 33 to 40 get dedicated preset formats.
 */
using System;
using System.Drawing.Text;

class ChartDataHelper
{
    /// <summary>
    /// Eight entries chosen by (index - 1) % 8: two palettes first, then one single-accent array
    /// for each of Accent1 to Accent6.
    /// </summary>
    private static readonly object[] colorSets;

    /// <summary>
    /// Parallel to colorSets. The six accent positions hold null, so indices whose remainder is 2
    /// to 7 get no modifiers.
    /// </summary>
    private static readonly object[] modifierSets;

    /// <summary>
    /// Entry index for each group, used by CreateIndexedEntry when secondary is false.
    /// </summary>
    private static readonly int[] primaryIndices;

    private static readonly int[] secondaryIndices;

    /// <summary>
    /// Pixel widths for each group, passed through UnitConverter.PixelsToEmu in CreateThemeFormat;
    /// for example, index 20 falls in group 2 and gets 5.
    /// </summary>
    private static readonly int[] lineWidths;

    private static readonly DefaultThemeColorGroup[] lineFormats;

    private static readonly ScaledThemeColorGroup[] presetFormats;

    static ChartDataHelper()
    {
        ChartDataHelper.colorSets = new object[]
        {
            ThemeColorPalette.PlaceholderColors,
            ThemeColorPalette.PrimaryColors,
            new LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[]
            {
                LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent1
            },
            new LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[]
            {
                LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent2
            },
            new LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[]
            {
                LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent3
            },
            new LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[]
            {
                LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent4
            },
            new LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[]
            {
                LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent5
            },
            new LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[]
            {
                LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent6
            }
        };
        ChartDataHelper.modifierSets = new object[]
        {
            ThemeColorPalette.LightTints,
            ThemeColorPalette.SecondaryTints,
            null,
            null,
            null,
            null,
            null,
            null
        };
        ChartDataHelper.primaryIndices = new int[]
        {
            0,
            0,
            2,
            2,
            0,
            2
        };
        // Six zeros, so a secondary entry always uses entry index 0.
        ChartDataHelper.secondaryIndices = new int[6];
        ChartDataHelper.lineWidths = new int[]
        {
            3,
            5,
            5,
            7,
            5,
            5
        };
        // Null for groups 0 and 4, so GetLineFormat returns null for indices 1 to 8 and 33 to 40.
        ChartDataHelper.lineFormats = new DefaultThemeColorGroup[]
        {
            null,
            new DefaultThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, (ColorModifier)null),
            new DefaultThemeColorGroup(1, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, (ColorModifier)null),
            new DefaultThemeColorGroup(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, (ColorModifier)null),
            null,
            new DefaultThemeColorGroup(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, (ColorModifier)null)
        };
        // Only group 1 has an object, so GetPresetFormat returns this same shared instance for
        // every index from 9 to 16.
        ChartDataHelper.presetFormats = new ScaledThemeColorGroup[]
        {
            null,
            new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Light1, (ColorModifier)null),
            null,
            null,
            null,
            null
        };
    }

    /// <summary>
    /// Combines the colors and modifiers for the index with the group's line width. For example,
    /// index 3 gives group 0, the single Accent1 array, no modifiers and a converted width of 3
    /// pixels.
    /// </summary>
    internal static ScaledThemeColorGroup CreateThemeFormat(int index)
    {
        ChartDataHelper.ValidateIndex(index);
        int group = (index - 1) / 8;
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] colors = ChartDataHelper.GetColors(index);
        ColorModifier[] modifiers = ChartDataHelper.GetModifiers(index);
        float width = (float)UnitConverter.PixelsToEmu(ChartDataHelper.lineWidths[group]);
        return new ScaledThemeColorGroup(0, colors, modifiers, (double)width);
    }

    internal static ThemeColorGroup CreateIndexedEntry(int index, bool secondary)
    {
        ChartDataHelper.ValidateIndex(index);
        int group = (index - 1) / 8;
        // With secondary false, index 17 falls in group 2 and uses entry index 2; with secondary
        // true, every group uses 0.
        int entryIndex = secondary ? ChartDataHelper.secondaryIndices[group] : ChartDataHelper.primaryIndices[group];
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] colors = ChartDataHelper.GetColors(index);
        ColorModifier[] modifiers = ChartDataHelper.GetModifiers(index);
        return new ThemeColorGroup(entryIndex, colors, modifiers);
    }

    /// <summary>
    /// Starts from the group's shared preset, which is null for every group except 1. Indices 33 to
    /// 40 (all of group 4) then replace it with a new object built on each call. Any other index
    /// returns the group value unchanged, so null is a normal result.
    /// </summary>
    internal static ScaledThemeColorGroup GetPresetFormat(int index)
    {
        ChartDataHelper.ValidateIndex(index);
        int group = (index - 1) / 8;
        ScaledThemeColorGroup result = ChartDataHelper.presetFormats[group];
        switch (index)
        {
            case 33:
                result = new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateDarkerColor(50.0));
                break;
            case 34:
                // Index 34 is the only case that uses palette arrays instead of a single color.
                result = new ScaledThemeColorGroup(0, ThemeColorPalette.HighlightColors, ThemeColorPalette.HalfTones);
                break;
            case 35:
                result = new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent1, ThemeColorPalette.CreateDarkerColor(50.0));
                break;
            case 36:
                result = new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent2, ThemeColorPalette.CreateDarkerColor(50.0));
                break;
            case 37:
                result = new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent3, ThemeColorPalette.CreateDarkerColor(50.0));
                break;
            case 38:
                result = new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent4, ThemeColorPalette.CreateDarkerColor(50.0));
                break;
            case 39:
                result = new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent5, ThemeColorPalette.CreateDarkerColor(50.0));
                break;
            case 40:
                result = new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent6, ThemeColorPalette.CreateDarkerColor(50.0));
                break;
        }
        return result;
    }

    /// <summary>
    /// Makes the same color and modifier choice as CreateThemeFormat but passes no width, so the
    /// result does not depend on the group.
    /// </summary>
    internal static ScaledThemeColorGroup CreateColorFormat(int index)
    {
        ChartDataHelper.ValidateIndex(index);
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] colors = ChartDataHelper.GetColors(index);
        ColorModifier[] modifiers = ChartDataHelper.GetModifiers(index);
        return new ScaledThemeColorGroup(0, colors, modifiers);
    }

    internal static DefaultThemeColorGroup GetLineFormat(int index)
    {
        ChartDataHelper.ValidateIndex(index);
        int group = (index - 1) / 8;
        return ChartDataHelper.lineFormats[group];
    }

    /// <summary>
    /// Accepts 1 to 48 inclusive. For example, 0 or 49 throws before any table is read, which keeps
    /// the group within the six-entry arrays.
    /// </summary>
    private static void ValidateIndex(int index)
    {
        if (index < 1 || index > 48)
        {
            throw new ArgumentException("index");
        }
    }

    /// <summary>
    /// Index 41 maps to the spare palette, where its remainder alone would give the placeholder
    /// set. Every other index uses its remainder, so 10 and 18 both yield PrimaryColors.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] GetColors(int index)
    {
        switch (index)
        {
            case 41:
                return ThemeColorPalette.SpareColors;
            default:
                return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[])ChartDataHelper.colorSets[(index - 1) % 8];
        }
    }

    /// <summary>
    /// Mirrors GetColors: index 41 takes DarkTints, and otherwise the remainder picks a modifier
    /// set, which is null for remainders 2 to 7.
    /// </summary>
    private static ColorModifier[] GetModifiers(int index)
    {
        switch (index)
        {
            case 41:
                return ThemeColorPalette.DarkTints;
            default:
                return (ColorModifier[])ChartDataHelper.modifierSets[(index - 1) % 8];
        }
    }
}

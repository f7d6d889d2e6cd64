/*
 * Holds a fill's foreground and background colors and its transparency, and keeps them consistent
 * with the owner and a workbook used to resolve colors. Colors set from a System.Drawing.Color are
 * stored as RGB. When the owner is a ShapeColorFormat, each setter also calls its ClearColor.
 * Transparency is stored at a scale 1000 times finer than the percentage the public members use,
 * and opacity is derived from that percentage. CopyFrom resolves theme colors to RGB when the
 * source uses a different workbook.
 */
using System.Drawing;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

internal class FillColorSettings
{
    private object owner;
    /// <summary>
    /// Workbook passed to every ResolveColor and ResolveArgb call on this object's colors.
    /// </summary>
    internal Workbook2 colorKey;
    internal ColorValue2 foregroundColors = new ColorValue2(true);
    internal ColorValue2 backgroundColors = new ColorValue2(true);
    /// <summary>
    /// Raw units are thousandths of a percent, so the default of 100000 is 100 percent transparent
    /// and Opacity() returns 0.
    /// </summary>
    private int transparency = 100000;

    internal FillColorSettings(object owner, Workbook2 colorKey)
    {
        this.owner = owner;
        this.colorKey = colorKey;
    }

    public Color ForegroundColor()
    {
        return foregroundColors.ResolveColor(colorKey);
    }

    public void SetForegroundColor(Color value)
    {
        foregroundColors.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
        if (owner is ShapeColorFormat)
        {
            ShapeColorFormat obj = (ShapeColorFormat)owner;
            obj.ClearColor();
        }
    }

    /// <summary>
    /// Builds a new CellsColor around the current foreground color value and colorKey on each call.
    /// </summary>
    public CellsColor CellColors()
    {
        return new CellsColor(colorKey, foregroundColors);
    }

    public void SetCellColors(CellsColor value)
    {
        // Replaces the foreground color value with the one carried by the argument instead of
        // setting a color on the existing one.
        foregroundColors = value.bagm;
        if (owner is ShapeColorFormat)
        {
            ShapeColorFormat obj = (ShapeColorFormat)owner;
            obj.ClearColor();
        }
    }

    internal Color BackgroundColor()
    {
        return backgroundColors.ResolveColor(colorKey);
    }

    internal void SetBackgroundColor(Color value)
    {
        backgroundColors.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
        if (owner is ShapeColorFormat)
        {
            ShapeColorFormat obj = (ShapeColorFormat)owner;
            obj.ClearColor();
        }
    }

    internal int TransparencyRaw()
    {
        return transparency;
    }

    internal void SetTransparencyRaw(int value)
    {
        transparency = value;
    }

    /// <summary>
    /// Integer division drops the remainder, so a raw value of 45500 gives 45.
    /// </summary>
    internal int Transparency()
    {
        return transparency / 1000;
    }

    internal void SetTransparency(int value)
    {
        transparency = value * 1000;
    }

    public double Opacity()
    {
        // A percentage of 30 gives (100 - 30) / 100.0 = 0.7.
        return System.Math.Round((100 - Transparency()) / 100.0, 2);
    }

    public void SetOpacity(double value)
    {
        // Only values from 0.0 to 1.0 inclusive are accepted.
        if (value > 1.0 || value < 0.0)
        {
            throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("鏦", 13));
        }
        // The cast truncates, so 0.333 gives 100 - 33 = 67, a raw transparency of 67000, and
        // Opacity() then returns 0.33.
        int num = 100 - (int)(value * 100.0);
        SetTransparency(num);
    }

    internal void CopyFrom(FillColorSettings source)
    {
        transparency = source.transparency;
        // A theme color is copied as it stands only when both objects resolve against the same
        // colorKey. When the keys differ, it is resolved to ARGB with the source's workbook and
        // stored here as RGB, which keeps the color the source showed.
        if (source.foregroundColors.Kind() != FormulaErrorKind.Theme)
        {
            foregroundColors.CopyFrom(source.foregroundColors);
        }
        else if (source.colorKey != colorKey)
        {
            foregroundColors.SetColor(FormulaErrorKind.Rgb, source.foregroundColors.ResolveArgb(source.colorKey));
        }
        else
        {
            foregroundColors.CopyFrom(source.foregroundColors);
        }
        if (source.backgroundColors.Kind() != FormulaErrorKind.Theme)
        {
            backgroundColors.CopyFrom(source.backgroundColors);
        }
        else if (source.colorKey != colorKey)
        {
            backgroundColors.SetColor(FormulaErrorKind.Rgb, source.backgroundColors.ResolveArgb(source.colorKey));
        }
        else
        {
            backgroundColors.CopyFrom(source.backgroundColors);
        }
    }
}

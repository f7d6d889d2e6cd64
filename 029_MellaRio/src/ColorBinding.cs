/*
 * Ties a color setting to the workbook of a data bar format: reads resolve the stored ColorValue2
 * against that workbook, and writes store an ARGB value under the Rgb kind.
 */
using System.Drawing;

internal class ColorBinding
{
    private ColorValue2 settings;
    private PageOrder palette;
    private Workbook2 workbook;

    internal ColorBinding(DataBarFormat value)
    {
        this.settings = new ColorValue2(false);
        this.workbook = value.OwnerSheet;
    }

    /// <summary>
    /// Assigns all three fields from value, so the copy also resolves colors against the source's
    /// workbook.
    /// </summary>
    internal void CopyFrom(ColorBinding value)
    {
        this.workbook = value.workbook;
        this.settings = value.settings;
        this.palette = value.palette;
    }

    internal ColorValue2 Settings
    {
        get { return this.settings; }
        set { this.settings = value; }
    }

    public Color Color
    {
        get { return settings.ResolveColor(workbook); }
        set { this.settings.SetColor(FormulaErrorKind.Rgb, value.ToArgb()); }
    }

    public PageOrder Palette
    {
        get { return this.palette; }
        set { this.palette = value; }
    }
}

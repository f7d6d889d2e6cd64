/*
 * Holds a shape's fill and shadow color specs, its border and outline states, and the workbook
 * used to turn a color spec into a Color. The color getters resolve through ResolveColor against
 * that workbook. The color setters write an RGB value into the stored spec with SetColor and keep
 * the same spec. The constructor builds both specs and takes the workbook from the token, so
 * border and outline start at their default values.
 */
using System.Drawing;

internal partial class ShapeStyle
{
    private ColorValue2 fill;
    private FlagState border;
    private ColorValue2 shadow;
    private FlagState outline;
    private Workbook3 workbook;
    internal ShapeStyle(ArrayToken token) 
    {
        shadow = new ColorValue2(false);
        fill = new ColorValue2(false);
        workbook = token.Workbook;
    }

    /// <summary>
    /// Copies all five fields, including the workbook, so colors later resolve against the source's
    /// workbook.
    /// </summary>
    internal void CopyFrom(ShapeStyle style)
    {
        this.workbook = style.workbook;
        this.fill = style.fill;
        this.border = style.border;
        this.shadow = style.shadow;
        this.outline = style.outline;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ColorValue2 FillStyle()
    {
        return this.fill;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void FillStyle(ColorValue2 spec)
    {
        this.fill = spec;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Color FillColor()
    {
        return this.fill.ResolveColor(this.workbook);
    }

    /// <summary>
    /// The ARGB value of color, alpha included, is stored under FormulaErrorKind.Rgb, and FillColor
    /// reads it back through ResolveColor.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void FillColor(Color color)
    {
        this.fill.SetColor(FormulaErrorKind.Rgb, color.ToArgb());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FlagState Border()
    {
        return this.border;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Border(FlagState state)
    {
        this.border = state;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ColorValue2 ShadowStyle()
    {
        return this.shadow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void ShadowStyle(ColorValue2 spec)
    {
        this.shadow = spec;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Color ShadowColor()
    {
        return this.shadow.ResolveColor(this.workbook);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ShadowColor(Color color)
    {
        this.shadow.SetColor(FormulaErrorKind.Rgb, color.ToArgb());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FlagState Outline()
    {
        return this.outline;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Outline(FlagState state)
    {
        this.outline = state;
    }
}

/*
 * Keeps two paints and two CfvoKind effects for a data bar format, and resolves each paint to a
 * Color against the workbook taken from the format's OwnerSheet. The color setters write an RGB
 * value into the stored paint, while the paint setters replace the stored paint.
 */
using System.Drawing;

internal class ColorScheme
{
    private ColorValue2 primaryPaint;
    private CfvoKind primaryEffect;
    private ColorValue2 secondaryPaint;
    private CfvoKind secondaryEffect;
    private Workbook2 workbook;

    internal ColorScheme(DataBarFormat A_0)
    {
        // Both paints start as new ColorValue2 values, so the color getters and setters work
        // before any paint is assigned.
        this.secondaryPaint = new ColorValue2(false);
        this.primaryPaint = new ColorValue2(false);
        this.workbook = A_0.OwnerSheet;
    }

    /// <summary>
    /// Copies the workbook too, so colors then resolve against the source scheme's workbook.
    /// </summary>
    internal void CopyFrom(ColorScheme A_0)
    {
        this.workbook = A_0.workbook;
        this.primaryPaint = A_0.primaryPaint;
        this.primaryEffect = A_0.primaryEffect;
        this.secondaryPaint = A_0.secondaryPaint;
        this.secondaryEffect = A_0.secondaryEffect;
    }

    internal ColorValue2 GetPrimaryPaint()
    {
        return this.primaryPaint;
    }

    internal void SetPrimaryPaint(ColorValue2 A_0)
    {
        this.primaryPaint = A_0;
    }

    public Color GetPrimaryColor()
    {
        return this.primaryPaint.ResolveColor(this.workbook);
    }

    public void SetPrimaryColor(Color A_0)
    {
        // ToArgb packs alpha, red, green and blue into one int, so opaque red is stored as
        // 0xFFFF0000.
        this.primaryPaint.SetColor(FormulaErrorKind.Rgb, A_0.ToArgb());
    }

    public CfvoKind GetPrimaryEffect()
    {
        return this.primaryEffect;
    }

    public void SetPrimaryEffect(CfvoKind A_0)
    {
        this.primaryEffect = A_0;
    }

    internal ColorValue2 GetSecondaryPaint()
    {
        return this.secondaryPaint;
    }

    internal void SetSecondaryPaint(ColorValue2 A_0)
    {
        this.secondaryPaint = A_0;
    }

    public Color GetSecondaryColor()
    {
        return this.secondaryPaint.ResolveColor(this.workbook);
    }

    public void SetSecondaryColor(Color A_0)
    {
        this.secondaryPaint.SetColor(FormulaErrorKind.Rgb, A_0.ToArgb());
    }

    public CfvoKind GetSecondaryEffect()
    {
        return this.secondaryEffect;
    }

    public void SetSecondaryEffect(CfvoKind A_0)
    {
        this.secondaryEffect = A_0;
    }
}

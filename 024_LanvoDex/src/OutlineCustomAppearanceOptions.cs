using System;

/// <summary>
/// Represents the outline CustomAppearanceOptions class.
/// </summary>
internal class OutlineCustomAppearanceOptions : FilterBase
{
    /// <summary>
    /// Returns the result of the changed color.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns>The changed color.</returns>
    public override Bounds Apply(Bounds color)
    {
        OutLine.PdfFloatColor cmyk = new OutLine.PdfFloatColor(color);
        // Only the Cyan component is scaled; the other components keep their converted values. An
        // Opacity of 0 removes cyan entirely.
        cmyk.Cyan *= this.Settings.Opacity;
        // Pen is carried over from the input colour unchanged.
        return new Bounds(color.Pen, cmyk.ToRGB());
    }

    #region ICloneable Members

    /// <summary>
    /// Returns an object with the same data as the current object.
    /// </summary>
    /// <returns>An object with the same data as the current object.</returns>
    protected override FilterBase Clone()
    {
        OutlineCustomAppearanceOptions clone = new OutlineCustomAppearanceOptions();
        clone.Settings = this.Settings;
        return clone;
    }

    #endregion

    public OutlineCustomAppearanceOptions()
    {
    }
}

using System;

/// <summary>
/// This filter shifts the hue of every pixel by a given angle.
/// </summary>
internal partial class HueShiftFilter : ColorFilterBase
{
    /// <summary>
    /// The angle by which the hue is shifted.
    /// </summary>
    public AngleValue Angle
    {
        get
        {
            return angle;
        }
        set
        {
            angle = value;
        }
    }

    /// <summary>
    /// Convert the source pixel to the destination pixel
    /// </summary>
    /// <param name="source">The source to convert</param>
    public override Color Apply(Color source)
    {
        HslColor hsl = new HslColor(source);
        // The degrees are divided by 360 to put the shift on a 0–1 hue scale, so 90 degrees adds
        // 0.25.
        hsl.Hue = hsl.Hue + Angle.Degrees / 360d;
        // The source alpha is passed in explicitly alongside the converted RGB, so the hue shift
        // leaves transparency unchanged.
        return new Color(source.Alpha, hsl.Rgb);
    }

    /// <summary>
    /// Create a copy of the HueShiftFilter
    /// </summary>
    public override IFilterCopy Clone()
    {
        HueShiftFilter copy = new HueShiftFilter();
        copy.Angle = Angle;
        return copy;
    }

    public HueShiftFilter()
    {
        // Sets an angle at construction so Apply always has one to read.
        angle = new AngleValue();
    }
}

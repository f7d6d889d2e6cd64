/*
 * Sets every pixel's hue to the angle held in Degrees while keeping alpha, by going through an HSB
 * color; copies keep the same angle.
 */
using LanvoDex.General;
using LanvoDex.IO;
using System.Drawing.Drawing2D;

internal class PdfImageHueFilter : FilterBase
{
    public PdfImageHueFilter()
    {
    }

    public HueAngle Degrees
    {
        get { return degrees; }
        set { degrees = value; }
    }

    public override Color ApplyGrayscale(Color pixel)
    {
        HsbColor hsb = new HsbColor(pixel);
        // The angle is passed as a fraction of a full turn, so 90 degrees becomes 0.25.
        hsb.SetHue(Degrees.Value / 360d);

        return new Color(pixel.Alpha, hsb.ToArgb());
    }

    public override FilterDescriptor CloneGrayscale()
    {
        PdfImageHueFilter filter = new PdfImageHueFilter();
        // The copy must receive the angle, or it would work with an unset Degrees.
        filter.Degrees = Degrees;
        return filter;
    }

    private HueAngle degrees;
}

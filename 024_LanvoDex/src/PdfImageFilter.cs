/*
 * Converts each pixel to gray with the standard luma weights while keeping its alpha, and makes
 * each copy as a fresh instance.
 */
using LanvoDex.General;
using LanvoDex.IO;
using System.Drawing.Drawing2D;

internal class PdfImageFilter : FilterBase
{
    #region Constructor

    public PdfImageFilter()
    {
    }

    #endregion

    #region Interface Implementation

    public override Color ApplyGrayscale(Color pixel)
    {
        // For pure red (255, 0, 0) the sum is 76.245, and the cast truncates it to 76.
        double avg = 0.299 * pixel.Red + 0.587 * pixel.Green + 0.114 * pixel.Blue;

        return new Color(pixel.Alpha, (int)avg, (int)avg, (int)avg);
    }

    public override FilterDescriptor CloneGrayscale()
    {
        return new PdfImageFilter();
    }
    #endregion
}

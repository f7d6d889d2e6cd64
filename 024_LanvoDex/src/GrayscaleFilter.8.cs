/*
 * Turns a pixel gray by combining its color channels into one luminance value used for red, green
 * and blue, while keeping alpha.
 */
using System.Drawing.Imaging;

internal class GrayscaleFilter : FilterBase
{
     public override PixelColor ToGrayscale(PixelColor A_0)
        {
            double luminance = (0.2990 * (double)A_0.GetRed()) + (0.5870 * (double)A_0.GetGreen()) + (0.1140 * (double)A_0.GetBlue());
            // Weights sum to 1, so values stay within 0–255; pure red gives 76.245, which the int
            // cast truncates to 76.
            return new PixelColor(A_0.GetAlpha(), (int)luminance, (int)luminance, (int)luminance);
     }
     public override IFilter Clone()
     {
         return new GrayscaleFilter();
     }
}

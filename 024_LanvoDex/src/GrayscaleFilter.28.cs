/*
 * Converts a pixel to gray by weighting red, green and blue by 0.299, 0.587 and 0.114, keeping
 * alpha.
 */
using System.Drawing.Imaging;

internal class GrayscaleFilter : FilterBase
{
    public override ArgbColor Apply(ArgbColor A_0)
    {
        double a = (double)A_0.GetRed() * 0.299 + (double)A_0.GetGreen() * 0.587 + (double)A_0.GetBlue() * 0.114;
        // The cast truncates: red 100, green 150 and blue 200 give 140.75, so 140 goes into all
        // three channels.
        return new ArgbColor(A_0.GetAlpha(), (int)a, (int)a, (int)a);
    }

    public override FilterFactory CreateFilter()
    {
        return new GrayscaleFilter();
    }
}

/*
 * Turns a color to gray by weighting its lto, ltp and ltq values by 0.299, 0.587 and 0.114, while
 * keeping ltn as the first argument.
 */
using System.Drawing.Imaging;
using LanvoDex;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Exceptions;

class GrayscaleFilter : AnnotationBase, IConverter
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
    {
        double num = 0.299 * color.lto() + 0.587 * color.ltp() + 0.114 * color.ltq();
        // The cast truncates the weighted sum, so 127.9 becomes 127.
        return new ArgbColor(color.ltn(), (int)num, (int)num, (int)num);
    }

    public override IConverter __n4e07408562bedb8b60ce05c1()
    {
        return new GrayscaleFilter();
    }
}

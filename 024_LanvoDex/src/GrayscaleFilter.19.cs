/*
 * Turns a color gray by weighting three channels 0.299, 0.587 and 0.114 and writing the sum to all
 * three.
 */
using LanvoDex.General;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Security;
using LanvoDex.Graphics;
using LanvoDex.Texts;
using LanvoDex.Interactive.Annotations;

internal class GrayscaleFilter : ImageFilter
{
    public override ArgbColor Process(ArgbColor A_0)
    {
        double num = 0.299 * (double)A_0.ᜃ() + 0.587 * (double)A_0.ᜆ() + 0.114 * (double)A_0.ᜄ();
        // The cast truncates, so weighted values 100, 100 and 0 give 88.6, stored as 88.
        return new ArgbColor(A_0.ᜁ(), (int)num, (int)num, (int)num);
    }

    public override sprᮀ Clone()
    {
        GrayscaleFilter tint = new GrayscaleFilter();
        return tint;
    }
}

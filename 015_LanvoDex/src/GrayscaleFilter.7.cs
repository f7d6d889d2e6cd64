/*
 * Turns a color gray using the Rec. 601 luma weights, and passes the first component of the input
 * through unchanged.
 */
using LanvoDex.Graphics;
using LanvoDex.Graphics.Filters;
using LanvoDex.Graphics.Kernel;

internal class GrayscaleFilter : sprữ
{
    public override ArgbColor Apply(ArgbColor A_0)
    {
        double gray = 0.299 * A_0.ᜃ() + 0.587 * A_0.ᜆ() + 0.114 * A_0.ᜄ();
        // The cast truncates, so a weighted sum of 127.9 becomes 127.
        return new ArgbColor(A_0.ᜁ(), (int)gray, (int)gray, (int)gray);
    }

    public override Effect Clone()
    {
        return new GrayscaleFilter();
    }
}

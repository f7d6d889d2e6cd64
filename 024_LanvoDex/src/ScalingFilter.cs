/*
 * Multiplies a SampleBuffer value taken from the input color by this.ᜂ().ᜀ(), then builds a new
 * ArgbColor from the result.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ScalingFilter : ColorFilter
{
    public override ArgbColor Apply(ArgbColor A_0)
    {
        SampleBuffer w1 = new SampleBuffer(A_0);
        w1.ᜁ(w1.ᜀ() * this.ᜂ().ᜀ());
        // The input's ᜁ() passes through unchanged; only the buffer's scaled value differs from
        // the input.
        return new ArgbColor(A_0.ᜁ(), w1.ᜁ());
    }

    protected override ColorFilter CreateInstance()
    {
        return new ScalingFilter();
    }
}

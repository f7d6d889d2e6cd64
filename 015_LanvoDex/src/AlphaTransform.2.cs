/*
 * Scales only the green channel by the parameter value, rounded through MathUtil.RoundToByte,
 * while alpha, red and blue pass through unchanged.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class AlphaTransform : ColorEffectBase
{
    public override ArgbColor Transform(ArgbColor color)
    {
        return new ArgbColor(color.Alpha(), color.Red(), MathUtil.RoundToByte(color.Green() * this.Parameter().Value()), color.Blue());
    }

    protected override ColorEffectBase CreateEmpty()
    {
        return new AlphaTransform();
    }
}

/*
 * Keeps three channel values and multiplies the fourth by ᜂ().ᜀ(), passing the product through
 * ColorConverter.ᜂ.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class ScaleFilter : ColorTransformBase
{
    public override ArgbColor Transform(ArgbColor color)
    {
        return new ArgbColor(color.ᜁ(), color.ᜃ(), color.ᜆ(), ColorConverter.ᜂ(color.ᜄ() * ᜂ().ᜀ()));
    }
    protected override ColorTransformBase CreateNew()
    {
        return new ScaleFilter();
    }
}

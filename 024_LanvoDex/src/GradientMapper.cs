/*
 * Maps a color by feeding it through an Accumulator that applies this mapper's value, then pairs
 * the color's first component with the accumulator's result.
 */
using LanvoDex.General.Render.ViewLayer;

internal class GradientMapper : sprṴ
{
    public override sprṹ MapColor(sprṹ color)
    {
        var accumulator = new Accumulator(color);
        accumulator.ᜁ(this.ᜂ().ᜀ());
        return new sprṹ(color.ᜁ(), accumulator.ᜁ());
    }
    protected override sprṴ CreateNew()
    {
        return new GradientMapper();
    }
}

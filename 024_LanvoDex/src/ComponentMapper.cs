/*
 * Builds a new color that keeps three components of the input and takes its fourth from 255 times
 * this mapper's value.
 */
using LanvoDex.General.Render.ViewLayer;

internal class ComponentMapper : sprṴ
{
    public override sprṹ MapColor(sprṹ color)
    {
        return new sprṹ(color.ᜁ(), color.ᜃ(), color.ᜆ(), spr᳹.ᜂ(255d * this.ᜂ().ᜀ()));
    }
    protected override sprṴ CreateNew()
    {
        return new ComponentMapper();
    }
}

using LanvoDex.Graphics;

/// <summary>
///	control the opacity in a graphics context
/// </summary>
internal class OpacityTransform : sprṳ
{
    /// <summary>
    /// Sets the color.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns></returns>
    public override sprṸ ᜀ(sprṸ color)
    {
        return new sprṸ(color.ᜁ(),  color.ᜃ(), color.ᜆ(), spr᳸.ᜂ(255d * ᜂ().ᜀ()));
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns></returns>
    protected override sprṳ ᜀ()
    {
        return new OpacityTransform();
    }
}

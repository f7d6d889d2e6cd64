using Drawing = System.Drawing;
using LanvoDex.Graphics;

/// <summary>
/// Gdi+ level opacity stack control.
/// </summary>
internal class ColorTransform : sprṳ
{
    /// <summary>
    /// Sets the color.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns></returns>
    public override sprṸ ᜀ(sprṸ color)
    {
        ColorBuilder colorAccess = new ColorBuilder(color);
        colorAccess.ᜁ(ᜂ().ᜀ());

        return new sprṸ(color.ᜁ(), colorAccess.ᜁ());
    }
    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns></returns>
    protected override sprṳ ᜀ()
    {
        return new ColorTransform();
    }
}

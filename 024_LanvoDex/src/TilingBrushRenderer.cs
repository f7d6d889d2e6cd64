/*
 * Overrides the spr᤺ tile step so that rendering goes to a FallbackRenderer.
 */
using System.Drawing;

internal class TilingBrushRenderer : spr᤺
{
    public TilingBrushRenderer(Bounds3 bounds, PageTextState state)
        : base(bounds, state)
    {
    }

    protected override ShapeGroup2 CreateTileBrush(SizeF size, LayoutArgs args)
    {
        spr᳨ renderer = new FallbackRenderer(this.ᜁ(), ibp);
        // Tile content is produced by a FallbackRenderer built from this.ᜁ() and ibp, passing
        // args.ᜅ() with the size.
        return renderer.ᜀ(size, args.ᜅ());
    }
}

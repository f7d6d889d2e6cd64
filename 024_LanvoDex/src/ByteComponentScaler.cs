/*
 * Copies a layout, replacing its X with 255 times Obj.Size, rounded; a Size of 0.2 gives an X of
 * 51.
 */
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class ByteComponentScaler : LayoutTransform
{
    public override ChartElementLayout Layout(ChartElementLayout Layout)
    {
        return new ChartElementLayout(Layout.Width, Layout.Height, MathHelper.Round(255D * Obj.Size), Layout.Y);
    }

    protected override LayoutTransform CreateInstance()
    {
        return new ByteComponentScaler();
    }
}

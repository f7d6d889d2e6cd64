/*
 * Copies a layout, scaling its height by Obj.Size and rounding; a height of 40 with a Size of 0.5
 * gives 20.
 */
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class RadiusScaler : LayoutTransform
{
    public override ChartElementLayout Layout(ChartElementLayout Layout)
    {
        return new ChartElementLayout(Layout.Width, MathHelper.Round(Layout.Height * Obj.Size), Layout.X, Layout.Y);
    }

    protected override LayoutTransform CreateInstance()
    {
        return new RadiusScaler();
    }
}

/*
 * Extends a layout cell so that transforming bounds keeps their location and grows only their
 * height by the cell's padding value, while Create supplies fresh instances of this same cell
 * type.
 */
using LanvoDex.General.Paper.UniPdf.Graphics;
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.UniPdf;
using LanvoDex.General.Paper.UniPdf.Text.State;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class PageTransform : BasicLayoutCell
{
    public override Bounds Transform(Bounds bounds)
    {
        Extent extent = new Extent(bounds);
        // Example: a height of 20 with padding 5 becomes 25, and the width stays as given.
        extent.SetHeight(extent.GetHeight() + GetPadding().GetValue());
        return new Bounds(bounds.GetLocation(), extent.GetSize());
    }

    protected override BasicLayoutCell Create()
    {
        return new PageTransform();
    }

    public PageTransform()
    {
    }
}

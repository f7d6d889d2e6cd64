/*
 * Renders a shape as a three-point path in a 21600 by 21600 coordinate space by building a
 * ShapeGeometry and passing it, with the item's position, size, line data and fill tint, to a
 * ShapeRenderer3.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System.Drawing;

internal class TriangleShape : ShapeRenderer2
{
    internal const int NoValue = -2147483648;
    private static readonly Point[] vertices;
    private static readonly ushort[] segmentInfo;
    private static readonly Point[] connectionSites;

    internal TriangleShape(
      Canvas context,
      float left,
      float top,
      ShapeNode node)
      : base(context, left, top, node)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // Each position and size value is cast to int before bounds is built, so fractional parts
        // are dropped.
        int left = (int)this.Item.apvh();
        int top = (int)this.Item.apvj();
        int width = (int)this.Item.apve();
        int height = (int)this.Item.apvg();
        var bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
        // int.MinValue, the same value as NoValue, fills the two slots after the 21600 extents.
        ShapeGeometry geometry = new ShapeGeometry(vertices, segmentInfo, (ShapeGuide[])null, (int[])null, (TextRect[])null, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
        ShapeRenderer3 renderer = new ShapeRenderer3(ShapeKind.BentConnector2, left, top, width, height, this.Item.apvf().afur(), this.Item.apvf().afuv(), this.Item.Fill.GetTint(), geometry);
        // Rotation, highlight and checked state are applied to the renderer before the last call
        // draws onto the canvas.
        renderer.afxm((float)this.Item.Rotation);
        renderer.afxp(this.Item.Highlighted);
        renderer.afxm(this.Item.Checked);
        renderer.afxm(this.Canvas, this.Item, bounds);
    }

    static TriangleShape()
    {
        vertices = new Point[3]
        {
          new Point(0, 0),
          new Point(21600, 0),
          new Point(21600, 21600)
        };
        segmentInfo = new ushort[2] { (ushort)2, (ushort)32768 };
        connectionSites = new Point[0];
    }
}

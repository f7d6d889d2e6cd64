/*
 * Builds a closed outline inside a rectangle, chosen by Shape.aora, with wavy top and bottom edges
 * and straight sides. Each wavy edge is two half-ellipse arcs, each half the width and 0.2h tall,
 * joined by vertical lines at 0.1h and 0.9h. Any other aora value returns an empty path.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CylinderShape2 : ShapeRenderer7
{
  internal CylinderShape2(Canvas canvas, float scaleX, float scaleY, ShapeStyle5 style)
    : base(canvas, scaleX, scaleY, style) { }

  internal override GraphicsPath CreateBasePath(RectangleF rect)
  {
    float x = rect.X;
    float y = rect.Y;
    float w = rect.Width;
    float h = rect.Height;
    GraphicsPath path = new GraphicsPath();

    switch (this.Shape.aora)
      {
      case 1:
      case 3:
        // In GDI+, angles run clockwise because y grows downward. This arc passes 90° (its lower
        // half) and the next passes 270° (its upper half), so the edge dips then rises.
        path.AddArc(x, y, 0.5f * w, 0.2f * h, 180f, -180f);
        path.AddArc(x + 0.5f * w, y, 0.5f * w, 0.2f * h, 180f, 180f);
        path.AddLine(x + w, y + 0.1f * h, x + w, y + 0.9f * h);
        path.AddArc(x + 0.5f * w, y + 0.8f * h, 0.5f * w, 0.2f * h, 0f, -180f);
        path.AddArc(x, y + 0.8f * h, 0.5f * w, 0.2f * h, 0f, 180f);
        path.AddLine(x, y + 0.9f * h, x, y + 0.1f * h);
        break;
      case 2:
      case 4:
        // The sweep signs are reversed here, so both wavy edges are flipped.
        path.AddArc(x, y, 0.5f * w, 0.2f * h, 180f, 180f);
        path.AddArc(x + 0.5f * w, y, 0.5f * w, 0.2f * h, 180f, -180f);
        path.AddLine(x + w, y + 0.1f * h, x + w, y + 0.9f * h);
        path.AddArc(x + 0.5f * w, y + 0.8f * h, 0.5f * w, 0.2f * h, 0f, 180f);
        path.AddArc(x, y + 0.8f * h, 0.5f * w, 0.2f * h, 0f, -180f);
        path.AddLine(x, y + 0.9f * h, x, y + 0.1f * h);
        break;
      default:
        break;
      }

    return path;
  }
}

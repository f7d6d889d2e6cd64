/*
 * Draws a shape from fixed vertex, segment, guide and text-rectangle tables shared by every
 * instance and built once in the static constructor. Draw reads up to four adjustment values from
 * the item's tokens and falls back to defaults. It packs them with the tables into a ShapeGeometry
 * and hands that geometry to a ShapeRenderer3 along with the item's bounds, line and fill. The
 * canvas smoothing mode is switched to anti-aliasing only for the duration of the draw.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CustomGeometryShape : ShapeRenderer2
{
    /// <summary>
    /// Same value as the two int.MinValue arguments that Draw passes to ShapeGeometry.
    /// </summary>
    internal const int UnsetValue = int.MinValue;
    private static readonly Point[] Vertices;
    private static readonly ushort[] Segments;
    private static readonly Point[] ConnectionPoints;
    private static readonly ShapeGuide[] Guides;
    private static readonly TextRect[] TextRects;
    /// <summary>
    /// Replaced on every Draw whose item has tokens; with no tokens, the values from the last such
    /// Draw remain.
    /// </summary>
    private int[] adjustValues = new int[4] { -1800, 24300, -1800, 4050 };

    internal CustomGeometryShape(Canvas context, float x, float y, ShapeNode node)
      : base(context, x, y, node)
    {
    }

    internal override void Draw()
    {
      // Bounds are truncated to whole units, so a left of 10.7 becomes 10 for both the renderer
      // and the rectangle.
      int num1 = (int) this.Item.GetLeft();
      int num2 = (int) this.Item.GetTop();
      int num3 = (int) this.Item.GetWidth();
      int num4 = (int) this.Item.GetHeight();
      RectangleF rectangleF = new RectangleF((float) num1, (float) num2, (float) num3, (float) num4);
      this.Canvas.Reset();
      // The previous mode is restored after rendering, keeping anti-aliasing local to this shape.
      SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
      this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
      ArrayList adjustments = this.Item.Cursor.Items;
      int val1_1 = -1800;
      int val1_2 = 24300;
      int val1_3 = -1800;
      int val1_4 = 4050;
      // Each token must be a PathToken or the cast throws. Tokens with other codes are skipped, so
      // a list with no matching code resets all four values to the defaults.
      if (this.Item.Cursor.Items.Count > 0)
      {
        foreach (PathToken command in adjustments)
        {
          switch (command.Code)
          {
            case 327:
              val1_1 = Convert.ToInt32(command.Value);
              break;
            case 328:
              val1_2 = Convert.ToInt32(command.Value);
              break;
            case 329:
              val1_3 = Convert.ToInt32(command.Value);
              break;
            case 330:
              val1_4 = Convert.ToInt32(command.Value);
              break;
          }
        }
        this.adjustValues = new int[4] { val1_1, val1_2, val1_3, val1_4 };
      }
      // Vertices and connection points lie within 0 to 21600, matching the two 21600 arguments.
      ShapeGeometry geometry = new ShapeGeometry(CustomGeometryShape.Vertices, CustomGeometryShape.Segments, CustomGeometryShape.Guides, this.adjustValues, CustomGeometryShape.TextRects, 21600, 21600, int.MinValue, int.MinValue, CustomGeometryShape.ConnectionPoints);
      // An automatic fill is turned white first, because the next line reads the fill colour as a
      // constructor argument.
      if (this.Item.GetFill().IsAutomatic())
        this.Item.GetFill().ForeColor(Color.White);
      ShapeRenderer3 renderer = new ShapeRenderer3(ShapeKind.AccentCallout90, num1, num2, num3, num4, this.Item.GetLine().GetColor(), this.Item.GetLine().GetWeight(), this.Item.GetFill().ForeColor(), geometry);
      renderer.SetRotation((float) this.Item.GetRotation());
      renderer.Render(this.Canvas, this.Item, rectangleF);
      base.RenderItem();
      this.Canvas.SetSmoothingMode(smoothingMode);
    }

    /// <summary>
    /// Each guide names one of the codes 327 to 334; Draw reads the first four of these from the
    /// tokens.
    /// </summary>
    static CustomGeometryShape()
    {
      CustomGeometryShape.Vertices = new Point[7]{ new Point(0, 0), new Point(21600, 0), new Point(21600, 21600), new Point(0, 21600), new Point(0, 0), new Point(int.MinValue, -2147483647), new Point(-2147483646, -2147483645) };
      CustomGeometryShape.Segments = new ushort[6]{ (ushort) 4, (ushort) 24576, (ushort) 32784, (ushort) 1, (ushort) 43520, (ushort) 32768 };
      CustomGeometryShape.ConnectionPoints = new Point[5]{ new Point(10800, 0), new Point(0, 10800), new Point(10800, 21600), new Point(21600, 10800), new Point(int.MinValue, -2147483647) };
      CustomGeometryShape.Guides = new ShapeGuide[8]{ new ShapeGuide(8192, 327, 0, 0), new ShapeGuide(8192, 328, 0, 0), new ShapeGuide(8192, 329, 0, 0), new ShapeGuide(8192, 330, 0, 0), new ShapeGuide(8192, 331, 0, 0), new ShapeGuide(8192, 332, 0, 0), new ShapeGuide(8192, 333, 0, 0), new ShapeGuide(8192, 334, 0, 0) };
      CustomGeometryShape.TextRects = new TextRect[1]{ new TextRect(0, 0, 21600, 21600) };
    }
}

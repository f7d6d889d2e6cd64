/*
 * Fills and outlines a right-pointing arrow whose shaft is preceded by two thin upright bars, then
 * draws the label through the base class. The shaft thickness and head length come from the first
 * two adjust values as fractions of the shorter side, with 50000 used for a missing value. The bar
 * widths and gaps are fixed fractions of that side.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;


/// <summary>
/// Defines an arrow with a triangular head preceded by two narrow bars.
/// </summary>
class TwinBarSymbol : ShapeRenderer7
{
    /// <summary>
    /// Initializes a new instance of the TwinBarSymbol class with the specified canvas, location and shape.
    /// </summary>
    internal TwinBarSymbol(Canvas canvas, float x, float y, ShapeStyle5 shape)
        : base(canvas, x, y, shape)
    {
    }

    /// <summary>
    /// Draws the TwinBarSymbol.
    /// </summary>
    internal override void DrawShape()
    {
        float startX = OriginalLeft;
        float startY = OriginalTop;
        float width = Shape.GetWidth();
        float height = Shape.GetHeight();
        float a = 0;
        float b = 0;
        float x = System.Math.Min(width, height);
        RectangleF rectF = new RectangleF(startX, startY, width, height);
        GraphicsPath gp1 = new GraphicsPath();
        gp1.AddRectangle(rectF);
        Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), gp1);
        Pen pen = CapRenderer.CreatePen(Shape.GetLine());

        if (Shape.Geometry != null && Shape.Geometry.AdjustValueList.Count > 0)
        {
            a = x * (Convert.ToSingle(Shape.Geometry.AdjustValueList[0]) / 100000);
            b = Shape.Geometry.AdjustValueList.Count > 1 ? x * Convert.ToSingle(Shape.Geometry.AdjustValueList[1]) / 100000 : x * 0.5f;
        }
        else
        {
            a = x * 0.5f;
            b = x * 0.5f;
        }

        // For a 200 × 100 box with the defaults, x is 100 and a and b are 50. The head starts at
        // 150 and the shaft spans y 25 to 75. The bars cover 0–3.333 and 6.444–12.509, and the
        // shaft begins at 15.777.
        float headX = width - b;
        float adaptY = (height - a) / 2;
        float dby = 0.03333f * x;
        float dbx = 0.06065f * x;
        RectangleF rectYD = new RectangleF(startX, startY + adaptY, dby, height - 2 * adaptY);
        RectangleF rectDY = new RectangleF(startX + 0.06444f * x, startY + adaptY, dbx, height - 2 * adaptY);
        PointF[] ptYD = new PointF[7]
        {
            new PointF(startX + 0.15777f * x, startY + adaptY),
            new PointF(startX + headX, startY + adaptY),
            new PointF(startX + headX, startY),
            new PointF(startX + width, startY + height / 2),
            new PointF(startX + headX, startY + height),
            new PointF(startX + headX, startY + height - adaptY),
            new PointF(startX + 0.15777f * x, startY + height - adaptY)
        };
        GraphicsPath gp = new GraphicsPath();
        gp.AddPolygon(ptYD);

        if (!Shape.GetFill().IsNone())
        {
            Canvas.FillRectangle(brush, rectYD);
            Canvas.FillRectangle(brush, rectDY);
            Canvas.FillPath(brush, gp);
        }

        if (!Shape.GetLine().IsNone())
        {
            // The outline rectangles repeat the fill rectangles' values, so the bars share the
            // shaft's height a.
            Canvas.DrawRectangle(pen, startX, startY + adaptY, dby, height - 2 * adaptY);
            Canvas.DrawRectangle(pen, startX + 0.06444f * x, startY + adaptY, dbx, height - 2 * adaptY);
            Canvas.DrawPath(pen, gp);
        }
        gp.Dispose();
        gp1.Dispose();
        // As in the fill step, texture and hatch brushes are not disposed, and the brush exists
        // even when the fill is none.
        if (!(brush is TextureBrush) && !(brush is HatchBrush))
        {
            brush.Dispose();
        }
        pen.Dispose();
        base.DrawLabel();
    }
}

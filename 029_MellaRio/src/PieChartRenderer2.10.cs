/*
 * Draws a shape outlined by a ChartModel that carries one adjustable value. Draw reads the
 * adjustment and builds a named guide, a formula, a layout record and a four-point axis record. It
 * lays the model out, fills the offset-sized rectangle and strokes the model's paths, then draws
 * the base content, in the same order as BorderRenderer.Draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PieChartRenderer2 : ShapeRenderer3
{
    internal PieChartRenderer2(Canvas context, float startX, float startY, LayoutItem item) : base(context, startX, startY, item)
    {
    }

    internal override void Draw()
    {
        int stringKey = 18;
        long adjustment;
        // With no placement or no adjustments the value is 50000. Otherwise the first adjustment
        // goes through Convert.ToInt64, which rounds a fractional double to the nearest even
        // integer, so 12500.5 becomes 12500.
        if (Shape.placement == null || Shape.placement.Adjustments.Count <= 0)
        {
            adjustment = 50000L;
        }
        else
        {
            adjustment = Convert.ToInt64(Shape.placement.Adjustments[0]);
        }

        // The guide and the formula take their names from the same Decrypt call with key 18, and
        // the guide holds the adjustment under that name.
        NamedValue[] guides = new NamedValue[]
        {
            new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", stringKey), adjustment)
        };
        FormulaToken4[] formulas = new FormulaToken4[]
        {
            new FormulaToken4(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", stringKey), ShapeKind3.Literal, -27273042329602L, 27273042316901L, 100000L, false)
        };
        LayoutRecord[] records = new LayoutRecord[]
        {
            new LayoutRecord(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L)
        };
        // Four point kinds pair with the eight values in the coordinate array, two per kind.
        PointKind[] kinds = new PointKind[] { PointKind.MoveTo, PointKind.LineTo, PointKind.LineTo, PointKind.LineTo };
        AxisRecord[] axes = new AxisRecord[]
        {
            new AxisRecord(kinds, new long[] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329611L, -27273042329610L, -27273042329611L }, 0L, 0L, FillMode2.Normal, true, true)
        };
        ChartModel model = new ChartModel(guides, formulas, (ShapeEntry[])null, records, axes, new Span(-27273042329608L, -27273042329609L), new Span(-27273042329610L, -27273042329611L));
        model.Layout(ChartLayoutMode.Default);

        float x;
        float y;
        // The origin is chosen as in BorderRenderer: StartX and StartY for a moved or edited
        // shape, else the negated Bounds position.
        if (Shape.isMoved || Shape.isEdited)
        {
            x = StartX;
            y = StartY;
        }
        else
        {
            x = -Shape.Bounds().X;
            y = -Shape.Bounds().Y;
        }

        RectangleF rect = new RectangleF(x, y, Shape.OffsetBounds().Width, Shape.OffsetBounds().Height);
        SmoothingMode previousMode = Target.GetSmoothingMode();
        Target.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath fillPath = new GraphicsPath();
        fillPath.AddRectangle(rect);
        // The fill goes down first so the outlines drawn next sit on top of it.
        GeometryHelper3.FillPath(Shape.LayoutHandler(), fillPath);
        Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());
        GraphicsPath[] paths = model.CreatePaths(rect.X, rect.Y, rect.Width, rect.Height);
        int count = paths.Length;
        // No paths means no outline and no base content.
        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            if (!Shape.PaddingCalc().IsEmpty())
            {
                Target.DrawPath(pen, paths[i]);
            }
        }
        // The content is drawn last, over the outlines, and the saved smoothing mode is put back
        // after it.
        base.RenderContent();
        Target.SetSmoothingMode(previousMode);
    }
}

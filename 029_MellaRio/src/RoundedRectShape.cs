/*
 * Outlines a rectangle with rounded corners whose radius comes from the first adjust value. The
 * label is drawn in bounds trimmed by the line weight and shifted by that radius. CreateBasePath
 * stores the radius that DrawLabel reads, and the radius stays zero until the path has been built.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRectShape : ShapeRenderer7
{
    private float cornerRadius;

    internal RoundedRectShape(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        // The radius is the smaller side times the first adjust value over 100000, or one fifth of
        // the smaller side by default. A value of 50000 turns the short sides into semicircles.
        if (Shape.Geometry != null)
        {
            if (Shape.Geometry.AdjustValues.Count > 0)
                this.cornerRadius = Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f;
            else
                this.cornerRadius = Math.Min(bounds.Width, bounds.Height) * (1f / 5f);
        }
        else
            this.cornerRadius = Math.Min(bounds.Width, bounds.Height) * (1f / 5f);
        if (this.cornerRadius <= 0.0)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        // Each arc sits in a square of side 2r, moved clockwise around the corners. For 100 by 60
        // bounds with the default radius, r is 12 and the squares sit at offsets (0,0), (76,0),
        // (76,36) and (0,36).
        float num = this.cornerRadius * 2f;
        SizeF size = new SizeF(num, num);
        RectangleF rect = new RectangleF(bounds.Location, size);
        graphicsPath.AddArc(rect, 180f, 90f);
        rect.X = bounds.Right - num;
        graphicsPath.AddArc(rect, 270f, 90f);
        rect.Y = bounds.Bottom - num;
        graphicsPath.AddArc(rect, 0.0f, 90f);
        rect.X = bounds.Left;
        graphicsPath.AddArc(rect, 90f, 90f);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    internal override void DrawLabel()
    {
        RectangleF rectangle = Shape.GetBounds();
        if (!Shape.GetLine().IsNone())
            rectangle.Inflate(-(Shape.GetLine().GetWeight() / 2f), -(Shape.GetLine().GetWeight() / 2f));
        float num = CapRenderer.MeasureFontPadding(Shape.GetFont());
        // Distributed alignments shift the box by part of the radius plus padding without
        // shrinking it, while General and Justify only trim the width.
        if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Distributed || Shape.GetHorizontalAlignment() == ShapeStyleKind.JustifyDistributed)
        {
            rectangle.X += this.cornerRadius * 0.25f + num;
            rectangle.Y += this.cornerRadius * 0.28f + num;
        }
        else if (Shape.GetHorizontalAlignment() == ShapeStyleKind.General || Shape.GetHorizontalAlignment() == ShapeStyleKind.Justify)
        {
            rectangle.Width -= num;
        }
        // A box shorter than the font grows to the font height around its centre, so height 10
        // with font height 14 moves Y up by 2.
        if ((double)rectangle.Height < Shape.GetFont().Height)
        {
            float num1 = (Shape.GetFont().Height - rectangle.Height) / 2f;
            rectangle = new RectangleF(rectangle.X, rectangle.Y - num1, rectangle.Width, Shape.GetFont().Height);
        }
        CapRenderer.DrawRotatedText(this.Canvas, this.Shape, rectangle, this.Shape.GetText(), this.Shape.GetTextFormat(), this.Shape.GetFont(), this.Shape.GetTextColor(), this.Shape.GetHorizontalAlignment(), this.Shape.GetVerticalAlignment());
    }
}

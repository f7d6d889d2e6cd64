/*
 * Outlines a six-point chevron and lays out its text. CreatePath sizes a notch from the first
 * placement adjustment and picks a right-pointing or left-pointing outline from Shape.Direction.
 * RenderContent trims the offset bounds for the stroke and a side strip, then hands the text to
 * GeometryHelper3.DrawText.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HexagonShape2 : ShapeRenderer3
{
    internal HexagonShape2(Canvas context, float startX, float startY, LayoutItem item) : base(context, startX, startY, item)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float inset;
        // The adjustment is in 1/100000 of the shorter side. For 200 by 80 the default 50000 gives
        // an inset of 40, and 25000 gives 20.
        float size = Math.Min(width, height);
        if (Shape.placement == null || Shape.placement.Adjustments.Count <= 0)
        {
            inset = size * 0.5f;
        }
        else
        {
            inset = size * (Convert.ToSingle(Shape.placement.Adjustments[0]) / 100000f);
        }

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[6];
        // Directions 1 and 2 put the tip at the middle of the right edge and the notch at the left
        // middle; 3 and 4 mirror this left to right. Any other direction returns an empty path.
        switch (Shape.Direction)
        {
            case 1:
            case 2:
                points[0] = new PointF(left, top);
                points[1] = new PointF(left + width - inset, top);
                points[2] = new PointF(left + width, top + height / 2f);
                points[3] = new PointF(left + width - inset, top + height);
                points[4] = new PointF(left, top + height);
                points[5] = new PointF(left + inset, top + height / 2f);
                // AddPolygon closes the figure from points[5] back to points[0].
                path.AddPolygon(points);
                break;
            case 3:
            case 4:
                points[0] = new PointF(left + width, top);
                points[1] = new PointF(left + inset, top);
                points[2] = new PointF(left, top + height / 2f);
                points[3] = new PointF(left + inset, top + height);
                points[4] = new PointF(left + width, top + height);
                points[5] = new PointF(left + width - inset, top + height / 2f);
                // Six separate lines trace the mirrored outline, the last one leading from
                // points[5] back to points[0].
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[3]);
                path.AddLine(points[3], points[4]);
                path.AddLine(points[4], points[5]);
                path.AddLine(points[5], points[0]);
                break;
        }
        return path;
    }

    internal override void RenderContent()
    {
        RectangleF textBounds = Shape.OffsetBounds();
        // The text box shrinks by half the pen width on every side, so a pen width of 4 takes 4
        // off both the width and the height.
        if (!Shape.PaddingCalc().IsEmpty())
        {
            textBounds.Inflate(-(Shape.PaddingCalc().GetWidth() / 2f), -(Shape.PaddingCalc().GetWidth() / 2f));
        }
        // The reserved strip is a third of the offset width plus one line height. A width of 150
        // with a line height of 12 gives 62.
        float buttonWidth = Shape.OffsetBounds().Width / 3f;
        float lineHeight = GeometryHelper3.GetLineHeight(Shape.Font());
        // LeftIndent and DistributedIndent shift the box right by the strip but keep its width.
        // General and RightIndent cut the strip from the right, and other alignments use the box
        // as trimmed.
        if (Shape.Alignment() == ShapeKind2.LeftIndent || Shape.Alignment() == ShapeKind2.DistributedIndent)
        {
            textBounds.X += lineHeight + buttonWidth;
        }
        else if (Shape.Alignment() == ShapeKind2.General || Shape.Alignment() == ShapeKind2.RightIndent)
        {
            textBounds.Width -= lineHeight + buttonWidth;
        }
        GeometryHelper3.DrawText(Target, Shape, textBounds, Shape.Text(), Shape.Orientation(), Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
    }
}

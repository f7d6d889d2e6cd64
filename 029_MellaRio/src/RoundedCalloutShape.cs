/*
 * Draws a rounded rectangle with a triangular pointer that reaches out to a tip point, and places
 * the shape's label inside the body. CreatePath and RenderContent each turn two adjustment values
 * into a tip offset. The values are either the defaults or the ones coded 327 and 328 in
 * Shape.canvas.aefw, divided by 21600 and multiplied by the shape size. ComputeTipAngle then turns
 * that offset into a direction in degrees, with y growing downward. Both methods split the angle
 * into the same sector layout around ToDegrees(atan(w/h)), so the pointer side and body shift in
 * the outline match the text rectangle. AddOutline traces the four corner arcs clockwise and
 * inserts the pointer after the arc that starts its edge.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedCalloutShape : ShapeRenderer4
{
    /// <summary>
    /// The defaults put the tip at 1111/21600 ≈ 0.051 of the width and 26041/21600 ≈ 1.206 of the
    /// height, which is below the body and near its left edge.
    /// </summary>
    private const float DefaultAdjustX = 1111f;
    private const float DefaultAdjustY = 26041f;
    /// <summary>
    /// Adjustment values are divided by this to become fractions of width or height, so a value of
    /// 21600 means the full size.
    /// </summary>
    private const float AdjustScale = 21600f;
    private const int AdjustXCode = 327;
    private const int AdjustYCode = 328;

    /// <summary>
    /// Names the edge that receives the pointer; None draws only the rounded body.
    /// </summary>
    private enum CalloutSide
    {
        None,
        Top,
        Right,
        Bottom,
        Left
    }

    internal RoundedCalloutShape(Canvas canvas, float x, float y, Shape shape)
        : base(canvas, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float tipX;
        float tipY;
        float adjustX = DefaultAdjustX;
        float adjustY = DefaultAdjustY;
        // The arc square is 30% of the smaller side, so for a 200×80 box each corner arc is 24
        // wide, a radius of 12.
        float arcSize = 2f * Math.Min(bounds.Width, bounds.Height) * 0.15f;

        // With an empty token list the defaults stay in use, and the inside-the-shape test below
        // is skipped.
        ArrayList tokens = Shape.canvas.aefw;
        if (tokens.Count > 0)
        {
            ReadAdjustments(tokens, ref adjustX, ref adjustY);
            // The tip distances are kept as magnitudes; the signs of adjustX and adjustY alone
            // decide whether the body is shifted right or down to leave room for a tip on the left
            // or top.
            tipX = Math.Abs(bounds.Width * (adjustX / AdjustScale));
            tipY = Math.Abs(bounds.Height * (adjustY / AdjustScale));

            // Tip inside the shape: plain rounded rectangle without a pointer.
            if (adjustX > 0f && adjustY > 0f && tipX <= bounds.Width && tipY <= bounds.Height)
            {
                AddOutline(path, bounds, arcSize, 0f, 0f, CalloutSide.None);
                path.CloseFigure();
                return path;
            }
        }
        else
        {
            tipX = bounds.Width * Math.Abs(adjustX / AdjustScale);
            tipY = bounds.Height * Math.Abs(adjustY / AdjustScale);
        }

        // This is the angle from the vertical axis to a corner, seen from the centre: 45 for a
        // square, about 63.4 for 200×100. It splits the directions into bottom (90 ± limit), top
        // (270 ± limit), left and right sectors.
        float limit = ToDegrees(Math.Atan(bounds.Width / bounds.Height));
        // Angles exactly on a sector boundary (0, 90, 270 or 90 ± limit) match no branch, so
        // only the corner arcs are added and no pointer is drawn.
        float angle = ComputeTipAngle(bounds.Width, bounds.Height, tipX, tipY, adjustX, adjustY);

        float x = bounds.X;
        float y = bounds.Y;
        float w = bounds.Width;
        float h = bounds.Height;

        // Worked default for a 100×100 box: tipX ≈ 5.14 and tipY ≈ 120.56 give an angle of 90 +
        // atan(44.86/70.56) ≈ 122.4. With limit = 45, that selects the bottom branch with adjustX
        // > 0.
        if (angle > 0f && angle < 90f - limit)
        {
            // Each pointer is given as base start, tip, base end in the order the outline runs. On
            // the right edge it goes down from 0.58h to 0.83h.
            AddOutline(path, bounds, arcSize, 0f, 0f, CalloutSide.Right,
                new PointF(x + w, y + h * 0.58f),
                new PointF(x + tipX, y + tipY),
                new PointF(x + w, y + h * 0.83f));
        }
        else if (angle > 90f - limit && angle < 90f)
        {
            AddOutline(path, bounds, arcSize, 0f, 0f, CalloutSide.Bottom,
                new PointF(x + w * 0.83f, y + h),
                new PointF(x + tipX, y + tipY),
                new PointF(x + w * 0.58f, y + h));
        }
        else if (angle > 90f && angle < 90f + limit)
        {
            // A negative adjustX puts the tip at the left edge of bounds, so the body is pushed
            // right by tipX to lie beyond it.
            if (adjustX < 0f)
            {
                AddOutline(path, bounds, arcSize, tipX, 0f, CalloutSide.Bottom,
                    new PointF(tipX + 0.42f * w + x, h + y),
                    new PointF(x, tipY + y),
                    new PointF(tipX + 0.17f * w + x, h + y));
            }
            else
            {
                AddOutline(path, bounds, arcSize, 0f, 0f, CalloutSide.Bottom,
                    new PointF(0.42f * w + x, h + y),
                    new PointF(x + tipX, tipY + y),
                    new PointF(0.17f * w + x, h + y));
            }
        }
        else if (angle > 90f + limit && angle <= 180f)
        {
            AddOutline(path, bounds, arcSize, tipX, 0f, CalloutSide.Left,
                new PointF(tipX + x, h * 0.83f + y),
                new PointF(x, tipY + y),
                new PointF(tipX + x, h * 0.58f + y));
        }
        else if (angle > 180f && angle < 180f + (90f - limit))
        {
            // With both adjustments negative, the tip sits at the bounds origin and the body is
            // pushed right and down by the tip distances.
            if (adjustY < 0f)
            {
                AddOutline(path, bounds, arcSize, tipX, tipY, CalloutSide.Left,
                    new PointF(tipX + x, h * 0.42f + tipY + y),
                    new PointF(x, y),
                    new PointF(tipX + x, h * 0.17f + tipY + y));
            }
            else
            {
                AddOutline(path, bounds, arcSize, tipX, 0f, CalloutSide.Left,
                    new PointF(tipX + x, h * 0.42f + y),
                    new PointF(x, tipY + y),
                    new PointF(tipX + x, h * 0.17f + y));
            }
        }
        else if (angle > 180f + (90f - limit) && angle < 270f)
        {
            if (adjustX < 0f)
            {
                AddOutline(path, bounds, arcSize, tipX, tipY, CalloutSide.Top,
                    new PointF(tipX + 0.17f * w + x, tipY + y),
                    new PointF(x, y),
                    new PointF(tipX + 0.42f * w + x, tipY + y));
            }
            else
            {
                // Only the vertical shift is needed here: the body moves down by tipY, and the tip
                // stays on the top edge of bounds at x + tipX.
                AddOutline(path, bounds, arcSize, 0f, tipY, CalloutSide.Top,
                    new PointF(w * 0.17f + x, tipY + y),
                    new PointF(x + tipX, y),
                    new PointF(0.42f * w + x, tipY + y));
            }
        }
        else if (angle > 270f && angle < 270f + limit)
        {
            AddOutline(path, bounds, arcSize, 0f, tipY, CalloutSide.Top,
                new PointF(0.58f * w + x, tipY + y),
                new PointF(x + tipX, y),
                new PointF(0.83f * w + x, tipY + y));
        }
        else if (angle > 270f + limit && angle < 360f)
        {
            if (adjustY < 0f)
            {
                // A negative adjustY means the tip is above the body, so the body and its pointer
                // base are moved down by tipY.
                AddOutline(path, bounds, arcSize, 0f, tipY, CalloutSide.Right,
                    new PointF(w + x, tipY + h * 0.17f + y),
                    new PointF(x + tipX, y),
                    new PointF(w + x, 0.42f * h + tipY + y));
            }
            else
            {
                AddOutline(path, bounds, arcSize, 0f, 0f, CalloutSide.Right,
                    new PointF(w + x, h * 0.17f + y),
                    new PointF(x + tipX, y + tipY),
                    new PointF(w + x, 0.42f * h + y));
            }
        }

        // Closing draws the straight left edge from the last bottom-left arc (or a left pointer)
        // back up to the first arc.
        path.CloseFigure();
        return path;
    }

    internal override void RenderContent()
    {
        // Text is positioned in absolute coordinates from Shape, so any earlier transform on
        // Canvas is cleared first.
        Canvas.ResetTransform();

        float width = Shape.getWidth();
        float height = Shape.getHeight();
        float tipX;
        float tipY;
        float adjustX = DefaultAdjustX;
        float adjustY = DefaultAdjustY;

        ArrayList tokens = Shape.canvas.aefw;
        if (tokens.Count > 0)
        {
            ReadAdjustments(tokens, ref adjustX, ref adjustY);
            tipX = Math.Abs(width * (adjustX / AdjustScale));
            tipY = Math.Abs(height * (adjustY / AdjustScale));
        }
        else
        {
            tipX = width * Math.Abs(adjustX / AdjustScale);
            tipY = height * Math.Abs(adjustY / AdjustScale);
        }

        float limit = ToDegrees(Math.Atan(width / height));
        float angle = ComputeTipAngle(width, height, tipX, tipY, adjustX, adjustY);

        // If the angle falls on a sector boundary, no branch matches and the text rectangle stays
        // empty at the origin.
        RectangleF textBounds = default(RectangleF);
        if (angle > 0f && angle <= 90f - limit)
        {
            textBounds = Shape.getBoundsRect();
        }
        else if (angle > 90f - limit && angle < 90f)
        {
            textBounds = Shape.getBoundsRect();
        }
        else if (angle > 90f && angle < 90f + limit)
        {
            // The text rectangle follows the body shift chosen for the same sector in CreatePath,
            // so the label stays inside the drawn body rather than over the pointer.
            textBounds = adjustX < 0f ? ShiftedBounds(tipX, 0f) : Shape.getBoundsRect();
        }
        else if (angle > 90f + limit && angle <= 180f)
        {
            textBounds = ShiftedBounds(tipX, 0f);
        }
        else if (angle > 180f && angle < 180f + (90f - limit))
        {
            textBounds = adjustY < 0f ? ShiftedBounds(tipX, tipY) : ShiftedBounds(tipX, 0f);
        }
        else if (angle > 180f + (90f - limit) && angle < 270f)
        {
            textBounds = adjustX < 0f ? ShiftedBounds(tipX, tipY) : ShiftedBounds(0f, tipY);
        }
        else if (angle > 270f && angle < 270f + limit)
        {
            textBounds = ShiftedBounds(0f, tipY);
        }
        else if (angle > 270f + limit && angle < 360f)
        {
            textBounds = adjustY < 0f ? ShiftedBounds(0f, tipY) : Shape.getBoundsRect();
        }

        if (!Shape.arxi().avic())
        {
            // Unless Shape.arxi().avic() is true, the rectangle shrinks on every side by half of
            // avij(); for avij() = 4 it loses 2 on each edge.
            float inset = -(Shape.arxi().avij() / 2f);
            textBounds.Inflate(inset, inset);
        }

        float fontScale = GraphicsHelper.GetFontScale(Shape.getFont());
        ShapeStyleKind startCap = Shape.getStartCap();
        // Left and Distributed alignment move the whole rectangle right by the font scale. General
        // and Right alignment narrow it by the same amount, which pulls its right edge in.
        if (startCap == ShapeStyleKind.Left || startCap == ShapeStyleKind.Distributed)
        {
            textBounds.X += fontScale;
        }
        else if (startCap == ShapeStyleKind.General || startCap == ShapeStyleKind.Right)
        {
            textBounds.Width -= fontScale;
        }

        GraphicsHelper.DrawTextInBounds(Canvas, Shape, textBounds, Shape.getLabel(), Shape.getAlignment(),
            Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
    }

    private static void ReadAdjustments(ArrayList tokens, ref float adjustX, ref float adjustY)
    {
        // Each element is cast to PathToken. Tokens with other codes are ignored, and if a code
        // repeats, the last value wins.
        foreach (PathToken token in tokens)
        {
            if (token.Code == AdjustXCode)
            {
                adjustX = Convert.ToSingle(token.Value);
            }
            if (token.Code == AdjustYCode)
            {
                adjustY = Convert.ToSingle(token.Value);
            }
        }
    }

    /// <summary>
    /// Returns the tip direction in degrees, clockwise from +x with y downward. Most cases measure
    /// from the body centre, but the final return in the first block uses atan(tipY/tipX), which is
    /// measured from the top-left corner.
    /// </summary>
    private static float ComputeTipAngle(float width, float height, float tipX, float tipY, float adjustX, float adjustY)
    {
        if (adjustX > 0f && adjustY > 0f)
        {
            if (tipX < width / 2f && tipY > height)
            {
                return 90f + ToDegrees(Math.Atan((width / 2f - tipX) / (tipY - height / 2f)));
            }
            if (tipX > width && tipY < height / 2f)
            {
                return 360f - ToDegrees(Math.Atan((height / 2f - tipY) / (tipX - width / 2f)));
            }
            return ToDegrees(Math.Atan(tipY / tipX));
        }

        // Tip left of the body: the horizontal distance from the centre is w/2 + tipX. A tip below
        // the centre lands in 90–180, and one at or above it lands in 180 and up.
        if (adjustX < 0f && adjustY > 0f)
        {
            if (tipY > height / 2f)
            {
                return 90f + ToDegrees(Math.Atan((width / 2f + tipX) / (tipY - height / 2f)));
            }
            return 180f + ToDegrees(Math.Atan((height / 2f - tipY) / (tipX + width / 2f)));
        }

        if (adjustX < 0f && adjustY < 0f)
        {
            return 180f + ToDegrees(Math.Atan((height / 2f + tipY) / (tipX + width / 2f)));
        }

        // The remaining cases include any zero adjustment. The tip lies above the body, and its
        // side of the centre picks whether the angle counts back from 360 or forward from 180.
        if (tipX > width / 2f)
        {
            return 360f - ToDegrees(Math.Atan((height / 2f + tipY) / (tipX - width / 2f)));
        }
        return 180f + ToDegrees(Math.Atan((height / 2f + tipY) / (width / 2f - tipX)));
    }

    private static float ToDegrees(double radians)
    {
        return (float)(radians * 180d / Math.PI);
    }

    /// <summary>
    /// Uses the size of Shape.getBoundsRect() but takes its origin from arxk() and getY(), then
    /// adds the offsets.
    /// </summary>
    private RectangleF ShiftedBounds(float offsetX, float offsetY)
    {
        float left = Shape.arxk() + offsetX;
        float top = Shape.getY() + offsetY;
        RectangleF bounds = Shape.getBoundsRect();
        return new RectangleF(left, top, bounds.Width, bounds.Height);
    }

    /// <summary>
    /// The straight edges come from GraphicsPath joining each arc to the next figure segment.
    /// Because of that, the four AddArc calls must stay in this clockwise order: 180, 270, 0, 90.
    /// </summary>
    private static void AddOutline(GraphicsPath path, RectangleF bounds, float arcSize, float offsetX, float offsetY,
        CalloutSide side, params PointF[] pointer)
    {
        // The offsets shift every corner, so the whole body moves while arcSize and the bounds
        // size stay the same.
        RectangleF corner = new RectangleF(bounds.Location, new SizeF(arcSize, arcSize));
        corner.X += offsetX;
        corner.Y += offsetY;
        path.AddArc(corner, 180f, 90f);
        if (side == CalloutSide.Top)
        {
            AddPointer(path, pointer);
        }

        corner.X = bounds.Right - arcSize + offsetX;
        path.AddArc(corner, 270f, 90f);
        if (side == CalloutSide.Right)
        {
            AddPointer(path, pointer);
        }

        corner.Y = bounds.Bottom - arcSize + offsetY;
        path.AddArc(corner, 0f, 90f);
        if (side == CalloutSide.Bottom)
        {
            AddPointer(path, pointer);
        }

        corner.X = bounds.Left + offsetX;
        path.AddArc(corner, 90f, 90f);
        if (side == CalloutSide.Left)
        {
            AddPointer(path, pointer);
        }
    }

    /// <summary>
    /// The pointer array must hold at least three points: base start, tip, base end.
    /// </summary>
    private static void AddPointer(GraphicsPath path, PointF[] pointer)
    {
        path.AddLine(pointer[0], pointer[1]);
        path.AddLine(pointer[1], pointer[2]);
    }
}

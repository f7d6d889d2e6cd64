/*
 * Draws a box with a pointer whose tip is placed by two adjust values, and lays the shape's text
 * out inside that box. The constructor first mirrors Target according to the shape's flip setting.
 * CreateShapePath turns the adjust values into a tip point and returns a plain rectangle when the
 * tip lies within the box. Otherwise it builds a seven-point polygon, chosen by which of eight
 * sectors the tip direction falls in. RenderContent repeats the same tip and sector arithmetic on
 * the shape's content size, so the text box is shifted the same way the box was, then trims it for
 * padding, indent and one character before drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OrientedShape : ShapeRenderer3
{
    /// <summary>
    /// Mirrors Target according to Shape.Flip before this instance produces any path or text. Each
    /// matrix maps a point (x, y) in a box of the resolved draw size W × H: Both sends it to (W −
    /// x, H − y), Vertical to (x, H − y) and Horizontal to (W − x, y). The box therefore lands back
    /// on itself instead of being mirrored around the origin. Any other flip value leaves the
    /// transform untouched.
    /// </summary>
    internal OrientedShape(Canvas target, float x, float y, LayoutItem shape) : base(target, x, y, shape)
    {
        switch (this.Shape.Flip)
        {
            case ShapeFlip.Both:
                {
                    Matrix flipBoth = new Matrix(-1f, 0f, 0f, -1f, this.Shape.ResolveDrawBounds().Width, this.Shape.ResolveDrawBounds().Height);
                    this.Target.MultiplyTransform(flipBoth);
                    flipBoth.Dispose();
                    return;
                }
            case ShapeFlip.Vertical:
                {
                    Matrix flipVertical = new Matrix(1f, 0f, 0f, -1f, 0f, this.Shape.ResolveDrawBounds().Height);
                    this.Target.MultiplyTransform(flipVertical);
                    flipVertical.Dispose();
                    return;
                }
            case ShapeFlip.Horizontal:
                {
                    Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, this.Shape.ResolveDrawBounds().Width, 0f);
                    this.Target.MultiplyTransform(matrix);
                    matrix.Dispose();
                    return;
                }
        }
    }

    /// <summary>
    /// Each call builds a new GraphicsPath and hands it to the caller, who must dispose it. All tip
    /// coordinates are measured from rect's top-left corner, with rect.Y + rect.Height as the
    /// bottom edge.
    /// </summary>
    internal override GraphicsPath CreateShapePath(RectangleF rect)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float tipX = 0f;
        float tipY = 0f;
        float adjustX = 0f;
        float adjustY = 0f;
        PointF[] pointFArray = new PointF[7];

        // Both adjust values must be present. With a null placement or fewer than two values, the
        // fixed defaults in the else branch are used instead. A null entry converts to 0, and an
        // entry Convert.ToSingle cannot convert throws.
        if (this.Shape.placement != null && this.Shape.placement.AdjustValues.Count > 1)
        {
            adjustX = Convert.ToSingle(this.Shape.placement.AdjustValues[0]);
            adjustY = Convert.ToSingle(this.Shape.placement.AdjustValues[1]);
            // Dividing by 100000 makes that value one full width. Math.Abs drops the sign, so the
            // tip always lies at least half a width and half a height from rect's corner, and the
            // signs survive only in adjustX and adjustY for the quadrant test. For example, 25000
            // on a 200-wide rect gives 100 + 200 × 0.25 = 150.
            tipX = (rect.Width / 2f) + (rect.Width * Math.Abs(Convert.ToSingle(this.Shape.placement.AdjustValues[0]) / 100000f));
            tipY = (rect.Height / 2f) + (rect.Height * Math.Abs(Convert.ToSingle(this.Shape.placement.AdjustValues[1]) / 100000f));
            // An offset stays inside when its absolute adjust value is at most 50000. When both
            // stay inside, no pointer is drawn, only rect itself; for example 25000 and −40000
            // give 0.75 and 0.9 of the size, so the rectangle is returned.
            if (tipX <= rect.Width && tipY <= rect.Height)
            {
                graphicsPath.AddRectangle(rect);
                return graphicsPath;
            }
        }
        else
        {
            // The defaults are not checked against the box. tipY is 0.5 + 0.61957 = 1.11957 of the
            // height, beyond the bottom edge whenever the height is positive, so a default shape
            // always gets its pointer.
            adjustX = -20473f;
            adjustY = 61957f;
            tipX = (rect.Width / 2f) + (rect.Width * Math.Abs(-0.20473f));
            tipY = (rect.Height / 2f) + (rect.Height * Math.Abs(0.61957f));
        }

        // cornerAngle is the diagonal's angle from the vertical, so 90 − cornerAngle is its angle
        // from the horizontal; tipAngle is the tip's direction from rect's corner. Float division
        // does not throw, and with no adjust values and a zero width and height the angles become
        // NaN. NaN fails every sector test and leaves all points at (0,0).
        float cornerAngle = (float)(Math.Atan(rect.Width / rect.Height) * 180d / Math.PI);
        float tipAngle = (float)(Math.Atan(tipY / tipX) * 180d / Math.PI);
        float angle;
        // The quadrant comes from the signs of the raw adjust values. A zero X with a positive Y
        // counts as the first quadrant; any other value of exactly zero falls through to the last
        // branch (360 minus tipAngle). So does a positive X with a negative Y.
        if (adjustX >= 0f && adjustY > 0f)
        {
            angle = tipAngle;
        }
        else if (adjustX < 0f && adjustY > 0f)
        {
            // With the defaults on a 100 × 100 rect, tipX = 70.473 and tipY = 111.957, so tipAngle
            // is about 57.8 and angle about 122.2. cornerAngle is 45, so the third sector (90,
            // 135] is taken. Since tipX is under the width, the tip lands at (29.527, 111.957)
            // from the corner.
            angle = 180f - tipAngle;
        }
        else if (adjustX < 0f && adjustY < 0f)
        {
            angle = 180f + tipAngle;
        }
        else
        {
            angle = 360f - tipAngle;
        }

        // Each sector sets the seven polygon points. Point 0 is the tip, the two points beside it
        // are where the pointer meets an edge, and the rest trace the box. Each sector includes its
        // upper bound where it meets a diagonal; an angle of exactly 0, 90, 180 or 270 matches no
        // branch, and every point then stays at its default (0,0).
        if (angle > 0f && angle <= 90f - cornerAngle)
        {
            // The tip direction is at or below the diagonal, so the pointer leaves through the
            // right edge. Its base runs along that edge between 0.58 and 0.83 of the height, and
            // points 2 to 5 go round the box corners.
            pointFArray[0] = new PointF(rect.X + tipX, rect.Y + tipY);
            pointFArray[1] = new PointF(rect.X + rect.Width, rect.Y + rect.Height * 0.83f);
            pointFArray[2] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
            pointFArray[3] = new PointF(rect.X, rect.Y + rect.Height);
            pointFArray[4] = new PointF(rect.X, rect.Y);
            pointFArray[5] = new PointF(rect.X + rect.Width, rect.Y);
            pointFArray[6] = new PointF(rect.X + rect.Width, rect.Y + rect.Height * 0.58f);
        }
        else if (angle > 90f - cornerAngle && angle < 90f)
        {
            // Steeper than the diagonal, so the pointer leaves through the bottom edge, with its
            // base between 0.58 and 0.83 of the width.
            pointFArray[0] = new PointF(rect.X + tipX, rect.Y + tipY);
            pointFArray[1] = new PointF(rect.X + rect.Width * 0.58f, rect.Y + rect.Height);
            pointFArray[2] = new PointF(rect.X, rect.Y + rect.Height);
            pointFArray[3] = new PointF(rect.X, rect.Y);
            pointFArray[4] = new PointF(rect.X + rect.Width, rect.Y);
            pointFArray[5] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
            pointFArray[6] = new PointF(rect.X + rect.Width * 0.83f, rect.Y + rect.Height);
        }
        else if (angle > 90f && angle <= 90f + cornerAngle)
        {
            // Here the pointer points left. When tipX exceeds the width, the box moves right by
            // shiftX = tipX − width and the tip sits on x = rect.X, keeping the polygon at or
            // right of rect.X. Otherwise the tip is mirrored to width − tipX under the unshifted
            // box. The base is on the bottom edge at 0.17 and 0.42 of the width.
            if (tipX > rect.Width)
            {
                float shiftX = tipX - rect.Width;
                pointFArray[0] = new PointF(rect.X, tipY + rect.Y);
                pointFArray[1] = new PointF(shiftX + 0.17f * rect.Width + rect.X, rect.Height + rect.Y);
                pointFArray[2] = new PointF(shiftX + rect.X, rect.Height + rect.Y);
                pointFArray[3] = new PointF(shiftX + rect.X, rect.Y);
                pointFArray[4] = new PointF(tipX + rect.X, rect.Y);
                pointFArray[5] = new PointF(tipX + rect.X, rect.Height + rect.Y);
                pointFArray[6] = new PointF(shiftX + 0.42f * rect.Width + rect.X, rect.Height + rect.Y);
            }
            else
            {
                pointFArray[0] = new PointF(rect.X + rect.Width - tipX, tipY + rect.Y);
                pointFArray[1] = new PointF(0.17f * rect.Width + rect.X, rect.Height + rect.Y);
                pointFArray[2] = new PointF(rect.X, rect.Height + rect.Y);
                pointFArray[3] = new PointF(rect.X, rect.Y);
                pointFArray[4] = new PointF(rect.Width + rect.X, rect.Y);
                pointFArray[5] = new PointF(rect.Width + rect.X, rect.Height + rect.Y);
                pointFArray[6] = new PointF(0.42f * rect.Width + rect.X, rect.Height + rect.Y);
            }
        }
        else if (angle > 90f + cornerAngle && angle < 180f)
        {
            // An outside tip with tipY/tipX below height/width must have tipX beyond the width, so
            // shiftX is positive here without a test. The base sits on the moved box's left edge
            // between 0.58 and 0.83 of the height.
            float shiftX = tipX - rect.Width;
            pointFArray[0] = new PointF(rect.X, tipY + rect.Y);
            pointFArray[1] = new PointF(shiftX + rect.X, rect.Height * 0.58f + rect.Y);
            pointFArray[2] = new PointF(shiftX + rect.X, rect.Y);
            pointFArray[3] = new PointF(tipX + rect.X, rect.Y);
            pointFArray[4] = new PointF(tipX + rect.X, rect.Y + rect.Height);
            pointFArray[5] = new PointF(shiftX + rect.X, rect.Height + rect.Y);
            pointFArray[6] = new PointF(shiftX + rect.X, rect.Height * 0.83f + rect.Y);
        }
        else if (angle > 180f && angle <= 180f + (90f - cornerAngle))
        {
            // Both signs are negative, so the pointer points up and to the left. When tipY passes
            // the height, the tip is pinned to rect's corner and the box moves down-right by
            // (shiftX, shiftY). Otherwise only tipX can be outside, so the box moves right by
            // shiftX and the tip is mirrored to height − tipY. The base is on the box's left edge
            // at 0.17 and 0.42 of the height.
            if (tipY > rect.Height)
            {
                float shiftX = tipX - rect.Width;
                float shiftY = tipY - rect.Height;
                pointFArray[0] = new PointF(rect.X, rect.Y);
                pointFArray[1] = new PointF(shiftX + rect.X, rect.Height * 0.17f + shiftY + rect.Y);
                pointFArray[2] = new PointF(shiftX + rect.X, shiftY + rect.Y);
                pointFArray[3] = new PointF(tipX + rect.X, shiftY + rect.Y);
                pointFArray[4] = new PointF(tipX + rect.X, rect.Y + tipY);
                pointFArray[5] = new PointF(shiftX + rect.X, tipY + rect.Y);
                pointFArray[6] = new PointF(shiftX + rect.X, rect.Height * 0.42f + shiftY + rect.Y);
            }
            else
            {
                float shiftX = tipX - rect.Width;
                pointFArray[0] = new PointF(rect.X, rect.Height - tipY + rect.Y);
                pointFArray[1] = new PointF(shiftX + rect.X, rect.Height * 0.17f + rect.Y);
                pointFArray[2] = new PointF(shiftX + rect.X, rect.Y);
                pointFArray[3] = new PointF(tipX + rect.X, rect.Y);
                pointFArray[4] = new PointF(tipX + rect.X, rect.Y + rect.Height);
                pointFArray[5] = new PointF(shiftX + rect.X, rect.Height + rect.Y);
                pointFArray[6] = new PointF(shiftX + rect.X, rect.Height * 0.42f + rect.Y);
            }
        }
        else if (angle > 180f + (90f - cornerAngle) && angle < 270f)
        {
            // Steeper than the diagonal going up-left. With tipX past the width, the tip again
            // sits at rect's corner and the box moves by both shifts. Otherwise only tipY can be
            // outside, so the tip is mirrored to width − tipX on the top edge and the box moves
            // down by shiftY.
            if (tipX > rect.Width)
            {
                float shiftX = tipX - rect.Width;
                float shiftY = tipY - rect.Height;
                pointFArray[0] = new PointF(rect.X, rect.Y);
                pointFArray[1] = new PointF(shiftX + 0.42f * rect.Width + rect.X, shiftY + rect.Y);
                pointFArray[2] = new PointF(tipX + rect.X, shiftY + rect.Y);
                pointFArray[3] = new PointF(tipX + rect.X, tipY + rect.Y);
                pointFArray[4] = new PointF(shiftX + rect.X, rect.Y + tipY);
                pointFArray[5] = new PointF(shiftX + rect.X, shiftY + rect.Y);
                pointFArray[6] = new PointF(shiftX + 0.17f * rect.Width + rect.X, shiftY + rect.Y);
            }
            else
            {
                float shiftY = tipY - rect.Height;
                pointFArray[0] = new PointF(rect.X + rect.Width - tipX, rect.Y);
                pointFArray[1] = new PointF(0.42f * rect.Width + rect.X, shiftY + rect.Y);
                pointFArray[2] = new PointF(rect.Width + rect.X, shiftY + rect.Y);
                pointFArray[3] = new PointF(rect.Width + rect.X, tipY + rect.Y);
                pointFArray[4] = new PointF(rect.X, rect.Y + tipY);
                pointFArray[5] = new PointF(rect.X, shiftY + rect.Y);
                pointFArray[6] = new PointF(rect.Width * 0.17f + rect.X, shiftY + rect.Y);
            }
        }
        else if (angle > 270f && angle <= 270f + cornerAngle)
        {
            // This quadrant draws the pointer up and to the right, steeper than the diagonal. A
            // steep outside tip always passes the height, so shiftY is positive. The box moves
            // down by it, the tip sits on rect's top edge at x = tipX, and the base lies between
            // 0.58 and 0.83 of the width.
            float shiftY = tipY - rect.Height;
            pointFArray[0] = new PointF(rect.X + tipX, rect.Y);
            pointFArray[1] = new PointF(0.83f * rect.Width + rect.X, shiftY + rect.Y);
            pointFArray[2] = new PointF(rect.Width + rect.X, shiftY + rect.Y);
            pointFArray[3] = new PointF(rect.Width + rect.X, tipY + rect.Y);
            pointFArray[4] = new PointF(rect.X, rect.Y + tipY);
            pointFArray[5] = new PointF(rect.X, shiftY + rect.Y);
            pointFArray[6] = new PointF(0.58f * rect.Width + rect.X, shiftY + rect.Y);
        }
        else if (angle > 270f + cornerAngle && angle < 360f)
        {
            // When tipY passes the height, the box moves down by shiftY and the tip stays on
            // rect's top edge. Otherwise tipX must be past the width, so the tip is mirrored to
            // height − tipY, outside the unshifted box to the right. The base is on the right edge
            // at 0.17 and 0.42 of the height.
            if (tipY > rect.Height)
            {
                float shiftY = tipY - rect.Height;
                pointFArray[0] = new PointF(rect.X + tipX, rect.Y);
                pointFArray[1] = new PointF(rect.Width + rect.X, 0.42f * rect.Height + shiftY + rect.Y);
                pointFArray[2] = new PointF(rect.Width + rect.X, tipY + rect.Y);
                pointFArray[3] = new PointF(rect.X, tipY + rect.Y);
                pointFArray[4] = new PointF(rect.X, rect.Y + shiftY);
                pointFArray[5] = new PointF(rect.Width + rect.X, shiftY + rect.Y);
                pointFArray[6] = new PointF(rect.Width + rect.X, shiftY + rect.Height * 0.17f + rect.Y);
            }
            else
            {
                pointFArray[0] = new PointF(rect.X + tipX, rect.Y + rect.Height - tipY);
                pointFArray[1] = new PointF(rect.Width + rect.X, 0.42f * rect.Height + rect.Y);
                pointFArray[2] = new PointF(rect.Width + rect.X, rect.Height + rect.Y);
                pointFArray[3] = new PointF(rect.X, rect.Height + rect.Y);
                pointFArray[4] = new PointF(rect.X, rect.Y);
                pointFArray[5] = new PointF(rect.Width + rect.X, rect.Y);
                pointFArray[6] = new PointF(rect.Width + rect.X, rect.Height * 0.17f + rect.Y);
            }
        }

        // Seven points are always added, even in the degenerate case where every one of them is
        // (0,0).
        graphicsPath.AddPolygon(pointFArray);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    /// <summary>
    /// Recomputes tipX, tipY and the sector with the same formulas as CreateShapePath rather than
    /// sharing state with it, so any change to the sector rules has to be made in both methods.
    /// </summary>
    internal override void RenderContent()
    {
        float tipX = 0f;
        float tipY = 0f;
        float adjustX = 0f;
        float adjustY = 0f;

        if (this.Shape.placement != null && this.Shape.placement.AdjustValues.Count > 1)
        {
            adjustX = Convert.ToSingle(this.Shape.placement.AdjustValues[0]);
            adjustY = Convert.ToSingle(this.Shape.placement.AdjustValues[1]);
            tipX = (this.Shape.ContentWidth() / 2f) + (this.Shape.ContentWidth() * Math.Abs(Convert.ToSingle(this.Shape.placement.AdjustValues[0]) / 100000f));
            tipY = (this.Shape.ContentHeight() / 2f) + (this.Shape.ContentHeight() * Math.Abs(Convert.ToSingle(this.Shape.placement.AdjustValues[1]) / 100000f));
        }
        else
        {
            adjustX = -20473f;
            adjustY = 61957f;
            tipX = (this.Shape.ContentWidth() / 2f) + (this.Shape.ContentWidth() * Math.Abs(-0.20473f));
            tipY = (this.Shape.ContentHeight() / 2f) + (this.Shape.ContentHeight() * Math.Abs(0.61957f));
        }

        // cornerAngle here comes from the content size. If that differs from the rect given to
        // CreateShapePath, the two methods can pick different sectors.
        float cornerAngle = (float)(Math.Atan(this.Shape.ContentWidth() / this.Shape.ContentHeight()) * 180d / Math.PI);
        float tipAngle = (float)(Math.Atan(tipY / tipX) * 180d / Math.PI);
        float angle;
        // Same sign rules as in CreateShapePath, including the fall-through of zero values to 360
        // − tipAngle.
        if (adjustX >= 0f && adjustY > 0f)
        {
            angle = tipAngle;
        }
        else if (adjustX < 0f && adjustY > 0f)
        {
            angle = 180f - tipAngle;
        }
        else if (adjustX < 0f && adjustY < 0f)
        {
            angle = 180f + tipAngle;
        }
        else
        {
            angle = 360f - tipAngle;
        }

        // A tip inside the box leaves a plain rectangle in CreateShapePath, so the text box is not
        // shifted. Otherwise this stays as an empty rectangle at the origin when the angle lies
        // exactly on 0, 90, 180 or 270. It matches the degenerate polygon in CreateShapePath.
        RectangleF textBounds = default(RectangleF);
        if (tipX <= this.Shape.ContentWidth() && tipY <= this.Shape.ContentHeight())
        {
            textBounds = this.Shape.OffsetBounds();
        }
        else if (angle > 0f && angle <= 90f - cornerAngle)
        {
            // The first two sectors keep the box in place, because the pointer leaves through the
            // right or bottom edge.
            textBounds = this.Shape.OffsetBounds();
        }
        else if (angle > 90f - cornerAngle && angle < 90f)
        {
            textBounds = this.Shape.OffsetBounds();
        }
        else if (angle > 90f && angle <= 90f + cornerAngle)
        {
            if (tipX > this.Shape.ContentWidth())
            {
                // shiftX is the distance CreateShapePath moved the box right, so the text box
                // moves by the same amount while keeping OffsetBounds' size.
                float shiftX = tipX - this.Shape.ContentWidth();
                textBounds = new RectangleF(this.Shape.OffsetX() + shiftX, this.Shape.OffsetY(), this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
            }
            else
            {
                textBounds = this.Shape.OffsetBounds();
            }
        }
        else if (angle > 90f + cornerAngle && angle < 180f)
        {
            float shiftX = tipX - this.Shape.ContentWidth();
            textBounds = new RectangleF(this.Shape.OffsetX() + shiftX, this.Shape.OffsetY(), this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
        }
        else if (angle > 180f && angle <= 180f + (90f - cornerAngle))
        {
            if (tipY > this.Shape.ContentHeight())
            {
                // Example: content 100 × 80 with tipX 130 and tipY 90 gives angle about 214.7,
                // inside the limit of about 218.7, and moves the text box by (30, 10), matching
                // the box drawn below and right of the tip.
                float shiftX = tipX - this.Shape.ContentWidth();
                float shiftY = tipY - this.Shape.ContentHeight();
                textBounds = new RectangleF(this.Shape.OffsetX() + shiftX, this.Shape.OffsetY() + shiftY, this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
            }
            else
            {
                float shiftX = tipX - this.Shape.ContentWidth();
                textBounds = new RectangleF(this.Shape.OffsetX() + shiftX, this.Shape.OffsetY(), this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
            }
        }
        else if (angle > 180f + (90f - cornerAngle) && angle < 270f)
        {
            if (tipX > this.Shape.ContentWidth())
            {
                float shiftX = tipX - this.Shape.ContentWidth();
                float shiftY = tipY - this.Shape.ContentHeight();
                textBounds = new RectangleF(this.Shape.OffsetX() + shiftX, this.Shape.OffsetY() + shiftY, this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
            }
            else
            {
                float shiftY = tipY - this.Shape.ContentHeight();
                textBounds = new RectangleF(this.Shape.OffsetX(), this.Shape.OffsetY() + shiftY, this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
            }
        }
        else if (angle > 270f && angle <= 270f + cornerAngle)
        {
            float shiftY = tipY - this.Shape.ContentHeight();
            textBounds = new RectangleF(this.Shape.OffsetX(), this.Shape.OffsetY() + shiftY, this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
        }
        else if (angle > 270f + cornerAngle && angle < 360f)
        {
            if (tipY > this.Shape.ContentHeight())
            {
                float shiftY = tipY - this.Shape.ContentHeight();
                textBounds = new RectangleF(this.Shape.OffsetX(), this.Shape.OffsetY() + shiftY, this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
            }
            else
            {
                textBounds = this.Shape.OffsetBounds();
            }
        }

        // RectangleF is a struct, so drawBounds is a copy that gets trimmed while textBounds keeps
        // the unpadded position for the flip matrices below.
        RectangleF drawBounds = textBounds;
        if (!this.Shape.PaddingCalc().IsNone())
        {
            // A negative Inflate shrinks every side: a padding weight of 4 moves X and Y in by 2
            // and takes 4 off the width and height.
            drawBounds.Inflate(-(this.Shape.PaddingCalc().Weight() / 2f), -(this.Shape.PaddingCalc().Weight() / 2f));
        }

        float indent = GeometryHelper3.MeasureIndent(this.Shape.Font());
        // Distributed, Justify and Left move the box right by the indent without narrowing it.
        // General and Fill narrow it instead, and other alignments ignore the indent.
        if (this.Shape.Alignment() == ShapeKind2.Distributed || this.Shape.Alignment() == ShapeKind2.Justify || this.Shape.Alignment() == ShapeKind2.Left)
        {
            drawBounds.X += indent;
        }
        else if (this.Shape.Alignment() == ShapeKind2.General || this.Shape.Alignment() == ShapeKind2.Fill)
        {
            drawBounds.Width -= indent;
        }

        if (this.Shape.Text() != null && this.Shape.Text().Length > 0)
        {
            // Only the first character is measured, with a near-unbounded layout size so the
            // measurement is not wrapped. Its width is taken off the right side.
            string str = this.Shape.Text().Substring(0, 1);
            StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
            SizeF sizeF = this.Target.MeasureString(str, this.Shape.Font(), new SizeF(2.14748365E+09f, 2.14748365E+09f), stringFormat);
            stringFormat.Dispose();
            float charWidth = sizeF.Width;
            // The width is trimmed only when it is more than twice the character width. With a
            // 10-wide character, 50 becomes 40 but 18 is left alone.
            if (drawBounds.Width > 2f * charWidth)
            {
                drawBounds.Width -= charWidth;
            }
        }

        float centerOffsetX = 0f;
        float centerOffsetY = 0f;
        // The center offset applies only when the parent exists and its Kind() is 0. Otherwise
        // both offsets stay 0 and the subtraction below changes nothing.
        if (this.Shape.Parent != null && this.Shape.Parent.Kind() == 0)
        {
            ShapeRenderer3.ComputeCenterOffset(this.Shape, out centerOffsetX, out centerOffsetY);
        }
        drawBounds.X -= centerOffsetX;
        drawBounds.Y -= centerOffsetY;

        // These text matrices use textBounds.X − OffsetX(), the sideways shift from the sector
        // branches. The Vertical matrix adds that shift to the width term of a half-turn, and the
        // Horizontal one translates by its negative, so a text box moved 30 right gets −30. A Both
        // flip adds nothing here.
        if (this.Shape.Flip == ShapeFlip.Vertical)
        {
            Matrix textFlip = new Matrix(-1f, 0f, 0f, -1f, this.Shape.ResolveDrawBounds().Width + textBounds.X - this.Shape.OffsetX(), this.Shape.ResolveDrawBounds().Height);
            this.Target.MultiplyTransform(textFlip);
            textFlip.Dispose();
        }
        if (this.Shape.Flip == ShapeFlip.Horizontal)
        {
            Matrix matrix = new Matrix(1f, 0f, 0f, 1f, -textBounds.X + this.Shape.OffsetX(), 0f);
            this.Target.MultiplyTransform(matrix);
            matrix.Dispose();
        }

        // Text is laid out in drawBounds, not textBounds, so the padding, indent, character and
        // center-offset adjustments all reach DrawText.
        GeometryHelper3.DrawText(this.Target, this.Shape, drawBounds, this.Shape.Text(), this.Shape.Orientation(), this.Shape.Font(), this.Shape.Color(), this.Shape.Alignment(), this.Shape.VerticalAlignment());
    }
}

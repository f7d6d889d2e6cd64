/*
 * Builds a shape outline from two adjustment values and draws the shape's text in the matching
 * body area. Both members read the same properties from element.arum.aedg. They scale each
 * adjustment by the width or height over 21600 to get a pixel offset point, then sort the
 * direction toward that point into one of eight angular sectors bounded by the body's diagonals.
 * The outline method uses the sector to choose which edge the pointed part leaves from and whether
 * the body is shifted. RenderShape repeats the sector logic only to place its text rectangle on
 * the body the same way, so the two copies must be changed together.
 */
using System.Web;
using System.Drawing;
using System.Drawing.Drawing2D;
using System;
using System.Collections;
using System.Drawing.Imaging;

        internal class ArcShape : ElementRenderer
    {
        internal ArcShape(Canvas context, float x, float y, DiagramShape shape)
            : base(context, x, y, shape)
        { }
        /// <summary>
        /// Builds the outline for the given bounds. When adjustments come from properties, are both
        /// positive and put the point within the width and height, the result is the plain
        /// rectangle. Otherwise it is a closed seven-point polygon: the offset point, then six
        /// points around the body, two of them on the edge facing the point. The caller receives a
        /// new GraphicsPath, which is disposable.
        /// </summary>
        internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
        {
            GraphicsPath result = new GraphicsPath();
            float offsetX = 0.0f;
            float offsetY = 0.0f;
            PointF[] array = new PointF[7];
            // Defaults give offsets of about 0.0514 of the width and 1.2056 of the height, a point
            // near the left side and below the body.
            float adjustX = 1111f;
            float adjustY = 26041f;
            ArrayList properties = element.arum.aedg;
            // The empty-list branch has no early rectangle return, so the default point always
            // goes through the sector logic and gets a pointed outline.
            if (properties.Count <= 0)
            {
                adjustX = 1111f;
                adjustY = 26041f;
                offsetX = bounds.Width * Math.Abs((adjustX / 21600f));
                offsetY = bounds.Height * Math.Abs((adjustY / 21600f));
            }
            else
            {
                // Only properties whose vpv() is 327 or 328 are used. If an id repeats, the later
                // entry wins, and a missing id keeps its default. Convert.ToSingle throws when
                // vpu() cannot be converted.
                foreach (ShapeProperty property in properties)
                {
                    if (property.vpv() == 327)
                    {
                        adjustX = Convert.ToSingle(property.vpu());
                    }
                    if (property.vpv() == 328)
                    {
                        adjustY = Convert.ToSingle(property.vpu());
                    }
                }
                // Offsets are magnitudes; the sign survives only in adjustX and adjustY, which
                // later tests use to tell a point left of or above the body. For example, adjustX
                // of -10800 on a width of 200 gives offsetX 100.
                offsetX = Math.Abs(bounds.Width * (adjustX / 21600f));
                offsetY = Math.Abs(bounds.Height * (adjustY / 21600f));
                // With both adjustments positive and the point inside the width and height, it
                // lies on the body, so no pointed part is drawn.
                if (adjustX > 0f && adjustY > 0f && offsetX <= bounds.Width && offsetY <= bounds.Height)
                {
                    result.AddRectangle(bounds);
                    return result;
                }
            }
            // atan(W/H) in degrees is the angle between the vertical and a diagonal. The sector
            // limits 90 - halfAngle, 90 + halfAngle and so on are the corner directions seen from
            // the centre, with y growing downward so 90 points down. A 100 by 100 box gives 45.
            float halfAngle = (float)(Math.Atan((double)(bounds.Width / bounds.Height)) * 180.0 / Math.PI);
            float angle = 0f;
            // Each branch turns the offset point into a direction from 0 to 360. Most branches
            // measure from the centre using half the width and height. The last positive branch
            // uses atan(offsetY / offsetX), which measures from the top-left corner.
            if (adjustX > 0f && adjustY > 0f)
            {
                if (offsetX < bounds.Width / 2f && offsetY > bounds.Height)
                {
                    // The point lies below the bottom edge and left of centre, so the angle is 90
                    // plus its lean away from straight down. With the defaults on 100 by 100,
                    // offsetX is 5.14, offsetY is 120.56 and angle = 90 + atan(44.86 / 70.56) ≈
                    // 122.4, which falls in the (90, 135) sector. The ratio stays below W/H here,
                    // so this branch never reaches 90 + halfAngle.
                    angle = 90f + (float)(Math.Atan((double)((bounds.Width / 2f - offsetX) / (offsetY - bounds.Height / 2f))) * 180.0 / Math.PI);
                }
                else if (offsetX > bounds.Width && offsetY < bounds.Height / 2f)
                {
                    angle = 360f - (float)(Math.Atan((double)((bounds.Height / 2f - offsetY) / (offsetX - bounds.Width / 2f))) * 180.0 / Math.PI);
                }
                else
                {
                    angle = (float)(Math.Atan((double)(offsetY / offsetX)) * 180.0 / Math.PI);
                }
            }
            else if (adjustX < 0f && adjustY > 0f)
            {
                // A negative adjustX puts the point left of the body, so the horizontal distance
                // to the centre is offsetX plus half the width.
                if (offsetY > bounds.Height / 2f)
                {
                    angle = 90f + (float)(Math.Atan((double)((bounds.Width / 2f + offsetX) / (offsetY - bounds.Height / 2f))) * 180.0 / Math.PI);
                }
                else
                {
                    angle = 180f + (float)(Math.Atan((double)((bounds.Height / 2f - offsetY) / (offsetX + bounds.Width / 2f))) * 180.0 / Math.PI);
                }
            }
            else if (adjustX < 0f && adjustY < 0f)
            {
                // Both adjustments are negative, so the point is above and left, giving an angle
                // between 180 and 270.
                angle = 180f + (float)(Math.Atan((double)((bounds.Height / 2f + offsetY) / (offsetX + bounds.Width / 2f))) * 180.0 / Math.PI);
            }
            else if (offsetX > bounds.Width / 2f)
            {
                // The remaining sign combinations, mainly a point above the body, split on whether
                // offsetX lies right or left of the centre.
                angle = 360f - (float)(Math.Atan((double)((bounds.Height / 2f + offsetY) / (offsetX - bounds.Width / 2f))) * 180.0 / Math.PI);
            }
            else
            {
                angle = 180f + (float)(Math.Atan((double)((bounds.Height / 2f + offsetY) / (bounds.Width / 2f - offsetX))) * 180.0 / Math.PI);
            }
            // Sector from 0 to 90 - halfAngle: the point is to the right, lower half. Base points
            // sit on the right edge at 0.83 and 0.58 of the height, and points 2 to 5 walk the
            // corners between them.
            if (angle > 0f && angle <= 90f - halfAngle)
            {
                array[0] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
                array[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
                array[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                array[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
                array[4] = new PointF(bounds.X, bounds.Y);
                array[5] = new PointF(bounds.X + bounds.Width, bounds.Y);
                array[6] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
            }
            else if (angle > 90f - halfAngle && angle < 90f)
            {
                // Sector just below the lower-right diagonal: the base points sit on the bottom
                // edge at 0.58 and 0.83 of the width.
                array[0] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
                array[1] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
                array[2] = new PointF(bounds.X, bounds.Y + bounds.Height);
                array[3] = new PointF(bounds.X, bounds.Y);
                array[4] = new PointF(bounds.X + bounds.Width, bounds.Y);
                array[5] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                array[6] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
            }
            else if (angle > 90f && angle < 90f + halfAngle)
            {
                // The point is below and left of centre. With a negative adjustX, the point sits
                // at bounds.X and the body is drawn offsetX further right. Otherwise the body
                // stays put. In both cases the base points are at 0.17 and 0.42 of the width along
                // the bottom edge.
                if (adjustX < 0f)
                {
                    array[0] = new PointF(bounds.X, offsetY + bounds.Y);
                    array[1] = new PointF(offsetX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                    array[2] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
                    array[3] = new PointF(offsetX + bounds.X, bounds.Y);
                    array[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y);
                    array[5] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Height + bounds.Y);
                    array[6] = new PointF(offsetX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                }
                else
                {
                    array[0] = new PointF(bounds.X + offsetX, offsetY + bounds.Y);
                    array[1] = new PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                    array[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
                    array[3] = new PointF(bounds.X, bounds.Y);
                    array[4] = new PointF(bounds.Width + bounds.X, bounds.Y);
                    array[5] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
                    array[6] = new PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                }
            }
            else if (angle > 90f + halfAngle && angle <= 180f)
            {
                // Only a negative adjustX leads here, so the body is always shifted right by
                // offsetX. The point is at the bounds' left edge, and the base points are on the
                // body's left edge at 0.58 and 0.83 of the height.
                array[0] = new PointF(bounds.X, offsetY + bounds.Y);
                array[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.58f + bounds.Y);
                array[2] = new PointF(offsetX + bounds.X, bounds.Y);
                array[3] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y);
                array[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y + bounds.Height);
                array[5] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
                array[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.83f + bounds.Y);
            }
            else if (angle > 180f && angle < 180f + (90f - halfAngle))
            {
                // The point is left of the body, upper half, with base points at 0.17 and 0.42 of
                // the height. A negative adjustY also shifts the body down by offsetY, leaving the
                // point at the bounds' origin.
                if (adjustY < 0f)
                {
                    array[0] = new PointF(bounds.X, bounds.Y);
                    array[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.17f + offsetY + bounds.Y);
                    array[2] = new PointF(offsetX + bounds.X, offsetY + bounds.Y);
                    array[3] = new PointF(offsetX + bounds.Width + bounds.X, offsetY + bounds.Y);
                    array[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y + bounds.Height + offsetY);
                    array[5] = new PointF(offsetX + bounds.X, offsetY + bounds.Height + bounds.Y);
                    array[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.42f + offsetY + bounds.Y);
                }
                else
                {
                    array[0] = new PointF(bounds.X, offsetY + bounds.Y);
                    array[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.17f + bounds.Y);
                    array[2] = new PointF(offsetX + bounds.X, bounds.Y);
                    array[3] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y);
                    array[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y + bounds.Height);
                    array[5] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
                    array[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.42f + bounds.Y);
                }
            }
            else if (angle > 180f + (90f - halfAngle) && angle < 270f)
            {
                // The point is above and to the left of the body's top edge, with base points at
                // 0.42 and 0.17 of the width. A negative adjustX shifts the body right as well as
                // down.
                if (adjustX < 0f)
                {
                    array[0] = new PointF(bounds.X, bounds.Y);
                    array[1] = new PointF(offsetX + 0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
                    array[2] = new PointF(offsetX + bounds.Width + bounds.X, offsetY + bounds.Y);
                    array[3] = new PointF(offsetX + bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
                    array[4] = new PointF(offsetX + bounds.X, bounds.Y + bounds.Height + offsetY);
                    array[5] = new PointF(offsetX + bounds.X, offsetY + bounds.Y);
                    array[6] = new PointF(offsetX + 0.17f * bounds.Width + bounds.X, offsetY + bounds.Y);
                }
                else
                {
                    array[0] = new PointF(bounds.X + offsetX, bounds.Y);
                    array[1] = new PointF(0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
                    array[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
                    array[3] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
                    array[4] = new PointF(bounds.X, bounds.Y + offsetY + bounds.Height);
                    array[5] = new PointF(bounds.X, offsetY + bounds.Y);
                    array[6] = new PointF(bounds.Width * 0.17f + bounds.X, offsetY + bounds.Y);
                }
            }
            else if (angle > 270f && angle < 270f + halfAngle)
            {
                // The body is shifted down by offsetY, and the base points lie on its top edge at
                // 0.83 and 0.58 of the width. Both branches produce identical points, so the
                // offsetX test changes nothing.
                if (offsetX > bounds.Width)
                {
                    array[0] = new PointF(bounds.X + offsetX, bounds.Y);
                    array[1] = new PointF(0.83f * bounds.Width + bounds.X, offsetY + bounds.Y);
                    array[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
                    array[3] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
                    array[4] = new PointF(bounds.X, bounds.Y + offsetY + bounds.Height);
                    array[5] = new PointF(bounds.X, offsetY + bounds.Y);
                    array[6] = new PointF(0.58f * bounds.Width + bounds.X, offsetY + bounds.Y);
                }
                else
                {
                    array[0] = new PointF(bounds.X + offsetX, bounds.Y);
                    array[1] = new PointF(0.83f * bounds.Width + bounds.X, offsetY + bounds.Y);
                    array[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
                    array[3] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
                    array[4] = new PointF(bounds.X, bounds.Y + offsetY + bounds.Height);
                    array[5] = new PointF(bounds.X, offsetY + bounds.Y);
                    array[6] = new PointF(0.58f * bounds.Width + bounds.X, offsetY + bounds.Y);
                }
            }
            else if (angle > 270f + halfAngle && angle < 360f)
            {
                // The point is right of the body, upper half, with base points at 0.42 and 0.17 of
                // the height. A negative adjustY places the point on the bounds' top edge and
                // shifts the body down.
                if (adjustY < 0f)
                {
                    array[0] = new PointF(bounds.X + offsetX, bounds.Y);
                    array[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + offsetY + bounds.Y);
                    array[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
                    array[3] = new PointF(bounds.X, offsetY + bounds.Height + bounds.Y);
                    array[4] = new PointF(bounds.X, bounds.Y + offsetY);
                    array[5] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
                    array[6] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height * 0.17f + bounds.Y);
                }
                else
                {
                    array[0] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
                    array[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
                    array[2] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
                    array[3] = new PointF(bounds.X, bounds.Height + bounds.Y);
                    array[4] = new PointF(bounds.X, bounds.Y);
                    array[5] = new PointF(bounds.Width + bounds.X, bounds.Y);
                    array[6] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
                }
            }
            // Joins the seven points in order and back to the first, then closes the figure so it
            // fills and strokes as one shape.
            result.AddLine(array[0], array[1]);
            result.AddLine(array[1], array[2]);
            result.AddLine(array[2], array[3]);
            result.AddLine(array[3], array[4]);
            result.AddLine(array[4], array[5]);
            result.AddLine(array[5], array[6]);
            result.AddLine(array[6], array[0]);
            result.CloseFigure();
            return result;
        }
        /// <summary>
        /// Draws the element's text. It repeats the adjustment reading and angle sorting of the
        /// outline method on element.Width() and element.Height(), without the early rectangle
        /// return. An in-bounds point with positive adjustments takes the atan(offsetY / offsetX)
        /// branch, gets an angle strictly between 0 and 90, and so uses element.Bounds() unchanged.
        /// </summary>
        internal override void RenderShape()
        {
            canvas.__n4e07408562bedb8b60ce05c1();
            float offsetX = 0f;
            float offsetY = 0f;
            float adjustX = 1111f;
            float adjustY = 26041f;
            ArrayList properties = element.arum.aedg;
            if (properties.Count <= 0)
            {
                adjustX = 1111f;
                adjustY = 26041f;
                offsetX = element.Width() * Math.Abs((adjustX / 21600f));
                offsetY = element.Height() * Math.Abs((adjustY / 21600f));
            }
            else
            {
                foreach (ShapeProperty property in properties)
                {
                    if (property.vpv() == 327)
                    {
                        adjustX = Convert.ToSingle(property.vpu());
                    }
                    if (property.vpv() == 328)
                    {
                        adjustY = Convert.ToSingle(property.vpu());
                    }
                }
                offsetX = Math.Abs(element.Width() * (adjustX / 21600f));
                offsetY = Math.Abs(element.Height() * (adjustY / 21600f));
            }
            // Same corner-direction angle as the outline method, so the sector limits match.
            float halfAngle = (float)(Math.Atan((double)(element.Width() / element.Height())) * 180.0 / Math.PI);
            float rotation = 0f;
            if (adjustX > 0f && adjustY > 0f)
            {
                if (offsetX < element.Width() / 2f && offsetY > element.Height())
                {
                    rotation = 90f + (float)(Math.Atan((double)((element.Width() / 2f - offsetX) / (offsetY - element.Height() / 2f))) * 180.0 / Math.PI);
                }
                else if (offsetX > element.Width() && offsetY < element.Height() / 2f)
                {
                    rotation = 360f - (float)(Math.Atan((double)((element.Height() / 2f - offsetY) / (offsetX - element.Width() / 2f))) * 180.0 / Math.PI);
                }
                else
                {
                    rotation = (float)(Math.Atan((double)(offsetY / offsetX)) * 180.0 / Math.PI);
                }
            }
            else if (adjustX < 0f && adjustY > 0f)
            {
                if (offsetY > element.Height() / 2f)
                {
                    rotation = 90f + (float)(Math.Atan((double)((element.Width() / 2f + offsetX) / (offsetY - element.Height() / 2f))) * 180.0 / Math.PI);
                }
                else
                {
                    rotation = 180f + (float)(Math.Atan((double)((element.Height() / 2f - offsetY) / (offsetX + element.Width() / 2f))) * 180.0 / Math.PI);
                }
            }
            else if (adjustX < 0f && adjustY < 0f)
            {
                rotation = 180f + (float)(Math.Atan((double)((element.Height() / 2f + offsetY) / (offsetX + element.Width() / 2f))) * 180.0 / Math.PI);
            }
            else if (offsetX > element.Width() / 2f)
            {
                rotation = 360f - (float)(Math.Atan((double)((element.Height() / 2f + offsetY) / (offsetX - element.Width() / 2f))) * 180.0 / Math.PI);
            }
            else
            {
                rotation = 180f + (float)(Math.Atan((double)((element.Height() / 2f + offsetY) / (element.Width() / 2f - offsetX))) * 180.0 / Math.PI);
            }
            // The text rectangle follows the body. It is element.Bounds() where the outline leaves
            // the body in place, or a same-size copy moved right by offsetX and/or down by offsetY
            // where the outline shifts it, with the same sign tests.
            RectangleF rectangle = default(RectangleF);
            if (rotation > 0f && rotation <= 90f - halfAngle)
            {
                rectangle = element.Bounds();
            }
            else if (rotation > 90f - halfAngle && rotation < 90f)
            {
                rectangle = element.Bounds();
            }
            else if (rotation > 90f && rotation < 90f + halfAngle)
            {
                if (adjustX < 0f)
                {
                    rectangle = new RectangleF(element.X() + offsetX, element.Y(), element.Bounds().Width, element.Bounds().Height);
                }
                else
                {
                    rectangle = element.Bounds();
                }
            }
            else if (rotation > 90f + halfAngle && rotation <= 180f)
            {
                rectangle = new RectangleF(element.X() + offsetX, element.Y(), element.Bounds().Width, element.Bounds().Height);
            }
            else if (rotation > 180f && rotation < 180f + (90f - halfAngle))
            {
                if (adjustY < 0f)
                {
                    rectangle = new RectangleF(element.X() + offsetX, element.Y() + offsetY, element.Bounds().Width, element.Bounds().Height);
                }
                else
                {
                    rectangle = new RectangleF(element.X() + offsetX, element.Y(), element.Bounds().Width, element.Bounds().Height);
                }
            }
            else if (rotation > 180f + (90f - halfAngle) && rotation < 270f)
            {
                if (adjustX < 0f)
                {
                    rectangle = new RectangleF(element.X() + offsetX, element.Y() + offsetY, element.Bounds().Width, element.Bounds().Height);
                }
                else
                {
                    rectangle = new RectangleF(element.X(), element.Y() + offsetY, element.Bounds().Width, element.Bounds().Height);
                }
            }
            else if (rotation > 270f && rotation < 270f + halfAngle)
            {
                rectangle = new RectangleF(element.X(), element.Y() + offsetY, element.Bounds().Width, element.Bounds().Height);
            }
            else if (rotation > 270f + halfAngle && rotation < 360f)
            {
                if (adjustY < 0f)
                {
                    rectangle = new RectangleF(element.X(), element.Y() + offsetY, element.Bounds().Width, element.Bounds().Height);
                }
                else
                {
                    rectangle = element.Bounds();
                }
            }
            // Unless avfu() is true, inflating by minus half of avgb() pulls every side in. A
            // 100-wide box with avgb() of 8 becomes 92 wide and starts 4 further right.
            if (!element.Spacing().avfu())
            {
                rectangle.Inflate(-(element.Spacing().avgb() / 2f), -(element.Spacing().avgb() / 2f));
            }
            // The font scale acts as a horizontal indent. Left and Fill move X right without
            // trimming the width, so the right edge moves too. General and Right trim the width
            // from the right. Other alignments leave the rectangle as is.
            float indent = ChartPainter3.GetFontScale(element.Font());
            if (element.Alignment() == ShapeKind2.Left || element.Alignment() == ShapeKind2.Fill)
            {
                rectangle.X += indent;
            }
            else if (element.Alignment() == ShapeKind2.General || element.Alignment() == ShapeKind2.Right)
            {
                rectangle.Width -= indent;
            }
            // Hands the final rectangle, with the element's text, weight, font, colour, alignment
            // and anchor, to DrawAxisLabel for the actual drawing.
            ChartPainter3.DrawAxisLabel(canvas, element, rectangle, element.Text(), element.Weight(), element.Font(), element.Color(), element.Alignment(), element.Anchor());
        }
    }

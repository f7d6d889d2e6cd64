/*
 * Builds the outline of a shape made of two horizontal bars of equal thickness, separated by a gap
 * and crossed by one slanted stroke. It also mirrors the drawing canvas to match the shape's flip
 * setting. The constructor passes its arguments to the ShapeRenderer7 base, then multiplies a
 * reflection matrix into Canvas's transform, so the reflection is in place before any path is
 * drawn. CreateBasePath reads bar thickness, stroke angle and gap from Shape.Adjustments, falling
 * back to fixed defaults. It then traces twenty corner points into one closed GraphicsPath.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MellaRio.Core.Spreadsheet.Shapes
{
    class FlippedTagShape : ShapeRenderer7
    {
        internal FlippedTagShape(Canvas A_0, float A_1, float A_2, ShapeStyle5 A_3) : base(A_0, A_1, A_2, A_3)
        {
            // FlipMode 2 reflects in y (y becomes Height - y), 3 reflects in both axes (a half
            // turn about the bounds centre), and 4 reflects in x (x becomes Width - x). Mode 1 and
            // any other value leave the transform unchanged. Example: with bounds height 100, mode
            // 2 maps y = 10 to 90.
            switch(Shape.FlipMode)
            {
                case 1:
                    break;
                case 2:
                    Matrix matrixChangeYAxis1 = new Matrix(1, 0, 0, -1, 0, Shape.GetBounds().Height);
                    Canvas.MultiplyTransform(matrixChangeYAxis1);
                    matrixChangeYAxis1.Dispose();
                    break;
                case 3:
                    Matrix matrixChangeYAxis2 = new Matrix(-1, 0, 0, -1, Shape.GetBounds().Width, Shape.GetBounds().Height);
                    Canvas.MultiplyTransform(matrixChangeYAxis2);
                    matrixChangeYAxis2.Dispose();
                    break;
                case 4:
                    {
                        Matrix matrixChangeYAxis = new Matrix(-1, 0, 0, 1, Shape.GetBounds().Width, 0);
                        Canvas.MultiplyTransform(matrixChangeYAxis);
                        matrixChangeYAxis.Dispose();
                        break;
                    }
               default:
                    break;
			}
        }

        internal override GraphicsPath CreateBasePath(RectangleF A_0)
        {
            GraphicsPath path = new GraphicsPath();
            PointF[] pts = new PointF[20];
            float angle = 0;
            float length = 0;
            float originalLength = 0;
            // With no adjustments, or with an empty list, the bar thickness is 23.52% of
            // Shape.Height(), the gap is 11.759% and the angle is 110 degrees.
            if (Shape.Adjustments == null)
            {
                length = Shape.Height() * 23520 / 100000f;
                angle = 110;
                originalLength = Shape.Height() * 11759 / 100000f;
            }
            else
            {
                if (Shape.Adjustments.Values.Count > 0)
                {
                    // Thickness and gap are fractions out of 100000 of Shape.Height(). The angle
                    // is divided by 60000, so a stored 6600000 gives 110 degrees. A missing second
                    // or third value falls back to its own default.
                    length = Shape.Height() * Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000;
                    angle = Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(Shape.Adjustments.Values[1]) / 60000 : 110;
                    originalLength = Shape.Height() * (Shape.Adjustments.Values.Count > 2 ? Convert.ToSingle(Shape.Adjustments.Values[2]) : 11759) / 100000;

                }
                else
                {
                    length = Shape.Height() * 23520 / 100000f;
                    angle = 110;
                    originalLength = Shape.Height() * 11759 / 100000f;
                }
            }

            float radian = 0;
            // Angles of 90 and above are folded to their supplement, so 110 and 70 give the same
            // 70-degree slope. The later angle < 90 test decides which way the stroke leans.
            if (angle < 90f)
            {
                radian = (float)AngleConverter3.ToRadians(angle);
            }
            else
            {
                radian = (float)AngleConverter3.ToRadians(180 - angle);
            }
            // A thickness of zero or less yields an empty path.
            if (length <= 0)
            {
                return path;
            }

            // Below 90 degrees the stroke runs from upper left to lower right; otherwise it runs
            // from upper right to lower left. Both branches lay out the bars the same way.
            if (angle < 90f)
            {
                #region
                // The bars are inset 13.5% of the width on each side and centred vertically.
                // anchory is the top margin and anchorym the bottom edge of the lower bar.
                float anchorxh = 0.135f * A_0.Width;
                float anchorxi = A_0.Width - anchorxh;
                float anchory = (A_0.Height - length * 2 - originalLength) / 2;
                float anchorym = A_0.Height - anchory;
                float lengthh = 0;
                float lengthm = 0;
                float lengthn = length;
                // The stroke's end cap spans length·sin horizontally and length·cos vertically, so
                // the cap is perpendicular to the stroke and the stroke is as thick as a bar.
                lengthh = (float)(lengthn * Math.Cos(radian));
                lengthm = (float)(lengthn * Math.Sin(radian));
                float anchorx = 0;
                float anchorl = 0;
                // anchorl is the vertical drop from the cap's lower corner to the top bar, and
                // anchorx is the horizontal run over that drop.
                anchorl = anchory - lengthh;
                anchorx = (float)(anchorl / Math.Tan(radian));
                float anchor1y = 0;
                float anchorxj = 0;
                anchor1y = A_0.Height - anchory;
                anchorxj = (float)(anchor1y / Math.Tan(radian));
                // anchorxa centres the stroke: it is the width minus the cap width and the
                // stroke's horizontal run, halved.
                float anchorxa = (A_0.Width - lengthm - anchorxj) / 2;
                float tangent = (float)Math.Tan(radian);
                float anchorxb = 0;
                float anchorw = 0;
                float anchorxc = 0;
                float anchorxd = 0;
                float anchorxe = 0;
                float anchorxg = 0;
                float anchorxia = 0;
                float anchorxib = 0;

                // Each x value is where a stroke edge meets one of the bar edges, found by
                // dividing the vertical drop to that edge by the tangent.
                anchorxb = A_0.Width - anchorxa - (length * 2 + originalLength + anchorl) / tangent;
                anchorw = A_0.Width - anchorxa - (anchorl + length + originalLength) / tangent;
                anchorxc = A_0.Width - anchorxa - (anchorl + length) / tangent;
                anchorxd = A_0.Width - anchorxa - anchorl / tangent;
                anchorxe = A_0.Width - anchorxa;
                anchorxib = (anchorl + 2 * length + originalLength) / tangent + anchorxa;
                anchorxg = (anchorl + length + originalLength) / tangent + anchorxa;
                anchorxia = (anchorl + length) / tangent + anchorxa;

                // The points go right along the top bar, around the stroke's top cap, down the
                // right ends of both bars, around the bottom cap, and back up the left ends.
                // Positions are offset by OriginalLeft and OriginalTop, while sizes come from A_0.
                pts[0] = new PointF(OriginalLeft + anchorxh, OriginalTop + anchory);
                pts[1] = new PointF(OriginalLeft + anchorxa + anchorx, OriginalTop + anchory);
                pts[2] = new PointF(OriginalLeft + anchorxa, OriginalTop + lengthh);
                pts[3] = new PointF(OriginalLeft + anchorxa + lengthm, OriginalTop);
                pts[4] = new PointF(OriginalLeft + anchorxb + anchorx, OriginalTop + anchory);
                pts[5] = new PointF(OriginalLeft + anchorxi, OriginalTop + anchory);
                pts[6] = new PointF(OriginalLeft + anchorxi, OriginalTop + anchory + length);
                pts[7] = new PointF(OriginalLeft + anchorw + anchorx, OriginalTop + anchory + length);
                pts[8] = new PointF(OriginalLeft + anchorxc + anchorx, OriginalTop + anchory + length + originalLength);
                pts[9] = new PointF(OriginalLeft + anchorxi, OriginalTop + anchory + length + originalLength);
                pts[10] = new PointF(OriginalLeft + anchorxi, OriginalTop + anchory + 2 * length + originalLength);
                pts[11] = new PointF(OriginalLeft + anchorxd + anchorx, OriginalTop + anchory + 2 * length + originalLength);
                pts[12] = new PointF(OriginalLeft + anchorxe + anchorx, OriginalTop + A_0.Height - lengthh);
                pts[13] = new PointF(OriginalLeft + A_0.Width - anchorxa - lengthm + anchorx, OriginalTop + A_0.Height);
                pts[14] = new PointF(OriginalLeft + anchorxib, OriginalTop + anchorym);
                pts[15] = new PointF(OriginalLeft + anchorxh, OriginalTop + anchorym);
                pts[16] = new PointF(OriginalLeft + anchorxh, OriginalTop + anchory + length + originalLength);
                pts[17] = new PointF(OriginalLeft + anchorxg, OriginalTop + anchory + length + originalLength);
                pts[18] = new PointF(OriginalLeft + anchorxia, OriginalTop + anchory + length);
                pts[19] = new PointF(OriginalLeft + anchorxh, OriginalTop + anchory + length);

                #endregion
            }
            else
            {
                #region
                float anchorxh = 0.135f * A_0.Width;
                float anchorxi = A_0.Width - anchorxh;
                float anchory = (A_0.Height - length * 2 - originalLength) / 2;
                float anchorym = A_0.Height - anchory;
                float lengthh = 0;
                float lengthm = 0;
                float lengthn = length;
                lengthh = (float)(lengthn * Math.Cos(radian));
                lengthm = (float)(lengthn * Math.Sin(radian));
                float anchorx = 0;
                float anchorl = 0;
                anchorl = anchory - lengthh;
                anchorx = (float)(anchorl / Math.Tan(radian));
                float anchoralx = 0;
                float anchoralxm = 0;
                anchoralx = A_0.Height - anchory;
                // Trace with A_0 at 200 by 100, Shape.Height() of 100 and the defaults: slope 70
                // degrees, anchory about 20.60, lengthh 8.04, lengthm 22.10, anchorx 4.57,
                // anchoralxm 28.90 and anchorxa about 74.50. The top cap therefore spans x from
                // 103.40 to 125.50.
                anchoralxm = (float)(anchoralx / Math.Tan(radian));
                float anchorxa = (A_0.Width - lengthm - anchoralxm) / 2;
                float tangent = (float)Math.Tan(radian);
                float anchorxb = 0;
                float anchorw = 0;
                float anchorxc = 0;
                float anchorxd = 0;
                float anchorxe = 0;
                float anchorxf = 0;
                float anchorxg = 0;
                float anchorxia = 0;

                // In this branch the stroke moves left as it descends, so the crossing points are
                // measured back from Width - anchorxa.
                anchorxb = A_0.Width - anchorxa - anchorx;
                anchorw = A_0.Width - anchorxa - (anchorl + length) / tangent;
                anchorxc = A_0.Width - anchorxa - (anchorl + length + originalLength) / tangent;
                anchorxd = A_0.Width - anchorxa - (anchorl + length * 2 + originalLength) / tangent;
                anchorxe = A_0.Width - anchorxa - (anchorl + length * 2 + originalLength + anchory) / tangent;
                anchorxf = (anchorl + length * 2 + originalLength) / tangent + anchorxa;
                anchorxg = (anchorl + length) / tangent + anchorxa;
                anchorxia = (anchorl + length + originalLength) / tangent + anchorxa;
                pts[0] = new PointF(OriginalLeft + anchorxh, OriginalTop + anchory);
                pts[1] = new PointF(OriginalLeft + anchorxf - anchorx, OriginalTop + anchory);
                pts[2] = new PointF(OriginalLeft + anchorxa + anchoralxm, OriginalTop);
                pts[3] = new PointF(OriginalLeft + anchorxa + anchoralxm + lengthm, OriginalTop + lengthh);
                pts[4] = new PointF(OriginalLeft + anchorxb, OriginalTop + anchory);
                pts[5] = new PointF(OriginalLeft + anchorxi, OriginalTop + anchory);
                pts[6] = new PointF(OriginalLeft + anchorxi, OriginalTop + anchory + length);
                pts[7] = new PointF(OriginalLeft + anchorw, OriginalTop + anchory + length);
                pts[8] = new PointF(OriginalLeft + anchorxc, OriginalTop + anchory + length + originalLength);
                pts[9] = new PointF(OriginalLeft + anchorxi, OriginalTop + anchory + length + originalLength);
                pts[10] = new PointF(OriginalLeft + anchorxi, OriginalTop + anchory + 2 * length + originalLength);
                pts[11] = new PointF(OriginalLeft + anchorxd, OriginalTop + anchory + 2 * length + originalLength);
                pts[12] = new PointF(OriginalLeft + anchorxe, OriginalTop + A_0.Height);
                pts[13] = new PointF(OriginalLeft + anchorxa - anchorx, OriginalTop + A_0.Height - lengthh);
                pts[14] = new PointF(OriginalLeft + anchorxa, OriginalTop + anchorym);
                pts[15] = new PointF(OriginalLeft + anchorxh, OriginalTop + anchorym);
                pts[16] = new PointF(OriginalLeft + anchorxh, OriginalTop + anchory + length + originalLength);
                pts[17] = new PointF(OriginalLeft + anchorxg - anchorx, OriginalTop + anchory + length + originalLength);
                pts[18] = new PointF(OriginalLeft + anchorxia - anchorx, OriginalTop + anchory + length);
                pts[19] = new PointF(OriginalLeft + anchorxh, OriginalTop + anchory + length);
                #endregion
            }
            // AddLine connects each new segment to the previous end point, so the outline stays
            // one connected figure. CloseFigure then seals it back to pts[0].
            path.AddLine(pts[0], pts[1]);
            path.AddLine(pts[1], pts[2]);
            path.AddLine(pts[2], pts[3]);
            path.AddLine(pts[3], pts[4]);
            path.AddLine(pts[4], pts[5]);
            path.AddLine(pts[5], pts[6]);
            path.AddLine(pts[6], pts[7]);
            path.AddLine(pts[7], pts[8]);
            path.AddLine(pts[8], pts[9]);
            path.AddLine(pts[9], pts[10]);
            path.AddLine(pts[10], pts[11]);
            path.AddLine(pts[11], pts[12]);
            path.AddLine(pts[12], pts[13]);
            path.AddLine(pts[13], pts[14]);
            path.AddLine(pts[15], pts[16]);
            path.AddLine(pts[16], pts[17]);
            path.AddLine(pts[17], pts[18]);
            path.AddLine(pts[18], pts[19]);
            path.AddLine(pts[19], pts[0]);
            path.CloseFigure();
            return path;
        }
    }
}

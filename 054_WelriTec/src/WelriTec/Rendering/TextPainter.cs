/*
 * Layout helpers for TextPainter that prepare line arrays, widen sizes for justified text, rotate
 * or swap points for rotated text, map a DrawState text direction to layout and drawing angles,
 * and shift drawing coordinates for vertical directions by alignment. None of them keeps state
 * between calls; the only state read besides the arguments is bzi in ProcessBlack. GetLayoutAngle
 * and Transform both work in 0, 90 and 270 degree steps, so the angle from the one can be passed
 * to the other. The short Paint overload forwards to the full Paint with false as its last
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelriTec.Rendering {
    internal partial class TextPainter {

        /// <summary>
        /// Folds each line that is exactly one character with code 22 into the line before it by
        /// appending bzi. If no line has been kept yet, bzi becomes a line of its own. In any
        /// longer line, code 22 becomes a space. For example, with \x16 standing for code 22,
        /// ["ab", "\x16", "c\x16d"] becomes ["ab" + bzi, "c d"], so the result can be shorter than
        /// the input.
        /// </summary>
        private string[] ProcessBlack(string[] lineText)
        {
            string[] tmpStrs = new string[0];
            List<string> subs = new List<string>();

            for (int i = 0; i < lineText.Length; i++)
            {
                string line = lineText[i];
                // Only a line whose sole character is code 22 takes this path. An empty line goes
                // to the else branch and is kept as an empty entry.
                if (line.Length == 1 && line[0] == 22)
                {
                    if (subs.Count > 0)
                    {
                        subs[subs.Count - 1] = subs[subs.Count - 1] + bzi;
                    }
                    else
                    {
                        subs.Add(bzi);
                    }
                }
                else
                {
                    subs.Add(line.Replace((char)22, ' '));
                }
            }

            tmpStrs = subs.ToArray();
            subs.Clear();
            subs = null;
            return tmpStrs;
        }

        //Justify methods
        internal System.Drawing.SizeF AddWith(System.Drawing.SizeF size, int count, float justifyCX)
        {
            // Only the width grows; the height is passed through unchanged.
            return new System.Drawing.SizeF(AddWith(size.Width, count, justifyCX), size.Height);
        }

        internal float AddWith(float x, int count, float justifyCX)
        {
            // Adds justifyCX once per counted gap. For example, x = 10, count = 3 and justifyCX =
            // 2 give 16; a count of zero returns x unchanged.
            return x + justifyCX * count;
        }

        /// <summary>
        /// Rotates p about rotateCenter by rotateAngle degrees. With center (0,0) and 90 degrees,
        /// the point (1,0) goes to (0,-1), because x1 = 1·cos90 + 0·sin90 and y1 = 0·cos90 −
        /// 1·sin90.
        /// </summary>
        private System.Drawing.PointF Rotate(System.Drawing.PointF p, System.Drawing.PointF rotateCenter, double rotateAngle)
        {
            System.Drawing.PointF newPoint = new System.Drawing.PointF();
            // The angle arrives in degrees, but Math.Cos and Math.Sin take radians.
            double angle = rotateAngle * System.Math.PI / 180;
            double x1 = (p.X - rotateCenter.X) * System.Math.Cos(angle) + (p.Y - rotateCenter.Y) * System.Math.Sin(angle) + rotateCenter.X;
            double y1 = (p.Y - rotateCenter.Y) * System.Math.Cos(angle) - (p.X - rotateCenter.X) * System.Math.Sin(angle) + rotateCenter.Y;

            newPoint.X = (float)x1;
            newPoint.Y = (float)y1;

            return newPoint;

        }

        /// <summary>
        /// Swaps axes for quarter turns only: for 90, (x,y) becomes (y, yOffset − x); for 270, it
        /// becomes (yOffset − y, x). With p = (3,5) and yOffset = 20, 90 gives (5,15) and 270 gives
        /// (15,3). Any other rotation, including 180, returns p unchanged.
        /// </summary>
        private System.Drawing.PointF Transform(System.Drawing.PointF p, float yOffset, int TextRotation)
        {
            System.Drawing.PointF newPoint = p;

            if (TextRotation == 90)
            {
                newPoint = new System.Drawing.PointF(p.Y, yOffset - p.X);
            }
            else if (TextRotation == 270)
            {
                newPoint = new System.Drawing.PointF(yOffset - p.Y, p.X);
            }

            return newPoint;
        }

        /// <summary>
        /// Sets a rotation for layout and an angle for drawing from the text direction. Horizontal
        /// East Asia rotation lays out at 270 but draws at 0, while Vertical lays out at 0 but
        /// draws at 90. A direction not listed leaves both ref values as the caller passed them.
        /// </summary>
        private void GetLayoutAngle(WelriTec.Table2007.DrawState drawState, ref float layoutTextRotation, ref float angle)
        {
            switch (drawState.TextDirection)
            {
                case DrawingTextDirection.Horizontal:
                    layoutTextRotation = 0;
                    angle = 0;
                    break;
                case DrawingTextDirection.HorizontalEastAsiaRotation:
                    layoutTextRotation = 270;
                    angle = 0;
                    break;
                case DrawingTextDirection.Vertical:
                    layoutTextRotation = 0;
                    angle = 90;
                    break;
                case DrawingTextDirection.TopToBottom:
                    layoutTextRotation = 90;
                    angle = 90;
                    break;
                case DrawingTextDirection.BottomToTop:
                    layoutTextRotation = 270;
                    angle = 270;
                    break;
            }
        }

        /// <summary>
        /// 获取绘制坐标
        /// </summary>
        private System.Drawing.PointF GetPoint(WelriTec.Table2007.DrawState ds, float X, float Y)
        {
            float x = 0;
            float y = 0;
            float yOffset, xOffset;
            // LayoutBounds supplies the offsets only when it is not empty; otherwise both offsets
            // are zero.
            if (!ds.LayoutBounds.IsEmpty)
            {
                yOffset = ds.LayoutBounds.Top;
                xOffset = ds.LayoutBounds.Left;
            }
            else
            {
                xOffset = 0;
                yOffset = 0;
            }

            // With empty Bounds there is nothing to measure against, so the point is returned as
            // given.
            if (ds.Bounds.IsEmpty)
            {
                return new System.Drawing.PointF(X, Y);
            }

            DrawingTextDirection direction = ds.TextDirection;
            // Only the three vertical directions are adjusted; every other direction returns the
            // point unchanged.
            switch (direction)
            {
                case DrawingTextDirection.Vertical:
                case DrawingTextDirection.TopToBottom:
                case DrawingTextDirection.BottomToTop:
                    break;
                default:
                    return new System.Drawing.PointF(X, Y);
            }

            // Each branch moves the point so that it is relative to Bounds, then adds a vertical
            // shift for the alignment. Top adds nothing, Middle adds half of (Width − Height), and
            // Bottom adds all of it. Only the Left with Top or Middle branches also add the
            // LayoutBounds offsets.
            if (ds.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left && ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Top)
            {
                x = X - ds.Bounds.X + xOffset;
                y = Y - ds.Bounds.Y + yOffset;
            }
            else if (ds.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left
                && ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Middle
                && ds.Bounds.Width > ds.Bounds.Height)
            {
                x = X - ds.Bounds.X + xOffset;
                // For example, Width 100 and Height 40 give a shift of 30 below Y − Bounds.Y plus
                // yOffset.
                y = Y - ds.Bounds.Y + System.Math.Abs(ds.Bounds.Width - ds.Bounds.Height) / 2f;
            }
            else if (ds.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left
                && ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Middle
                && !(ds.Bounds.Width > ds.Bounds.Height))
            {
                x = X - ds.Bounds.X + xOffset;
                // When Width is not greater than Height, subtracting |Width − Height| / 2 gives
                // the same value as adding (Width − Height) / 2. Width 40 and Height 100 give a
                // shift of −30.
                y = Y - ds.Bounds.Y - System.Math.Abs(ds.Bounds.Width - ds.Bounds.Height) / 2f;
            }
            else if (ds.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left && ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Bottom)
            {
                x = X - ds.Bounds.X;
                // Here the full (Width − Height) is added and neither LayoutBounds offset is used.
                y = Y - ds.Bounds.Y + (ds.Bounds.Width - ds.Bounds.Height);
            }
            else if (ds.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Center && ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Top)
            {
                x = X - ds.Bounds.X;
                y = Y - ds.Bounds.Y;
            }
            else if (ds.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Center
                && ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Middle
                && ds.Bounds.Width > ds.Bounds.Height)
            {
                x = X - ds.Bounds.X;
                y = Y - ds.Bounds.Y + (ds.Bounds.Width - ds.Bounds.Height) / 2f;
            }
            else if (ds.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Center
                && ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Middle
                && !(ds.Bounds.Width > ds.Bounds.Height))
            {
                x = X - ds.Bounds.X;
                y = Y - ds.Bounds.Y + (ds.Bounds.Width - ds.Bounds.Height) / 2f;
            }
            else if (ds.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Center && ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Bottom)
            {
                x = X - ds.Bounds.X;
                y = Y - ds.Bounds.Y + (ds.Bounds.Width - ds.Bounds.Height);
            }
            else if (ds.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Right && ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Top)
            {
                x = X - ds.Bounds.X;
                y = Y - ds.Bounds.Y;
            }
            else if (ds.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Right
                && ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Middle
                && ds.Bounds.Width > ds.Bounds.Height)
            {
                x = X - ds.Bounds.X;
                y = Y - ds.Bounds.Y + (ds.Bounds.Width - ds.Bounds.Height) / 2f;
            }
            else if (ds.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Right
                && ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Middle
                && !(ds.Bounds.Width > ds.Bounds.Height))
            {
                x = X - ds.Bounds.X;
                y = Y - ds.Bounds.Y + (ds.Bounds.Width - ds.Bounds.Height) / 2f;
            }
            else if (ds.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Right && ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Bottom)
            {
                x = X - ds.Bounds.X;
                y = Y - ds.Bounds.Y + (ds.Bounds.Width - ds.Bounds.Height);
            }
            else if (ds.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Justify)
            {
                if (ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Top)
                {
                    x = X - ds.Bounds.X;
                    y = Y - ds.Bounds.Y;
                }
                else if (ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Middle)
                {
                    x = X - ds.Bounds.X;
                    y = Y - ds.Bounds.Y + (ds.Bounds.Width - ds.Bounds.Height) / 2f;
                }
                else if (ds.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Bottom)
                {
                    x = X - ds.Bounds.X;
                    y = Y - ds.Bounds.Y + (ds.Bounds.Width - ds.Bounds.Height);
                }
                else
                {
                    x = X;
                    y = Y;
                }
            }
            else
            {
                x = X;
                y = Y;
            }
            return new System.Drawing.PointF(x, y);
        }

        private float Paint(string text, WelriTec.Table2007.DrawState ds, System.Drawing.Font font, System.Drawing.Color color, System.Drawing.RectangleF rect, System.Drawing.StringFormat sf)
        {
            // Lets callers leave out the final flag, which is always false when this overload is
            // used.
            return Paint(text, ds, font, color, rect, sf, false);
        }
    }
}

/*
 * Computes the axis-aligned box that encloses a rectangle after it is turned around its own
 * centre, and supplies a row format whose horizontal and vertical borders are copied from another
 * row format. RotateRectfGraphicsDiagonal turns each of the four corners through
 * RotateGraphicsDiagonal and then takes their smallest and largest coordinates, so the result
 * contains the whole turned rectangle.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Rendering;
using System;
using System.Linq;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using System.Drawing.Imaging;

internal class ShapeRenderer : RendererBase, IDisposable
{
    internal RectangleF RotateRectfGraphicsDiagonal(RectangleF rect, float rotateAngle)
    {
        // An empty rectangle yields RectangleF.Empty, and an angle of exactly 0, 360 or -360
        // returns the input unchanged; these are exact float comparisons, so a value such as
        // 359.9999 still goes through the rotation.
        if (rect.IsEmpty)
        {
            return RectangleF.Empty;
        }
        if (rotateAngle == 0)
        {
            return rect;
        }
        if (rotateAngle == 360)
        {
            return rect;
        }
        if (rotateAngle == -360)
        {
            return rect;
        }
        // Example with angle π/2: rect (0,0,4,2) has centre (2,1), its corners map to about (1,3),
        // (1,-1), (3,-1) and (3,3), and the returned box is (1,-1,2,4).
        PointF pointCenter = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        PointF p1 = new PointF(rect.X, rect.Y);
        PointF p2 = new PointF(rect.X + rect.Width, rect.Y);
        PointF p3 = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
        PointF p4 = new PointF(rect.X, rect.Y + rect.Height);

        PointF newp1 = RotateGraphicsDiagonal(p1, pointCenter, rotateAngle);
        PointF newp2 = RotateGraphicsDiagonal(p2, pointCenter, rotateAngle);
        PointF newp3 = RotateGraphicsDiagonal(p3, pointCenter, rotateAngle);
        PointF newp4 = RotateGraphicsDiagonal(p4, pointCenter, rotateAngle);
        float x = Math.Min(newp1.X, Math.Min(newp2.X, Math.Min(newp3.X, newp4.X)));
        float y = Math.Min(newp1.Y, Math.Min(newp2.Y, Math.Min(newp3.Y, newp4.Y)));
        float x1 = Math.Max(newp1.X, Math.Max(newp2.X, Math.Max(newp3.X, newp4.X)));
        float y1 = Math.Max(newp1.Y, Math.Max(newp2.Y, Math.Max(newp3.Y, newp4.Y)));

        return new RectangleF(x, y, Math.Abs(x1 - x), Math.Abs(y1 - y));
    }
    private PointF RotateGraphicsDiagonal(PointF point, PointF pointCenter, float angle)
    {
        // Standard 2D rotation about pointCenter by the negated angle; Math.Cos and Math.Sin read
        // the value in radians.
        float x = (float)((point.X - pointCenter.X) * Math.Cos(-angle) - (point.Y - pointCenter.Y) * Math.Sin(-angle)) + pointCenter.X;
        float y = (float)((point.X - pointCenter.X) * Math.Sin(-angle) + (point.Y - pointCenter.Y) * Math.Cos(-angle)) + pointCenter.Y;
        PointF rptPoint = new PointF(x, y);
        return rptPoint;
    }

    /// <summary>
    /// Row format that takes over the horizontal and vertical borders of another row format.
    /// </summary>
    internal class RowFormatExt : RowFormat
    {
        public Border VerticalBorder
        {
            get
            {
                return Borders.Vertical;
            }
        }
        public Border HorizontalBorder
        {
            get
            {
                return Borders.Horizontal;
            }
        }
        /// <summary>
        /// Creates the row format from an existing one.
        /// </summary>
        /// <param name="documentRowFormat">The row format whose borders are copied.</param>
        public RowFormatExt(RowFormat documentRowFormat)
        {
            // Only the horizontal and vertical borders are taken from the source, copied value by
            // value; any other borders of the source are not copied.
            CloneBorder(Borders.Horizontal, documentRowFormat.Borders.Horizontal);
            CloneBorder(Borders.Vertical, documentRowFormat.Borders.Vertical);
        }
        /// <summary>
        /// Copies six properties from Src to Dest: border type, colour, line width, shadow, space
        /// and the none-style flag.
        /// </summary>
        private void CloneBorder(Border Dest, Border Src)
        {
            Dest.BorderType = Src.BorderType;
            Dest.Color = Src.Color;
            Dest.LineWidth = Src.LineWidth;
            Dest.Shadow = Src.Shadow;
            Dest.Space = Src.Space;
            Dest.HasNoneStyle = Src.HasNoneStyle;
        }
    }
}

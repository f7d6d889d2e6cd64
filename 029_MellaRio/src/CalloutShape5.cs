/*
 * Builds the outline of a horizontal arrow with a notched tail as an eight-point polygon inside
 * the given rectangle. The arrow has a shaft, a head that spans the full height, and a V-shaped
 * cut in the tail. The first adjust value sets the shaft thickness and the second sets the head
 * length, both in 1/100000 units, and 50000 is used for a missing value. Flip values 1 and 2 point
 * the head right, and 3 and 4 point it left.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;


/// <summary>
/// Defines a chevron shaped outline pointing right or left according to the shape orientation.
/// </summary>
internal class CalloutShape5 : ShapeRenderer7
{
    /// <summary>
    /// Initializes a new instance of the CalloutShape5 class with the specified canvas, location and shape.
    /// </summary>
    internal CalloutShape5(Canvas canvas, float x, float y, ShapeStyle5 shape)
        : base(canvas, x, y, shape)
    {
    }


    /// <summary>
    /// Creates the path of the CalloutShape5 within the specified bounds.
    /// </summary>
    /// <param name="rect">The bounds of the shape.</param>
    /// <returns>Returns the GraphicsPath representing the shape.</returns>
    internal override GraphicsPath CreateBasePath(RectangleF rect)
    {
        float startX = rect.X;
        float startY = rect.Y;
        float width = rect.Width;
        float height = rect.Height;
        float ws = 0;
        float adj = 0;
        float minValue = Math.Min(width, height);
        if (Shape.Geometry != null && Shape.Geometry.AdjustValueList.Count > 0)
        {
            // Both branches give the same shaft thickness, height × value / 100000. For height
            // 100, width 40 and value 50000, minValue 40 divided by 0.4 gives 50.
            if (height > width)
            {
                ws = minValue * (Convert.ToSingle(Shape.Geometry.AdjustValueList[0]) / (100000f * width / height));
            }
            else
            {
                ws = minValue * (Convert.ToSingle(Shape.Geometry.AdjustValueList[0]) / 100000f);
            }
            // The head length scales with the shorter side: with the default 50000 and a 200 × 100
            // box it is 50.
            adj = minValue * (Shape.Geometry.AdjustValueList.Count > 1 ? Convert.ToSingle(Shape.Geometry.AdjustValueList[1]) : 50000f) / 100000f;
        }
        else
        {
            if (height > width)
            {
                ws = minValue * (50000f / (100000f * width / height));
            }
            else
            {
                ws = minValue * 0.5f;
            }
            adj = minValue * 0.5f;
        }
        GraphicsPath gp = new GraphicsPath();
        // hs is the gap between the top edge and the shaft, so hs + ws / 2 is always half the
        // height.
        float hs = (height - ws) / 2;
        // The notch depth equals adj × ws / height, which keeps the notch edges parallel to the
        // head edges. For a 200 × 100 box with both values at 50000, ws 50, hs 25 and adj 50 give
        // dm 25.
        float dm = ws / 2 / (hs + ws / 2) * adj;
        PointF[] point = new PointF[8];
        // The points start at the upper shaft corner at the tail, go out along the head to its tip
        // and back, and close at the notch point on the centre line. The left-pointing case
        // mirrors every x within the box.
        switch (Shape.Flip)
        {
            case 1:
            case 2:
                {
                    point[0] = new PointF(startX, startY + hs);
                    point[1] = new PointF(startX + width - adj, startY + hs);
                    point[2] = new PointF(startX + width - adj, startY);
                    point[3] = new PointF(startX + width, startY + height / 2);
                    point[4] = new PointF(startX + width - adj, startY + height);
                    point[5] = new PointF(startX + width - adj, startY + height - hs);
                    point[6] = new PointF(startX, startY + height - hs);
                    point[7] = new PointF(startX + dm, startY + hs + ws / 2);
                    break;
                }
            case 3:
            case 4:
                {
                    point[0] = new PointF(startX + width, startY + hs);
                    point[1] = new PointF(startX + adj, startY + hs);
                    point[2] = new PointF(startX + adj, startY);
                    point[3] = new PointF(startX, startY + height / 2);
                    point[4] = new PointF(startX + adj, startY + height);
                    point[5] = new PointF(startX + adj, startY + height - hs);
                    point[6] = new PointF(startX + width, startY + height - hs);
                    point[7] = new PointF(startX + width - dm, startY + hs + ws / 2);
                    break;
                }
            default: break;
        }
        gp.AddPolygon(point);
        return gp;
    }
}

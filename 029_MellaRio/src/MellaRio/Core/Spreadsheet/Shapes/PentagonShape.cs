/*
 * Builds a five-sided polygon in A_0 whose single point and flat side swap places according to the
 * shape's flip setting.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet.Shapes
{
    internal class PentagonShape : ShapeRenderer7
    {
        internal PentagonShape(Canvas A_0, float A_1, float A_2, ShapeStyle5 A_3) : base(A_0, A_1, A_2, A_3)
        {
        }
        internal override GraphicsPath CreateBasePath(RectangleF A_0)
        {
            float left = A_0.X;
            float top = A_0.Y;
            float width = A_0.Width;
            float height = A_0.Height;
            PointF[] pts = new PointF[5];
            // FlipMode 1 or 4 puts the point at bottom centre with shoulders at 80% height. Modes
            // 2 and 3 put it at top centre with shoulders at 20%. Example: A_0 at 0,0, 100 by 50,
            // mode 1 gives (0,0), (100,0), (100,40), (50,50), (0,40).
            switch (Shape.FlipMode)
            {
                case 1:
                case 4:
                    {
                        pts[0] = new PointF(left, top);
                        pts[1] = new PointF(left + width, top);
                        pts[2] = new PointF(left + width, top + 0.8f * height);
                        pts[3] = new PointF(left + 0.5f * width, top + height);
                        pts[4] = new PointF(left, top + 0.8f * height);
                        break;
                    }
                case 2:
                case 3:
                    pts[0] = new PointF(left, top + height * 0.2f);
                    pts[1] = new PointF(left + width * 0.5f, top);
                    pts[2] = new PointF(left + width, top + 0.2f * height);
                    pts[3] = new PointF(left + width, top + height);
                    pts[4] = new PointF(left, top + height);
                    break;
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(pts);
            return path;
        }
    }
}

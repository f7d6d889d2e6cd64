/*
 * Computes axis-aligned bounding rectangles for rotated elements: each element contributes its
 * four corners, rotated by its own matrix, and the private GetBounds takes the minimum and maximum
 * over all collected points. A single element and a list of tree nodes share FillCorners, which
 * writes four points at a given offset, so a list fills one array in blocks of four.
 */
using System.Collections;
using System.Drawing;

internal  class BoundsCalculator : BoundsProviderBase
{
       public RectangleF GetBounds(Element2 entity)
       {
            PointF[] points = new PointF[4];

            FillCorners(points, 0, entity);

            return this.GetBounds(points);
       }

       public RectangleF GetBoundsOfList(ArrayList entityStats)
       {

           // An empty list yields an empty RectangleF without building any point array.
           if (entityStats.Count == 0)
            {
                return new RectangleF();
            }

           PointF[] points = this.GetCorners(entityStats);

           return this.GetBounds(points);
       }

       private static void FillCorners(PointF[] points, int offset, Element2 entity)
       {
           // Corners go clockwise from (X, Y) into points[offset] to points[offset + 3]; the
           // matrix call below then transforms only those four slots, leaving other elements'
           // slots untouched.
           points[offset] = new PointF((float) entity.X(), (float) entity.Y());
            points[offset + 1] = new PointF((float) (entity.X() + entity.Width()), (float) entity.Y());
            points[offset + 2] = new PointF((float) (entity.X() + entity.Width()), (float) (entity.Y() + entity.Height()));
            points[offset + 3] = new PointF((float) entity.X(), (float) (entity.Y() + entity.Height()));

          TransformMatrix matrix = entity.GetRotationMatrix();

           matrix.TransformPoints(points, offset, 4);
       }

       private PointF[] GetCorners(ArrayList entityStats)
       {
            PointF[] points = new PointF[entityStats.Count * 4];

            int offset;

            for (int i = 0; i < entityStats.Count; i++)
            {
                TreeNode2 item = (TreeNode2) entityStats[i];
                
                // Element i owns slots 4i to 4i + 3, e.g. the third item writes slots 8 to 11.
                offset = i * 4;

                FillCorners(points, offset, item.GetContext());
            }
           return points;
       }

       private RectangleF GetBounds(PointF[] points)
       {
           float xmin, xmax, ymin, ymax;
           int i;

           PointF point;

           if (points.Length == 0)
           {
               return new RectangleF();
           }

           xmin = points[0].X;
           xmax = points[0].X;

           ymin = points[0].Y;
           ymax = points[0].Y;

           i = 0;

           while (i < points.Length)
           {
               point = (PointF) points[i];

               // A value below xmin can never also exceed xmax, because xmin stays at or below
               // xmax throughout, so else-if misses nothing.
               if (point.X < xmin)
               {
                   xmin = point.X;
               }
               else if (point.X > xmax)
               {
                   xmax = point.X;
               }

               if (point.Y < ymin)
               {
                   ymin = point.Y;
               }
               else if (point.Y > ymax)
               {
                   ymax = point.Y;
               }

               i++;
           }

           // If the matrix leaves the corners (0,0), (10,0), (10,5), (0,5) unchanged, the result
           // is RectangleF(0, 0, 10, 5).
           return new RectangleF(xmin, ymin, xmax - xmin, ymax - ymin);
       }
}

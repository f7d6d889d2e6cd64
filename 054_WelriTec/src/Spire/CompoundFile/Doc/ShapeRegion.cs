/*
 * Holds one shape's layout rectangle, wrap settings, fill element, outline points and two flags.
 * On first request it builds a GDI+ clip Region from the points. GetClipRegion caches what
 * BuildRegion returns, so later SetPoints or SetBounds calls do not change a region that was
 * already built. Equality looks at visibility, bounds, style and the active flag, while ordering
 * uses the left edge from GetLeft. Dispose releases the cached Region and drops the references it
 * holds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Drawing.Imaging;
using Spire.CompoundFile.Doc;

namespace Spire.CompoundFile.Doc
{
    internal class ShapeRegion : IComparable, IDisposable
    {
        public RectangleF GetBounds()
        {
            return bounds;
        }

        public void SetBounds(RectangleF value)
        {
            bounds = value;
        }

        public WrapSettings GetStyle()
        {
            return style;
        }

        public void SetStyle(WrapSettings value)
        {
            style = value;
        }

        public LayoutElement2 GetFill()
        {
            return fill;
        }

        public void SetFill(LayoutElement2 value)
        {
            fill = value;
        }

        public Region GetClipRegion()
        {
            // A null result from BuildRegion is not cached, so it is attempted again on each call.
            if (clipRegion == null)
                clipRegion = BuildRegion();
            return clipRegion;
        }

        public List<PointF> GetPoints()
        {
            // The created list is stored, so callers can add points to the returned list directly.
            // If it stays below three points, BuildRegion replaces it with the bounds rectangle.
            if (points == null)
                points = new List<PointF>();
            return points;
        }

        public void SetPoints(List<PointF> value)
        {
            points = value;
        }

        public RectangleF[] GetRectangles()
        {
            return rectangles;
        }

        public void SetRectangles(RectangleF[] value)
        {
            rectangles = value;
        }

        public bool GetIsActive()
        {
            return isActive;
        }

        public void SetIsActive(bool value)
        {
            isActive = value;
        }

        public bool GetIsVisible()
        {
            return isVisible;
        }

        public void SetIsVisible(bool value)
        {
            isVisible = value;
        }

        public float GetLeft()
        {
            // A NaN X counts as 0, which keeps CompareTo's comparisons defined.
            if (float.IsNaN(bounds.X))
                return 0f;
            return bounds.X;
        }

        public void Dispose()
        {
            style = null;
            fill = null;
            if (points != null)
            {
                // SetPoints stores the caller's list object, so clearing here also empties that
                // list. After Dispose, GetClipRegion rebuilds from bounds alone.
                points.Clear();
                points = null;
            }
            if (clipRegion != null)
            {
                clipRegion.Dispose();
                clipRegion = null;
            }
            if (rectangles != null)
            {
                if (rectangles.Length > 0)
                    rectangles = null;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (!(obj is ShapeRegion))
                return false;
            // Fill, points, rectangles and the clip region are not compared. After Dispose, style
            // is null, so a call that gets past the visibility and bounds checks throws
            // NullReferenceException.
            if (!(obj as ShapeRegion).GetIsVisible().Equals(GetIsVisible()))
                return false;
            if ((obj as ShapeRegion).GetBounds() != GetBounds())
                return false;
            if (!(obj as ShapeRegion).GetStyle().Equals(GetStyle()))
                return false;
            if ((obj as ShapeRegion).GetIsActive() != GetIsActive())
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            // A non-ShapeRegion argument throws NotImplementedException. Either side having zero
            // or negative width or height gives -1, and so does a smaller left edge. Otherwise the
            // float comparison gives 0 or 1: lefts 10 and 20 give -1, 20 and 10 give 1, and 15 and
            // 15 give 0.
            if (!(obj is ShapeRegion))
                throw new NotImplementedException(spr6544.icy(0x344));
            ShapeRegion other = obj as ShapeRegion;
            RectangleF ownBounds = GetBounds();
            if (ownBounds.IsEmpty)
                return -1;
            RectangleF otherBounds = other.GetBounds();
            if (otherBounds.IsEmpty)
                return -1;
            float left = GetLeft();
            if (!(left >= other.GetLeft()))
                return -1;
            return left.CompareTo(other.GetLeft());
        }

        private bool isActive;
        private bool isVisible;
        private RectangleF bounds = new RectangleF();
        private WrapSettings style = new WrapSettings();
        private LayoutElement2 fill;
        private Region clipRegion;
        private List<PointF> points;
        private RectangleF[] rectangles;

        /// <summary>
        /// Unset points, or fewer than three, are replaced and stored as a closed rectangle of the
        /// bounds' size at the origin, with five points and the first repeated last.
        /// </summary>
        private Region BuildRegion()
        {
            if (points == null)
                points = new List<PointF>()
				{
					new PointF(0, 0),
					new PointF(0, bounds.Height),
					new PointF(bounds.Width, bounds.Height),
					new PointF(bounds.Width, 0),
					new PointF(0, 0),
				};
            if (points.Count < 3)
                points = new List<PointF>()
				{
					new PointF(0, 0),
					new PointF(0, bounds.Height),
					new PointF(bounds.Width, bounds.Height),
					new PointF(bounds.Width, 0),
					new PointF(0, 0),
				};
            if (points == null)
                return null;
            // A list of exactly three points passes the fallback and ends here with a null region.
            // Four or more points go on to build.
            if (points.Count <= 3)
                return null;
            PointF[] polygon = points.ToArray();
            // The polygon is drawn in its own coordinates, then scaled and shifted so its box
            // fills bounds.
            using (GraphicsPath graphicsPath = new GraphicsPath())
            {
                graphicsPath.AddPolygon(polygon);
                Region region = new Region(graphicsPath);
                // A 1×1 bitmap only supplies the Graphics that Region.GetBounds requires.
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        RectangleF rectangleF = region.GetBounds(graphics);
                        // An empty polygon box skips scaling, so a zero width is never divided by,
                        // and the region returns untransformed.
                        if (!rectangleF.IsEmpty)
                        {
                            // Example: bounds 200×100 at (50,30) with points spanning 0..20 by
                            // 0..10 give scales 10 and 10 and offset (50,30), so the region covers
                            // 50..250 by 30..130.
                            float num = bounds.Width / rectangleF.Width;
                            float num2 = bounds.Height / rectangleF.Height;
                            float num3 = bounds.X;
                            float num4 = bounds.Y;
                            if (rectangleF.X != 0)
                                num3 += rectangleF.X * num;
                            if (rectangleF.Y != 0)
                                num4 += rectangleF.Y * num;
                            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(num, 0f, 0f, num2, num3, num4);
                            region.Transform(matrix);
                            rectangleF = region.GetBounds(graphics);
                        }
                        graphics.Dispose();
                    }
                }
                // GetClipRegion keeps this region and Dispose releases it, so callers must not
                // dispose it themselves.
                return region;
            }
        }
    }
}

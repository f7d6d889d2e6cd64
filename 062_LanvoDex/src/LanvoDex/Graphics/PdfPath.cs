using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// A path of points and GDI+ point types (start, line, bezier, close-subpath flag) that
    /// PdfCanvas.DrawPath and SetClip write through ProcessPath. Written from its callers, which build it
    /// from a GraphicsPath's PathPoints/PathTypes or add polygons and rectangles.
    /// </summary>
    public class PdfPath
    {
        private readonly List<PointF> points = new List<PointF>();
        private readonly List<byte> types = new List<byte>();
        private PdfFillMode fillMode = PdfFillMode.Alternate;

        public PdfPath()
        {
        }

        public PdfPath(PointF[] points, byte[] pathTypes)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }
            if (pathTypes == null)
            {
                throw new ArgumentNullException("pathTypes");
            }
            if (points.Length != pathTypes.Length)
            {
                throw new ArgumentException("The point and type arrays must have the same length.", "pathTypes");
            }
            this.points.AddRange(points);
            types.AddRange(pathTypes);
        }

        public PdfFillMode FillMode
        {
            get { return fillMode; }
            set { fillMode = value; }
        }

        public PointF[] PathPoints
        {
            get { return points.ToArray(); }
        }

        public byte[] PathTypes
        {
            get { return types.ToArray(); }
        }

        public PointF[] Points
        {
            get { return PathPoints; }
        }

        public int PointCount
        {
            get { return points.Count; }
        }

        public void AddLine(PointF point1, PointF point2)
        {
            AddPoint(point1, PathPointType.Start);
            AddPoint(point2, PathPointType.Line);
        }

        /// <summary>Adds a closed figure through the points.</summary>
        public void AddPolygon(PointF[] points)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }
            if (points.Length == 0)
            {
                return;
            }
            AddPoint(points[0], PathPointType.Start);
            for (int i = 1; i < points.Length; i++)
            {
                AddPoint(points[i], PathPointType.Line);
            }
            CloseFigure();
        }

        public void AddRectangle(RectangleF rectangle)
        {
            AddPolygon(new PointF[]
            {
                new PointF(rectangle.Left, rectangle.Top), new PointF(rectangle.Right, rectangle.Top),
                new PointF(rectangle.Right, rectangle.Bottom), new PointF(rectangle.Left, rectangle.Bottom)
            });
        }

        public void AddBezier(PointF startPoint, PointF firstControlPoint, PointF secondControlPoint, PointF endPoint)
        {
            AddPoint(startPoint, PathPointType.Start);
            AddPoint(firstControlPoint, PathPointType.Bezier);
            AddPoint(secondControlPoint, PathPointType.Bezier);
            AddPoint(endPoint, PathPointType.Bezier);
        }

        /// <summary>Marks the last point as closing its figure.</summary>
        public void CloseFigure()
        {
            if (types.Count > 0)
            {
                types[types.Count - 1] = (byte)(types[types.Count - 1] | (byte)PathPointType.CloseSubpath);
            }
        }

        /// <summary>Marks the last point of every figure as closing it (XPSRenderer.BuildPath, as GraphicsPath.CloseAllFigures).</summary>
        public void CloseAllFigures()
        {
            for (int i = 0; i < types.Count; i++)
            {
                bool lastOfFigure = i == types.Count - 1 || (types[i + 1] & (byte)PathPointType.PathTypeMask) == (byte)PathPointType.Start;
                if (lastOfFigure)
                {
                    types[i] = (byte)(types[i] | (byte)PathPointType.CloseSubpath);
                }
            }
        }

        /// <summary>The smallest rectangle holding every point (control points included).</summary>
        public RectangleF GetBounds()
        {
            if (points.Count == 0)
            {
                return RectangleF.Empty;
            }
            float left = points[0].X, top = points[0].Y, right = left, bottom = top;
            foreach (PointF p in points)
            {
                left = Math.Min(left, p.X);
                top = Math.Min(top, p.Y);
                right = Math.Max(right, p.X);
                bottom = Math.Max(bottom, p.Y);
            }
            return RectangleF.FromLTRB(left, top, right, bottom);
        }

        private void AddPoint(PointF point, PathPointType type)
        {
            points.Add(point);
            types.Add((byte)type);
        }
    }
}

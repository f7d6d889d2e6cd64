/*
 * Builds a WPF PathGeometry from drawing calls that add lines, cubic Béziers, cardinal-spline
 * curves, elliptical arcs, rectangles and rounded rectangles to the path. Every add method takes
 * the figure from CurrentPathFigure, which creates a figure when none exists. If that figure is
 * empty, the method sets its StartPoint; if it already has segments, most methods first add a
 * connecting line. StartFigure and CloseFigure control where one figure ends and the next begins,
 * and the _isClosed flag changes how CurrentPathFigure picks the figure. The line, Bézier and
 * curve methods record the end of the last segment in gLastPoint. Transforms pile up as children
 * of one TransformGroup that is assigned to the geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Spire.PdfViewer.SL.Graphics
{
    /// <summary>
    /// Wraps one PathGeometry plus one TransformGroup; figures are only ever appended to the
    /// geometry, never removed.
    /// </summary>
    public sealed class WPFGraphicsPath
    {
        #region Constructore

        public WPFGraphicsPath()
        {
            // Every figure added by the methods below goes into this geometry, which is also what
            // other instances read through the internal pathGeometry field in AddPath.
            pathGeometry = new PathGeometry();
            // The group is assigned as the geometry's Transform right away, so each Set*Transform
            // call composes onto the same group instead of replacing the previous transform.
            _tGroup = new TransformGroup();
            Transform = _tGroup;
        }
        #endregion

        #region Properties

        public System.Windows.Media.TransformGroup TransformGroup
        {
            get
            {
                return _tGroup;
            }

            set
            {
                // The setter does not replace the group: the given group is appended as one more
                // child, so earlier transforms keep applying before it.
                _tGroup.Children.Add(value);
                Transform = _tGroup;
            }
        }

        #endregion

        /// <summary>
        /// Gets the current path figure.
        /// </summary>
        PathFigure CurrentPathFigure
        {
            // The getter can change the geometry by appending figures, so the methods below read
            // it once into a local and work on that object.
            get
            {
                var count = pathGeometry.Figures.Count;

                // With no figures yet, an empty one is created so that callers always get a figure
                // whose StartPoint they can set.
                if (count == 0)
                {
                    pathGeometry.Figures.Add(new PathFigure());
                    count++;
                }
                else if (_isClosed && pathGeometry.Figures[count - 1].Segments.Count == 0)
                {
                    pathGeometry.Figures.Add(new PathFigure());
                    count++;
                }
                // Otherwise the last figure is returned, even if it already has segments, so new
                // segments keep extending it until StartFigure or a shape method begins another.
                return pathGeometry.Figures[count - 1];
            }
        }

        /// <summary>
        /// MemberwiseClone copies the fields as they are, so the clone and the original hold the
        /// same TransformGroup object.
        /// </summary>
        public WPFGraphicsPath Clone()
        {
            WPFGraphicsPath wgp = (WPFGraphicsPath)MemberwiseClone();
            // Both instances point at one PathGeometry, so figures added or transforms set through
            // either one show in both.
            wgp.pathGeometry = this.pathGeometry;

            return wgp;
        }

        /// <summary>
        /// Reading returns whatever is attached to the geometry now, which after a Flatten call can
        /// be a MatrixTransform instead of the group.
        /// </summary>
        public System.Windows.Media.Transform Transform
        {
            get { return pathGeometry.Transform; }
            set
            {
                _mat = value;
                pathGeometry.Transform = value;
            }
        }

        /// <summary>
        /// Children of a TransformGroup apply in the order they were added. For example,
        /// SetScaleTransform(2, 2) followed by SetTranslateTransform(10, 0) maps (1, 1) to (2, 2)
        /// and then to (12, 2).
        /// </summary>
        public void SetScaleTransform(double scaleX, double scaleY)
        {
            ScaleTransform st = new ScaleTransform();
            st.ScaleX = scaleX;
            st.ScaleY = scaleY;
            _tGroup.Children.Add(st);
            this.Transform = _tGroup;
        }

        public void SetMatrixTransform(Matrix matrix)
        {
            MatrixTransform mat1 = new MatrixTransform();
            mat1.Matrix = matrix;
            _tGroup.Children.Add(mat1);
            this.Transform = _tGroup;
        }

        public void SetTranslateTransform(double X, double Y)
        {
            TranslateTransform tt = new TranslateTransform();
            tt.X = X;
            tt.Y = Y;
            _tGroup.Children.Add(tt);
            this.Transform = _tGroup;
        }

        public void SetRotateTransform(double angle)
        {
            RotateTransform rt = new RotateTransform();
            rt.Angle = angle;
            _tGroup.Children.Add(rt);
            this.Transform = _tGroup;
        }

        public void SetSkewTransform(double angleX, double angleY)
        {
            SkewTransform st = new SkewTransform();
            st.AngleX = angleX;
            st.AngleY = angleY;
            _tGroup.Children.Add(st);
            this.Transform = _tGroup;
        }

        /// <summary>
        /// Setting EndPoint changes only the recorded last point; no segment is added to the
        /// geometry.
        /// </summary>
        public System.Windows.Point EndPoint
        {
            set { gLastPoint = value; }
            get { return gLastPoint; }
        }

        /// <summary>
        /// Reading StartPoint goes through CurrentPathFigure, so on an empty path it creates a
        /// figure and returns that figure's default start point (0, 0).
        /// </summary>
        public System.Windows.Point StartPoint
        {
            get { return CurrentPathFigure.StartPoint; }
        }

        public System.Windows.Point GetLastPoint()
        {
            return gLastPoint;
        }

        /// <summary>
        /// This object is left as it is; the caller must use the returned fresh instance, which has
        /// no figures and a new transform group.
        /// </summary>
        public WPFGraphicsPath Reset()
        {
            return new WPFGraphicsPath();
        }

        public void AddLine(System.Windows.Point pt1, System.Windows.Point pt2)
        {
            AddLine(pt1.X, pt1.Y, pt2.X, pt2.Y);
        }

        /// <summary>
        /// Casting the first argument to double makes the call resolve to the double overload, and
        /// the other ints widen implicitly; without a cast the call would resolve back to this
        /// overload.
        /// </summary>
        public void AddLine(int x1, int y1, int x2, int y2)
        {
            AddLine((double)x1, y1, x2, y2);
        }

        /// <summary>
        /// Two cases depend on whether the current figure already has segments, and both leave
        /// gLastPoint at (x2, y2).
        /// </summary>
        public void AddLine(double x1, double y1, double x2, double y2)
        {
            PathFigure pf = CurrentPathFigure;
            // On an empty figure, pt1 becomes the start and a single segment runs to pt2.
            if (pf.Segments.Count == 0)
            {
                pf.StartPoint = new Point(x1, y1);
                var ls = new LineSegment();
                ls.Point = new Point(x2, y2);
                pf.Segments.Add(ls);

                gLastPoint = new Point(x2, y2);
            }
            else
            {
                // On a figure that already has segments, a line to (x1, y1) joins the previous end
                // to the new line. For example, after AddLine(0,0,10,0), the call
                // AddLine(20,0,20,10) adds segments ending at (20,0) and (20,10).
                LineSegment l1 = new LineSegment();
                l1.Point = new Point(x1, y1);
                LineSegment l2 = new LineSegment();
                l2.Point = new Point(x2, y2);

                pf.Segments.Add(l1);
                pf.Segments.Add(l2);

                gLastPoint = new Point(x2, y2);
            }
        }

        /// <summary>
        /// Adds a series of connected line segments to the current figure.
        /// </summary>
        public void AddLines(System.Windows.Point[] points)
        {
            // A null array throws, but an empty array is accepted and changes nothing.
            if (points == null)
                throw new ArgumentNullException("points");

            if (points.Count() == 0)
                return;

            PathFigure pf = CurrentPathFigure;
            int start = 0;
            // Only on an empty figure is the first point used as the start. On a figure with
            // segments, every point, the first one included, becomes a line segment joined to the
            // previous end.
            if (pf.Segments.Count == 0)
            {
                pf.StartPoint = new Point(points[0].X, points[0].Y);
                start = 1;
            }

            // Each point's coordinates are copied into a new LineSegment, and gLastPoint ends at
            // the last point of the array.
            for (int i = start; i < points.Length; i++)
            {
                LineSegment l = new LineSegment();
                l.Point = new Point(points[i].X, points[i].Y);
                pf.Segments.Add(l);

                gLastPoint = new Point(points[i].X, points[i].Y);
            }
        }

        /// <summary>
        /// Adds a cubic Bezier curve to the current figure.
        /// </summary>
        public void AddBezier(System.Windows.Point pt1, System.Windows.Point pt2, System.Windows.Point pt3, System.Windows.Point pt4)
        {
            AddBezier(pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
        }

        /// <summary>
        /// Adds a cubic Bezier curve to the current figure.
        /// </summary>
        public void AddBezier(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
        {
            AddBezier((double)x1, y1, x2, y2, x3, y3, x4, y4);
        }

        /// <summary>
        /// Adds a cubic Bezier curve to the current figure.
        /// </summary>
        public void AddBezier(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
        {
            // Same connection rule as AddLine: an empty figure starts at (x1, y1); otherwise a
            // line to (x1, y1) joins the curve to the figure.
            PathFigure pf = CurrentPathFigure;

            if (pf.Segments.Count == 0)
            {
                pf.StartPoint = new Point(x1, y1);
            }
            else
            {
                LineSegment l1 = new LineSegment();
                l1.Point = new Point(x1, y1);
                pf.Segments.Add(l1);
            }

            // Point1 and Point2 are the control points and Point3 is the end point, which
            // gLastPoint records.
            BezierSegment bs = new BezierSegment();
            bs.Point1 = new Point(x2, y2);
            bs.Point2 = new Point(x3, y3);
            bs.Point3 = new Point(x4, y4);
            pf.Segments.Add(bs);

            gLastPoint = new Point(x4, y4);
        }

        /// <summary>
        /// Adds a sequence of connected cubic Bezier curves to the current figure.
        /// The first point becomes the start point; the other points are control points.
        /// The number of points is 3n+1 where n is the number of generates Bezier curves.
        /// </summary>
        public void AddBeziers(System.Windows.Point[] points)
        {
            if (points == null)
                throw new ArgumentNullException("points");
            if (points.Length < 4)
                throw new ArgumentException("Invalid number of points for AddBeziers. A minimum of four points required.", "points");
            // The point count must be 3n + 1: one start point followed by three points per curve.
            // For example, 7 points give 2 curves, and 6 points throw here.
            if ((points.Length - 1) % 3 != 0)
                throw new ArgumentException("Invalid number of points for AddBeziers.", "points");

            PathFigure pf = CurrentPathFigure;
            // When the figure already has segments, points[0] is reached by a straight line
            // instead of becoming the figure's start.
            if (pf.Segments.Count != 0)
            {
                LineSegment bs1 = new LineSegment();
                bs1.Point = new Point(points[0].X, points[0].Y);
                pf.Segments.Add(bs1);
            }
            else
            {
                pf.StartPoint = new Point(points[0].X, points[0].Y);
            }

            // The loop steps in threes from index 1, so with 7 points it reads indexes 1–3 and
            // 4–6. The count check above keeps idx + 2 inside the array.
            for (int idx = 1; idx < points.Length; idx += 3)
            {
                BezierSegment bs = new BezierSegment();
                bs.Point1 = new Point(points[idx].X, points[idx].Y);
                bs.Point2 = new Point(points[idx + 1].X, points[idx + 1].Y);
                bs.Point3 = new Point(points[idx + 2].X, points[idx + 2].Y);

                pf.Segments.Add(bs);

                gLastPoint = new Point(points[idx + 2].X, points[idx + 2].Y);
            }
        }

        /// <summary>
        /// Adds a curve through the points to the current figure.
        /// </summary>
        public void AddCurve(System.Windows.Point[] points)
        {
            AddCurve(points, 0.5);
        }

        /// <summary>
        /// Adds a curve through the points to the current figure.
        /// </summary>
        public void AddCurve(System.Windows.Point[] points, double tension)
        {
            // Fewer than two points throws. Each of the other points gets a segment ending at it,
            // except the first, which becomes the start or the end of a joining line.
            int cnt = points.Length;
            if (cnt < 2)
                throw new ArgumentException("Not enough points.", "points");

            // Dividing by 3 turns the cardinal-spline tension into the Bézier control-point factor
            // that CreateBezierCurve uses, so the default 0.5 becomes about 0.1667.
            tension /= 3;
            PathFigure pf = CurrentPathFigure;
            if (pf.Segments.Count != 0)
            {
                LineSegment l1 = new LineSegment();
                l1.Point = new Point(points[0].X, points[0].Y);
                pf.Segments.Add(l1);
            }
            else
            {
                pf.StartPoint = new Point(points[0].X, points[0].Y);
            }

            // With two points, each end serves as its own neighbour, so both control points stay
            // on the chord and the curve is straight.
            if (cnt == 2) // just a straight line
            {
                pf.Segments.Add(CreateBezierCurve(points[0], points[0], points[1], points[1], tension));
                return;
            }

            // For the first segment, points[0] stands in for the missing neighbour before it. With
            // 3 points this segment ends at points[1], the loop does not run, and the last segment
            // ends at points[2].
            pf.Segments.Add(CreateBezierCurve(points[0], points[0], points[1], points[2], tension));

            // Each inner segment ends at points[idx + 1] and uses the points before and after it
            // to set the tangents. With 4 points the loop runs once, ending at points[2].
            for (int idx = 1; idx < cnt - 2; idx++)
                pf.Segments.Add(CreateBezierCurve(points[idx - 1], points[idx], points[idx + 1], points[idx + 2], tension));

            // For the last segment, the final point is repeated as its own neighbour after it, so
            // the curve ends exactly at points[cnt - 1].
            pf.Segments.Add(CreateBezierCurve(points[cnt - 3], points[cnt - 2], points[cnt - 1], points[cnt - 1], tension));
        }

        public void AddCurve(System.Windows.Point[] points, int offset, int numberOfSegments, float tension)
        {
            AddCurve(points, offset, numberOfSegments, tension);
        }

        /// <summary>
        /// Adds an elliptical arc to the current figure.
        /// </summary>
        public void AddArc(System.Windows.Rect rect, double startAngle, double sweepAngle)
        {
            // The rectangle bounds the full ellipse, and both angles are in degrees.
            // CreateArcSegment turns them into the arc's start point and segment.
            AddArc(rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
        }

        public void AddArc(int x, int y, int width, int height, int startAngle, int sweepAngle)
        {
            // The cast on x picks the double overload, so the call does not resolve back to this
            // one.
            AddArc((double)x, y, width, height, startAngle, sweepAngle);
        }

        public void AddArc(double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            PathFigure pf = CurrentPathFigure;

            System.Windows.Point p;
            ArcSegment asg = CreateArcSegment(x, y, width, height, startAngle, sweepAngle, out p);

            // On an empty figure the arc's computed start becomes the figure's start. Otherwise no
            // joining line is added, so the arc begins at the figure's current end.
            if (pf.Segments.Count == 0)
            {
                pf.StartPoint = p;
            }

            pf.Segments.Add(asg);
        }

        public void AddArc(System.Windows.Point point1, System.Windows.Point point2, System.Windows.Size size, double rotationAngle,
            bool isLargeArg, SweepDirection sweepDirection)
        {
            // Same connection rule as AddBezier: point1 becomes the start or the end of a joining
            // line, and the arc then runs from point1 to point2.
            PathFigure pf = CurrentPathFigure;

            if (pf.Segments.Count == 0)
            {
                pf.StartPoint = point1;
            }
            else
            {
                LineSegment l1 = new LineSegment();
                l1.Point = point1;
                pf.Segments.Add(l1);
            }

            ArcSegment asg = new ArcSegment();
            asg.Point = point2;
            asg.Size = size;
            asg.RotationAngle = rotationAngle;
            asg.IsLargeArc = isLargeArg;
            asg.SweepDirection = sweepDirection;

            pf.Segments.Add(asg);
        }

        public void AddRectangle(System.Windows.Rect rect)
        {
            // StartFigure gives the rectangle a figure of its own, reusing the current figure only
            // if it is still empty.
            StartFigure();
            PathFigure pf = CurrentPathFigure;

            // The corners go clockwise on screen from the top-left corner. Three lines plus
            // closing the figure give the four edges.
            pf.StartPoint = new Point(rect.X, rect.Y);

            LineSegment l1 = new LineSegment();
            l1.Point = new Point(rect.X + rect.Width, rect.Y);
            LineSegment l2 = new LineSegment();
            l2.Point = new Point(rect.X + rect.Width, rect.Y + rect.Height);
            LineSegment l3 = new LineSegment();
            l3.Point = new Point(rect.X, rect.Y + rect.Height);

            pf.Segments.Add(l1);
            pf.Segments.Add(l2);
            pf.Segments.Add(l3);

            // Closing sets _isClosed. After the next StartFigure, CurrentPathFigure adds yet
            // another empty figure whenever the last one has no segments.
            CloseFigure();
        }

        public void AddRectangle(int x, int y, int width, int height)
        {
            AddRectangle(new System.Windows.Rect(x, y, width, height));
        }

        public void AddRectangle(double x, double y, double width, double height)
        {
            AddRectangle(new System.Windows.Rect(x, y, width, height));
        }

        public void AddRectangles(System.Windows.Rect[] rects)
        {
            // Each rectangle becomes a separate closed figure, built the same way as in
            // AddRectangle. An empty array adds nothing.
            int cnt = rects.Length;

            for (int idx = 0; idx < cnt; idx++)
            {
                StartFigure();
                PathFigure pf = CurrentPathFigure;
                System.Windows.Rect rect = rects[idx];
                pf.StartPoint = new Point(rect.X, rect.Y);

                LineSegment l1 = new LineSegment();
                l1.Point = new Point(rect.X + rect.Width, rect.Y);
                LineSegment l2 = new LineSegment();
                l2.Point = new Point(rect.X + rect.Width, rect.Y + rect.Height);
                LineSegment l3 = new LineSegment();
                l3.Point = new Point(rect.X, rect.Y + rect.Height);

                pf.Segments.Add(l1);
                pf.Segments.Add(l2);
                pf.Segments.Add(l3);

                CloseFigure();
            }
        }

        public void AddRoundedRectangle(System.Windows.Rect rect, System.Windows.Size ellipseSize)
        {
            AddRoundedRectangle((double)rect.X, rect.Y, rect.Width, rect.Height,
                ellipseSize.Width, ellipseSize.Height);
        }

        public void AddRoundedRectangle(int x, int y, int width, int height, int ellipseWidth, int ellipseHeight)
        {
            AddRoundedRectangle((double)x, y, width, height, ellipseWidth, ellipseHeight);
        }

        public void AddRoundedRectangle(double x, double y, double width, double height,
                                             double ellipseWidth, double ellipseHeight)
        {
            // The ellipse size is the full corner ellipse, so the radii are half of it. For
            // example, ellipseSize 20×10 gives corner arcs with radii 10 and 5.
            double rx = ellipseWidth / 2;
            double ry = ellipseHeight / 2;
            StartFigure();
            PathFigure pf = CurrentPathFigure;

            // The outline starts just right of the top-left corner arc, on the top edge.
            pf.StartPoint = new Point(x + rx, y);

            LineSegment l1 = new LineSegment();
            l1.Point = new Point(x + width - rx, y);
            LineSegment l2 = new LineSegment();
            l2.Point = new Point(x + width, y + ry);
            LineSegment l3 = new LineSegment();
            l3.Point = new Point(x + rx, y + height);
            LineSegment l4 = new LineSegment();
            l4.Point = new Point(x, y + ry);

            // Every corner is a small clockwise arc with no rotation, using the radii above.
            ArcSegment bs1 = new ArcSegment();
            bs1.Point = new Point(x + width, y + ry);
            bs1.Size = new Size(rx, ry);
            bs1.IsLargeArc = false; ;
            bs1.RotationAngle = 0; ;
            bs1.SweepDirection = SweepDirection.Clockwise;

            ArcSegment bs2 = new ArcSegment();
            bs2.Point = new Point(x + width - rx, y + height);
            bs2.Size = new Size(rx, ry);
            bs2.IsLargeArc = false; ;
            bs2.RotationAngle = 0; ;
            bs2.SweepDirection = SweepDirection.Clockwise;

            ArcSegment bs3 = new ArcSegment();
            bs3.Point = new Point(x, y + height - ry);
            bs3.Size = new Size(rx, ry);
            bs3.IsLargeArc = false; ;
            bs3.RotationAngle = 0; ;
            bs3.SweepDirection = SweepDirection.Clockwise;

            ArcSegment bs4 = new ArcSegment();
            bs4.Point = new Point(x + rx, y);
            bs4.Size = new Size(rx, ry);
            bs4.IsLargeArc = false; ;
            bs4.RotationAngle = 0; ;
            bs4.SweepDirection = SweepDirection.Clockwise;

            pf.Segments.Add(l1);
            pf.Segments.Add(bs1);
            pf.Segments.Add(l2);
            pf.Segments.Add(bs2);
            pf.Segments.Add(l3);
            pf.Segments.Add(bs3);
            pf.Segments.Add(l4);
            pf.Segments.Add(bs4);

            CloseFigure();
        }

        public void AddEllipse(System.Windows.Rect rect)
        {
            AddEllipse(rect.X, rect.Y, rect.Width, rect.Height);
        }

        public void AddEllipse(int x, int y, int width, int height)
        {
            // The cast picks the double overload instead of resolving back to this one.
            AddEllipse((double)x, y, width, height);
        }

        public void AddEllipse(double x, double y, double width, double height)
        {
            StartFigure();
        }

        public void AddPolygon(System.Windows.Point[] points)
        {
            StartFigure();
        }

        public void AddPie(System.Windows.Rect rect, double startAngle, double sweepAngle)
        {
            AddPie(rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
        }

        public void AddPie(int x, int y, int width, int height, double startAngle, double sweepAngle)
        {
            // The cast picks the double overload instead of resolving back to this one.
            AddPie((double)x, y, width, height, startAngle, sweepAngle);
        }

        public void AddPie(double x, double y, double width, double height, double startAngle, double sweepAngle)
        {

        }

        public void AddClosedCurve(System.Windows.Point[] points, double tension)
        {
            // A null array throws, an empty array does nothing, and a single point throws.
            if (points == null)
                throw new ArgumentNullException("points");

            int count = points.Length;
            if (count == 0)
                return;
            if (count < 2)
                throw new ArgumentException("Not enough points.", "points");

            tension /= 3;
            // The closed curve always begins in its own figure, starting at points[0].
            StartFigure();
            PathFigure pf = CurrentPathFigure;
            pf.StartPoint = new Point(points[0].X, points[0].Y);

            if (count == 2) // just a straight line
            {
                pf.Segments.Add(CreateBezierCurve(points[0], points[0], points[1], points[1], tension));
                return;
            }

            // The first segment wraps around: the last point acts as the neighbour before
            // points[0], so the tangent at the start matches the end.
            pf.Segments.Add(CreateBezierCurve(points[count - 1], points[0], points[1], points[2], tension));

            for (int idx = 1; idx < count - 2; idx++)
                pf.Segments.Add(CreateBezierCurve(points[idx - 1], points[idx], points[idx + 1], points[idx + 2], tension));

            // These two segments finish the loop, first ending at the last point and then at
            // points[0], with points[0] and points[1] serving as the neighbours after the end.
            // With 3 points the segments end at points[1], points[2] and points[0].
            pf.Segments.Add(CreateBezierCurve(points[count - 3], points[count - 2], points[count - 1], points[0], tension));
            pf.Segments.Add(CreateBezierCurve(points[count - 2], points[count - 1], points[0], points[1], tension));
        }

        public void AddPath(WPFGraphicsPath path, bool connect)
        {
            // The other path's geometry goes through the converter to a string and back, and the
            // figures parsed from that string are added here.
            StringToPathGeometryConverter converter = new StringToPathGeometryConverter();
            string str = converter.ConvertBack(path.pathGeometry);
            List<PathFigure> pathFigList = converter.ToPathFigureCollection(str);
            // The figures are appended after the existing ones, so the last added figure becomes
            // the one CurrentPathFigure returns next.
            foreach (var pf in pathFigList)
                this.pathGeometry.Figures.Add(pf);
        }

        public void AddPath(System.Windows.Media.GeometryGroup pathGroup)
        {
            // Each child is cast to PathGeometry in the foreach, so a child of any other geometry
            // type throws InvalidCastException.
            foreach (PathGeometry pg in pathGroup.Children)
            {
                StringToPathGeometryConverter converter = new StringToPathGeometryConverter();
                string str = converter.ConvertBack(pg);
                List<PathFigure> pathFigList = converter.ToPathFigureCollection(str);
                foreach (var pf in pathFigList)
                    this.pathGeometry.Figures.Add(pf);
            }
        }

        public void AddString(string s, System.Windows.Media.FontFamily family, System.Windows.FontStyle style,
            double emSize, System.Windows.Point origin, WPFStringFormat format)
        {
            AddString(s, family, style, emSize, origin, format);
        }

        public void AddString(string s, WPFFontFamily family, WPFFontStyle style, double emSize,
            System.Windows.Point origin, WPFStringFormat format)
        {
            SLSystem.Text.Typeface tf = TypefaceFactory.Create(family.FullName, style);
            TypefaceFactory.Create(s, tf, emSize, new SolidColorBrush(Colors.Black));
        }

        public void AddString(string s, WPFFontFamily family, WPFFontStyle style, double emSize,
            System.Windows.Rect layoutRect, WPFStringFormat format)
        {
            // Null checks come first, then the baseline check, and only then is an empty string
            // turned into a no-op.
            if (s == null)
                throw new ArgumentNullException("s");

            if (family == null)
                throw new ArgumentNullException("family");

            // The method throws when baseline alignment is combined with a layout rectangle whose
            // height is not zero.
            if (format != null && format.LineAlignment == WPFLineAlignment.BaseLine && layoutRect.Height != 0.0)
            {
                throw new InvalidOperationException("layoutRect empty");
            }

            if (s.Length == 0)
            {
                return;
            }

            // Without a format, the default from TextDefaults decides the alignment.
            if (format == null)
                format = TextDefaults.GetDefaultFormat();

            FontFace asc = new FontFace(family.Name, emSize, style);
            double xx = layoutRect.X;
            double yy = layoutRect.Y;

            // The ascent and descent scale the font's design-unit metrics by the line spacing. For
            // example, a spacing of 12 with WinAscent 1800 and UnitsPerEm 2048 gives an ascent of
            // about 10.55.
            var margin = asc.GetLineSpacing();
            var lineascent = margin * asc.WinAscent / asc.UnitsPerEm;
            var linedescent = margin * asc.WinDecent / asc.UnitsPerEm;
            // The style is a flag set, so strikeout and underline are tested with bitwise AND.
            var istru = (style & WPFFontStyle.Strikeout) != 0;
            var isUnderlined = (style & WPFFontStyle.Underline) != 0;

            SLSystem.Text.Typeface tf = TypefaceFactory.Create(family.FullName, style);
            SLSystem.Text.FormattedText ft = TypefaceFactory.Create(s, tf, emSize,
                new SolidColorBrush(Colors.Black));

            // The horizontal alignment moves the x reference to the left edge, the middle or the
            // right edge of the layout rectangle, and FormattedText aligns the text around that
            // point.
            WPFStringAlignment stralignment = format.Alignment;

            switch (stralignment)
            {
                case WPFStringAlignment.Near:
                    ft.TextAlignment = System.Windows.TextAlignment.Left;
                    break;
                case WPFStringAlignment.Center:
                    xx += layoutRect.Width / 2;
                    ft.TextAlignment = System.Windows.TextAlignment.Center;
                    break;
                case WPFStringAlignment.Far:
                    xx += layoutRect.Width;
                    ft.TextAlignment = System.Windows.TextAlignment.Right;
                    break;
            }

            // The vertical alignment moves the y reference from the rectangle's top by the ascent,
            // toward the middle, toward the bottom less the descent, or by the negative baseline.
            WPFLineAlignment linealignment = format.LineAlignment;

            switch (linealignment)
            {
                case WPFLineAlignment.Near:
                    yy += lineascent;
                    break;
                case WPFLineAlignment.Center:
                    // For Center, the offset is half the rectangle height, plus half the ascent,
                    // minus the text baseline.
                    yy += -ft.Baseline + lineascent * 2 / 4 + layoutRect.Height / 2;
                    break;
                case WPFLineAlignment.Far:
                    yy += (-ft.Baseline - linedescent + layoutRect.Height);
                    break;
                case WPFLineAlignment.BaseLine:
                    yy += -ft.Baseline;
                    break;
            }
        }

        /// <summary>
        /// Closes the current path figure.
        /// </summary>
        public void CloseFigure()
        {
            // Closing an empty figure does nothing. Otherwise the figure is marked closed and
            // _isClosed is set, which changes how CurrentPathFigure picks the next figure.
            PathFigure p = CurrentPathFigure;
            if (p.Segments.Count > 0)
            {
                p.IsClosed = true;
                _isClosed = true;
            }
        }

        public void StartFigure()
        {
            // A new figure is added only if the current one has segments, so calling this twice in
            // a row still leaves just one empty figure.
            PathFigure p = CurrentPathFigure;
            if (p.Segments.Count > 0)
            {
                p = new PathFigure();
                pathGeometry.Figures.Add(p);
            }
        }

        internal FillMode FillMode
        {
            get { return _fillMode; }
            // Winding maps to Nonzero, and any other mode maps to EvenOdd. The value is also kept
            // so the getter returns what was set.
            set
            {
                _fillMode = value;
                pathGeometry.FillRule = value == FillMode.Winding ?
                    System.Windows.Media.FillRule.Nonzero : System.Windows.Media.FillRule.EvenOdd;
            }
        }

        public void Flatten()
        {

        }

        public void Flatten(System.Windows.Media.Matrix matrix)
        {
            // The geometry's Transform is replaced by this matrix alone, detaching the transform
            // group. The next Set*Transform call assigns the group again and drops this matrix.
            var t = new MatrixTransform();
            t.Matrix = matrix;
            this.pathGeometry.Transform = t;
        }

        public void Flatten(System.Windows.Media.Matrix matrix, double flatness)
        {
            // An identity matrix leaves the current transform in place. Any other matrix replaces
            // it, as in the one-argument overload.
            if (!matrix.IsIdentity)
            {
                var t = new MatrixTransform();
                t.Matrix = matrix;
                this.pathGeometry.Transform = t;
            }
        }

        public void Widen(SLSystem.Text.Pen pen)
        {

        }

        public void Widen(SLSystem.Text.Pen pen, System.Windows.Media.Matrix matrix)
        {

        }

        public void Widen(SLSystem.Text.Pen pen, System.Windows.Media.Matrix matrix, double flatness)
        {

        }

        #region Private method
        /// <summary>
        /// Creates the Bezier.
        /// </summary>
        BezierSegment CreateBezierCurve(System.Windows.Point pt1, System.Windows.Point pt2, System.Windows.Point pt3, System.Windows.Point pt4, double t)
        {
            // This converts one cardinal-spline span from pt2 to pt3 into a Bézier curve, where
            // pt1 and pt4 are the neighbouring points and t is the tension already divided by 3.
            BezierSegment bs = new BezierSegment();
            // Each control point is the span's endpoint moved by t times the chord between its
            // neighbours. For example, with pt1=pt2=(0,0), pt3=(3,0), pt4=(6,0) and t=1/6, the
            // control points are (0.5,0) and (2,0).
            bs.Point1 = new Point((pt2.X + t * (pt3.X - pt1.X)), (pt2.Y + t * (pt3.Y - pt1.Y)));
            bs.Point2 = new Point((pt3.X - t * (pt4.X - pt2.X)), (pt3.Y - t * (pt4.Y - pt2.Y)));
            bs.Point3 = new Point((pt3.X), (pt3.Y));
            // As a side effect, the span's end becomes the recorded last point, which is how the
            // curve methods keep gLastPoint current.
            gLastPoint = new Point(pt3.X, pt3.Y);
            return bs;
        }

        private PathGeometry CreatePoly(System.Windows.Point[] points, FillMode fillMode, bool isClose)
        {
            // Builds a separate PathGeometry holding one polyline figure. It is not added to this
            // instance's geometry; only gLastPoint changes here.
            var polyLine = new PolyLineSegment();
            int cnt = points.Length;
            for (int idx = 1; idx < cnt; idx++)
                polyLine.Points.Add(new Point(points[idx].X, points[idx].Y));

            PathFigure figure = new PathFigure();
            figure.StartPoint = new Point(points[0].X, points[0].Y);
            figure.Segments.Add(polyLine);
            figure.IsClosed = isClose;

            // The points array must not be empty: points[0] and the last element are read
            // directly.
            gLastPoint = new Point(points[points.Length - 1].X, points[points.Length - 1].Y);

            PathGeometry pg = new PathGeometry();
            pg.FillRule = fillMode == FillMode.Winding ? FillRule.Nonzero : FillRule.EvenOdd;
            pg.Figures.Add(figure);
            return pg;
        }

        public static ArcSegment CreateArcSegment(double x, double y, double width, double height,
                                                        double startAngle, double sweepAngle, out System.Windows.Point startPoint)
        {
            // The start angle is brought into 0–360 degrees. For example, -450 becomes -450 +
            // 2×360 = 270, and 370 becomes 10.
            double angleStart = startAngle;
            if (angleStart < 0)
                angleStart += (1 + Math.Floor(Math.Abs(angleStart) / 360)) * 360;
            else if (angleStart > 360)
                angleStart -= Math.Floor(angleStart / 360) * 360;

            // A sweep of a full turn or more is limited to exactly ±360 degrees.
            if (Math.Abs(sweepAngle) >= 360)
                sweepAngle = Math.Sign(sweepAngle) * 360;

            // The stop angle is computed from the original start angle plus the limited sweep, and
            // then brought into 0–360 in the same way.
            double angleStop = startAngle + sweepAngle;
            if (angleStop < 0)
                angleStop += (1 + Math.Floor(Math.Abs(angleStop) / 360)) * 360;
            else if (angleStop > 360)
                angleStop -= Math.Floor(angleStop / 360) * 360;

            if (angleStart == 0 && angleStop < 0)
                angleStart = 360;
            else if (angleStart == 360 && angleStop > 0)
                angleStart = 0;

            // The arc's centre is the middle of the bounding rectangle, and its radii are half the
            // width and height.
            double w2 = width / 2;
            double h2 = height / 2;
            double centerX = x + w2;
            double centerY = y + h2;

            // when degenerated to a simple circle
            if (width == height)
            {
                // For a circle, the angle measured at the centre equals the parametric angle, so
                // converting degrees to radians is enough.
                angleStart *= Deg2Rad;
                angleStop *= Deg2Rad;
            }
            else
            {
                // For an ellipse, the angle measured at the centre is turned into the parametric
                // angle φ with tan φ = (w2/h2)·tan θ, so the point lies on the ray at the
                // requested angle.
                angleStart *= Deg2Rad;
                double sinAlpha = Math.Sin(angleStart);
                // Near 0 or 180 degrees the sine is nearly zero, the division would blow up, and
                // both angles already agree, so the value is left as it is.
                if (Math.Abs(sinAlpha) > 1e-10)
                {
                    // The branch on the half-turn picks which half of the ellipse the arctangent
                    // result belongs to. For example, w=200, h=100 at 45° gives φ ≈ 63.43° and the
                    // point (44.7, 44.7) from the centre.
                    if (angleStart < Math.PI)
                        angleStart = πHalf - Math.Atan(h2 * Math.Cos(angleStart) / (w2 * sinAlpha));
                    else
                        angleStart = 4.71238898038469 - Math.Atan(h2 * Math.Cos(angleStart) / (w2 * sinAlpha));
                }

                angleStop *= Deg2Rad;
                double sinBeta = Math.Sin(angleStop);
                if (Math.Abs(sinBeta) > 1e-10)
                {
                    if (angleStop < Math.PI)
                        angleStop = πHalf - Math.Atan(h2 * Math.Cos(angleStop) / (w2 * sinBeta));
                    else
                        angleStop = 4.71238898038469 - Math.Atan(h2 * Math.Cos(angleStop) / (w2 * sinBeta));
                }
            }

            double sinStart = Math.Sin(angleStart);
            double cosStart = Math.Cos(angleStart);
            double sinStop = Math.Sin(angleStop);
            double cosStop = Math.Cos(angleStop);

            // Both endpoints use the parametric form centre + (w2·cos, h2·sin). With y growing
            // downward, positive angles turn clockwise on screen.
            startPoint = new Point(centerX + w2 * cosStart, centerY + h2 * sinStart);
            Point stopPoint = new Point(centerX + w2 * cosStop, centerY + h2 * sinStop);

            Size size = new System.Windows.Size(w2, h2);
            // Sweeps of 180 degrees or more need the large-arc flag, and positive sweeps draw
            // clockwise, matching the angle direction above.
            bool largeArc = Math.Abs(sweepAngle) >= 180;

            SweepDirection dir = sweepAngle > 0
                ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;

            ArcSegment asg = new ArcSegment();
            asg.Point = stopPoint;
            asg.Size = size;
            asg.RotationAngle = 0;
            asg.IsLargeArc = largeArc;
            asg.SweepDirection = dir;

            return asg;
        }
        #endregion

        #region Private Props
        /// <summary>
        /// Indicates that the last figure of the path geometry is currently closed.
        /// </summary>
        bool _isClosed;
        /// <summary>
        /// Holds the last mode set through FillMode, which is also turned into the geometry's
        /// FillRule.
        /// </summary>
        FillMode _fillMode;
        /// <summary>
        /// This is the geometry that every add method writes to. It is internal so that AddPath can
        /// read another instance's figures.
        /// </summary>
        internal System.Windows.Media.PathGeometry pathGeometry;
        /// <summary>
        /// All Set*Transform calls and the TransformGroup setter append to this group, and the
        /// constructor assigns it as the geometry's transform.
        /// </summary>
        System.Windows.Media.TransformGroup _tGroup = new TransformGroup();
        /// <summary>
        /// Holds whatever was last assigned through the Transform setter.
        /// </summary>
        System.Windows.Media.Transform _mat;
        /// <summary>
        /// Holds the end of the last line, Bézier or curve segment; GetLastPoint and EndPoint both
        /// expose it.
        /// </summary>
        System.Windows.Point gLastPoint;

        #endregion

        /// <summary>
        /// Factor to convert Degree to Rad.
        /// </summary>
        public const double Deg2Rad = Math.PI / 180;

        /// <summary>
        /// Half of π.
        /// </summary>
        public const double πHalf = Math.PI / 2;
    }
}

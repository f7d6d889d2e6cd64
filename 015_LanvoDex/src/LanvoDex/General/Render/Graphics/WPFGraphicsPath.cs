/*
 * Builds a WPF PathGeometry through a drawing-path style API of lines, Béziers, cardinal-spline
 * curves, arcs, rectangles, rounded rectangles, ellipses, polygons and text outlines. Every Add
 * method writes into the one Geometry field, and most of them pick their target figure through
 * CurrentPathFigure. When that figure is empty, the new shape sets its start point; otherwise a
 * connecting line or segment joins it to what is already there. StartFigure, CloseFigure and the
 * _hasCloseFigure flag decide when a new figure begins. The transforms from the Set*Transform
 * methods pile up in one shared TransformGroup that stays attached to the geometry.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace LanvoDex.General.Render.Graphics
{
    public sealed class WPFGraphicsPath
    {
        /// <summary>
        /// Converts degrees to radians by multiplication, for example 90 * Deg2Rad ≈ 1.5708;
        /// CreateArcSegment uses it on both arc angles.
        /// </summary>
        public const double Deg2Rad = 0.017453292519943295;
        /// <summary>
        /// Base angle for turning an ellipse's ray angle into its parametric angle in
        /// CreateArcSegment.
        /// </summary>
        public const double πHalf = Math.PI / 2;

        long _nid;
        string _name;
        /// <summary>
        /// The single geometry that every Add method appends to; Flatten, Widen and Clone replace
        /// it with a new PathGeometry object rather than editing it in place.
        /// </summary>
        internal PathGeometry Geometry;
        /// <summary>
        /// Set by CloseFigure and never cleared; once it is true, CurrentPathFigure appends a new
        /// figure when the last one has no segments.
        /// </summary>
        bool _hasCloseFigure;
        float _flattenTolerance;
        /// <summary>
        /// End of the most recent line, Bézier, curve or polygon; arcs, rectangles, ellipses and
        /// strings leave it unchanged.
        /// </summary>
        Point _lastPoint;
        long[] _typefaceLoadID;
        Transform currentTransform;
        /// <summary>
        /// Kept in step with Geometry.FillRule by the FillMode setter.
        /// </summary>
        FillMode _fillMode;

        /// <summary>
        /// Accumulates every transform added through the Set*Transform methods or the
        /// TransformGroup setter, in call order.
        /// </summary>
        TransformGroup tg = new TransformGroup();


        public WPFGraphicsPath()
        {
            Geometry = new PathGeometry();
            tg = new TransformGroup();
            // Attaching the group once means later additions to tg.Children take effect on the
            // geometry without another assignment.
            this.Transform = tg;
        }

        public TransformGroup TransformGroup
        {
            get { return tg; }
            // Setting does not replace the group: the given group is appended as one more child,
            // so earlier transforms stay in effect.
            set { tg.Children.Add(value); this.Transform = tg; }
        }

        /// <summary>
        /// Returns the figure the next shape is appended to, creating the first figure on demand
        /// when the geometry has none.
        /// </summary>
        PathFigure CurrentPathFigure
        {
            get
            {
                int count = Geometry.Figures.Count;
                if (count == 0)
                {
                    Geometry.Figures.Add(new PathFigure());
                    count++;
                }
                else if (_hasCloseFigure)
                {
                    if (Geometry.Figures[count - 1].Segments.Count == 0)
                    {
                        Geometry.Figures.Add(new PathFigure());
                        count++;
                    }
                }
                return Geometry.Figures[count - 1];
            }
        }

        public WPFGraphicsPath Clone()
        {
            // MemberwiseClone copies references, so the clone shares tg and its children with the
            // original; only Geometry gets its own copy.
            WPFGraphicsPath model = (WPFGraphicsPath)this.MemberwiseClone();
            model.Geometry = Geometry.Clone();
            return model;
        }

        public Transform Transform
        {
            get { return Geometry.Transform; }
            // Assigning here replaces the geometry's transform; the next Set*Transform call
            // assigns tg again and replaces this value.
            set {currentTransform = value;  Geometry.Transform = value; }
        }

        public void SetScaleTransform(double scaleX, double scaleY)
        {
            // Transforms compose in the order added: SetScaleTransform(2, 2) followed by
            // SetTranslateTransform(10, 0) maps the point (1, 1) to (2, 2) and then to (12, 2).
            ScaleTransform scaleTransform = new ScaleTransform(scaleX, scaleY);
                tg.Children.Add(scaleTransform);
                this.Transform = tg;
        }
        public void SetMatrixTransform(System.Windows.Media.Matrix matrix)
        {
            MatrixTransform mt = new MatrixTransform(matrix);
            tg.Children.Add(mt);
            this.Transform = tg;
        }
        public void SetTranslateTransform(double X, double Y)
        {
            TranslateTransform tt = new TranslateTransform(X, Y);
            tg.Children.Add(tt);
            this.Transform = tg;
        }
        public void SetRotateTransform(double angle)
        {
            RotateTransform rt = new RotateTransform(angle);
            tg.Children.Add(rt);
            this.Transform = tg;
        }
        public void SetSkewTransform(double angleX, double angleY)
        {
            SkewTransform st = new SkewTransform(angleX, angleY);
            tg.Children.Add(st);
            this.Transform = tg;
        }
        public Point EndPoint
        {
            get { return _lastPoint; }
            // Changes only the tracked end point; no segment is added and the geometry is
            // unaffected.
            set { 
                    _lastPoint = value; }
        }

        public Point StartPoint
        {
            // Reading this can create a figure, because CurrentPathFigure adds one when none
            // exists.
            get { return CurrentPathFigure.StartPoint; }
        }

        public Point GetLastPoint()
        {
                return _lastPoint;
        }

        public WPFGraphicsPath Reset()
        {
                // Returns a fresh instance and leaves this path's figures and transforms as they
                // are; callers must use the returned object.
                return new WPFGraphicsPath();
        }

        public void AddLine(Point pt1, Point pt2)
        {
                AddLine(pt1.X, pt1.Y, pt2.X, pt2.Y);
        }

        public void AddLine(int x1, int y1, int x2, int y2)
        {
                AddLine((double)x1, (double)y1, (double)x2, (double)y2);
        }

        public void AddLine(double x1, double y1, double x2, double y2)
        {
            PathFigure model = CurrentPathFigure;
            // On an empty figure pt1 becomes the figure start. Otherwise a segment to pt1 is added
            // first, so the previous end joins the new line: AddLine(0,0,10,0) and then
            // AddLine(10,5,20,5) give the outline 0,0 → 10,0 → 10,5 → 20,5.
            if (model.Segments.Count == 0)
            {
                model.StartPoint = new Point(x1, y1);
                LineSegment model3 = new LineSegment(new Point(x2, y2), true);
                model.Segments.Add(model3);
                _lastPoint = new Point(x2, y2);
            }
            else
            {

                LineSegment model2 = new LineSegment(new Point(x1, y1), true);
                LineSegment model3 = new LineSegment(new Point(x2, y2), true);
                model.Segments.Add(model2);
                model.Segments.Add(model3);
                _lastPoint = new Point(x2, y2);
            }
        }

        public void AddLines(Point[] points)
        {
                if (points == null)
                    throw new ArgumentNullException("points");
                int length = points.Length;
                // An empty array adds nothing and leaves the end point unchanged.
                if (length == 0)
                    return;
                PathFigure model = CurrentPathFigure;
                int start = 0;
                // On an empty figure the first point only sets the start, so a one-point array
                // adds no segment. On a non-empty figure every point, the first included, becomes
                // a line segment from the previous end.
                if (model.Segments.Count == 0)
                {
                    model.StartPoint = new Point(points[0].X, points[0].Y);
                    start = 1;
                }
                for (int idx = start; idx < length; idx++)
                {
                    LineSegment model1 = new LineSegment(new Point(points[idx].X, points[idx].Y), true);
                    model.Segments.Add(model1);
                    _lastPoint = new Point(points[idx].X, points[idx].Y);
                }
        }

        public void AddBezier(Point pt1, Point pt2, Point pt3, Point pt4)
        {
                AddBezier(pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
        }

        public void AddBezier(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
        {
                AddBezier((double)x1, (double)y1, (double)x2, (double)y2, (double)x3, (double)y3, (double)x4, (double)y4);
        }

        /// <summary>
        /// <para>Creates cubic Bézier curve. Its start point is (x1, y1)</para>
        /// </summary>
        /// <param name="x1">X coordinate of the start point of cubic Bézier curve</param>
        /// <param name="y1">Y coordinate of the start point of cubic Bézier curve</param>
        /// <param name="x2">X coordinate of the point that defines the direction of the start point of cubic Bézier curve</param>
        /// <param name="y2">Y coordinate of the point that defines the direction of the start point of cubic Bézier curve</param>
        /// <param name="x3">X coordinate of the point that defines the direction of the end point of cubic Bézier curve</param>
        /// <param name="y3">Y coordinate of the point that defines the direction of the end point of cubic Bézier curve</param>
        /// <param name="x4">X coordinate of the end point of cubic Bézier curve</param>
        /// <param name="y4">Y coordinate of the end point of cubic Bézier curve</param>
        public void AddBezier(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
        {
            PathFigure model = CurrentPathFigure;
            // A non-empty figure gets a straight segment to (x1, y1) first, so the curve starts
            // from where the previous segment ended.
            if (model.Segments.Count == 0)
            {
                model.StartPoint = new Point(x1, y1);
            }
            else
            {
                LineSegment model2 = new LineSegment(new Point(x1, y1), true);
                model.Segments.Add(model2);
            }
            BezierSegment model3 = new BezierSegment(new Point(x2, y2), new Point(x3, y3), new Point(x4, y4), true);
            model.Segments.Add(model3);
            _lastPoint = new Point(x4, y4);
        }

        /// <summary>
        /// <para>Adds multiple Béziers curves to the current path</para>
        /// </summary>
        /// <param name="points">An array of points which define the Béziers curves. Array length must equal 1 + 3n where n is 
        /// number of Béziers curves and each curve will have its start, direction and end points.</param>
        public void AddBeziers(Point[] points)
        {
                if (points == null)
                    throw new ArgumentNullException("");
                int length = points.Length;
                // Needs 1 + 3n points with n ≥ 1. For 7 points, curves use points 1–3 and 4–6,
                // each starting at the previous curve's end; 5 points fail because (5 − 1) % 3 is
                // 1.
                if (length < 4)
                    throw new ArgumentException("", "");
                if ((length - 1) % 3 != 0)
                    throw new ArgumentException("", "");
                PathFigure model = CurrentPathFigure;
                if (model.Segments.Count == 0)
                {
                    model.StartPoint = new Point(points[0].X, points[0].Y);
                }
                else
                {
                    LineSegment model2 = new LineSegment(new Point(points[0].X, points[0].Y), true);
                    model.Segments.Add(model2);
                }
                for (int i = 1; i < length; i += 3)
                {
                    BezierSegment model3 = new BezierSegment(new Point(points[i].X, points[i].Y), new Point(points[i + 1].X, points[i + 1].Y), new Point(points[i + 2].X, points[i + 2].Y), true);
                    model.Segments.Add(model3);
                    _lastPoint = new Point(points[i + 2].X, points[i + 2].Y);
                }
        }

        public void AddCurve(Point[] points)
        {
                AddCurve(points, 0.5);
        }

        public void AddCurve(Point[] points, double tension)
        {
                int count = points.Length;
                if (count < 2)
                    throw new ArgumentException("", "");
                // computeBezier multiplies neighbour differences by this value, so the default 0.5
                // becomes 1/6.
                tension = tension / 3;
                PathFigure pf = CurrentPathFigure;
                if (pf.Segments.Count == 0)
                {
                    pf.StartPoint = new Point(points[0].X, points[0].Y);
                }
                else
                {
                    LineSegment model2 = new LineSegment(new Point(points[0].X, points[0].Y), true);
                    pf.Segments.Add(model2);
                }
                // Two points give one segment whose control points are built from the points
                // themselves.
                if (count == 2)
                {
                    pf.Segments.Add(computeBezier(points[0], points[0], points[1], points[1], tension));
                    return;
                }
                // The first and last segments repeat the end point as its own missing neighbour,
                // and interior segments use both real neighbours; n points yield n − 1 Bézier
                // segments. For (0,0),(10,0),(20,10) at tension 0.5, the first segment has
                // controls (1.667, 0) and (6.667, −1.667) and ends at (10, 0).
                pf.Segments.Add(computeBezier(points[0], points[0], points[1], points[2], tension));
                for (int i = 1; i < count - 2; i++)
                {
                    pf.Segments.Add(computeBezier(points[i - 1], points[i], points[i + 1], points[i + 2], tension));
                }
                pf.Segments.Add(computeBezier(points[count - 3], points[count - 2], points[count - 1], points[count - 1], tension));
        }

        public void AddCurve(Point[] points, int offset, int numberOfSegments, float tension)
        {

                AddCurve(points, offset, numberOfSegments, tension);
        }

        public void AddArc(Rect rect, double startAngle, double sweepAngle)
        {

                AddArc(rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
        }

        public void AddArc(int x, int y, int width, int height, int startAngle, int sweepAngle)
        {
                AddArc((double)x, (double)y, (double)width, (double)height, (double)startAngle, (double)sweepAngle);
        }

        public void AddArc(double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            PathFigure model = CurrentPathFigure;
            Point startPoint;
            // The computed start point is used only when the figure is empty; otherwise no joining
            // line is added and the arc runs from the figure's current end to the computed end
            // point.
            ArcSegment model2 = CreateArcSegment(x, y, width, height, startAngle, sweepAngle, out startPoint);
            if (model.Segments.Count == 0)
            {
                model.StartPoint = startPoint;
            }
            model.Segments.Add(model2);
        }

        public void AddArc(Point point1, Point point2, Size size, double rotationAngle,
                           bool isLargeArg, System.Windows.Media.SweepDirection sweepDirection)
        {
                PathFigure model = CurrentPathFigure;
                // Unlike the angle-based overload, this joins a non-empty figure to point1 with a
                // line, and the arc then runs from point1 to point2.
                if (model.Segments.Count == 0)
                {
                    model.StartPoint = point1;
                }
                else 
                {
                    LineSegment model2 = new LineSegment(point1, true);
                    model.Segments.Add(model2);
                }
                ArcSegment model3 = new ArcSegment(point2, size, rotationAngle, isLargeArg, sweepDirection, true);
                model.Segments.Add(model3);

        }

        public void AddRectangle(Rect rect)
        {
                // StartFigure keeps the rectangle out of any figure that already has segments.
                StartFigure();
                PathFigure model = CurrentPathFigure;
                model.StartPoint = new Point(rect.X, rect.Y);
                // Three edges are added explicitly, clockwise in y-down coordinates from the
                // top-left corner.
                LineSegment seg1 = new LineSegment(new Point(rect.X + rect.Width, rect.Y), true);
                LineSegment seg2 = new LineSegment(new Point(rect.X + rect.Width, rect.Y + rect.Height), true);
                LineSegment seg3 = new LineSegment(new Point(rect.X, rect.Y + rect.Height), true);
                model.Segments.Add(seg1);
                model.Segments.Add(seg2);
                model.Segments.Add(seg3);
                // Closing the figure supplies the fourth edge back to the top-left corner and sets
                // _hasCloseFigure.
                CloseFigure();
        }

        public void AddRectangle(int x, int y, int width, int height)
        {

                AddRectangle(new Rect((double)x, (double)y, (double)width, (double)height));
        }

        public void AddRectangle(double x, double y, double width, double height)
        {

                AddRectangle(new Rect(x, y, width, height));
        }

        public void AddRectangles(Rect[] rects)
        {

                int count = rects.Length;
                // Each rectangle gets its own closed figure, built the same way as in
                // AddRectangle; an empty array adds nothing.
                for (int i = 0; i < count; i++)
                {
                    StartFigure();
                    PathFigure os = CurrentPathFigure;
                    os.StartPoint = new Point(rects[i].X, rects[i].Y);
                    LineSegment seg1 = new LineSegment(new Point(rects[i].X + rects[i].Width, rects[i].Y), true);
                    LineSegment seg2 = new LineSegment(new Point(rects[i].X + rects[i].Width, rects[i].Y + rects[i].Height), true);
                    LineSegment seg3 = new LineSegment(new Point(rects[i].X, rects[i].Y + rects[i].Height), true);
                    os.Segments.Add(seg1);
                    os.Segments.Add(seg2);
                    os.Segments.Add(seg3);
                    CloseFigure();
                }

        }

        public void AddRoundedRectangle(Rect rect, Size ellipseSize)
        {
                AddRoundedRectangle((double)rect.X, (double)rect.Y, (double)rect.Width, (double)rect.Height, (double)ellipseSize.Width, (double)ellipseSize.Height);
        }

        public void AddRoundedRectangle(int x, int y, int width, int height, int ellipseWidth, int ellipseHeight)
        {

                AddRoundedRectangle((double)x, (double)y, (double)width, (double)height, (double)ellipseWidth, (double)ellipseHeight);
        }

        /// <summary>
        /// <para>Adds rectangle with the corners rounded using elliptical arcs</para>
        /// </summary>
        /// <param name="x">X coordinate of the upper left corner of the rectangle</param>
        /// <param name="y">Y coordinate of the upper left corner of the rectangle</param>
        /// <param name="width">Width of the rectangle</param>
        /// <param name="height">Height of the rectangle</param>
        /// <param name="ellipseWidth">Width of the ellipse defining the corner radius</param>
        /// <param name="ellipseHeight">Height of the ellipse defining the corner radius</param>
        public void AddRoundedRectangle(double x, double y, double width, double height, double ellipseWidth, double ellipseHeight)
        {
                // The ellipse size is a diameter, so each corner radius is half of it.
                double xradius = 0.5 * ellipseWidth;
                double yradius = 0.5 * ellipseHeight;
                StartFigure();
                PathFigure model = CurrentPathFigure;
                // The outline runs clockwise from the end of the top-left corner arc, alternating
                // straight edges and quarter arcs. For x=0, y=0, width 100, height 50 and ellipse
                // 20×10, the radii are 10 and 5, and the points are (10,0), (90,0), (100,5),
                // (100,45), (90,50), (10,50), (0,45), (0,5), back to (10,0).
                model.StartPoint = new Point(x + xradius, y);
                model.Segments.Add(new LineSegment(new Point(x + width - xradius, y), true));
                model.Segments.Add(new ArcSegment(new Point(x + width, y + yradius), new Size(xradius, yradius), 0, false, System.Windows.Media.SweepDirection.Clockwise, true));
                model.Segments.Add(new LineSegment(new Point(x + width, y + height - yradius), true));
                model.Segments.Add(new ArcSegment(new Point(x + width - xradius, y + height), new Size(xradius, yradius), 0, false, System.Windows.Media.SweepDirection.Clockwise, true));
                model.Segments.Add(new LineSegment(new Point(x + xradius, y + height), true));
                model.Segments.Add(new ArcSegment(new Point(x, y + height - yradius), new Size(xradius, yradius), 0, false, System.Windows.Media.SweepDirection.Clockwise, true));
                model.Segments.Add(new LineSegment(new Point(x, y + yradius), true));
                model.Segments.Add(new ArcSegment(new Point(x + xradius, y), new Size(xradius, yradius), 0, false, System.Windows.Media.SweepDirection.Clockwise, true));
                CloseFigure();
        }

        public void AddEllipse(Rect rect)
        {

                AddEllipse(rect.X, rect.Y, rect.Width, rect.Height);
        }

        public void AddEllipse(int x, int y, int width, int height)
        {

                AddEllipse((double)x, (double)y, (double)width, (double)height);
        }

        public void AddEllipse(double x, double y, double width, double height)
        {

                StartFigure();
                // AddGeometry converts the ellipse into path figures and appends them after the
                // current ones; the tracked end point is not moved.
                Geometry.AddGeometry(new EllipseGeometry(new Rect(x, y, width, height)));

        }

        public void AddPolygon(Point[] points)
        {

                StartFigure();
                // The polygon is added as its own closed figure with the even-odd rule;
                // computeGeometry moves the end point to the last array point.
                Geometry.AddGeometry(computeGeometry(points, FillMode.Alternate, true));

        }

        /// <summary>
        /// <para>This member is not implemented</para>
        /// </summary>
        public void AddPie(Rect rect, double startAngle, double sweepAngle)
        {

                AddPie(rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
        }

        public void AddPie(int x, int y, int width, int height,
                           double startAngle, double sweepAngle)
        {
                AddPie((double)x, (double)y, (double)width, (double)height, startAngle, sweepAngle);
        }

        public void AddPie(double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
        }

        public void AddClosedCurve(Point[] points, double tension)
        {
            if (points == null)
                throw new ArgumentNullException("");
            int count = points.Length;
            // An empty array is ignored and a single point throws.
            if (count == 0)
                return;
            if (count < 2)
                throw new ArgumentException("", "");
            tension = tension / 3;

            StartFigure();
            PathFigure model1 = CurrentPathFigure;
            // The closed curve always starts a figure of its own, beginning at the first point.
            model1.StartPoint = new Point(points[0].X, points[0].Y);

            // With two points only one segment from the first point to the second is added, and
            // nothing returns to the start.
            if (count == 2)
            {
                model1.Segments.Add(computeBezier(points[0], points[0], points[1], points[1], tension));
                return;
            }
            // Neighbours wrap around: the first segment uses the last point as its previous
            // neighbour, and the final two segments wrap to the first points. Three points give
            // p0→p1, p1→p2 and p2→p0, leaving the end point at points[0].
            model1.Segments.Add(computeBezier(points[count - 1], points[0], points[1], points[2], tension));
            for (int i = 1; i < count - 2; i++)
            {
                model1.Segments.Add(computeBezier(points[i - 1], points[i], points[i + 1], points[i + 2], tension));
            }
            model1.Segments.Add(computeBezier(points[count - 3], points[count - 2], points[count - 1], points[0], tension));
            model1.Segments.Add(computeBezier(points[count - 2], points[count - 1], points[0], points[1], tension));
        }

        public void AddPath(WPFGraphicsPath path, bool connect)
        {
                // The other path's figures are appended as they stand, after this path's existing
                // figures.
                Geometry.AddGeometry(path.Geometry);
        }

        public void AddPath(GeometryGroup pathGroup)
        {
                Geometry.AddGeometry(pathGroup);
        }

        public void AddString(string s, System.Windows.Media.FontFamily family, System.Windows.FontStyle style, double emSize, Point origin, WPFStringFormat format)
        {
                AddString(s, family, style, emSize, origin, format);
        }

        public void AddString(string s, WPFFontFamily family, WPFFontStyle style, double emSize, Point origin, WPFStringFormat format)
        {

                Typeface tf = FontHelper.CreateTypeface(family.nativeFamily, style);
                FormattedText formattedText = FontHelper.CreateFormattedText(s, tf, emSize, System.Windows.Media.Brushes.Black);
                // FormattedText.BuildGeometry treats origin as the top-left of the text layout,
                // not as the baseline.
                Geometry geometry = formattedText.BuildGeometry(origin);
                Geometry.AddGeometry(geometry);
        }

        public void AddString(string s, WPFFontFamily family, WPFFontStyle style, double emSize, Rect layoutRect, WPFStringFormat format)
        {
                if (s == null)
                    throw new ArgumentNullException("");
                if (family == null)
                    throw new ArgumentNullException("");
                // Null text or family throws, and so does baseline alignment combined with a
                // layout rectangle of nonzero height.
                if (format != null && format.LineAlignment == WPFLineAlignment.BaseLine && layoutRect.Height != 0)
                    throw new System.InvalidOperationException("");
                // Empty text returns before any font work is done.
                if (s.Length == 0)
                    return;
                if (format == null)
                    format = StringFormatFactory.BaseLineFormat();

                double startX = layoutRect.X;
                double startY = layoutRect.Y;

                // Ascent and descent are derived from the measured height scaled by the helper's
                // glyph metrics and feed the Near, Center and Far vertical cases.
                WpfFont helper = new WpfFont(family.Name, emSize, style);
                double fontSize = helper.MeasuredHeight();
                double ascent = fontSize * helper.glyphAscent / helper.glyphDescent;
                double descent = fontSize * helper.glyphCapHeight / helper.glyphDescent;

                bool strikethrough = (style & WPFFontStyle.Strikeout) != 0;
                bool underline = (style & WPFFontStyle.Underline) != 0;

                Typeface tf = FontHelper.CreateTypeface(family.nativeFamily, style);
                FormattedText formattedtext = FontHelper.CreateFormattedText(s, tf, emSize, System.Windows.Media.Brushes.Black);

                WPFStringAlignment halign = format.Alignment;
                // Center and Far move the anchor to the middle or the right edge of layoutRect and
                // set the matching text alignment, so the text is placed relative to that anchor.
                switch (halign)
                {
                    case WPFStringAlignment.Near:
                        formattedtext.TextAlignment = TextAlignment.Left;
                        break;
                    case WPFStringAlignment.Center:
                        startX += layoutRect.Width / 2;
                        formattedtext.TextAlignment = TextAlignment.Center;
                        break;
                    case WPFStringAlignment.Far:
                        startX += layoutRect.Width;
                        formattedtext.TextAlignment = TextAlignment.Right;
                        break;
                }

                WPFLineAlignment valign = format.LineAlignment;
                // Each case adds an offset to layoutRect.Y. For Center with Y=100, height 40,
                // baseline 12 and ascent 10, the anchor is 100 − 12 + 5 + 20 = 113.
                switch (valign)
                {
                    case WPFLineAlignment.Near:
                        startY += ascent;
                        break;
                    case WPFLineAlignment.Center:
                        startY += -formattedtext.Baseline + ascent * 2 / 4 + layoutRect.Height / 2;
                        break;
                    case WPFLineAlignment.Far:
                        startY += -formattedtext.Baseline - descent + layoutRect.Height;
                        break;
                    case WPFLineAlignment.BaseLine:
                        // Subtracting the baseline distance moves the top-left origin up so the
                        // baseline lands on layoutRect.Y.
                        startY -= formattedtext.Baseline;
                        break;
                }

                Geometry textGeometry = formattedtext.BuildGeometry(new Point(startX, startY));
                Geometry.AddGeometry(textGeometry);
        }

        public void CloseFigure()
        {
                PathFigure model = CurrentPathFigure;
                // An empty figure is left open and the flag is not set. Closing adds the implied
                // edge back to the figure's start point.
                if (model.Segments.Count > 0)
                {
                    model.IsClosed = true;
                    _hasCloseFigure = true;
                }
        }

        public void StartFigure()
        {
                PathFigure model = CurrentPathFigure;
                // StartFigure itself adds a figure only when the current one already holds
                // segments.
                if (model.Segments.Count != 0)
                {
                    model = new PathFigure();
                    Geometry.Figures.Add(model);
                }
        }

        internal FillMode FillMode
        {
                get { return _fillMode; }
                set {
                     _fillMode = value;
                    // Winding maps to Nonzero; every other mode maps to EvenOdd.
                    Geometry.FillRule = value == FillMode.Winding ? FillRule.Nonzero : FillRule.EvenOdd; 
                }
        }

        /// <summary>
        /// <para>Changes each curve segment in this path into a sequence of straight lines</para>
        /// </summary>
        public void Flatten()
        {
				// Curves become line segments in a new PathGeometry that replaces Geometry, so
				// references to the old object no longer track this path.
				Geometry = Geometry.GetFlattenedPathGeometry();
        }
        public void Flatten(System.Windows.Media.Matrix matrix)
        {
				Geometry = Geometry.GetFlattenedPathGeometry();
                // The matrix replaces the flattened geometry's transform instead of being added to
                // tg.
                Geometry.Transform = new MatrixTransform(matrix);
        }
        public void Flatten(System.Windows.Media.Matrix matrix, double flatness)
        {
                Geometry = Geometry.GetFlattenedPathGeometry();
                // An identity matrix leaves the transform of the flattened geometry as it is.
                if (!matrix.IsIdentity)
                {
                    Geometry.Transform = new MatrixTransform(matrix);
                }
        }

        /// <summary>
        /// <para>Widens this path by the specified pen. 
        /// The widened path represents the area that is covered when this path is drawn with the specified pen</para>
        /// </summary>
        /// <param name="pen">System.Windows.Media.Pen that specifies the width used in widening the curve</param>
        public void Widen(System.Windows.Media.Pen pen)
        {
				// Geometry is replaced by the outline of the area the pen would cover, so later
				// Add calls extend that outline rather than the original figures.
				Geometry = Geometry.GetWidenedPathGeometry(pen);
        }

        public void Widen(System.Windows.Media.Pen pen, System.Windows.Media.Matrix matrix)
        {
				Geometry = Geometry.GetWidenedPathGeometry(pen);
        }

        public void Widen(System.Windows.Media.Pen pen, System.Windows.Media.Matrix matrix, double flatness)
        {
				Geometry = Geometry.GetWidenedPathGeometry(pen);
        }

        private BezierSegment computeBezier(Point previous, Point start, Point end, Point next, double tension)
        {

                // The controls are start + t·(end − previous) and end − t·(next − start). With
                // previous=(0,0), start=(0,0), end=(10,0), next=(20,10) and t=1/6, they come to
                // (1.667, 0) and (6.667, −1.667).
                BezierSegment bz = new BezierSegment(new Point(start.X + tension * (end.X - previous.X), start.Y + tension * (end.Y - previous.Y)),
                                                          new Point(end.X - tension * (next.X - start.X), end.Y - tension * (next.Y - start.Y)),
                                                            new Point(end.X, end.Y), true);
                // The end point moves even before the caller adds the segment, so each curve
                // method ends with it at the last segment's end.
                _lastPoint = new Point(end.X, end.Y);
                return bz;
        }

        private PathGeometry computeGeometry(Point[] points, FillMode fillMode, bool closed)
        {
            PolyLineSegment model1 = new PolyLineSegment();
            int count = points.Length;
            // Points after the first form one polyline segment, and the first point is the figure
            // start.
            for (int idx = 1; idx < count; idx++)
            {
                model1.Points.Add(new Point(points[idx].X, points[idx].Y));
            }
            model1.IsStroked = true;
                PathFigure model2 = new PathFigure();
                model2.StartPoint = new Point(points[0].X, points[0].Y);
                model2.Segments.Add(model1);
                model2.IsClosed = closed;
                _lastPoint = new Point(points[points.Length - 1].X, points[points.Length - 1].Y);
                PathGeometry model3 = new PathGeometry();
				// Winding maps to Nonzero and anything else to EvenOdd, as in the FillMode setter.
				model3.FillRule = fillMode == FillMode.Winding ? FillRule.Nonzero : FillRule.EvenOdd;
                model3.Figures.Add(model2);
                return model3;
        }

        public static ArcSegment CreateArcSegment(double x, double y, double width, double height, double startAngle, double sweepAngle, out Point startPoint)
        {
            double xradius, yradius, centerX, centerY, sinTheta1, sinTheta2, cosTheta1, cosTheta2;

            double sa = startAngle;
            // Negative starts are raised by whole turns: −90 gains 360 to give 270, and −450 gains
            // 720 to give 270.
            while (sa < 0)  // If startAngle smaller than 0 it is normalized to the range 0 to 360. This doesn't change the curve or the Mathematics.
                sa += (1 + Math.Floor(Math.Abs(sa) / 360)) * 360;

            // Values above 360 drop whole turns, so 450 becomes 90; exactly 360 is left as it is.
            if (sa > 360)
                sa = sa - (Math.Floor(sa / 360)) * 360;

            // Sweeps beyond a full turn are clamped to ±360.
            if (Math.Abs(sweepAngle) >= 360)
                sweepAngle = Math.Sign(sweepAngle) * 360;

            // The end angle comes from the unnormalized start plus the clamped sweep and is then
            // normalized the same way, so startAngle 30 with sweep −90 gives −60 and then 300.
            double ea = startAngle + sweepAngle;

            while (ea < 0)  // If ea smaller than 0 it is normalized to the range 0 to 360. This doesn't change the curve or the Mathematics.
                ea += (1 + Math.Floor(Math.Abs(ea) / 360)) * 360;

            if (ea > 360)
                ea = ea - (Math.Floor(ea / 360)) * 360;

            // A start of exactly 360 is set to 0 whenever the normalized end is positive.
            if (sa == 0 && ea < 0)
                sa = 360;
            else if (sa == 360 && ea > 0)
                sa = 0;

            // The bounding box gives the radii and center; for x=0, y=0, width 200, height 100 the
            // center is (100, 50) and the radii are 100 and 50.
            xradius = width / 2;
            yradius = height / 2;
            centerX = x + xradius;
            centerY = y + yradius;

            // For a circle the ray angle and the parametric angle are the same, so the degrees are
            // only converted to radians.
            if (width == height)
            {
                sa *= Deg2Rad;
                ea *= Deg2Rad;
            }
            else
            {
                // for an ellipse the angles are converted into the parametric angles of the ellipse
                sa *= Deg2Rad;
                sinTheta1 = Math.Sin(sa);
                // Angles whose sine is near zero lie on the major axis and are kept unchanged.
                // Otherwise the ray angle θ becomes the parameter whose point lies on that ray;
                // for radii 100 and 50 at 45°, atan(0.5) ≈ 0.4636 gives ≈ 1.1071, the point (44.7,
                // 44.7) from the center.
                if (Math.Abs(sinTheta1) > 1e-10)
                {
                    if (sa < Math.PI)
                        sa = πHalf - Math.Atan(yradius * Math.Cos(sa) / (xradius * sinTheta1));
                    else
                        sa = 4.71238898038469 - Math.Atan(yradius * Math.Cos(sa) / (xradius * sinTheta1));
                }

                ea *= Deg2Rad;
                sinTheta2 = Math.Sin(ea);
                if (Math.Abs(sinTheta2) > 1e-10)
                {
                    if (ea < Math.PI)
                        ea = πHalf - Math.Atan(yradius * Math.Cos(ea) / (xradius * sinTheta2));
                    else
                        ea = 4.71238898038469 - Math.Atan(yradius * Math.Cos(ea) / (xradius * sinTheta2));
                }
            }

            sinTheta1 = Math.Sin(sa);
            cosTheta1 = Math.Cos(sa);
            sinTheta2 = Math.Sin(ea);
            cosTheta2 = Math.Cos(ea);

            // starting point coordinates
            startPoint = new Point(centerX + xradius * cosTheta1, centerY + yradius * sinTheta1);

            Point endPoint = new Point(centerX + xradius * cosTheta2, centerY + yradius * sinTheta2);
            Size size = new Size(xradius, yradius);

            // The large-arc flag uses the clamped sweep, not the normalized angles, because the
            // end points alone cannot tell the two arcs apart.
            bool isLargeArc = Math.Abs(sweepAngle) >= 180;

            // A positive sweep runs clockwise; zero and negative sweeps run counterclockwise.
            SweepDirection direction = (sweepAngle > 0) ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
            bool isStroked = true;
            ArcSegment arc = new ArcSegment(endPoint, size, 0, isLargeArc, direction, isStroked);
            return arc;
        }
    }
}

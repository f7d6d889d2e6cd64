/*
 * Builds a WPF PathGeometry incrementally through an API of AddLine, AddBezier, AddArc,
 * AddRectangle and similar calls, keeping one current PathFigure that each call extends. Most Add
 * methods either begin the current figure at their first point or, when it already has segments,
 * join their first point to the figure's current end with a straight segment. StartFigure and
 * CloseFigure control where one figure ends and the next begins, and the figureClosed flag feeds
 * CurrentPathFigure's choice of whether to append a fresh figure. Transforms accumulate in one
 * TransformGroup that is reassigned to the geometry after each addition, and lastPoint records the
 * end of the latest line or curve.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using LanvoDex.Actions;
using LanvoDex.General.Render.SLSystem;
using LanvoDex.General.Render.SLSystem.Text;

namespace LanvoDex.General.Render.Graphics
{
    public sealed class WPFGraphicsPath
    {
        /// <summary>
        /// Multiplier from degrees to radians (π/180); CreateArcSegment uses it together with πHalf
        /// when converting angles.
        /// </summary>
        public const double Deg2Rad = 1.74532925199432957e-002;
        public const double πHalf = 1.5707963267948966;
        /// <summary>
        /// The geometry that every Add method writes into; internal so that other rendering code in
        /// the assembly can read it directly.
        /// </summary>
        internal PathGeometry Geometry;
        /// <summary>
        /// Set by CloseFigure once a figure with segments is closed; CurrentPathFigure reads it to
        /// decide whether to append a new figure.
        /// </summary>
        bool figureClosed;
        /// <summary>
        /// End point of the most recent line or curve, exposed by EndPoint and GetLastPoint; AddArc
        /// and the rectangle methods do not move it.
        /// </summary>
        Point lastPoint;
        Transform transform;
        FillMode fillMode;
        /// <summary>
        /// Children of this group are applied in the order they were added, so each Set*Transform
        /// call composes after the earlier ones.
        /// </summary>
        TransformGroup transformGroup=new TransformGroup();
        /// <summary>
        /// Starts with an empty geometry whose transform is the empty group, so later Set*Transform
        /// calls only need to append children.
        /// </summary>
        public WPFGraphicsPath()
        {
            this.Geometry=new PathGeometry();
            this.transformGroup =new TransformGroup();
            this.Transform = this.transformGroup;
        }

        /// <summary>
        /// The setter appends the given group as one more child instead of replacing the existing
        /// group, then reassigns the group to the geometry.
        /// </summary>
        public TransformGroup TransformGroup
        {
            get
            {
                return this.transformGroup;
            }
            set
            {
                this.transformGroup.Children.Add(value);
                this.Transform = this.transformGroup;
            }
        }

        /// <summary>
        /// Guarantees callers a figure to write into: with no figures yet it creates one, and after
        /// a figure has been closed an empty last figure causes another to be appended.
        /// </summary>
        private PathFigure CurrentPathFigure
        {
            get
            {
                int count = this.Geometry.Figures.Count;
                if (count == 0)
                {
                    this.Geometry.Figures.Add(new PathFigure());
                    count++;
                }
                else if (this.figureClosed && this.Geometry.Figures[count - 1].Segments.Count == 0)
                {
                    this.Geometry.Figures.Add(new PathFigure());
                    count++;
                }
                return this.Geometry.Figures[count - 1];
            }
        }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so the clone shares this path's PathGeometry
        /// and TransformGroup; figures or transforms added through either object show up in both.
        /// </summary>
        public WPFGraphicsPath Clone()
        {
            WPFGraphicsPath graphicsPath = (WPFGraphicsPath)this.MemberwiseClone();
            graphicsPath.Geometry = this.Geometry;
            return graphicsPath;
        }

        /// <summary>
        /// The getter reads the geometry's transform rather than the private field, so it reflects
        /// any later direct assignment such as the one made by Flatten(Matrix).
        /// </summary>
        public Transform Transform
        {
            get
            { 
                return this.Geometry.Transform;
            }
            set
            {
                this.transform = value;
                this.Geometry.Transform = value;
            }
        }

        /// <summary>
        /// Appends a scale to the group; for example SetScaleTransform(2, 2) followed by
        /// SetTranslateTransform(10, 0) doubles coordinates first and then shifts them by 10 along
        /// x.
        /// </summary>
        public void SetScaleTransform(double scaleX, double scaleY)
        {
            ScaleTransform st = new ScaleTransform();
            st.ScaleX=scaleX;
            st.ScaleY=scaleY;
            
            // Reassigning the group after each addition keeps it on the geometry even if Flatten
            // replaced Geometry.Transform in the meantime.
            this.transformGroup.Children.Add(st);
            this.Transform = this.transformGroup;
        }

        public void SetMatrixTransform(Matrix matrix)
        {
            MatrixTransform mt = new MatrixTransform();
            mt.Matrix = matrix;
            this.transformGroup.Children.Add(mt);
            this.Transform = this.transformGroup;
        }

        public void SetTranslateTransform(double X,double Y)
        {
            TranslateTransform tt = new TranslateTransform();
            tt.X = X;
            tt.Y = Y;

            this.transformGroup.Children.Add(tt);
            this.Transform = this.transformGroup;
        }

        public void SetRotateTransform(double angle)
        {
            RotateTransform rt = new RotateTransform();
            rt.Angle = angle;

            this.transformGroup.Children.Add(rt);
            this.Transform = this.transformGroup;
        }
        public void SetSkewTransform(double angleX,double angleY)
        {
            SkewTransform skewtransform = new SkewTransform();
            skewtransform.AngleX = angleX;
            skewtransform.AngleY = angleY;

            this.transformGroup.Children.Add(skewtransform);
            this.Transform = this.transformGroup;
        }
        public Point EndPoint
        {
            get
            {
                return this.lastPoint;
            }
            set
            {
                this.lastPoint = value;
            }
        }

        /// <summary>
        /// Reading this goes through CurrentPathFigure, so on an empty path it creates a figure and
        /// returns that figure's default start point.
        /// </summary>
        public Point StartPoint
        {
            get
            {
                return this.CurrentPathFigure.StartPoint;
            }
        }

        public Point GetLastPoint()
        {
            return this.lastPoint;
        }
        /// <summary>
        /// Returns a new empty path and leaves this instance's figures and transforms untouched;
        /// callers must use the returned object.
        /// </summary>
        public WPFGraphicsPath Reset()
        {
            return new WPFGraphicsPath();
        }

        public void AddLine(Point pt1, Point pt2)
        {
            this.AddLine(pt1.X, pt1.Y, pt2.X, pt2.Y);
        }

        public void AddLine(int x1, int y1, int x2, int y2)
        {
            this.AddLine((double) x1, (double) y1, (double) x2, (double) y2);
        }

        /// <summary>
        /// Builds the segment from (x1,y1) to (x2,y2) on the current figure, updating lastPoint to
        /// the second point.
        /// </summary>
        public void AddLine(double x1, double y1, double x2, double y2)
        {
            PathFigure pathFigure = this.CurrentPathFigure;
            // An empty figure takes pt1 as its start, so the line is one segment; for example
            // AddLine(0,0,10,0) on a new path starts at (0,0) with one segment to (10,0).
            if (pathFigure.Segments.Count == 0)
            {
                pathFigure.StartPoint = new Point(x1, y1);
                LineSegment lineSegment = new LineSegment();
                lineSegment.Point = new Point(x2, y2);

                pathFigure.Segments.Add(lineSegment);
                this.lastPoint = new Point(x2, y2);
            }
            else
            {
                // A figure that already has segments is joined to pt1 by an extra straight segment
                // before the requested line, so consecutive AddLine calls form one connected
                // polyline.
                LineSegment lineSegment = new LineSegment();
                lineSegment.Point = new Point(x1, y1);
                LineSegment lineSegment2 = new LineSegment();
                lineSegment2.Point = new Point(x2, y2);
                pathFigure.Segments.Add(lineSegment);
                pathFigure.Segments.Add(lineSegment2);
                this.lastPoint = new Point(x2, y2);
            }
        }

        /// <summary>
        /// Adds a polyline through the points; null throws ArgumentNullException and an empty array
        /// changes nothing.
        /// </summary>
        public void AddLines(Point[] points)
        {
            if (points == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("ᔒᰔ⸖☘⌚⌞⸢ℤⰦⅨ⍪␬⴮ᰰᴲ䍴㕶⑸㉺㱼㵾㥀㽂㹄㵆㝈㝊㑌㹎㑐⑒㽔㍖㭘㩚㕜ⱞⵠ㑢㝤⭦", 19));
            }
            int num = points.Length;
            if (num == 0)
            {
                return;
            }
            PathFigure path = this.CurrentPathFigure;
            // On an empty figure the first point becomes the start and only the rest become
            // segments, so a one-point array just moves the start point and leaves lastPoint
            // unchanged.
            if (path.Segments.Count == 0)
            {
                path.StartPoint = new Point(points[0].X, points[0].Y);
                for (int k = 1; k < num; k++)
                {
                    LineSegment segment = new LineSegment();
                    segment.Point = new Point(points[k].X, points[k].Y);
                    path.Segments.Add(segment);
                    this.lastPoint = new Point(points[k].X, points[k].Y);
                }
            }
            else
            {
                // On a figure with segments every point, including the first, becomes a line
                // segment from the previous end.
                for (int j = 0; j < num; j++)
                {
                    LineSegment segment2 = new LineSegment();
                    segment2.Point = new Point(points[j].X, points[j].Y);
                    path.Segments.Add(segment2);
                    this.lastPoint = new Point(points[j].X, points[j].Y);
                }
            }
        }

        public void AddBezier(Point pt1, Point pt2, Point pt3, Point pt4)
        {
            this.AddBezier(pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
        }

        public void AddBezier(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
        {
            this.AddBezier((double) x1, (double) y1, (double) x2, (double) y2, (double) x3, (double) y3, (double) x4, (double) y4);
        }

        /// <summary>
        /// Adds one cubic Bézier from (x1,y1) through control points (x2,y2) and (x3,y3) to
        /// (x4,y4), and sets lastPoint to (x4,y4).
        /// </summary>
        public void AddBezier(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
        {
            PathFigure figure = this.CurrentPathFigure;
            if (figure.Segments.Count == 0)
            {
                figure.StartPoint = new Point(x1, y1);
            }
            else
            {
                // Connects the existing figure's end to the curve's start with a straight segment,
                // because a BezierSegment always starts at the figure's current point.
                LineSegment segment = new LineSegment();
                segment.Point = new Point(x1, y1);
                figure.Segments.Add(segment);
            }
            BezierSegment segment2 = new BezierSegment();
            segment2.Point1 = new Point(x2, y2);
            segment2.Point2 = new Point(x3, y3);
            segment2.Point3 = new Point(x4, y4);
            figure.Segments.Add(segment2);
            this.lastPoint = new Point(x4, y4);
        }

        /// <summary>
        /// Treats the array as a start point followed by groups of three points, each group being
        /// two control points and an end point.
        /// </summary>
        public void AddBeziers(Point[] points)
        {
            if (points == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("ᔒ㨔␖㨘⌚㼜␞⬠™㽤⁦㽨⸪㑬℮ⅰⴲ❴㭶㩸ᕺ㱼㉾㉀ぁㅄ㙆䡈㝊⑌㍎㉐㩒㕔⥖㩘⥚㭜㩞㙠㱢Ⅴ✦✨㥪⍬⍮㑰⹲㙴", 19));
            }
            // Accepts only lengths of the form 3n + 1 with n at least 1; for example 4 or 7 points
            // pass, while 5 or 6 throw ArgumentException.
            if (points.Length < 4 || (points.Length - 1) % 3 != 0)
            {
                throw new ArgumentException(PdfNamedAction.b("ᰒ㬔㔖⌘☚⌜⍞⍠™⁤╦⍨巪琬㉮Ɒ⍲ⱴ⹶❸ㅺ㑼ㅾゼ㵀㹂㹄ㅆ㝈㉊㩌㥎呐㥒⭔ㅖ㍘㩚ⵜ㵞㍠㜢㝤㉦⁨〪猬㙮上㱲㥴㭶", 19));
            }
            PathFigure figure = this.CurrentPathFigure;
            if (figure.Segments.Count == 0)
            {
                figure.StartPoint = new Point(points[0].X, points[0].Y);
            }
            else
            {
                LineSegment segment = new LineSegment();
                segment.Point = new Point(points[0].X, points[0].Y);
                figure.Segments.Add(segment);
            }
            // Steps three points at a time; with 7 points the loop makes two Béziers, from indices
            // 1–3 and 4–6, ending with lastPoint at points[6].
            int i = 1;
            while (i < points.Length)
            {
                BezierSegment segment2 = new BezierSegment();
                segment2.Point1 = new Point(points[i].X, points[i].Y);
                segment2.Point2 = new Point(points[i + 1].X, points[i + 1].Y);
                segment2.Point3 = new Point(points[i + 2].X, points[i + 2].Y);
                figure.Segments.Add(segment2);
                this.lastPoint = new Point(points[i + 2].X, points[i + 2].Y);
                i += 3;
            }
        }

        public void AddCurve(Point[] points)
        {
            this.AddCurve(points, 0.5);
        }

        /// <summary>
        /// Converts the points into a cardinal spline made of count − 1 cubic Béziers that pass
        /// through every point; fewer than two points throws ArgumentException.
        /// </summary>
        public void AddCurve(Point[] points, double tension)
        {
            int count = points.Length;
            if (count < 2)
            {
                throw new ArgumentException(PdfNamedAction.b("庒ᰔⰖᔘᤚmłॠ⁢❤⍦⵨⭪汬㥮⭰㍲됴⑶㱸❺㝼㵾㡀㩂いⅆ㙈㙊㵌⥎㱐㉒⥔∖⡘⩚坜ෞ㥠ぢ㽤㑦ㅨ㑪㭬㽮慰㹲㙔⅖⭘", 11));
            }
            // Dividing by three turns the cardinal tension into the Bézier control-point factor
            // used by CreateBezierSegment; the default 0.5 becomes about 0.1667.
            tension /= 3.0;
            PathFigure path = this.CurrentPathFigure;
            if (path.Segments.Count == 0)
            {
                path.StartPoint = new Point(points[0].X, points[0].Y);
            }
            else
            {
                LineSegment segment = new LineSegment();
                segment.Point = new Point(points[0].X, points[0].Y);
                path.Segments.Add(segment);
            }
            // With two points the previous and next neighbours are the points themselves, so both
            // control points lie on the line between them.
            if (count == 2)
            {
                path.Segments.Add(this.CreateBezierSegment(points[0], points[0], points[1], points[1], tension));
                return;
            }
            // The first segment has no point before points[0], so points[0] serves as its own
            // previous neighbour.
            path.Segments.Add(this.CreateBezierSegment(points[0], points[0], points[1], points[2], tension));
            int index = 1;
            // Middle segments take their neighbours from the array; with 3 points the loop does
            // not run and only the first and last segments are added.
            while (index < count - 2)
            {
                path.Segments.Add(this.CreateBezierSegment(points[index - 1], points[index], points[index + 1], points[index + 2], tension));
                index++;
            }
            // The last segment has no point after the end, so points[count − 1] stands in as its
            // own next neighbour.
            path.Segments.Add(this.CreateBezierSegment(points[count - 3], points[count - 2], points[count - 1], points[count - 1], tension));
        }

        public void AddCurve(Point[] points, int offset, int numberOfSegments, float tension)
        {
            this.AddCurve(points, offset, numberOfSegments, tension);
        }

        public void AddArc(Rect rect, double startAngle, double sweepAngle)
        {
            this.AddArc(rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
        }

        public void AddArc(int x, int y, int width, int height, int startAngle, int sweepAngle)
        {
            this.AddArc((double) x, (double) y, (double) width, (double) height, (double) startAngle, (double) sweepAngle);
        }

        /// <summary>
        /// Appends an elliptical arc of the box (x, y, width, height); only an empty figure gets
        /// the arc's start point as its start, otherwise the arc is drawn from the figure's current
        /// end.
        /// </summary>
        public void AddArc(double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            Point point;
            PathFigure figure = this.CurrentPathFigure;
            ArcSegment segment = CreateArcSegment(x, y, width, height, startAngle, sweepAngle, out point);
            if (figure.Segments.Count == 0)
            {
                figure.StartPoint = point;
            }
            figure.Segments.Add(segment);
        }

        /// <summary>
        /// Adds an SVG-style arc from point1 to point2 with the given radii, rotation, large-arc
        /// flag and sweep direction, joining point1 by a line when the figure already has segments.
        /// </summary>
        public void AddArc(Point point1, Point point2, Size size, double rotationAngle, bool isLargeArg, SweepDirection sweepDirection)
        {
            PathFigure figure = this.CurrentPathFigure;
            if (figure.Segments.Count == 0)
            {
                figure.StartPoint = point1;
            }
            else
            {
                LineSegment segment = new LineSegment();
                segment.Point = point1;
                figure.Segments.Add(segment);
            }
            ArcSegment segment2 = new ArcSegment();
            segment2.Point = point2;
            segment2.Size = size;
            segment2.RotationAngle = rotationAngle;
            segment2.IsLargeArc = isLargeArg;
            segment2.SweepDirection = sweepDirection;

            figure.Segments.Add(segment2);
        }

        /// <summary>
        /// Puts the rectangle in its own figure: StartFigure separates it from earlier segments and
        /// CloseFigure adds the fourth edge back to the top-left corner.
        /// </summary>
        public void AddRectangle(Rect rect)
        {
            this.StartFigure();
            PathFigure pathFigure = this.CurrentPathFigure;
            // Corners go top-left, top-right, bottom-right, bottom-left, which is clockwise in
            // WPF's y-down coordinates.
            pathFigure.StartPoint = new Point(rect.X, rect.Y);

            LineSegment lineSegment1 = new LineSegment();
            lineSegment1.Point = new Point(rect.X + rect.Width, rect.Y);

            LineSegment lineSegment2 = new LineSegment();
            lineSegment2.Point = new Point(rect.X + rect.Width, rect.Y + rect.Height);

            LineSegment lineSegment3 = new LineSegment();
            lineSegment3.Point = new Point(rect.X, rect.Y + rect.Height);

            pathFigure.Segments.Add(lineSegment1);
            pathFigure.Segments.Add(lineSegment2);
            pathFigure.Segments.Add(lineSegment3);
            this.CloseFigure();
        }

        public void AddRectangle(int x, int y, int width, int height)
        {
            this.AddRectangle(new Rect((double)x,(double)y,(double) width,(double) height));
        }

        public void AddRectangle(double x, double y, double width, double height)
        {
            this.AddRectangle(new Rect(x, y, width, height));
        }

        /// <summary>
        /// Same outline as AddRectangle, with each rectangle in its own closed figure; an empty
        /// array adds nothing.
        /// </summary>
        public void AddRectangles(Rect[] rects)
        {
            int count = rects.Length;
            for (int j = 0; j < count; j++)
            {
                this.StartFigure();
                PathFigure figure = this.CurrentPathFigure;
                Rect rect = rects[j];
                figure.StartPoint = new Point(rect.X, rect.Y);

                LineSegment segment = new LineSegment();
                segment.Point = new Point(rect.X + rect.Width, rect.Y);

                LineSegment segment2 = new LineSegment();
                segment2.Point = new Point(rect.X + rect.Width, rect.Y + rect.Height);

                LineSegment segment3 = new LineSegment();
                segment3.Point = new Point(rect.X, rect.Y + rect.Height);

                figure.Segments.Add(segment);
                figure.Segments.Add(segment2);
                figure.Segments.Add(segment3);
                this.CloseFigure();
            }
        }

        public void AddRoundedRectangle(Rect rect, Size ellipseSize)
        {
            this.AddRoundedRectangle(rect.X, rect.Y, rect.Width, rect.Height, ellipseSize.Width, ellipseSize.Height);
        }

        public void AddRoundedRectangle(int x, int y, int width, int height, int ellipseWidth, int ellipseHeight)
        {
            this.AddRoundedRectangle((double) x, (double) y, (double) width, (double) height, (double) ellipseWidth, (double) ellipseHeight);
        }

        /// <summary>
        /// Builds one closed figure of straight edges and clockwise corner arcs whose radii are
        /// half the given ellipse size.
        /// </summary>
        public void AddRoundedRectangle(double x, double y, double width, double height, double ellipseWidth, double ellipseHeight)
        {
            // For example an ellipse size of 20 × 10 gives corner arcs with radii 10 and 5.
            double Xradius = ellipseWidth / 2.0;
            double YRadius = ellipseHeight / 2.0;
            this.StartFigure();
            PathFigure pathFigure = this.CurrentPathFigure;
            // The figure starts just right of the top-left corner, at (x + Xradius, y), and the
            // last arc, rArc, returns to that point.
            pathFigure.StartPoint = new Point(x + Xradius, y);
            LineSegment top = new LineSegment();
            top.Point=new Point(x + width - Xradius, y); 
            LineSegment line = new LineSegment();
            line.Point =new Point(x + width, y + YRadius); 
            LineSegment bottom = new LineSegment();
            bottom.Point = new Point(x + Xradius, y + height); 
            LineSegment left = new LineSegment();
            left.Point =new Point(x, y + YRadius); 

            ArcSegment arc = new ArcSegment();
            arc.Point = new Point(x + width, y + YRadius);
            arc.Size =new Size(Xradius, YRadius);
            arc.IsLargeArc=false;
            arc.RotationAngle = 0;
            arc.SweepDirection = SweepDirection.Clockwise; 

            ArcSegment segment = new ArcSegment();
            segment.Point = new Point(x + width - Xradius, y + height);
            segment.Size =new Size(Xradius, YRadius);
            segment.IsLargeArc =false;
            segment.RotationAngle =0;
            segment.SweepDirection = SweepDirection.Clockwise; 

            ArcSegment lArc = new ArcSegment();
            lArc.Point =new Point(x, y + height - YRadius);
            lArc.Size =new Size(Xradius, YRadius);
            lArc.IsLargeArc =false;
            lArc.RotationAngle = 0;
            lArc.SweepDirection = SweepDirection.Clockwise; 

            ArcSegment rArc = new ArcSegment();
            rArc.Point =new Point(x + Xradius, y);
            rArc.Size =new Size(Xradius, YRadius);
            rArc.IsLargeArc =false;
            rArc.RotationAngle = 0;
            rArc.SweepDirection = SweepDirection.Clockwise; 

            // Segments are added in drawing order, alternating straight edges and arcs; the order
            // decides the outline, since each segment starts where the previous one ends.
            pathFigure.Segments.Add(top);
            pathFigure.Segments.Add(arc);
            pathFigure.Segments.Add(line);
            pathFigure.Segments.Add(segment);
            pathFigure.Segments.Add(bottom);
            pathFigure.Segments.Add(lArc);
            pathFigure.Segments.Add(left);
            pathFigure.Segments.Add(rArc);
            this.CloseFigure();
        }

        public void AddEllipse(Rect rect)
        {
            this.AddEllipse(rect.X, rect.Y, rect.Width, rect.Height);
        }

        public void AddEllipse(int x, int y, int width, int height)
        {
            this.AddEllipse((double) x, (double) y, (double) width, (double) height);
        }

        public void AddEllipse(double x, double y, double width, double height)
        {
            this.StartFigure();
        }

        public void AddPolygon(Point[] points)
        {
            this.StartFigure();
        }

        public void AddPie(Rect rect, double startAngle, double sweepAngle)
        {
            this.AddPie(rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
        }

        public void AddPie(int x, int y, int width, int height, double startAngle, double sweepAngle)
        {
            this.AddPie((double) x, (double) y, (double) width, (double) height, startAngle, sweepAngle);
        }

        public void AddPie(double x, double y, double width, double height, double startAngle, double sweepAngle)
        { 
        }

        /// <summary>
        /// Builds a closed cardinal spline that wraps from the last point back to the first in its
        /// own figure; null throws, an empty array returns quietly and one point throws
        /// ArgumentException.
        /// </summary>
        public void AddClosedCurve(Point[] points, double tension)
        {
            if (points == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("䥒伔欖㤘ձ䭜㽞⁠Ɫ≤⭦⩨⸪㬬ん㑰㉲㱔ぶ㑸㩺䅼㵾教ㅂㅄ㩆㹈㱊㥌ⵎ⭐㵒ⱔㅖ㽘㹚㝜๞㽠㕢≤㩦⍨∪ⱬ㍮㩰扲塴㭶", 10));
            }
            int count = points.Length;
            if (count == 0)
            {
                return;
            }
            if (count < 2)
            {
                throw new ArgumentException();
            }
            // As in AddCurve, the tension is divided by three to become the control-point factor.
            tension /= 3.0;
            this.StartFigure();
            PathFigure figure = this.CurrentPathFigure;
            figure.StartPoint = new Point(points[0].X, points[0].Y);
            if (count == 2)
            {
                figure.Segments.Add(this.CreateBezierSegment(points[0], points[0], points[1], points[1], tension));
                return;
            }
            // The first segment uses the last point as its previous neighbour so the curve meets
            // itself smoothly at points[0].
            figure.Segments.Add(this.CreateBezierSegment(points[count - 1], points[0], points[1], points[2], tension));
            int index = 1;
            while (index < count - 2)
            {
                figure.Segments.Add(this.CreateBezierSegment(points[index - 1], points[index], points[index + 1], points[index + 2], tension));
                index++;
            }
            // Together with the next line this draws the final two spans, into points[count − 1]
            // and then back to points[0], each wrapping its neighbours around the array ends.
            figure.Segments.Add(this.CreateBezierSegment(points[count - 3], points[count - 2], points[count - 1], points[0], tension));
            figure.Segments.Add(this.CreateBezierSegment(points[count - 2], points[count - 1], points[0], points[1], tension));
        }

        /// <summary>
        /// Copies the other path's figures by round-tripping its geometry through
        /// StringToPathGeometryConverter: ConvertBack yields a path string and
        /// ToPathFigureCollection parses it back into figures, which are appended.
        /// </summary>
        public void AddPath(WPFGraphicsPath path, bool connect)
        {
            StringToPathGeometryConverter converter = new StringToPathGeometryConverter();
            string str =converter.ConvertBack(path.Geometry) as string;
            List<PathFigure> figures = converter.ToPathFigureCollection(str);
            foreach (PathFigure pf in figures)
            {
                this.Geometry.Figures.Add(pf);
            }
        }

        /// <summary>
        /// Every child of the group must be a PathGeometry; the foreach casts each one and throws
        /// InvalidCastException for any other geometry type.
        /// </summary>
        public void AddPath(GeometryGroup pathGroup)
        {
            foreach (PathGeometry pg in pathGroup.Children)
            {
                StringToPathGeometryConverter converter = new StringToPathGeometryConverter();
                string pathStr =converter.ConvertBack(pg) as string;
                List<PathFigure> pfs = converter.ToPathFigureCollection(pathStr);
                foreach (PathFigure pf in pfs)
                {
                    this.Geometry.Figures.Add(pf);
                }
            }
        }

        public void AddString(string s, System.Windows.Media.FontFamily family, System.Windows.FontStyle style, double emSize, Point origin, WPFStringFormat format)
        { 
            this.AddString(s, family, style, emSize, origin, format);
        }

        public void AddString(string s, WPFFontFamily family, WPFFontStyle style, double emSize, Point origin, WPFStringFormat format)
        { 
            Typeface typeface = TextFactory.CreateTypeface(family.FontFamily, style);
            TextFactory.CreateFormattedText(s, typeface, emSize, new SolidColorBrush(Colors.Black));
        }

        /// <summary>
        /// Checks arguments, then measures the font and works out an anchor point inside layoutRect
        /// from the horizontal and vertical alignment of the format.
        /// </summary>
        public void AddString(string s, WPFFontFamily family, WPFFontStyle style, double emSize, Rect layoutRect, WPFStringFormat format)
        {
            if (s == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("૒㨔≖㔘⍚⅜⑞ㅠ㽢Ɽⱦ㭨㹪䱬㝮⁰㝲㹴㥶㍸㑺㡼㥾㩀㱂⅄㍆⁈㹊㱌㉎㭐⍒⭔╖㥘㥚㙜ㅞ①㹢ⱤΩ㵨㭪楬㩮卲ⱴ㽶㱸㥺㝼㵾㡀㩂いㅆ㕈吊䥌㱎", 4));
            }
            if (family == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("ᩒᴔ᜖⅘⑚ㅜ㽞⁠ⰢⅤᨦḨ䵪小ぬㅮⱰ㥲㱴⍶ⱸ㱺㱼㙾㉀㵂㙄ⅆⅈ", 4));
            }
            // Baseline alignment is refused for a layout rectangle with height, because there the
            // string is placed by its baseline rather than inside a box.
            if (format != null && format.LineAlignment == WPFLineAlignment.BaseLine && layoutRect.Height != 0.0)
            {
                throw new InvalidOperationException(PdfNamedAction.b("૒℔^猖ౘ⥚≜", 4));
            }
            if (s.Length == 0)
            {
                return;
            }
            // A null format falls back to the generic default, so the alignment switches below
            // always have a value to read.
            if (format == null)
            {
                format = DefaultFormats.GenericDefault();
            }
            FontMetrics metrics = new FontMetrics(family.Name, emSize, style);
            double x = layoutRect.X;
            double y = layoutRect.Y;
            double size = metrics.GetSize();
            // Font metrics are in design units, so they are scaled by size over EmHeight; for
            // example size 12 with Ascent 1800 and EmHeight 2000 gives an ascent of 10.8.
            double ascent = size * metrics.Ascent / metrics.EmHeight;
            double descent = size * metrics.Descent / metrics.EmHeight;
            bool strikeout = (style & WPFFontStyle.Strikeout) != 0;
            bool underline = (style & WPFFontStyle.Underline) != 0;

            Typeface typeface = TextFactory.CreateTypeface(family.FontFamily, style);
            FormattedText text = TextFactory.CreateFormattedText(s, typeface, emSize, new SolidColorBrush(Colors.Black));

            // Near keeps x at the left edge, Center moves it to the middle and Far to the right
            // edge, matching the TextAlignment set on the formatted text.
            WPFStringAlignment align = format.Alignment;
            switch (align)
            {
                case WPFStringAlignment.Near:
                    text.TextAlignment = TextAlignment.Left;
                    break;
                case WPFStringAlignment.Center:
                    x += layoutRect.Width / 2.0;
                    text.TextAlignment = TextAlignment.Center;
                    break;
                case WPFStringAlignment.Far:
                    x += layoutRect.Width;
                    text.TextAlignment = TextAlignment.Right;
                    break;
            }
            WPFLineAlignment lineAlignment = format.LineAlignment;
            switch (lineAlignment)
            {
                case WPFLineAlignment.Near:
                    y += ascent;
                    break;
                case WPFLineAlignment.Center:
                    // Moves from the text's top to its baseline and then down to the box's middle,
                    // offset by half the ascent; ascent * 2 / 4 equals ascent / 2.
                    y += -text.Baseline + (ascent * 2.0) / 4.0 + layoutRect.Height / 2.0;
                    break;
                case WPFLineAlignment.Far:
                    // Places the baseline so that the descent ends at the bottom of the box.
                    y += -text.Baseline - descent + layoutRect.Height;
                    break;
                case WPFLineAlignment.BaseLine:
                    // Baseline alignment treats the box's y as the baseline, so the top moves up
                    // by the formatted text's baseline offset.
                    y -= text.Baseline;
                    break;
            }
        }


        /// <summary>
        /// An empty figure is left open and does not set figureClosed, so closing twice or closing
        /// before adding anything has no effect.
        /// </summary>
        public void CloseFigure()
        {
            PathFigure currentPathFigure = this.CurrentPathFigure;
            if (currentPathFigure.Segments.Count != 0)
            {
                currentPathFigure.IsClosed = true;
                this.figureClosed = true;
            }
        }

        /// <summary>
        /// Appends a new figure only when the current one already has segments; an empty current
        /// figure is reused as it is.
        /// </summary>
        public void StartFigure()
        {
            PathFigure currentPathFigure = this.CurrentPathFigure;
            if (currentPathFigure.Segments.Count != 0)
            {
                PathFigure pathFigure = new PathFigure();
                this.Geometry.Figures.Add(pathFigure);
            }
        }

        internal FillMode FillMode
        {
            get
            {
                return this.fillMode;
            }
            set
            {
                this.fillMode = value;
               
                // Winding maps to WPF's Nonzero rule and every other fill mode to EvenOdd;
                // CreatePolygon uses the same mapping.
                this.Geometry.FillRule = (value == FillMode.Winding) ? FillRule.Nonzero : FillRule.EvenOdd;
            }
        }

        public void Flatten()
        {
        }

        /// <summary>
        /// Replaces the geometry's transform with the given matrix, which takes the accumulated
        /// TransformGroup off the geometry until a later Set*Transform call reassigns it.
        /// </summary>
        public void Flatten(Matrix matrix)
        {
            MatrixTransform mt = new MatrixTransform();
            mt.Matrix = matrix;
            this.Geometry.Transform = mt;
        }

        public void Flatten(Matrix matrix, double flatness)
        {
            // An identity matrix leaves the current transform in place; any other matrix replaces
            // it, as in the single-argument overload.
            if (!matrix.IsIdentity)
            {
                MatrixTransform mt = new MatrixTransform();
                mt.Matrix = matrix;
                this.Geometry.Transform = mt;
            }
        }

        public void Widen(Pen pen)
        { 
        }

        public void Widen(Pen pen, Matrix matrix)
        { 
        }

        public void Widen(Pen pen, Matrix matrix, double flatness)
        {
        }

        /// <summary>
        /// Converts one cardinal spline span from start to end into a cubic Bézier, using the
        /// neighbouring points to set the tangents, and records end as lastPoint.
        /// </summary>
        BezierSegment CreateBezierSegment(Point previous, Point start, Point end, Point next, double tension)
        {
            BezierSegment segment = new BezierSegment();
           
            // The first control point leaves start along the direction from previous to end; for
            // example with factor 0.1667, previous (0,0), start (0,0) and end (30,0) it lands at
            // (5,0).
            double X = start.X + (tension * (end.X - previous.X));
            double Y = start.Y + (tension * (end.Y - previous.Y));

            segment.Point1 = new Point(X, Y);

           
            // The second control point arrives at end along the direction from start to next;
            // continuing the example with next (60,30) it lands at (30 − 10, 0 − 5) = (20,−5).
            X = end.X - (tension * (next.X - start.X));
            Y = end.Y - (tension * (next.Y - start.Y));

            segment.Point2 = new Point(X, Y);

            segment.Point3 = new Point(end.X, end.Y);

            this.lastPoint = new Point(end.X, end.Y);
            return segment;
        }

        /// <summary>
        /// Builds a separate PathGeometry holding one polyline figure rather than writing into this
        /// path; an empty array throws IndexOutOfRangeException when reading points[0].
        /// </summary>
        PathGeometry CreatePolygon(Point[] points, FillMode fillMode, bool closed)
        {
            PolyLineSegment segment = new PolyLineSegment();
            int count = points.Length;
            for (int index = 1; index < count; index++)
            {
                segment.Points.Add(new Point(points[index].X, points[index].Y));
            }
            PathFigure figure = new PathFigure();
            figure.StartPoint = new Point(points[0].X, points[0].Y);
            figure.Segments.Add(segment);
            figure.IsClosed = closed;
            this.lastPoint = new Point(points[points.Length - 1].X, points[points.Length - 1].Y); 
            PathGeometry geometry = new PathGeometry();
            geometry.FillRule = (fillMode == FillMode.Winding) ? FillRule.Nonzero : FillRule.EvenOdd;
            geometry.Figures.Add(figure);
            return geometry;
        }

        /// <summary>
        /// Works out the start point and the ArcSegment for an arc of the ellipse inscribed in the
        /// box, with angles in degrees measured clockwise from the positive x axis.
        /// </summary>
        public static ArcSegment CreateArcSegment(double x, double y, double width, double height, double startAngle, double sweepAngle, out Point startPoint)
        {
            double startingAngle = startAngle;
            // Brings negative start angles into range by whole turns; for example −30 gets one
            // turn added and becomes 330.
            if (startingAngle < 0.0)
            {
                startingAngle += (1.0 + Math.Floor(Math.Abs(startingAngle) / 360.0)) * 360.0;
            }
            else if (startingAngle > 360.0)
            {
                // Start angles above 360 lose whole turns; for example 450 becomes 90.
                startingAngle -= Math.Floor(startingAngle / 360.0) * 360.0;
            }
            // Sweeps of a full turn or more are clamped to ±360 so the large-arc flag and
            // direction stay meaningful.
            if (Math.Abs(sweepAngle) >= 360.0)
            {
                sweepAngle = Math.Sign(sweepAngle) * 360;
            }
            // The end angle is computed from the caller's startAngle plus the clamped sweep and
            // then brought into range in the same way as the start.
            double endingAngle = startAngle + sweepAngle;
            if (endingAngle < 0.0)
            {
                endingAngle += (1.0 + Math.Floor(Math.Abs(endingAngle) / 360.0)) * 360.0;
            }
            else if (endingAngle > 360.0)
            {
                endingAngle -= Math.Floor(endingAngle / 360.0) * 360.0;
            }
            if (startingAngle == 0.0 && endingAngle < 0.0)
            {
                startingAngle = 360.0;
            }
            else if (startingAngle == 360.0 && endingAngle > 0.0)
            {
                startingAngle = 0.0;
            }

            double xRadius = width / 2.0;
            double yRadius = height / 2.0;
            double xCenter = x + xRadius;
            double yCenter = y + yRadius;

            // On a circle the angle from the centre and the ellipse parameter agree, so a
            // degree-to-radian conversion is enough.
            if (width == height)
            {
                startingAngle *= Deg2Rad;
                endingAngle *= Deg2Rad;
            }
            else
            {
                // On a non-circular ellipse the polar angle is turned into the parameter angle t
                // with tan t = (a/b)·tan θ, so the computed point lies on the ray at the requested
                // angle.
                startingAngle *= Deg2Rad;
                double sinStart0 = Math.Sin(startingAngle);
                // Where the sine is nearly zero (angles of 0 or 180 degrees) the point lies on the
                // x axis, the angle needs no change and the division is avoided.
                if (Math.Abs(sinStart0) > 1E-10)
                {
                    // Angles below π have a positive sine, so the result is offset from πHalf; for
                    // example a 200 × 100 box at 45° gives 1.5708 − atan(50 / 100) ≈ 1.107 rad.
                    if (startingAngle < Math.PI)
                    {
                        startingAngle = πHalf - Math.Atan((yRadius * Math.Cos(startingAngle)) / (xRadius * sinStart0));
                    }
                    else
                    {
                        // Angles from π upward have a negative sine, so the other offset keeps the
                        // result in the same half of the ellipse as the input.
                        startingAngle = 4.71238898038469 - Math.Atan((yRadius * Math.Cos(startingAngle)) / (xRadius * sinStart0));
                    }
                }
                endingAngle *= Deg2Rad;
                double sinEnd0 = Math.Sin(endingAngle);
                if (Math.Abs(sinEnd0) > 1E-10)
                {
                    if (endingAngle < Math.PI)
                    {
                        endingAngle = πHalf - Math.Atan((yRadius * Math.Cos(endingAngle)) / (xRadius * sinEnd0));
                    }
                    else
                    {
                        endingAngle = 4.71238898038469 - Math.Atan((yRadius * Math.Cos(endingAngle)) / (xRadius * sinEnd0));
                    }
                }
            }

            double sinStart = Math.Sin(startingAngle);
            double cosStart = Math.Cos(startingAngle);
            double sinEnd = Math.Sin(endingAngle);
            double cosEnd = Math.Cos(endingAngle);
            // Points come from the parametric form; continuing the 45° example, cos and sin of
            // 1.107 times radii 100 and 50 give an offset of about (44.7, 44.7) from the centre,
            // which lies on the 45° ray.
            startPoint = new Point(xCenter + (xRadius * cosStart), yCenter + (yRadius * sinStart));
            Point point = new Point(xCenter + (xRadius * cosEnd), yCenter + (yRadius * sinEnd));
            Size size = new Size(xRadius, yRadius);
            // Sweeps of 180 degrees or more need the large-arc flag, because WPF otherwise picks
            // the shorter of the two arcs between the points.
            bool isLargeAng = Math.Abs(sweepAngle) >= 180.0;
            // Positive sweeps go clockwise in WPF's y-down coordinates; a zero or negative sweep
            // is treated as counterclockwise.
            SweepDirection sweepDirection = sweepAngle > 0.0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
            return new ArcSegment { Point = point, Size = size, RotationAngle = 0.0, IsLargeArc = isLargeAng, SweepDirection = sweepDirection };
        }
    }
}

partial class PathDataParser2 : System.IDisposable {
    /// <summary>
    /// Splits the text on ';' and returns one integer per entry, in entry order. Within an entry, a
    /// leading group closed by ')' is dropped when a '(' comes before it, and only the text before
    /// the first ',' is parsed. Entries that are empty or fail to parse give 0, because the array
    /// starts zeroed and TryParse writes 0 on failure. For example, "(k)12,3;;7" gives [12, 0, 7].
    /// </summary>
    private int[] ParseIntegerGroups(string text) {
        string item;
        string[] entries;
        int count;
        int[] values;
        int value, open, close;
        string[] parts;
        entries = text.Split(new char[] { ';' });
        count = entries.Length;
        values = new int[count];
        value = 0;
        open = 0;
        close = 0;
        for (int index = 0; index < entries.Length; index++) {
            if (string.IsNullOrEmpty(entries[index]) == false) {
                open = entries[index].IndexOf('(');
                close = entries[index].IndexOf(')');
                item = entries[index];
                // The prefix is cut only when both brackets are present in order. A ')' with no
                // earlier '(' leaves the entry whole, so the parse of that entry yields 0.
                if (open >= 0 && close > open) {
                    item = item.Substring(close + 1, item.Length - close - 1);
                }
                parts = item.Split(new char[] { ',' });
                int.TryParse(parts[0], out value);
                values[index] = value;
            }
        }
        return values;
    }
    /// <summary>
    /// Reads the path commands one at a time and builds a GDI+ GraphicsPath, tracking the current
    /// point, the start of the figure and the last cubic control point. When done, it copies the
    /// points and types into a PdfPath. Coordinates pass through ConvertPoint or ToPoints before
    /// use, and relative commands add the converted offset to the current point.
    /// </summary>
    public LanvoDex.Graphics.PdfPath ParsePathData(string pathData) {

        if (pathData == null) return null;


        // Text that mentions "Path" is treated as a resource reference. Its geometry is converted
        // directly when it has no Figures string; otherwise its Figures text is parsed in place of
        // the input.
        if (pathData.Contains("Path")) {
            LanvoDex.Exporting.XPS.Schema.PathGeometry geometry = null;
            geometry = ResolveResource(pathData) as LanvoDex.Exporting.XPS.Schema.PathGeometry;
            if (geometry.Figures == null) return ConvertToPdfPath(geometry);
            pathData = geometry.Figures;
        }
        pathData = pathData.Trim();
        DashArrayParser parser = new DashArrayParser(pathData);
        parser.lfn(0);
        System.Drawing.PointF current = System.Drawing.PointF.Empty, figureStart = System.Drawing.PointF.Empty;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        char previousCommand = '\0';
        float number;
        System.Drawing.PointF lastControl = System.Drawing.PointF.Empty, point;
        char command;
        System.Collections.Generic.List<System.Drawing.PointF> points;


        // The loop ends when lfo returns the zero char. Unknown command chars fall to the default
        // case and are skipped.
        while ((command = parser.lfo()) != 0) {

            switch (command) {
            case 'F': {
                    if (parser.lfn(out number)) {
                        // A value of 0 selects even-odd (Alternate) filling, and any other value
                        // selects nonzero (Winding) filling.
                        path.FillMode = number == 0f ? System.Drawing.Drawing2D.FillMode.Alternate : System.Drawing.Drawing2D.FillMode.Winding;
                    }
                    previousCommand = command;
                }
                break;
            case 'M': {
                    if (parser.lfn(out point)) {
                        point = ConvertPoint(point);
                        path.StartFigure();
                        // The figure start is kept so that a later close command can move the
                        // current point back to it.
                        figureStart = current = point;
                    }
                    previousCommand = command;
                }
                break;
            case 'm': {
                    if (parser.lfn(out point)) {
                        point = ConvertPoint(point);
                        path.StartFigure();
                        point = new System.Drawing.PointF(current.X + point.X, current.Y + point.Y);
                        figureStart = current = point;
                    }
                    previousCommand = command;
                }
                break;
            case 'L': {
                    // This loops while more points parse, so repeated coordinate pairs after one L
                    // each add another line from the previous end.
                    while (parser.lfn(out point)) {
                        point = ConvertPoint(point);
                        path.AddLine(current, point);
                        current = point;
                    }
                    previousCommand = command;
                }
                break;
            case 'l': {
                    while (parser.lfn(out point)) {
                        point = ConvertPoint(point);
                        point = new System.Drawing.PointF(current.X + point.X, current.Y + point.Y);
                        path.AddLine(current, point);
                        current = point;
                    }
                    previousCommand = command;
                }
                break;
            case 'S':
            case 's': {
                    points = new System.Collections.Generic.List<System.Drawing.PointF>();
                    points.Add(current);
                    System.Drawing.PointF[] controls = parser.lfq();
                    controls[0] = ConvertPoint(controls[0]); controls[1] = ConvertPoint(controls[1]);
                    // When lfq does not return exactly two points, the command is dropped without
                    // drawing and previousCommand keeps its old value.
                    if (controls.Length != 2)
                        continue;
                    // A smooth curve reflects the previous curve's second control point through
                    // the current point, but only when the previous command was a cubic. For
                    // example, current (10,10) and lastControl (6,8) give (14,12). After any other
                    // command, the first control point is the current point itself.
                    if (previousCommand == 'C' || previousCommand == 's' || previousCommand == 'S' || previousCommand == 'c') {
                        points.Add(new System.Drawing.PointF(current.X - lastControl.X + current.X, current.Y - lastControl.Y + current.Y));
                    }
                    else {
                        points.Add(current);
                    }
                    if (command == 's') {
                        points.Add(new System.Drawing.PointF(controls[0].X + current.X, controls[0].Y + current.Y));
                        points.Add(new System.Drawing.PointF(controls[1].X + current.X, controls[1].Y + current.Y));
                    }
                    else {
                        points.Add(new System.Drawing.PointF(controls[0].X, controls[0].Y));
                        points.Add(new System.Drawing.PointF(controls[1].X, controls[1].Y));
                    }
                    // Exactly four points go in here: the start, the first control, the second
                    // control and the end. So lastControl is set to the second control, which the
                    // next smooth curve reflects.
                    path.AddBeziers(points.ToArray());
                    current = points[points.Count - 1];
                    lastControl = points[points.Count - 2];
                    points.Clear();
                    previousCommand = command;
                }
                break;
            case 'C':
            case 'c': {
                    points = new System.Collections.Generic.List<System.Drawing.PointF>();
                    points.Add(current);
                    System.Drawing.PointF[] curvePoints = null;
                    // All point groups after one C or c are collected into a single list. Relative
                    // points are all offset from the current point as it was when the command
                    // began, because current is not updated inside this loop.
                    while (parser.lfn(out curvePoints)) {

                        for (int index = 0; index < curvePoints.Length; index++) {
                            if (command == 'c') {
                                var relative = this.ConvertPoint(curvePoints[index]);
                                points.Add(new System.Drawing.PointF(current.X + relative.X, current.Y + relative.Y));
                            }
                            else
                                points.Add(this.ConvertPoint(curvePoints[index]));
                        }
                    }
                    // Bezier data must be the start plus three points per curve. For example, 7
                    // points (1 + 6) make two curves. Any other count is drawn as straight
                    // polylines through the same points.
                    if ((points.Count - 1) % 3 == 0)
                        path.AddBeziers(points.ToArray());
                    else
                        path.AddLines(points.ToArray());

                    current = points[points.Count - 1];
                    lastControl = points[points.Count - 2];
                    points.Clear();
                    previousCommand = command;
                }
                break;
            case 'H': {
                    if (parser.lfn(out number)) {
                        // Only a single number is read. H and V take absolute coordinates after
                        // ToPoints, while h and v add the converted value to the current
                        // coordinate.
                        float x = ToPoints((double)number);
                        path.AddLine(current, new System.Drawing.PointF(x, current.Y));
                        current = new System.Drawing.PointF(x, current.Y);
                    }
                    previousCommand = command;
                }
                break;
            case 'V': {
                    if (parser.lfn(out number)) {
                        float y = ToPoints((double)number);
                        path.AddLine(current, new System.Drawing.PointF(current.X, y));
                        current = new System.Drawing.PointF(current.X, y);
                    }
                    previousCommand = command;
                }
                break;
            case 'h': {
                    if (parser.lfn(out number)) {
                        float dx = ToPoints((double)number);
                        path.AddLine(current, new System.Drawing.PointF(current.X + dx, current.Y));
                        current = new System.Drawing.PointF(current.X + dx, current.Y);
                    }
                    previousCommand = command;
                }
                break;
            case 'v': {
                    if (parser.lfn(out number)) {
                        float dy = ToPoints((double)number);
                        path.AddLine(current, new System.Drawing.PointF(current.X, current.Y + dy));
                        current = new System.Drawing.PointF(current.X, current.Y + dy);
                    }
                    previousCommand = command;
                }
                break;
            case 'a':
            case 'A': {
                    if (parser.lfn(out point)) {
                        float rotation, largeArc, sweep;
                        System.Drawing.PointF endPoint;
                        // The arc is read in the order radii, rotation, large-arc flag, sweep flag
                        // and end point. The radii pass through ConvertPoint as a point.
                        parser.lfn(out rotation); parser.lfn(out largeArc); parser.lfn(out sweep);
                        parser.lfn(out endPoint);
                        point = ConvertPoint(point); endPoint = ConvertPoint(endPoint);
                        if (command == 'a')
                            endPoint = new System.Drawing.PointF(current.X + endPoint.X, current.Y + endPoint.Y);

                        // A sweep flag of 1 maps to reverseSweep false, and any other value maps
                        // to true. The large-arc flag counts only when it is exactly 1.
                        var arcPoints = this.ArcToBeziers(current, endPoint, point.X, point.Y, rotation, largeArc == 1d ? true : false, sweep == 1d ? false : true);
                        if (arcPoints.Count == 0) {
                            path.AddLine(current, endPoint);
                            current = endPoint;
                        }
                        else {
                            if (arcPoints.Count >= 0) {
                                path.AddBeziers(arcPoints.ToArray());
                                current = arcPoints[arcPoints.Count - 1];
                                arcPoints.Clear();
                            }
                        }
                    }
                    previousCommand = command;
                }
                break;
            case 'z':
            case 'Z': {
                    // When lfk reports true, every open figure is closed and the current point and
                    // previousCommand stay as they were. Otherwise only the current figure closes
                    // and the pen returns to its start.
                    if (parser.lfk()) {
                        path.CloseAllFigures();
                    }
                    else {
                        path.CloseFigure();
                        current = figureStart;
                        previousCommand = command;
                    }
                }
                break;
            default:
                break;
            }
        }
        // The built path is returned only when it has points and all of them are finite. Otherwise
        // an empty PdfPath is returned, so a degenerate arc cannot yield NaN or infinite
        // coordinates.
        if (path.PathData.Points.LongLength > 0 && this.AllPointsFinite(path.PathData.Points) == true) {

            var result = new LanvoDex.Graphics.PdfPath(path.PathPoints, path.PathTypes);
            result.FillMode = path.FillMode == System.Drawing.Drawing2D.FillMode.Alternate ? LanvoDex.Graphics.PdfFillMode.Alternate : LanvoDex.Graphics.PdfFillMode.Winding;
            return result;
        }
        return new LanvoDex.Graphics.PdfPath();

    }
    /// <summary>
    /// Turns an endpoint arc into cubic Bezier points, starting with start. It maps the endpoints
    /// onto a unit circle around the arc center, splits the sweep into pieces of at most 90
    /// degrees, and builds each piece from tangent handles. A matrix then maps the pieces back. The
    /// list holds the start plus three points per segment, and end is added exactly as given.
    /// </summary>
    private System.Collections.Generic.List<System.Drawing.PointF> ArcToBeziers(System.Drawing.PointF start, System.Drawing.PointF end, float radiusX, float radiusY, double rotation, bool largeArc, bool reverseSweep) {
        double centerX, centerY, offsetX, offsetY, cosStep, sinStep, handle;
        int segments;
        bool scaled;
        double halfX, halfY;
        System.Drawing.PointF from, to, tangent;
        System.Collections.Generic.List<System.Drawing.PointF> result = new System.Collections.Generic.List<System.Drawing.PointF>();
        result.Add(start);
        System.Drawing.Drawing2D.Matrix transform;
        scaled = false;
        halfX = (end.X - start.X) / 2f;
        halfY = (end.Y - start.Y) / 2f;
        double lambda, cos, sin, factor;
        // The endpoint half-difference is rotated by minus the rotation (degrees times pi/180) and
        // divided by the radii. lambda above 1 means the radii cannot reach both endpoints.
        rotation = -rotation * 0.0174532925199432957;
        cos = System.Math.Cos(rotation); sin = System.Math.Sin(rotation);
        factor = halfX * cos - halfY * sin; halfY = halfX * sin + halfY * cos; halfX = factor;
        halfX /= radiusX; halfY /= radiusY;
        lambda = halfX * halfX + halfY * halfY;
        if (lambda > 1.0) {
            factor = System.Math.Sqrt(lambda);
            // Radii that are too small are scaled up by sqrt(lambda) until the arc just spans the
            // endpoints. The center then sits at their midpoint, and the unit-space points are
            // renormalized.
            radiusX *= (float)(factor); radiusY *= (float)(factor);
            centerX = centerY = 0d;
            scaled = true;
            halfX /= factor; halfY /= factor;
        }
        else {
            // The center lies off the chord by sqrt((1 - lambda) / lambda), and the side is chosen
            // by whether largeArc differs from reverseSweep. When start equals end, lambda is 0,
            // so factor is infinite and both center parts become NaN.
            factor = System.Math.Sqrt((1.0 - lambda) / lambda);
            if (largeArc != reverseSweep) {
                centerX = factor * halfY; centerY = -factor * halfX;
            }
            else {
                centerX = -factor * halfY; centerY = factor * halfX;
            }
        }

        // from and to are the start and end relative to the center in unit-circle space, so both
        // lie on the unit circle.
        from = new System.Drawing.PointF((float)(-halfX - centerX), (float)(-halfY - centerY));
        to = new System.Drawing.PointF((float)(halfX - centerX), (float)(halfY - centerY));
        if (scaled) {
            offsetX = 0d;
            offsetY = 0d;
        }
        else {
            offsetX = cos * radiusX * centerX + sin * radiusX * centerY;
            offsetY = -sin * radiusY * centerX + cos * radiusY * centerY;
        }
        // The matrix scales unit-circle coordinates by the radii, applies the rotation, and
        // translates to the endpoint midpoint plus the rotated center offset.
        transform = new System.Drawing.Drawing2D.Matrix((float)cos * radiusX, (float)(-sin) * radiusX, (float)sin * radiusY, (float)cos * radiusY, (float)offsetX + (end.X + start.X) / 2f, (float)offsetY + (end.Y + start.Y) / 2f);
        this.ComputeArcAngles(from, to, largeArc, reverseSweep, out cosStep, out sinStep, out segments);
        handle = this.SolveArcRatio(cosStep, 1.0);
        if (reverseSweep)
            handle = -handle;
        // The tangent at a unit-circle point p is perpendicular to it, (-h*p.Y, h*p.X), with
        // length set by the handle ratio. Its sign follows the sweep direction.
        tangent = new System.Drawing.PointF((float)(-handle) * from.Y, (float)handle * from.X);
        // Both center parts are NaN only in the start-equals-end case, where no segments are built
        // and the result is just start and end.
        if (!(double.IsNaN(centerX) && double.IsNaN(centerY))) {
            System.Drawing.PointF nextTangent, control1, control2, next;
            // The loop builds segments - 1 full pieces by rotating from one step. Each piece adds
            // control1 (from plus its tangent), control2 (next minus its tangent) and next.
            for (int index = 1; index < segments; ++index) {
                next = new System.Drawing.PointF((float)(from.X * cosStep - from.Y * sinStep), (float)(from.X * sinStep + from.Y * cosStep));
                nextTangent = new System.Drawing.PointF((float)(-handle) * next.Y, (float)handle * next.X);
                control1 = new System.Drawing.PointF((float)(from.X + tangent.X), (float)(from.Y + tangent.Y));
                control2 = new System.Drawing.PointF((float)(next.X - nextTangent.X), (float)(next.Y - nextTangent.Y));
                System.Drawing.PointF[] segment = new System.Drawing.PointF[3] { control1, control2, next };
                transform.TransformPoints(segment);
                result.AddRange(segment);
                from = next;
                tangent = nextTangent;
            }
            // The last piece ends at to, but only its two control points are kept, because the
            // exact end point is appended below. For example, two segments give 1 + 3 + 2 + 1 = 7
            // points.
            nextTangent = new System.Drawing.PointF((float)(-handle) * to.Y, (float)handle * to.X);
            control1 = new System.Drawing.PointF((float)(from.X + tangent.X), (float)(from.Y + tangent.Y));
            control2 = new System.Drawing.PointF((float)(to.X - nextTangent.X), (float)(to.Y - nextTangent.Y));
            System.Drawing.PointF[] lastSegment = new System.Drawing.PointF[2] { control1, control2 };
            transform.TransformPoints(lastSegment);
            result.AddRange(lastSegment);
        }
        result.Add(new System.Drawing.PointF(end.X, end.Y));
        transform.Dispose();
        return result;
    }
    /// <summary>
    /// from and to are unit vectors, so their dot and cross products are the cosine and sine of the
    /// angle between them. The segment count keeps each piece at or below 90 degrees. A small arc
    /// with a nonnegative dot uses one piece and returns the raw cosine and sine. Otherwise it uses
    /// 4 pieces for a large arc in that case, and 3 for large or 2 for small when the dot is
    /// negative.
    /// </summary>
    private void ComputeArcAngles(System.Drawing.PointF from, System.Drawing.PointF to, bool largeArc, bool reverseSweep, out double cosStep, out double sinStep, out int segments) {
        cosStep = from.X * to.X + from.Y * to.Y;
        sinStep = from.X * to.Y - from.Y * to.X;
        if (cosStep >= 0) {
            if (!largeArc) {
                segments = 1;
                return;
            }
            segments = 4;
        }
        else {
            if (largeArc)
                segments = 3;
            else
                segments = 2;
        }
        // The angle is forced negative for reverseSweep and positive otherwise, then split evenly.
        // For example, (1,0) to (-1,0) as a small forward arc gives pi, and two steps of pi/2.
        double angle = System.Math.Atan2(sinStep, cosStep);
        if (reverseSweep) {
            if (angle > 0)
                angle -= System.Math.PI * 2;
        }
        else {
            if (angle < 0)
                angle += System.Math.PI * 2;
        }
        angle /= segments;
        cosStep = System.Math.Cos(angle);
        sinStep = System.Math.Sin(angle);
    }

    /// <summary>
    /// Returns the handle length per unit of radius for a cubic that spans an arc with the given
    /// step cosine. With radius 1, half is cos^2(t/2), and the result is 4(1 - cos(t/2)) / (3
    /// sin(t/2)). For example, a 90 degree step (cosine 0) gives about 0.5523.
    /// </summary>
    private double SolveArcRatio(double cosine, double radius) {
        double radiusSquared = radius * radius, distance;
        double ratio, half = (radiusSquared + cosine) / 2;
        if (half < 0)
            return 0;
        distance = radiusSquared - half;
        // A zero angle, or one too small to matter next to distance, yields 0, so no division by a
        // zero or tiny distance occurs.
        if (distance <= 0)
            return 0;

        distance = System.Math.Sqrt(distance);
        half = System.Math.Sqrt(half);
        ratio = 4.0 * (radius - half) / 3;
        if (ratio <= distance * 1.0E-06)
            return 0;
        return 4.0 * (radius - half) / distance / 3;
    }



    private void ResetState() { }
    /// <summary>
    /// Returns the first-line indent for the first line and the paragraph indent for later lines,
    /// capped at the width when the width is positive. A null format gives 0.
    /// </summary>
    private float GetFirstLineOffset(LanvoDex.Graphics.PdfStringFormat format, System.Drawing.SizeF size, bool firstLine) {
        float offset = 0;
        if (format != null) {
            if (firstLine)
                offset = format.FirstLineIndent;
            else
                offset = format.ParagraphIndent;

            if (size.Width > 0)
                offset = System.Math.Min(size.Width, offset);

        }
        return offset;
    }
}

internal partial class PathDataParser {
    /// <summary>
    /// Builds a PathGeometry2 from the node's path-data attribute in two passes. The first pass
    /// turns the text into PathSegment entries of numbers. The second walks those segments with a
    /// running current point, collects polyline points and adds curve shapes to PathBuilder4
    /// figures. `size.Height` is passed to GetSpan for y values, and `flipY` controls that step
    /// during tokenizing.
    /// </summary>
    internal PathGeometry2 ParsePathData(SvgNode node, System.Drawing.SizeF size, bool flipY) {
        // Key passed to every PdfNamedAction.b call here; each attribute name and delimiter used
        // by this method is produced that way.
        const int StringKey = 14;
        PathGeometry2 geometry = new PathGeometry2();
        PathCommand command = PathCommand.None;
        bool expectY = false;
        // Reads the attribute named by the decoded key and works on its string form; a node
        // without that key fails here, before any geometry exists.
        string data = node.Attributes[LanvoDex.Actions.PdfNamedAction.b("漊", StringKey)].ToString();
        string prepared = "";
        // Rebuilds the data one character at a time so that each command letter ends up surrounded
        // by the separator and becomes a token of its own after the split.
        for (int position = 0; position < data.Length; position++) {
            char letter = data[position];
            string text = letter.ToString();
            // One specific character is rewritten to another decoded string before the
            // command-letter check below.
            if (text == LanvoDex.Actions.PdfNamedAction.b("☊", StringKey))
                text = LanvoDex.Actions.PdfNamedAction.b("⬊\u200C", StringKey);
            if (commandLetters.IndexOf(letter) > -1)
                prepared = prepared + LanvoDex.Actions.PdfNamedAction.b("⬊", StringKey) + text + LanvoDex.Actions.PdfNamedAction.b("⬊", StringKey);
            else
                prepared += text;
        }

        // Splits on five decoded delimiters; RemoveEmptyEntries drops the empty strings that
        // adjacent delimiters, such as a separator next to a command letter, would otherwise
        // leave.
        string[] tokens = prepared.Split(new string[] {
            LanvoDex.Actions.PdfNamedAction.b("⬊", StringKey),
            LanvoDex.Actions.PdfNamedAction.b("✊", StringKey),
            LanvoDex.Actions.PdfNamedAction.b("؊", StringKey),
            LanvoDex.Actions.PdfNamedAction.b("Ċ", StringKey),
            LanvoDex.Actions.PdfNamedAction.b("Ȋ", StringKey)
        }, System.StringSplitOptions.RemoveEmptyEntries);
        // Used as an ordered list: keys are 0..Count-1, so `segments[segments.Count - 1]` is the
        // most recent segment.
        System.Collections.Hashtable segments = new System.Collections.Hashtable();
        foreach (string token in tokens) {
            // A token that is not a command is a number belonging to the most recent segment,
            // stored under the next free integer key of its Attributes.
            if (LookupPathCommand(token) == PathCommand.None) {
                PathSegment last = (PathSegment)segments[segments.Count - 1];
                int index = last.Attributes.Count;
                // `expectY` alternates x then y, so numbers are read as pairs. Arc commands never
                // set it, so all their values take this branch and are stored unchanged.
                if (!expectY) {
                    last.Attributes.Add(index, (float)ParseLength(token, "", node));
                    if (command != PathCommand.ElipticalArcAbsolute && command != PathCommand.ElipticalArcRelative)
                        expectY = true;
                } else {
                    // When `flipY` is set, the y of a pair goes through GetSpan with the height
                    // unless the current command is in `commandsWithNumbers`; for example `M 10
                    // 20` stores 10 raw and GetSpan(20, height).
                    if (flipY && !commandsWithNumbers.Contains((int)command))
                        last.Attributes.Add(index, GetSpan((float)ParseLength(token, "", node), size.Height));
                    else
                        last.Attributes.Add(index, (float)ParseLength(token, "", node));
                    expectY = false;
                }
            } else {
                // A command token opens a new segment with an empty Attributes table, and the
                // pairing restarts at x.
                segments.Add(segments.Count, new PathSegment(LookupPathCommand(token), new System.Collections.Hashtable()));
                expectY = false;
                command = LookupPathCommand(token);
            }
            // Runs after every token and may replace both the segment table and the current
            // command, since both are passed by reference.
            RebuildPathSegments(ref segments, ref command);
        }

        // `coordinates` is a field holding pending polyline points as a flat x,y list keyed
        // 0..Count-1. Once it holds at least 4 entries (two points), it is flushed into the
        // current builder.
        coordinates.Clear();
        float currentX = 0f;
        float currentY = 0f;
        int subpathStart = 0;
        PathBuilder4 builder = new PathBuilder4();
        // Each builder is added to the geometry as soon as it is created, so shapes added to it
        // later land in the geometry without a further step.
        geometry.hvi(builder);
        for (int s = 0; s < segments.Count; s++) {
            colorTable.Clear();
            PathSegment previous = null;
            // An exception while handling one segment abandons the rest of that segment's work and
            // moves on to the next; any coordinates or current point already changed stay as they
            // are.
            try {
                PathSegment segment = (PathSegment)segments[s];
                PathSegment next = null;
                if (s < segments.Count - 1)
                    next = (PathSegment)segments[s + 1];
                if (s > 0)
                    previous = (PathSegment)segments[s - 1];

                // A move first flushes any pending polyline as a closed figure in a new builder,
                // then records the given points both in `coordinates` and in the segment's Extras.
                if (segment.Command == PathCommand.MoveToAbsolute) {
                    if (coordinates.Count >= 4) {
                        builder.hvi((PathElement2)ToFloatArray(node, coordinates, false));
                        builder.IsClosed(true);
                        coordinates = new System.Collections.Hashtable();
                        builder = new PathBuilder4();
                        geometry.hvi(builder);
                    }
                    for (int index = 0; index < segment.Attributes.Count; index++) {
                        coordinates.Add(coordinates.Count, segment.Attributes[index]);
                        // Extras keeps the absolute points this segment produced; ClosePath later
                        // reads Extras[0] and Extras[1] of the subpath's first segment to find
                        // where to return.
                        segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                    }
                    currentX = (float)coordinates[coordinates.Count - 2];
                    currentY = (float)coordinates[coordinates.Count - 1];
                } else if (segment.Command == PathCommand.MoveToRelative) {
                    if (coordinates.Count >= 4) {
                        builder.hvi((PathElement2)ToFloatArray(node, coordinates, false));
                        builder.IsClosed(true);
                        coordinates = new System.Collections.Hashtable();
                        builder = new PathBuilder4();
                        geometry.hvi(builder);
                    }
                    // Relative move pairs are offset from the current point, with y subtracted:
                    // from (10, 50), `m 5 20` gives (15, 30).
                    for (int index = 0; index < segment.Attributes.Count; index += 2) {
                        coordinates.Add(coordinates.Count, currentX + (float)segment.Attributes[index]);
                        segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                        coordinates.Add(coordinates.Count, currentY - (float)segment.Attributes[index + 1]);
                        segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                    }
                    currentX = (float)coordinates[coordinates.Count - 2];
                    currentY = (float)coordinates[coordinates.Count - 1];
                } else if (segment.Command == PathCommand.LineToAbsolute) {
                    // After any earlier segment, the current point is pushed first so the new
                    // polyline starts where the last one ended.
                    if (previous != null) {
                        coordinates.Add(coordinates.Count, currentX);
                        coordinates.Add(coordinates.Count, currentY);
                    }
                    for (int index = 0; index < segment.Attributes.Count; index++) {
                        coordinates.Add(coordinates.Count, segment.Attributes[index]);
                        segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                    }
                    currentX = (float)coordinates[coordinates.Count - 2];
                    currentY = (float)coordinates[coordinates.Count - 1];
                } else if (segment.Command == PathCommand.LineToRelative) {
                    float lineX = currentX;
                    float lineY = currentY;
                    if (previous != null) {
                        coordinates.Add(coordinates.Count, currentX);
                        coordinates.Add(coordinates.Count, currentY);
                    }
                    // Each relative pair is offset from the previous pair's end, not from the
                    // segment start: from (10, 50), `l 5 5 5 5` gives (15, 45) then (20, 40).
                    for (int index = 0; index < segment.Attributes.Count; index += 2) {
                        coordinates.Add(coordinates.Count, lineX + (float)segment.Attributes[index]);
                        segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                        coordinates.Add(coordinates.Count, lineY - (float)segment.Attributes[index + 1]);
                        segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                        lineX = (float)coordinates[coordinates.Count - 2];
                        lineY = (float)coordinates[coordinates.Count - 1];
                    }
                    currentX = (float)coordinates[coordinates.Count - 2];
                    currentY = (float)coordinates[coordinates.Count - 1];
                } else if (segment.Command == PathCommand.HorizontalLineToAbsolute) {
                    if (previous != null) {
                        coordinates.Add(coordinates.Count, currentX);
                        coordinates.Add(coordinates.Count, currentY);
                    }
                    for (int index = 0; index < segment.Attributes.Count; index++) {
                        coordinates.Add(coordinates.Count, segment.Attributes[index]);
                        segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                        coordinates.Add(coordinates.Count, currentY);
                        segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                    }
                    currentX = (float)coordinates[coordinates.Count - 2];
                    currentY = (float)coordinates[coordinates.Count - 1];
                } else if (segment.Command == PathCommand.HorizontalLineToRelative) {
                    // The whole branch runs only when an earlier segment exists; otherwise neither
                    // coordinates nor the current point change.
                    if (previous != null) {
                        float lineY = currentY;
                        float lineX = currentX;
                        coordinates.Add(coordinates.Count, lineX);
                        coordinates.Add(coordinates.Count, lineY);
                        // x accumulates while y stays fixed: from (10, 50), `h 3 4` adds (13, 50)
                        // and (17, 50).
                        for (int index = 0; index < segment.Attributes.Count; index++) {
                            lineX += (float)segment.Attributes[index];
                            coordinates.Add(coordinates.Count, lineX);
                            segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                            coordinates.Add(coordinates.Count, lineY);
                            segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                            lineX = (float)coordinates[coordinates.Count - 2];
                            lineY = (float)coordinates[coordinates.Count - 1];
                        }
                        currentX = (float)coordinates[coordinates.Count - 2];
                        currentY = (float)coordinates[coordinates.Count - 1];
                    }
                } else if (segment.Command == PathCommand.VerticalLineToAbsolute) {
                    if (previous != null) {
                        coordinates.Add(coordinates.Count, currentX);
                        coordinates.Add(coordinates.Count, currentY);
                        for (int index = 0; index < segment.Attributes.Count; index++) {
                            coordinates.Add(coordinates.Count, currentX);
                            segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                            // Unlike the absolute-line branches, each absolute vertical y is
                            // passed through GetSpan with the height here.
                            coordinates.Add(coordinates.Count, GetSpan((float)segment.Attributes[index], size.Height));
                            segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                        }
                        currentX = (float)coordinates[coordinates.Count - 2];
                        currentY = (float)coordinates[coordinates.Count - 1];
                    }
                } else if (segment.Command == PathCommand.VerticalLineToRelative) {
                    if (previous != null) {
                        float lineY = currentY;
                        float lineX = currentX;
                        coordinates.Add(coordinates.Count, lineX);
                        coordinates.Add(coordinates.Count, lineY);
                        for (int index = 0; index < segment.Attributes.Count; index++) {
                            // Each offset is subtracted from y: from (10, 50), `v 5` gives (10,
                            // 45).
                            lineY -= (float)segment.Attributes[index];
                            coordinates.Add(coordinates.Count, lineX);
                            segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                            coordinates.Add(coordinates.Count, lineY);
                            segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                            lineX = (float)coordinates[coordinates.Count - 2];
                            lineY = (float)coordinates[coordinates.Count - 1];
                        }
                        currentX = (float)coordinates[coordinates.Count - 2];
                        currentY = (float)coordinates[coordinates.Count - 1];
                    }
                } else if (segment.Command == PathCommand.ElipticalArcAbsolute || segment.Command == PathCommand.ElipticalArcRelative) {
                    if (coordinates.Count >= 4)
                        builder.hvi((PathElement2)ToFloatArray(node, coordinates, false));
                    System.Collections.ArrayList curves = new System.Collections.ArrayList();
                    // Arc curves are built only when the first two arguments have equal string
                    // forms. Otherwise the list stays empty, no curve is added, and the current
                    // point still moves to the arc's end.
                    if (segment.Attributes[0].ToString() == segment.Attributes[1].ToString())
                        curves = BuildArcRoute(node, ref segment, previous, size, true, currentX, currentY);
                    for (int index = 0; index < curves.Count; index++) {
                        if (curves[index] == null)
                            continue;
                        // Each entry holds eight floats: start, first control, second control and
                        // end points as x,y pairs.
                        float[] points = (float[])curves[index];
                        CubicBezier3 bezier = default(CubicBezier3);
                        bezier.Start = new System.Drawing.PointF(points[0], points[1]);
                        bezier.Control1 = new System.Drawing.PointF(points[2], points[3]);
                        bezier.Control2 = new System.Drawing.PointF(points[4], points[5]);
                        bezier.End = new System.Drawing.PointF(points[6], points[7]);
                        builder.hvi(new QuadrilateralShape(bezier));
                    }
                    coordinates = new System.Collections.Hashtable();
                    // The arc's end point comes from argument positions 5 and 6, with y passed
                    // through GetSpan with the height.
                    currentX = (float)segment.Attributes[5];
                    currentY = GetSpan((float)segment.Attributes[6], size.Height);
                } else if (argumentCounts.Contains((int)segment.Command)) {
                    if (coordinates.Count >= 4)
                        builder.hvi((PathElement2)ToFloatArray(node, coordinates, false));
                    QuadrilateralShape shape = BuildCurveSegments(node, ref segment, previous, true, currentX, currentY);
                    builder.hvi(shape);
                    // When the next segment is a command in `curveCommands`, the current figure is
                    // closed and a new builder begins.
                    if (next != null && curveCommands.Contains((int)next.Command)) {
                        builder.IsClosed(true);
                        builder = new PathBuilder4();
                        geometry.hvi(builder);
                    }
                    coordinates = new System.Collections.Hashtable();
                    // The current point becomes the end point of the shape just built.
                    currentX = shape.Points().End.X;
                    currentY = shape.Points().End.Y;
                } else if (segment.Command == PathCommand.ClosePath) {
                    // Closing appends the current point and the subpath's first point, so at least
                    // four entries always exist and the figure is flushed and closed.
                    coordinates.Add(coordinates.Count, currentX);
                    coordinates.Add(coordinates.Count, currentY);
                    // `subpathStart` is moved only here, to the segment after a close, so a later
                    // move does not by itself change which point a close returns to.
                    PathSegment start = (PathSegment)segments[subpathStart];
                    coordinates.Add(coordinates.Count, (float)start.Extras[0]);
                    segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                    coordinates.Add(coordinates.Count, (float)start.Extras[1]);
                    segment.Extras.Add(segment.Extras.Count, coordinates[coordinates.Count - 1]);
                    if (coordinates.Count >= 4) {
                        builder.hvi((PathElement2)ToFloatArray(node, coordinates, false));
                        builder.IsClosed(true);
                        builder = new PathBuilder4();
                        geometry.hvi(builder);
                    }
                    currentX = (float)coordinates[coordinates.Count - 2];
                    currentY = (float)coordinates[coordinates.Count - 1];
                    coordinates = new System.Collections.Hashtable();
                    // On the last segment the start index is left unchanged.
                    if (s < segments.Count - 1)
                        subpathStart = s + 1;
                }
            } catch (System.Exception) {
            }
        }

        // Points left after the last segment are added without closing their figure.
        if (coordinates.Count >= 4)
            builder.hvi((PathElement2)ToFloatArray(node, coordinates, false));
        // When the node carries a second decoded attribute key, ApplyPathToTarget is given the
        // finished geometry and size before it is returned.
        if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("缊缌渎缐怒猔砖欘瘚", StringKey)))
            ApplyPathToTarget(node, geometry, size);
        return geometry;
    }
}

/*
 * Turns a path-data string held in the dictionary into a ChartPath made of PathFigure2 figures.
 * BuildPath works in two passes: it first splits the string into command letters and numbers and
 * groups the numbers under PathSegment entries, then walks those segments while tracking a current
 * point. Straight-line points build up as flat x, y pairs in the shared coordinateValues field,
 * and ToNumberArray turns them into figure elements. Arcs and curves become BezierCommand elements
 * through BuildCurvedPath and BuildCurveSegment. When flipY is set, Y values pass through
 * GetDifference with the page height.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class ActionDictionaryReader
{
    /// <summary>
    /// Callers must supply a dictionary whose iqz table has an entry under the key from
    /// PdfNamedAction.b. The path is returned even when every segment fails, and it can then hold
    /// only the empty figure added before the walk.
    /// </summary>
    internal ChartPath BuildPath(PdfDictionary3 dictionary, SizeF pageSize, bool flipY)
    {
        const int stringKey = 4;
        ChartPath path = new ChartPath();
        // Holds the most recent command read, so each later number knows whether it belongs to an
        // arc.
        PathCommand command = PathCommand.None;
        // Numbers for non-arc commands alternate between X and Y, and this flag says the next
        // number is a Y.
        bool expectY = false;
        string data = dictionary.iqz[PdfNamedAction.b("", stringKey)].ToString();
        string spaced = "";

        // Each letter found in commandLetters is wrapped in the same string used as a split
        // separator below, so a command written directly against a number still becomes its own
        // token.
        for (int charIndex = 0; charIndex < data.Length; charIndex++)
        {
            char letter = data[charIndex];
            string text = letter.ToString();
            if (text == PdfNamedAction.b("", stringKey))
            {
                text = PdfNamedAction.b("", stringKey);
            }
            if (commandLetters.IndexOf(letter) > -1)
            {
                spaced = string.Concat(spaced, PdfNamedAction.b("", stringKey), text, PdfNamedAction.b("", stringKey));
            }
            else
            {
                spaced += text;
            }
        }

        // RemoveEmptyEntries drops the empty pieces that appear where two separators are adjacent,
        // so only command letters and numbers remain.
        string[] tokens = spaced.Split(new string[]
        {
            PdfNamedAction.b("", stringKey),
            PdfNamedAction.b("", stringKey),
            PdfNamedAction.b("", stringKey),
            PdfNamedAction.b("", stringKey),
            PdfNamedAction.b("", stringKey)
        }, StringSplitOptions.RemoveEmptyEntries);
        // Keys run from 0 to Count-1 in insertion order, so the table is used as an indexed list
        // of PathSegment objects.
        Hashtable segments = new Hashtable();

        for (int tokenIndex = 0; tokenIndex < tokens.Length; tokenIndex++)
        {
            string token = tokens[tokenIndex];
            // A command token opens a new segment with an empty value table and resets the X/Y
            // alternation.
            if (ParseCommand(token) != PathCommand.None)
            {
                segments.Add(segments.Count, new PathSegment(ParseCommand(token), new Hashtable()));
                expectY = false;
                command = ParseCommand(token);
            }
            else
            {
                // A number always goes to the newest segment, so the data must begin with a
                // command. With no segment yet, the lookup returns null and the next line throws
                // outside any catch.
                PathSegment last = (PathSegment)segments[segments.Count - 1];
                int valueIndex = last.aakn.Count;
                if (!expectY)
                {
                    // An X value, or any arc parameter, is stored unchanged. Arc parameters never
                    // set expectY, so they are stored one after another with no pairing or
                    // flipping.
                    last.aakn.Add(valueIndex, (float)ParseLength(token, "", dictionary));
                    if (command != PathCommand.ElipticalArcAbsolute && command != PathCommand.ElipticalArcRelative)
                    {
                        expectY = true;
                    }
                }
                else
                {
                    // A Y value is flipped against the page height only when flipY is set and the
                    // command is not in arcCommandTypes.
                    if (flipY && !arcCommandTypes.Contains((int)command))
                    {
                        last.aakn.Add(valueIndex, GetDifference((float)ParseLength(token, "", dictionary), pageSize.Height));
                    }
                    else
                    {
                        last.aakn.Add(valueIndex, (float)ParseLength(token, "", dictionary));
                    }
                    expectY = false;
                }
            }
            // Both arguments are passed by ref after every token, so UpdateSegmentStack may
            // replace the segment table or the current command.
            UpdateSegmentStack(ref segments, ref command);
        }

        // coordinateValues is shared field state: a flat x, y, x, y list of pending polyline
        // points that is flushed into the current figure whenever a figure ends.
        coordinateValues.Clear();
        float currentX = 0f;
        float currentY = 0f;
        // Index of the segment that began the current subpath. ClosePath reads its first resolved
        // point to return there.
        int subpathStart = 0;
        PathFigure2 figure = new PathFigure2();
        // A first figure is attached before the walk, so points before any MoveTo still have a
        // figure to go into.
        path.__n454f63ac30c8322997ef025e((ChartElement)figure);

        for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
        {
            segmentLookup.Clear();
            PathSegment previous = null;
            // An exception in one segment abandons the rest of that segment only, and the loop
            // continues with the next segment.
            try
            {
                PathSegment segment = (PathSegment)segments[segmentIndex];
                PathSegment next = null;
                if (segmentIndex < segments.Count - 1)
                {
                    next = (PathSegment)segments[segmentIndex + 1];
                }
                if (segmentIndex > 0)
                {
                    previous = (PathSegment)segments[segmentIndex - 1];
                }

                if (segment.aakm == PathCommand.MoveToAbsolute)
                {
                    // At least four values means two or more pending points. They are flushed as
                    // one element, the figure gets olh(true), and a new figure is started for the
                    // subpath the move opens.
                    if (coordinateValues.Count >= 4)
                    {
                        figure.__n454f63ac30c8322997ef025e((ChartElement)ToNumberArray(dictionary, coordinateValues, false));
                        figure.olh(true);
                        coordinateValues = new Hashtable();
                        figure = new PathFigure2();
                        path.__n454f63ac30c8322997ef025e((ChartElement)figure);
                    }
                    // Absolute move values are copied as they are. aako keeps the resolved
                    // coordinates so a later ClosePath can find this subpath's start.
                    for (int k = 0; k < segment.aakn.Count; k++)
                    {
                        coordinateValues.Add(coordinateValues.Count, segment.aakn[k]);
                        segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                    }
                    // The current point becomes the last pair added, so a move with several pairs
                    // leaves the pen on its final pair.
                    currentX = (float)coordinateValues[coordinateValues.Count - 2];
                    currentY = (float)coordinateValues[coordinateValues.Count - 1];
                }
                else if (segment.aakm == PathCommand.MoveToRelative)
                {
                    if (coordinateValues.Count >= 4)
                    {
                        figure.__n454f63ac30c8322997ef025e((ChartElement)ToNumberArray(dictionary, coordinateValues, false));
                        figure.olh(true);
                        coordinateValues = new Hashtable();
                        figure = new PathFigure2();
                        path.__n454f63ac30c8322997ef025e((ChartElement)figure);
                    }
                    // Each pair is offset from the current point at the start of the segment, and
                    // Y is subtracted. For example, from (10, 20) the pair (5, 3) gives (15, 17).
                    for (int k = 0; k < segment.aakn.Count; k += 2)
                    {
                        coordinateValues.Add(coordinateValues.Count, currentX + (float)segment.aakn[k]);
                        segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                        coordinateValues.Add(coordinateValues.Count, currentY - (float)segment.aakn[k + 1]);
                        segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                    }
                    currentX = (float)coordinateValues[coordinateValues.Count - 2];
                    currentY = (float)coordinateValues[coordinateValues.Count - 1];
                }
                else if (segment.aakm == PathCommand.LineToAbsolute)
                {
                    // When a segment came before, the current point is added first so the polyline
                    // starts where the pen is.
                    if (previous != null)
                    {
                        coordinateValues.Add(coordinateValues.Count, currentX);
                        coordinateValues.Add(coordinateValues.Count, currentY);
                    }
                    for (int k = 0; k < segment.aakn.Count; k++)
                    {
                        coordinateValues.Add(coordinateValues.Count, segment.aakn[k]);
                        segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                    }
                    currentX = (float)coordinateValues[coordinateValues.Count - 2];
                    currentY = (float)coordinateValues[coordinateValues.Count - 1];
                }
                else if (segment.aakm == PathCommand.LineToRelative)
                {
                    // Unlike the relative move, each pair is relative to the previous computed
                    // point. From (10, 20), the pairs (2, 1) and (3, 1) give (12, 19) and then
                    // (15, 18).
                    float lineX = currentX;
                    float lineY = currentY;
                    if (previous != null)
                    {
                        coordinateValues.Add(coordinateValues.Count, currentX);
                        coordinateValues.Add(coordinateValues.Count, currentY);
                    }
                    for (int k = 0; k < segment.aakn.Count; k += 2)
                    {
                        coordinateValues.Add(coordinateValues.Count, lineX + (float)segment.aakn[k]);
                        segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                        coordinateValues.Add(coordinateValues.Count, lineY - (float)segment.aakn[k + 1]);
                        segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                        lineX = (float)coordinateValues[coordinateValues.Count - 2];
                        lineY = (float)coordinateValues[coordinateValues.Count - 1];
                    }
                    currentX = (float)coordinateValues[coordinateValues.Count - 2];
                    currentY = (float)coordinateValues[coordinateValues.Count - 1];
                }
                else if (segment.aakm == PathCommand.HorizontalLineToAbsolute)
                {
                    if (previous != null)
                    {
                        coordinateValues.Add(coordinateValues.Count, currentX);
                        coordinateValues.Add(coordinateValues.Count, currentY);
                    }
                    // Each value becomes an X coordinate, and every point keeps the Y of the
                    // segment's starting point.
                    for (int k = 0; k < segment.aakn.Count; k++)
                    {
                        coordinateValues.Add(coordinateValues.Count, segment.aakn[k]);
                        segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                        coordinateValues.Add(coordinateValues.Count, currentY);
                        segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                    }
                    currentX = (float)coordinateValues[coordinateValues.Count - 2];
                    currentY = (float)coordinateValues[coordinateValues.Count - 1];
                }
                else if (segment.aakm == PathCommand.HorizontalLineToRelative)
                {
                    // Nothing is added when this is the first segment, because there is no current
                    // point to move along from.
                    if (previous != null)
                    {
                        float lineY = currentY;
                        float lineX = currentX;
                        coordinateValues.Add(coordinateValues.Count, lineX);
                        coordinateValues.Add(coordinateValues.Count, lineY);
                        // Offsets add up along the line. From (10, 20), the values 4 and 6 give
                        // (14, 20) and then (20, 20).
                        for (int k = 0; k < segment.aakn.Count; k++)
                        {
                            lineX += (float)segment.aakn[k];
                            coordinateValues.Add(coordinateValues.Count, lineX);
                            segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                            coordinateValues.Add(coordinateValues.Count, lineY);
                            segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                        }
                        currentX = (float)coordinateValues[coordinateValues.Count - 2];
                        currentY = (float)coordinateValues[coordinateValues.Count - 1];
                    }
                }
                else if (segment.aakm == PathCommand.VerticalLineToAbsolute)
                {
                    if (previous != null)
                    {
                        coordinateValues.Add(coordinateValues.Count, currentX);
                        coordinateValues.Add(coordinateValues.Count, currentY);
                        for (int k = 0; k < segment.aakn.Count; k++)
                        {
                            coordinateValues.Add(coordinateValues.Count, currentX);
                            segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                            // Absolute vertical targets are always passed through GetDifference
                            // with the page height, whatever flipY is, while X stays at the
                            // starting X.
                            coordinateValues.Add(coordinateValues.Count, GetDifference((float)segment.aakn[k], pageSize.Height));
                            segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                        }
                        currentX = (float)coordinateValues[coordinateValues.Count - 2];
                        currentY = (float)coordinateValues[coordinateValues.Count - 1];
                    }
                }
                else if (segment.aakm == PathCommand.VerticalLineToRelative)
                {
                    if (previous != null)
                    {
                        float lineY = currentY;
                        float lineX = currentX;
                        coordinateValues.Add(coordinateValues.Count, lineX);
                        coordinateValues.Add(coordinateValues.Count, lineY);
                        for (int k = 0; k < segment.aakn.Count; k++)
                        {
                            // Offsets are subtracted from Y one after another. From (10, 20), the
                            // values 4 and 6 give (10, 16) and then (10, 10).
                            lineY -= (float)segment.aakn[k];
                            coordinateValues.Add(coordinateValues.Count, lineX);
                            segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                            coordinateValues.Add(coordinateValues.Count, lineY);
                            segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                        }
                        currentX = (float)coordinateValues[coordinateValues.Count - 2];
                        currentY = (float)coordinateValues[coordinateValues.Count - 1];
                    }
                }
                else if (segment.aakm == PathCommand.ElipticalArcAbsolute || segment.aakm == PathCommand.ElipticalArcRelative)
                {
                    // Pending straight-line points are flushed into the current figure before the
                    // arc is added, but no new figure is started.
                    if (coordinateValues.Count >= 4)
                    {
                        figure.__n454f63ac30c8322997ef025e((ChartElement)ToNumberArray(dictionary, coordinateValues, false));
                    }
                    ArrayList curves = new ArrayList();
                    // The two values are compared as text. Only when they match is BuildCurvedPath
                    // asked for curves, and otherwise the arc adds no elements but still moves the
                    // current point.
                    if (segment.aakn[0].ToString() == segment.aakn[1].ToString())
                    {
                        curves = BuildCurvedPath(dictionary, ref segment, previous, pageSize, true, currentX, currentY);
                    }
                    for (int k = 0; k < curves.Count; k++)
                    {
                        if (curves[k] != null)
                        {
                            // Each curve is an array of eight floats read as four points, passed
                            // to aszv, aszx, aszy and aszw in that order.
                            float[] points = (float[])curves[k];
                            BezierCurve2 curve = default(BezierCurve2);
                            curve.aszv(new PointF(points[0], points[1]));
                            curve.aszx(new PointF(points[2], points[3]));
                            curve.aszy(new PointF(points[4], points[5]));
                            curve.aszw(new PointF(points[6], points[7]));
                            BezierCommand bezierCommand = new BezierCommand(curve);
                            figure.__n454f63ac30c8322997ef025e((ChartElement)bezierCommand);
                        }
                    }
                    // The pending list is emptied so the arc's points are not flushed again as a
                    // polyline.
                    coordinateValues = new Hashtable();
                    // The end point comes from parameters 5 and 6 of the arc. The Y value is
                    // converted here because arc values skipped flipping while they were parsed.
                    currentX = (float)segment.aakn[5];
                    currentY = GetDifference((float)segment.aakn[6], pageSize.Height);
                }
                else if (reflectiveCurveCommands.Contains((int)segment.aakm))
                {
                    if (coordinateValues.Count >= 4)
                    {
                        figure.__n454f63ac30c8322997ef025e((ChartElement)ToNumberArray(dictionary, coordinateValues, false));
                    }
                    // BuildCurveSegment receives the previous segment along with the current
                    // point, and its result becomes one element of the figure.
                    BezierCommand bezier = BuildCurveSegment(dictionary, ref segment, previous, true, currentX, currentY);
                    figure.__n454f63ac30c8322997ef025e((ChartElement)bezier);
                    // When the next command is in flagValues, the figure gets olh(true) and a new
                    // figure takes the following segments.
                    if (next != null && flagValues.Contains((int)next.aakm))
                    {
                        figure.olh(true);
                        figure = new PathFigure2();
                        path.__n454f63ac30c8322997ef025e((ChartElement)figure);
                    }
                    coordinateValues = new Hashtable();
                    // The new current point is read from the curve returned by bezier.aqef().
                    currentX = bezier.aqef().aszz().X;
                    currentY = bezier.aqef().aszz().Y;
                }
                else if (segment.aakm == PathCommand.ClosePath)
                {
                    // The current point and then the subpath's first resolved point are appended,
                    // so the flushed polyline ends back where the subpath began. If the start
                    // segment has no aako entries, the lookup throws and the segment is skipped.
                    coordinateValues.Add(coordinateValues.Count, currentX);
                    coordinateValues.Add(coordinateValues.Count, currentY);
                    PathSegment start = subpathStart > 0 ? (PathSegment)segments[subpathStart] : (PathSegment)segments[0];
                    coordinateValues.Add(coordinateValues.Count, (float)start.aako[0]);
                    segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                    coordinateValues.Add(coordinateValues.Count, (float)start.aako[1]);
                    segment.aako.Add(segment.aako.Count, coordinateValues[coordinateValues.Count - 1]);
                    // Four values have just been added, so the pending points always reach the
                    // flush here, and olh(true) is applied before a fresh figure is attached.
                    if (coordinateValues.Count >= 4)
                    {
                        figure.__n454f63ac30c8322997ef025e((ChartElement)ToNumberArray(dictionary, coordinateValues, false));
                        figure.olh(true);
                        figure = new PathFigure2();
                        path.__n454f63ac30c8322997ef025e((ChartElement)figure);
                    }
                    currentX = (float)coordinateValues[coordinateValues.Count - 2];
                    currentY = (float)coordinateValues[coordinateValues.Count - 1];
                    coordinateValues = new Hashtable();
                    // The segment after the close becomes the new subpath start. A close as the
                    // last segment leaves subpathStart unchanged.
                    if (segmentIndex < segments.Count - 1)
                    {
                        subpathStart = segmentIndex + 1;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // Points still pending after the last segment, such as a path with no final close, are
        // flushed into the last figure.
        if (coordinateValues.Count >= 4)
        {
            figure.__n454f63ac30c8322997ef025e((ChartElement)ToNumberArray(dictionary, coordinateValues, false));
        }
        // AppendElement is called only when the dictionary's iqz table has the key from
        // PdfNamedAction.b, and the path is returned in either case.
        if (dictionary.iqz.ContainsKey(PdfNamedAction.b("", stringKey)))
        {
            AppendElement(dictionary, (ChartElement)path, pageSize);
        }
        return path;
    }
}

/*
 * Builds a PdfPath2 of figures, made of polylines and Bezier curves, from a path-command string
 * stored in an action dictionary. BuildPath first cuts the string into command tokens and number
 * tokens. It groups the numbers under their command as PathSegment attributes, optionally passing
 * Y values through Difference with the page height. It then walks the segments while tracking a
 * current point, gathering polyline coordinates in the instance Hashtable classStyles. That run is
 * flushed into the current PathFigure2 through ToFloatArray whenever a move, arc, curve, close or
 * the end of input breaks it. Since BuildPath clears and refills the instance fields classStyles
 * and idStyles, calls on one instance must not overlap.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AnnotationPainter
{
    /// <summary>
    /// The tokenizing loop has no try block, so a failure there reaches the caller. The segment
    /// loop catches and drops failures one segment at a time.
    /// </summary>
    internal PdfPath2 BuildPath(ActionDictionary dictionary, SizeF pageSize, bool invertY)
    {
        PdfPath2 path = new PdfPath2();
        // Holds the most recent command so that each number knows how to pair with its neighbours,
        // and so ResolveCommand can see and change it.
        AnnotationPainter.PathCommand command = AnnotationPainter.PathCommand.None;
        // Toggles as numbers arrive: false means the next number is taken as an X value and true
        // means it is taken as a Y value.
        bool expectY = false;
        string source = dictionary.gsl[LanvoDex.Actions.PdfNamedAction.b(""/**/, 18)].ToString();
        string normalized = ""/**/;
        for (int charIndex = 0; charIndex < source.Length; charIndex++)
        {
            char letter = source[charIndex];
            string text = letter.ToString();
            // Swaps one single-character string for another before the command check, so the
            // replacement text is what lands in the normalized string.
            if (text == LanvoDex.Actions.PdfNamedAction.b(""/**/, 18))
            {
                text = LanvoDex.Actions.PdfNamedAction.b(""/**/, 18);
            }
            // Each command letter gets a separator on both sides, which turns it into a token of
            // its own even when it is written right against a number.
            if (this.commandLetters.IndexOf(letter) > -1)
            {
                normalized = normalized + LanvoDex.Actions.PdfNamedAction.b(""/**/, 18) + text + LanvoDex.Actions.PdfNamedAction.b(""/**/, 18);
            }
            else
            {
                normalized += text;
            }
        }
        // RemoveEmptyEntries stops runs of separators from yielding empty tokens, so every token
        // is either a command or a numeric value.
        string[] tokens = normalized.Split(new string[]
        {
            LanvoDex.Actions.PdfNamedAction.b(""/**/, 18),
            LanvoDex.Actions.PdfNamedAction.b(""/**/, 18),
            LanvoDex.Actions.PdfNamedAction.b(""/**/, 18),
            LanvoDex.Actions.PdfNamedAction.b(""/**/, 18),
            LanvoDex.Actions.PdfNamedAction.b(""/**/, 18)
        }, StringSplitOptions.RemoveEmptyEntries);
        // Keyed 0, 1, 2 and so on by insertion count, this Hashtable serves as an ordered list,
        // and later code indexes it by int.
        Hashtable segments = new Hashtable();
        for (int tokenIndex = 0; tokenIndex < tokens.Length; tokenIndex++)
        {
            string token = tokens[tokenIndex];
            if (this.ParseCommand(token) != AnnotationPainter.PathCommand.None)
            {
                // A command opens a fresh segment with empty attributes and resets expectY, so the
                // first number after any command is read as an X.
                segments.Add(segments.Count, new AnnotationPainter.PathSegment(this.ParseCommand(token), new Hashtable()));
                expectY = false;
                command = this.ParseCommand(token);
            }
            else
            {
                // Numbers always go to the last segment, keyed by its current attribute count, so
                // the values keep the order in which they were read.
                int attributeIndex = ((AnnotationPainter.PathSegment)segments[segments.Count - 1]).Attributes.Count;
                if (!expectY)
                {
                    ((AnnotationPainter.PathSegment)segments[segments.Count - 1]).Attributes.Add(attributeIndex, (float)this.ConvertToPoints(token, ""/**/, dictionary));
                    // Arc commands never switch to Y. All their values are therefore stored as
                    // read and never pass through the page-height Difference.
                    if (command != AnnotationPainter.PathCommand.ElipticalArcAbsolute && command != AnnotationPainter.PathCommand.ElipticalArcRelative)
                    {
                        expectY = true;
                    }
                }
                else
                {
                    // Y values pass through Difference with the page height only when invertY is
                    // set and the command is not in codeIndices. For example, tokens 10 and 20
                    // under such a command store {0: 10, 1: Difference(20, height)}.
                    if (invertY && !this.codeIndices.Contains((int)command))
                    {
                        ((AnnotationPainter.PathSegment)segments[segments.Count - 1]).Attributes.Add(attributeIndex, this.Difference((float)this.ConvertToPoints(token, ""/**/, dictionary), pageSize.Height));
                    }
                    else
                    {
                        ((AnnotationPainter.PathSegment)segments[segments.Count - 1]).Attributes.Add(attributeIndex, (float)this.ConvertToPoints(token, ""/**/, dictionary));
                    }
                    expectY = false;
                }
            }
            // Runs after every token, command or number, and may change both the segment table and
            // the current command through its ref parameters.
            this.ResolveCommand(ref segments, ref command);
        }

        // From here on, classStyles holds the flattened x, y values of the current polyline run,
        // which is later handed to ToFloatArray.
        this.classStyles.Clear();
        float currentX = 0f;
        float currentY = 0f;
        // Indexes the segment whose first two recorded values ClosePath returns to. It starts at 0
        // and moves only after a close.
        int figureStart = 0;
        PathFigure2 figure = new PathFigure2();
        path.Add(figure);
        for (int index = 0; index < segments.Count; index++)
        {
            this.idStyles.Clear();
            AnnotationPainter.PathSegment previous = null;
            // If a segment throws, the rest of that segment is skipped silently. Any values it
            // already appended to classStyles or Lookup stay in place.
            try
            {
                AnnotationPainter.PathSegment segment = (AnnotationPainter.PathSegment)segments[index];
                AnnotationPainter.PathSegment next = null;
                if (index < segments.Count - 1)
                {
                    next = (AnnotationPainter.PathSegment)segments[index + 1];
                }
                if (index > 0)
                {
                    previous = (AnnotationPainter.PathSegment)segments[index - 1];
                }

                // A new move flushes the pending run when it holds at least two points (four
                // values), closes that figure and starts a new one. Lookup keeps every value the
                // segment contributes, for later use by ClosePath.
                if (segment.Command == AnnotationPainter.PathCommand.MoveToAbsolute)
                {
                    if (this.classStyles.Count >= 4)
                    {
                        figure.Add(this.ToFloatArray(dictionary, this.classStyles, false));
                        figure.ᜀ(true);
                        this.classStyles = new Hashtable();
                        figure = new PathFigure2();
                        path.Add(figure);
                    }
                    for (int k = 0; k < segment.Attributes.Count; k++)
                    {
                        this.classStyles.Add(this.classStyles.Count, segment.Attributes[k]);
                        segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                    }
                    // The current point becomes the last x, y pair. A move with fewer than two
                    // values throws here, and that exception is caught.
                    currentX = (float)this.classStyles[this.classStyles.Count - 2];
                    currentY = (float)this.classStyles[this.classStyles.Count - 1];
                }
                else if (segment.Command == AnnotationPainter.PathCommand.MoveToRelative)
                {
                    if (this.classStyles.Count >= 4)
                    {
                        figure.Add(this.ToFloatArray(dictionary, this.classStyles, false));
                        figure.ᜀ(true);
                        this.classStyles = new Hashtable();
                        figure = new PathFigure2();
                        path.Add(figure);
                    }
                    // Every pair is offset from the same starting point, because currentX and
                    // currentY change only after the loop. With the point at (10, 50) and values 5
                    // 3 2 1, the points are (15, 47) and (12, 49).
                    for (int k = 0; k < segment.Attributes.Count; k += 2)
                    {
                        this.classStyles.Add(this.classStyles.Count, currentX + (float)segment.Attributes[k]);
                        segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                        this.classStyles.Add(this.classStyles.Count, currentY - (float)segment.Attributes[k + 1]);
                        segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                    }
                    currentX = (float)this.classStyles[this.classStyles.Count - 2];
                    currentY = (float)this.classStyles[this.classStyles.Count - 1];
                }
                else if (segment.Command == AnnotationPainter.PathCommand.LineToAbsolute)
                {
                    // A line that is not the first segment pushes the current point again before
                    // its own points, so the polyline continues from that point.
                    if (previous != null)
                    {
                        this.classStyles.Add(this.classStyles.Count, currentX);
                        this.classStyles.Add(this.classStyles.Count, currentY);
                    }
                    for (int k = 0; k < segment.Attributes.Count; k++)
                    {
                        this.classStyles.Add(this.classStyles.Count, segment.Attributes[k]);
                        segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                    }
                    currentX = (float)this.classStyles[this.classStyles.Count - 2];
                    currentY = (float)this.classStyles[this.classStyles.Count - 1];
                }
                else if (segment.Command == AnnotationPainter.PathCommand.LineToRelative)
                {
                    // Unlike a relative move, each pair here is offset from the point before it.
                    // From (10, 50), values 5 3 2 1 give (15, 47) and then (17, 46).
                    float lineX = currentX;
                    float lineY = currentY;
                    if (previous != null)
                    {
                        this.classStyles.Add(this.classStyles.Count, currentX);
                        this.classStyles.Add(this.classStyles.Count, currentY);
                    }
                    for (int k = 0; k < segment.Attributes.Count; k += 2)
                    {
                        this.classStyles.Add(this.classStyles.Count, lineX + (float)segment.Attributes[k]);
                        segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                        this.classStyles.Add(this.classStyles.Count, lineY - (float)segment.Attributes[k + 1]);
                        segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                        lineX = (float)this.classStyles[this.classStyles.Count - 2];
                        lineY = (float)this.classStyles[this.classStyles.Count - 1];
                    }
                    currentX = (float)this.classStyles[this.classStyles.Count - 2];
                    currentY = (float)this.classStyles[this.classStyles.Count - 1];
                }
                else if (segment.Command == AnnotationPainter.PathCommand.HorizontalLineToAbsolute)
                {
                    if (previous != null)
                    {
                        this.classStyles.Add(this.classStyles.Count, currentX);
                        this.classStyles.Add(this.classStyles.Count, currentY);
                    }
                    for (int k = 0; k < segment.Attributes.Count; k++)
                    {
                        // Each value becomes an x coordinate, and the y stays fixed at the current
                        // Y.
                        this.classStyles.Add(this.classStyles.Count, segment.Attributes[k]);
                        segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                        this.classStyles.Add(this.classStyles.Count, currentY);
                        segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                    }
                    currentX = (float)this.classStyles[this.classStyles.Count - 2];
                    currentY = (float)this.classStyles[this.classStyles.Count - 1];
                }
                else if (segment.Command == AnnotationPainter.PathCommand.HorizontalLineToRelative)
                {
                    // A relative horizontal line does nothing when it is the first segment, and
                    // the current point stays where it was.
                    if (previous != null)
                    {
                        float lineY = currentY;
                        float lineX = currentX;
                        this.classStyles.Add(this.classStyles.Count, lineX);
                        this.classStyles.Add(this.classStyles.Count, lineY);
                        for (int k = 0; k < segment.Attributes.Count; k++)
                        {
                            // Offsets add up: from x 10, values 5 and 5 produce points at x 15 and
                            // then x 20.
                            lineX += (float)segment.Attributes[k];
                            this.classStyles.Add(this.classStyles.Count, lineX);
                            segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                            this.classStyles.Add(this.classStyles.Count, lineY);
                            segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                            lineX = (float)this.classStyles[this.classStyles.Count - 2];
                            lineY = (float)this.classStyles[this.classStyles.Count - 1];
                        }
                        currentX = (float)this.classStyles[this.classStyles.Count - 2];
                        currentY = (float)this.classStyles[this.classStyles.Count - 1];
                    }
                }
                else if (segment.Command == AnnotationPainter.PathCommand.VerticalLineToAbsolute)
                {
                    if (previous != null)
                    {
                        this.classStyles.Add(this.classStyles.Count, currentX);
                        this.classStyles.Add(this.classStyles.Count, currentY);
                        for (int k = 0; k < segment.Attributes.Count; k++)
                        {
                            this.classStyles.Add(this.classStyles.Count, currentX);
                            segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                            // An absolute vertical target always passes through Difference with
                            // the page height, whatever invertY is, and x stays at the current X.
                            this.classStyles.Add(this.classStyles.Count, this.Difference((float)segment.Attributes[k], pageSize.Height));
                            segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                        }
                        currentX = (float)this.classStyles[this.classStyles.Count - 2];
                        currentY = (float)this.classStyles[this.classStyles.Count - 1];
                    }
                }
                else if (segment.Command == AnnotationPainter.PathCommand.VerticalLineToRelative)
                {
                    if (previous != null)
                    {
                        float lineY = currentY;
                        float lineX = currentX;
                        this.classStyles.Add(this.classStyles.Count, lineX);
                        this.classStyles.Add(this.classStyles.Count, lineY);
                        for (int k = 0; k < segment.Attributes.Count; k++)
                        {
                            // Each value is subtracted from the running Y: from y 50, the values 5
                            // and 5 give 45 and then 40.
                            lineY -= (float)segment.Attributes[k];
                            this.classStyles.Add(this.classStyles.Count, lineX);
                            segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                            this.classStyles.Add(this.classStyles.Count, lineY);
                            segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                            lineX = (float)this.classStyles[this.classStyles.Count - 2];
                            lineY = (float)this.classStyles[this.classStyles.Count - 1];
                        }
                        currentX = (float)this.classStyles[this.classStyles.Count - 2];
                        currentY = (float)this.classStyles[this.classStyles.Count - 1];
                    }
                }
                else if (segment.Command == AnnotationPainter.PathCommand.ElipticalArcAbsolute || segment.Command == AnnotationPainter.PathCommand.ElipticalArcRelative)
                {
                    // The pending run is flushed before the arc curves so that the figure keeps
                    // path order. The figure is not closed here.
                    if (this.classStyles.Count >= 4)
                    {
                        figure.Add(this.ToFloatArray(dictionary, this.classStyles, false));
                    }
                    ArrayList curves = new ArrayList();
                    // Curves are built only when the first two attributes compare equal as text.
                    // Otherwise nothing is added, but the run is still reset and the current point
                    // still moves.
                    if (segment.Attributes[0].ToString() == segment.Attributes[1].ToString())
                    {
                        curves = this.BuildArcPath(dictionary, ref segment, previous, pageSize, true, currentX, currentY);
                    }
                    for (int k = 0; k < curves.Count; k++)
                    {
                        if (curves[k] != null)
                        {
                            // Each non-null entry is read as eight floats that give four points,
                            // taken in order from the array.
                            float[] points = (float[])curves[k];
                            sprṲ bezier = default(sprṲ);
                            bezier.ᜁ(new PointF(points[0], points[1]));
                            bezier.ᜃ(new PointF(points[2], points[3]));
                            bezier.ᜂ(new PointF(points[4], points[5]));
                            bezier.ᜀ(new PointF(points[6], points[7]));
                            BezierCurve2 arcCurve = new BezierCurve2(bezier);
                            figure.Add(arcCurve);
                        }
                    }
                    this.classStyles = new Hashtable();
                    // The end point comes from attributes 5 and 6, with Y passed through
                    // Difference. An arc with fewer than seven values throws here, and that
                    // exception is caught.
                    currentX = (float)segment.Attributes[5];
                    currentY = this.Difference((float)segment.Attributes[6], pageSize.Height);
                }
                else if (this.cursorCodes.Contains((int)segment.Command))
                {
                    // The pending run is flushed first, then ConvertPathCommand turns this segment
                    // into a single BezierCurve2 that starts from the current point.
                    if (this.classStyles.Count >= 4)
                    {
                        figure.Add(this.ToFloatArray(dictionary, this.classStyles, false));
                    }
                    BezierCurve2 curve = this.ConvertPathCommand(dictionary, ref segment, previous, true, currentX, currentY);
                    figure.Add(curve);
                    // When the next segment's command is in flagValues, the figure is closed after
                    // this curve and a new one is started.
                    if (next != null && this.flagValues.Contains((int)next.Command))
                    {
                        figure.ᜀ(true);
                        figure = new PathFigure2();
                        path.Add(figure);
                    }
                    this.classStyles = new Hashtable();
                    currentX = curve.ᜀ().ᜀ().X;
                    currentY = curve.ᜀ().ᜀ().Y;
                }
                else if (segment.Command == AnnotationPainter.PathCommand.ClosePath)
                {
                    this.classStyles.Add(this.classStyles.Count, currentX);
                    this.classStyles.Add(this.classStyles.Count, currentY);
                    // Appends the current point and then the first two recorded values of the
                    // figure's starting segment, so the run ends back at that point. If that
                    // segment recorded fewer than two values, the exception skips the rest.
                    AnnotationPainter.PathSegment start = (AnnotationPainter.PathSegment)segments[figureStart];
                    this.classStyles.Add(this.classStyles.Count, (float)start.Lookup[0]);
                    segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                    this.classStyles.Add(this.classStyles.Count, (float)start.Lookup[1]);
                    segment.Lookup.Add(segment.Lookup.Count, this.classStyles[this.classStyles.Count - 1]);
                    // Four values were just appended, so this test passes whenever the lines above
                    // completed.
                    if (this.classStyles.Count >= 4)
                    {
                        figure.Add(this.ToFloatArray(dictionary, this.classStyles, false));
                        figure.ᜀ(true);
                        figure = new PathFigure2();
                        path.Add(figure);
                    }
                    currentX = (float)this.classStyles[this.classStyles.Count - 2];
                    currentY = (float)this.classStyles[this.classStyles.Count - 1];
                    this.classStyles = new Hashtable();
                    // figureStart moves only when a later segment exists; a close at the end
                    // leaves it unchanged.
                    if (index < segments.Count - 1)
                    {
                        figureStart = index + 1;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        // Any run still pending at the end is added to the last figure, which is left open.
        if (this.classStyles.Count >= 4)
        {
            figure.Add(this.ToFloatArray(dictionary, this.classStyles, false));
        }
        // When the dictionary holds this second key, AppendPathContent adds more content to the
        // same path, using the page size.
        if (dictionary.gsl.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(""/**/, 18)))
        {
            this.AppendPathContent(dictionary, path, pageSize);
        }
        return path;
    }
}

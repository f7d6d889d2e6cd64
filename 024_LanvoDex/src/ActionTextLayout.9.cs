internal partial class ActionTextLayout
{
    /// <summary>
    /// Reads the path string stored under "m_action" in dictionary.hoh and returns an ActionInfo
    /// holding one or more AnnotationPath figures. It works in three passes: command characters are
    /// split off into tokens, tokens are grouped into PathSegment entries with their numeric
    /// arguments, and the segments are walked in order to build straight runs, curves and figure
    /// breaks. When flipY is set, the y values of most commands go through Difference with
    /// pageSize.Height.
    /// </summary>
    internal ActionInfo ParsePath(ActionDictionary dictionary, System.Drawing.SizeF pageSize, bool flipY)
    {
        // stringKey is passed to every PdfNamedAction.b call in this method.
        int stringKey = 18;
        ActionInfo result = new ActionInfo();
        PathCommand currentCommand = PathCommand.None;
        // expectY alternates between reading an x and a y for each numeric token, so arguments are
        // taken as coordinate pairs; it resets whenever a new command starts.
        bool expectY = false;
        string data = dictionary.hoh["m_action"].ToString();
        string prepared = "";
        // Each character of data is copied to prepared. A character found in pathCommandChars is
        // wrapped on both sides by the result of the same PdfNamedAction.b call that the split
        // below lists as a separator, so a command letter written directly against a number still
        // becomes a token of its own.
        foreach (char ch in data)
        {
            string text = ch.ToString();
            if (text == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
            {
                text = LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            }
            if (this.pathCommandChars.IndexOf(ch) > -1)
            {
                prepared = string.Concat(prepared, LanvoDex.Actions.PdfNamedAction.b("", stringKey), text, LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            }
            else
            {
                prepared += text;
            }
        }

        // RemoveEmptyEntries drops the empty pieces that appear where two separators are adjacent
        // or at either end of prepared.
        string[] tokens = prepared.Split(new string[]
        {
            LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey)
        }, System.StringSplitOptions.RemoveEmptyEntries);

        // segments is keyed by its own Count at insertion, so its keys run from 0 to Count-1 and
        // it is read by position like a list. Each entry pairs a command with a Hashtable of float
        // arguments that is keyed the same way.
        System.Collections.Hashtable segments = new System.Collections.Hashtable();
        foreach (string token in tokens)
        {
            // A token that parses as a command opens a new segment. Any other token is a number
            // appended to the most recent segment, so data must begin with a command for
            // segments[Count - 1] to exist.
            if (ParseCommand(token) != PathCommand.None)
            {
                segments.Add(segments.Count, new PathSegment(ParseCommand(token), new System.Collections.Hashtable()));
                expectY = false;
                currentCommand = ParseCommand(token);
            }
            else
            {
                PathSegment last = (PathSegment)segments[segments.Count - 1];
                int argumentIndex = last.Arguments.Count;
                if (!expectY)
                {
                    // Example: for a line command with tokens 30 and 40, 30 lands here as an x and
                    // sets expectY, then 40 goes to the y branch. Arc commands never set expectY,
                    // so all of their values stay in this branch and none of them is flipped here.
                    last.Arguments.Add(argumentIndex, (float)this.ParseLength(token, "", dictionary));
                    if (currentCommand != PathCommand.ElipticalArcAbsolute && currentCommand != PathCommand.ElipticalArcRelative)
                    {
                        expectY = true;
                    }
                }
                else
                {
                    // A y value is stored unchanged when flipY is off or when the command is in
                    // argumentCommands. Otherwise it is replaced by Difference of the value and
                    // the page height, so with flipY on, most y coordinates leave this pass
                    // already converted.
                    if (!flipY || this.argumentCommands.Contains((int)currentCommand))
                    {
                        last.Arguments.Add(argumentIndex, (float)this.ParseLength(token, "", dictionary));
                    }
                    else
                    {
                        last.Arguments.Add(argumentIndex, this.Difference((float)this.ParseLength(token, "", dictionary), pageSize.Height));
                    }
                    expectY = false;
                }
            }
            // NormalizeSegments runs after every token and receives both segments and
            // currentCommand by reference, so the table and the command seen by the next token are
            // whatever it leaves.
            this.NormalizeSegments(ref segments, ref currentCommand);
        }

        // argumentValues is an instance field, so it is cleared here; otherwise values from an
        // earlier call would be prepended to the first figure. It collects a flat x,y,x,y list for
        // the current straight run, and a run is emitted through ConvertToFloats only once it
        // holds at least four values, that is two points.
        this.argumentValues.Clear();
        float currentX = 0f;
        float currentY = 0f;
        // subPathStart indexes the segment whose first recorded point a ClosePath returns to. It
        // starts at the first segment and moves past each close.
        int subPathStart = 0;
        AnnotationPath figure = new AnnotationPath();
        // The first figure is passed to result.hww before any segment is read, so result holds a
        // figure even when the path yields no points.
        result.hww(figure);
        for (int index = 0; index < segments.Count; index++)
        {
            // Clearing defsTable for each segment means nothing from one segment's conversion
            // carries into the next.
            this.defsTable.Clear();
            PathSegment previous = null;
            // Any exception while handling a segment is caught below and ignored. The loop carries
            // on with the next segment, and only that segment's remaining steps are skipped. For
            // example, a relative move with an odd argument count fails on the missing Arguments[j
            // + 1], while the values it already added stay in argumentValues.
            try
            {
                PathSegment segment = (PathSegment)segments[index];
                PathSegment next = null;
                if (index < segments.Count - 1)
                {
                    next = (PathSegment)segments[index + 1];
                }
                if (index > 0)
                {
                    previous = (PathSegment)segments[index - 1];
                }

                if (segment.Command == PathCommand.MoveToAbsolute)
                {
                    // A move that follows a pending run of at least two points emits that run,
                    // calls naq(true) on the figure and starts a new AnnotationPath. A pending
                    // list shorter than four values is kept, and the move's points are appended to
                    // it.
                    if (this.argumentValues.Count >= 4)
                    {
                        figure.hww((IContentElement)this.ConvertToFloats(dictionary, this.argumentValues, false));
                        figure.naq(true);
                        this.argumentValues = new System.Collections.Hashtable();
                        figure = new AnnotationPath();
                        result.hww(figure);
                    }
                    for (int j = 0; j < segment.Arguments.Count; j++)
                    {
                        this.argumentValues.Add(this.argumentValues.Count, segment.Arguments[j]);
                        // Metadata keeps, in order, the absolute values this segment produced.
                        // ClosePath later reads Metadata[0] and Metadata[1] of the subpath's first
                        // segment as its start point.
                        segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                    }
                    // The last pair written becomes the current point used by the relative
                    // commands that follow.
                    currentX = (float)this.argumentValues[this.argumentValues.Count - 2];
                    currentY = (float)this.argumentValues[this.argumentValues.Count - 1];
                }
                else if (segment.Command == PathCommand.MoveToRelative)
                {
                    if (this.argumentValues.Count >= 4)
                    {
                        figure.hww((IContentElement)this.ConvertToFloats(dictionary, this.argumentValues, false));
                        figure.naq(true);
                        this.argumentValues = new System.Collections.Hashtable();
                        figure = new AnnotationPath();
                        result.hww(figure);
                    }
                    for (int j = 0; j < segment.Arguments.Count; j += 2)
                    {
                        // Every pair is offset from the same currentX and currentY, and the y
                        // offset is subtracted: from (10, 50), an offset of (5, 5) gives (15, 45).
                        this.argumentValues.Add(this.argumentValues.Count, currentX + (float)segment.Arguments[j]);
                        segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                        this.argumentValues.Add(this.argumentValues.Count, currentY - (float)segment.Arguments[j + 1]);
                        segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                    }
                    currentX = (float)this.argumentValues[this.argumentValues.Count - 2];
                    currentY = (float)this.argumentValues[this.argumentValues.Count - 1];
                }
                else if (segment.Command == PathCommand.LineToAbsolute)
                {
                    // For every segment except the very first, the current point is pushed before
                    // this segment's points, so the pending run starts where the previous segment
                    // ended.
                    if (previous != null)
                    {
                        this.argumentValues.Add(this.argumentValues.Count, currentX);
                        this.argumentValues.Add(this.argumentValues.Count, currentY);
                    }
                    for (int j = 0; j < segment.Arguments.Count; j++)
                    {
                        this.argumentValues.Add(this.argumentValues.Count, segment.Arguments[j]);
                        segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                    }
                    currentX = (float)this.argumentValues[this.argumentValues.Count - 2];
                    currentY = (float)this.argumentValues[this.argumentValues.Count - 1];
                }
                else if (segment.Command == PathCommand.LineToRelative)
                {
                    // lineX and lineY advance after each pair, so successive pairs chain: from
                    // (10, 50), the pairs (5, 5) and (5, 5) give (15, 45) and then (20, 40).
                    float lineX = currentX;
                    float lineY = currentY;
                    if (previous != null)
                    {
                        this.argumentValues.Add(this.argumentValues.Count, currentX);
                        this.argumentValues.Add(this.argumentValues.Count, currentY);
                    }
                    for (int j = 0; j < segment.Arguments.Count; j += 2)
                    {
                        this.argumentValues.Add(this.argumentValues.Count, lineX + (float)segment.Arguments[j]);
                        segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                        this.argumentValues.Add(this.argumentValues.Count, lineY - (float)segment.Arguments[j + 1]);
                        segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                        lineX = (float)this.argumentValues[this.argumentValues.Count - 2];
                        lineY = (float)this.argumentValues[this.argumentValues.Count - 1];
                    }
                    currentX = (float)this.argumentValues[this.argumentValues.Count - 2];
                    currentY = (float)this.argumentValues[this.argumentValues.Count - 1];
                }
                else if (segment.Command == PathCommand.HorizontalLineToAbsolute)
                {
                    if (previous != null)
                    {
                        this.argumentValues.Add(this.argumentValues.Count, currentX);
                        this.argumentValues.Add(this.argumentValues.Count, currentY);
                    }
                    for (int j = 0; j < segment.Arguments.Count; j++)
                    {
                        this.argumentValues.Add(this.argumentValues.Count, segment.Arguments[j]);
                        segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                        // Each horizontal argument is an absolute x paired with the unchanged
                        // current y.
                        this.argumentValues.Add(this.argumentValues.Count, currentY);
                        segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                    }
                    currentX = (float)this.argumentValues[this.argumentValues.Count - 2];
                    currentY = (float)this.argumentValues[this.argumentValues.Count - 1];
                }
                else if (segment.Command == PathCommand.HorizontalLineToRelative)
                {
                    // Relative horizontal lines, like both vertical forms below, do nothing when
                    // they are the first segment, because all their work sits inside this check.
                    // Example: from (10, 50) with arguments 5 and 3, the run gets (10, 50), (15,
                    // 50) and (18, 50).
                    if (previous != null)
                    {
                        float lineY = currentY;
                        float lineX = currentX;
                        this.argumentValues.Add(this.argumentValues.Count, lineX);
                        this.argumentValues.Add(this.argumentValues.Count, lineY);
                        for (int j = 0; j < segment.Arguments.Count; j++)
                        {
                            lineX += (float)segment.Arguments[j];
                            this.argumentValues.Add(this.argumentValues.Count, lineX);
                            segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                            this.argumentValues.Add(this.argumentValues.Count, lineY);
                            segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                            lineX = (float)this.argumentValues[this.argumentValues.Count - 2];
                            lineY = (float)this.argumentValues[this.argumentValues.Count - 1];
                        }
                        currentX = (float)this.argumentValues[this.argumentValues.Count - 2];
                        currentY = (float)this.argumentValues[this.argumentValues.Count - 1];
                    }
                }
                else if (segment.Command == PathCommand.VerticalLineToAbsolute)
                {
                    if (previous != null)
                    {
                        this.argumentValues.Add(this.argumentValues.Count, currentX);
                        this.argumentValues.Add(this.argumentValues.Count, currentY);
                        for (int j = 0; j < segment.Arguments.Count; j++)
                        {
                            this.argumentValues.Add(this.argumentValues.Count, currentX);
                            segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                            // Absolute vertical y values pass through Difference with the page
                            // height here whatever flipY is, while x stays at the current x.
                            this.argumentValues.Add(this.argumentValues.Count, this.Difference((float)segment.Arguments[j], pageSize.Height));
                            segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                        }
                        currentX = (float)this.argumentValues[this.argumentValues.Count - 2];
                        currentY = (float)this.argumentValues[this.argumentValues.Count - 1];
                    }
                }
                else if (segment.Command == PathCommand.VerticalLineToRelative)
                {
                    if (previous != null)
                    {
                        float lineY = currentY;
                        float lineX = currentX;
                        this.argumentValues.Add(this.argumentValues.Count, lineX);
                        this.argumentValues.Add(this.argumentValues.Count, lineY);
                        for (int j = 0; j < segment.Arguments.Count; j++)
                        {
                            // Relative vertical offsets are subtracted from y: from (10, 50), an
                            // argument of 5 gives (10, 45).
                            lineY -= (float)segment.Arguments[j];
                            this.argumentValues.Add(this.argumentValues.Count, lineX);
                            segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                            this.argumentValues.Add(this.argumentValues.Count, lineY);
                            segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                            lineX = (float)this.argumentValues[this.argumentValues.Count - 2];
                            lineY = (float)this.argumentValues[this.argumentValues.Count - 1];
                        }
                        currentX = (float)this.argumentValues[this.argumentValues.Count - 2];
                        currentY = (float)this.argumentValues[this.argumentValues.Count - 1];
                    }
                }
                else if (segment.Command == PathCommand.ElipticalArcAbsolute || segment.Command == PathCommand.ElipticalArcRelative)
                {
                    // Before an arc, a pending run of two or more points is emitted into the same
                    // figure without starting a new one. The run is cleared after the arc.
                    if (this.argumentValues.Count >= 4)
                    {
                        figure.hww((IContentElement)this.ConvertToFloats(dictionary, this.argumentValues, false));
                    }
                    System.Collections.ArrayList curves = new System.Collections.ArrayList();
                    // Curves are produced only when the first two arguments print as the same
                    // text. Otherwise curves stays empty and no curve is added, but the current
                    // point still moves to the arc's end.
                    if (segment.Arguments[0].ToString() == segment.Arguments[1].ToString())
                    {
                        curves = this.FlattenCurve(dictionary, ref segment, previous, pageSize, true, currentX, currentY);
                    }
                    for (int j = 0; j < curves.Count; j++)
                    {
                        if (curves[j] != null)
                        {
                            // Each non-null entry from FlattenCurve is read as eight floats, that
                            // is four x,y points. They are handed to the BezierCurve setters in
                            // order, and the result is added to the figure as a CurveSegment.
                            float[] points = (float[])curves[j];
                            BezierCurve bezier = default(BezierCurve);
                            bezier.anvk(new System.Drawing.PointF(points[0], points[1]));
                            bezier.anvm(new System.Drawing.PointF(points[2], points[3]));
                            bezier.anvj(new System.Drawing.PointF(points[4], points[5]));
                            bezier.anvn(new System.Drawing.PointF(points[6], points[7]));
                            CurveSegment curveSegment = new CurveSegment(bezier);
                            figure.hww(curveSegment);
                        }
                    }
                    this.argumentValues = new System.Collections.Hashtable();
                    // Arguments 5 and 6 are taken as the arc's end point. Its y goes through
                    // Difference here because arc values skip the y branch of the token pass.
                    currentX = (float)segment.Arguments[5];
                    currentY = this.Difference((float)segment.Arguments[6], pageSize.Height);
                }
                else if (this.imageItems.Contains((int)segment.Command))
                {
                    // Segments whose command is in imageItems are converted by ConvertPathSegment
                    // into a single CurveSegment, after any pending run is emitted.
                    if (this.argumentValues.Count >= 4)
                    {
                        figure.hww((IContentElement)this.ConvertToFloats(dictionary, this.argumentValues, false));
                    }
                    CurveSegment converted = this.ConvertPathSegment(dictionary, ref segment, previous, true, currentX, currentY);
                    figure.hww(converted);
                    // If the next segment's command is in flagValues, the current figure gets
                    // naq(true) and a fresh AnnotationPath is started before that segment is read.
                    if (next != null && this.flagValues.Contains((int)next.Command))
                    {
                        figure.naq(true);
                        figure = new AnnotationPath();
                        result.hww(figure);
                    }
                    this.argumentValues = new System.Collections.Hashtable();
                    // The current point becomes the point read through aleu().anvn() of the
                    // converted segment.
                    currentX = converted.aleu().anvn().X;
                    currentY = converted.aleu().anvn().Y;
                }
                else if (segment.Command == PathCommand.ClosePath)
                {
                    // Close appends the current point and then the subpath's first point, so the
                    // run ends with a line back to the start. Because this always adds four
                    // values, the run is always emitted and a new figure begun.
                    this.argumentValues.Add(this.argumentValues.Count, currentX);
                    this.argumentValues.Add(this.argumentValues.Count, currentY);
                    int startIndex = subPathStart > 0 ? subPathStart : 0;
                    this.argumentValues.Add(this.argumentValues.Count, (float)((PathSegment)segments[startIndex]).Metadata[0]);
                    segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                    this.argumentValues.Add(this.argumentValues.Count, (float)((PathSegment)segments[startIndex]).Metadata[1]);
                    segment.Metadata.Add(segment.Metadata.Count, this.argumentValues[this.argumentValues.Count - 1]);
                    if (this.argumentValues.Count >= 4)
                    {
                        figure.hww((IContentElement)this.ConvertToFloats(dictionary, this.argumentValues, false));
                        figure.naq(true);
                        figure = new AnnotationPath();
                        result.hww(figure);
                    }
                    currentX = (float)this.argumentValues[this.argumentValues.Count - 2];
                    currentY = (float)this.argumentValues[this.argumentValues.Count - 1];
                    this.argumentValues = new System.Collections.Hashtable();
                    // The next subpath starts at the segment after this close; a close at the very
                    // end leaves subPathStart unchanged.
                    if (index < segments.Count - 1)
                    {
                        subPathStart = index + 1;
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        // Points still pending after the last segment, as in a path that does not end with a
        // close, are emitted into the last figure without naq(true).
        if (this.argumentValues.Count >= 4)
        {
            figure.hww((IContentElement)this.ConvertToFloats(dictionary, this.argumentValues, false));
        }
        // EmitTransformedPath runs only when dictionary.hoh contains the key given by this
        // PdfNamedAction.b call, and it receives the finished result.
        if (dictionary.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
        {
            this.EmitTransformedPath(dictionary, result, pageSize);
        }
        return result;
    }
}

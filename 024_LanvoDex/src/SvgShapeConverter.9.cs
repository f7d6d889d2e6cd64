/*
 * Converts a node's "d" path text into a LineShape made of PdfPath2 subpaths. BuildGeometry works
 * in two passes. First it tokenizes the text and groups numeric tokens under their command, as
 * ArcParameters entries in an integer-keyed Hashtable. Then it walks those entries, keeping a
 * current point and a shared Coordinates buffer of flat x,y values: straight-line commands fill
 * the buffer, which is flushed into the current path once it holds two points, while arcs and
 * curves become BezierSegment objects added directly.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class SvgShapeConverter
{
    /// <summary>
    /// The size parameter supplies the height passed to Span for some y values, and useHeight
    /// decides whether the second value of each parsed pair also goes through Span during
    /// tokenizing. The result always holds at least one PdfPath2, even when the path text yields no
    /// drawable segments.
    /// </summary>
    internal LineShape BuildGeometry(ConfigNode node, SizeF size, bool useHeight)
    {
        // Key passed to PdfNamedAction.b for every string that the tokenizer inserts or compares.
        int stringKey = 15;
        LineShape result = new LineShape();
        // Tracks the most recent command so that numbers after it know which command they belong
        // to; flag below alternates between the first and second value of a coordinate pair.
        PathCommand pathCommand = PathCommand.None;
        bool flag = false;
        string text = node.iqt["d"].ToString();
        string text2 = "";
        // Rebuilds the path text character by character, wrapping each character found in
        // CommandLetters with the string from PdfNamedAction.b, so that commands can be separated
        // from their numbers by the split below.
        for (int j = 0; j < text.Length; j++)
        {
            char c = text[j];
            string text4 = c.ToString();
            if (text4 == PdfNamedAction.b("", stringKey))
            {
                text4 = PdfNamedAction.b("", stringKey);
            }
            if (this.CommandLetters.IndexOf(c) > -1)
            {
                text2 = string.Concat(text2, PdfNamedAction.b("", stringKey), text4, PdfNamedAction.b("", stringKey));
            }
            else
            {
                text2 += text4;
            }
        }
        // Empty pieces are dropped, so consecutive separators or a separator at either end add no
        // tokens.
        string[] array = text2.Split(new string[]
        {
            "\u0001",
            "\u0002",
            "\u0003",
            "\u0004",
            "\u0005"
        }, StringSplitOptions.RemoveEmptyEntries);
        // Hashtable used as an ordered list: keys are 0, 1, 2 … in insertion order, and each value
        // is an ArcParameters holding one command and its numbers.
        Hashtable hashtable = new Hashtable();
        for (int index = 0; index < array.Length; index++)
        {
            string token = array[index];
            // A command token opens a new entry and resets pair tracking, so the next number is
            // again treated as an x-like first value.
            if (this.ParsePathCommand(token) != PathCommand.None)
            {
                hashtable.Add(hashtable.Count, new ArcParameters(this.ParsePathCommand(token), new Hashtable()));
                flag = false;
                pathCommand = this.ParsePathCommand(token);
            }
            else
            {
                // Numbers attach to the newest entry. The text must begin with a command, because
                // otherwise key -1 is absent, the lookup yields null and reading Parameters
                // throws; this is outside the try block below.
                ArcParameters last = (ArcParameters)hashtable[hashtable.Count - 1];
                int paramIndex = last.Parameters.Count;
                if (!flag)
                {
                    last.Parameters.Add(paramIndex, (float)this.ResolveLength(token, "", node));
                    // For elliptical arcs flag never becomes true, so every arc number is stored
                    // as resolved, with no Span applied to any of its values.
                    if (pathCommand != PathCommand.ElipticalArcAbsolute && pathCommand != PathCommand.ElipticalArcRelative)
                    {
                        flag = true;
                    }
                }
                else
                {
                    // Second value of a pair: stored as resolved unless useHeight is set and the
                    // command is not in ArgumentCommands. For example, with useHeight true, the
                    // pair "10 20" after such a command stores 10 and Span(20, size.Height).
                    if (!useHeight || this.ArgumentCommands.Contains((int)pathCommand))
                    {
                        last.Parameters.Add(paramIndex, (float)this.ResolveLength(token, "", node));
                    }
                    else
                    {
                        last.Parameters.Add(paramIndex, this.Span((float)this.ResolveLength(token, "", node), size.Height));
                    }
                    flag = false;
                }
            }
            // Runs after every token and may rewrite both the table and the current command
            // through its ref parameters.
            this.ConvertPathCommands(ref hashtable, ref pathCommand);
        }

        // From here, Coordinates collects the flat x,y list of the polyline being built, and
        // num/num2 hold the current point.
        this.Coordinates.Clear();
        float num = 0f;
        float num2 = 0f;
        int subpathStart = 0;
        PdfPath2 path = new PdfPath2();
        result.Add3(path);
        for (int k = 0; k < hashtable.Count; k++)
        {
            // Each entry is processed inside its own try block. An exception, for example an index
            // missing from Parameters or Attributes, skips the rest of that entry and the loop
            // moves on to the next one.
            this.ReflectionCache.Clear();
            try
            {
                ArcParameters previous = null;
                ArcParameters current = (ArcParameters)hashtable[k];
                ArcParameters next = null;
                if (k < hashtable.Count - 1)
                {
                    next = (ArcParameters)hashtable[k + 1];
                }
                if (k > 0)
                {
                    previous = (ArcParameters)hashtable[k - 1];
                }
                if (current.Command == PathCommand.MoveToAbsolute)
                {
                    // A move with at least two pending points flushes them, closes the current
                    // path and starts a new one added to the result. With fewer than four values
                    // the pending points stay in Coordinates and join the next flush.
                    if (this.Coordinates.Count >= 4)
                    {
                        path.Add3((TreeNode)this.ReadFloatArray(node, this.Coordinates, false));
                        path.SetClosed(true);
                        this.Coordinates = new Hashtable();
                        path = new PdfPath2();
                        result.Add3(path);
                    }
                    for (int w = 0; w < current.Parameters.Count; w++)
                    {
                        this.Coordinates.Add(this.Coordinates.Count, current.Parameters[w]);
                        // Attributes records the absolute values written for this entry; ClosePath
                        // later reads the first two of them as the subpath's start point.
                        current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                    }
                    // The current point becomes the last x,y pair written; a move with no numbers
                    // leaves too few entries, so this read fails and the catch skips the entry.
                    num = (float)this.Coordinates[this.Coordinates.Count - 2];
                    num2 = (float)this.Coordinates[this.Coordinates.Count - 1];
                }
                else if (current.Command == PathCommand.MoveToRelative)
                {
                    if (this.Coordinates.Count >= 4)
                    {
                        path.Add3((TreeNode)this.ReadFloatArray(node, this.Coordinates, false));
                        path.SetClosed(true);
                        this.Coordinates = new Hashtable();
                        path = new PdfPath2();
                        result.Add3(path);
                    }
                    for (int x = 0; x < current.Parameters.Count; x += 2)
                    {
                        // Relative moves add x offsets to the current x but subtract y offsets
                        // from the current y. Every pair is offset from the same starting point,
                        // not from the previous pair.
                        this.Coordinates.Add(this.Coordinates.Count, num + (float)current.Parameters[x]);
                        current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                        this.Coordinates.Add(this.Coordinates.Count, num2 - (float)current.Parameters[x + 1]);
                        current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                    }
                    num = (float)this.Coordinates[this.Coordinates.Count - 2];
                    num2 = (float)this.Coordinates[this.Coordinates.Count - 1];
                }
                else if (current.Command == PathCommand.LineToAbsolute)
                {
                    // When a command came before, the current point is repeated first, so the
                    // flushed point list starts where the previous segment ended.
                    if (previous != null)
                    {
                        this.Coordinates.Add(this.Coordinates.Count, num);
                        this.Coordinates.Add(this.Coordinates.Count, num2);
                    }
                    for (int y = 0; y < current.Parameters.Count; y++)
                    {
                        this.Coordinates.Add(this.Coordinates.Count, current.Parameters[y]);
                        current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                    }
                    num = (float)this.Coordinates[this.Coordinates.Count - 2];
                    num2 = (float)this.Coordinates[this.Coordinates.Count - 1];
                }
                else if (current.Command == PathCommand.LineToRelative)
                {
                    float currentX = num;
                    float currentY = num2;
                    if (previous != null)
                    {
                        this.Coordinates.Add(this.Coordinates.Count, num);
                        this.Coordinates.Add(this.Coordinates.Count, num2);
                    }
                    // Unlike the relative move, each relative line pair is measured from the point
                    // just produced. From (5,5), "l 3 4 1 1" yields (8,1) and then (9,0).
                    for (int ax = 0; ax < current.Parameters.Count; ax += 2)
                    {
                        this.Coordinates.Add(this.Coordinates.Count, currentX + (float)current.Parameters[ax]);
                        current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                        this.Coordinates.Add(this.Coordinates.Count, currentY - (float)current.Parameters[ax + 1]);
                        current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                        currentX = (float)this.Coordinates[this.Coordinates.Count - 2];
                        currentY = (float)this.Coordinates[this.Coordinates.Count - 1];
                    }
                    num = (float)this.Coordinates[this.Coordinates.Count - 2];
                    num2 = (float)this.Coordinates[this.Coordinates.Count - 1];
                }
                else if (current.Command == PathCommand.HorizontalLineToAbsolute)
                {
                    if (previous != null)
                    {
                        this.Coordinates.Add(this.Coordinates.Count, num);
                        this.Coordinates.Add(this.Coordinates.Count, num2);
                    }
                    for (int ay = 0; ay < current.Parameters.Count; ay++)
                    {
                        // Each horizontal target x is paired with the unchanged current y.
                        this.Coordinates.Add(this.Coordinates.Count, current.Parameters[ay]);
                        current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                        this.Coordinates.Add(this.Coordinates.Count, num2);
                        current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                    }
                    num = (float)this.Coordinates[this.Coordinates.Count - 2];
                    num2 = (float)this.Coordinates[this.Coordinates.Count - 1];
                }
                else if (current.Command == PathCommand.HorizontalLineToRelative)
                {
                    // Horizontal and vertical lines do nothing when they are the first entry,
                    // because they need an existing current point.
                    if (previous != null)
                    {
                        float currentY = num2;
                        float currentX = num;
                        this.Coordinates.Add(this.Coordinates.Count, currentX);
                        this.Coordinates.Add(this.Coordinates.Count, currentY);
                        for (int bw = 0; bw < current.Parameters.Count; bw++)
                        {
                            // Offsets accumulate: from x = 2, "h 3 4" produces x = 5 and then x =
                            // 9, with y fixed.
                            currentX += (float)current.Parameters[bw];
                            this.Coordinates.Add(this.Coordinates.Count, currentX);
                            current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                            this.Coordinates.Add(this.Coordinates.Count, currentY);
                            current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                            currentX = (float)this.Coordinates[this.Coordinates.Count - 2];
                            currentY = (float)this.Coordinates[this.Coordinates.Count - 1];
                        }
                        num = (float)this.Coordinates[this.Coordinates.Count - 2];
                        num2 = (float)this.Coordinates[this.Coordinates.Count - 1];
                    }
                }
                else if (current.Command == PathCommand.VerticalLineToAbsolute)
                {
                    if (previous != null)
                    {
                        this.Coordinates.Add(this.Coordinates.Count, num);
                        this.Coordinates.Add(this.Coordinates.Count, num2);
                        for (int by = 0; by < current.Parameters.Count; by++)
                        {
                            this.Coordinates.Add(this.Coordinates.Count, num);
                            current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                            // Absolute vertical targets go through Span with the height, while x
                            // stays at the current x.
                            this.Coordinates.Add(this.Coordinates.Count, this.Span((float)current.Parameters[by], size.Height));
                            current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                        }
                        num = (float)this.Coordinates[this.Coordinates.Count - 2];
                        num2 = (float)this.Coordinates[this.Coordinates.Count - 1];
                    }
                }
                else if (current.Command == PathCommand.VerticalLineToRelative)
                {
                    if (previous != null)
                    {
                        float currentY = num2;
                        float currentX = num;
                        this.Coordinates.Add(this.Coordinates.Count, currentX);
                        this.Coordinates.Add(this.Coordinates.Count, currentY);
                        for (int ch = 0; ch < current.Parameters.Count; ch++)
                        {
                            // Relative vertical offsets are subtracted, matching the flipped y
                            // handling of the other relative commands: from y = 10, "v 4" gives y
                            // = 6.
                            currentY -= (float)current.Parameters[ch];
                            this.Coordinates.Add(this.Coordinates.Count, currentX);
                            current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                            this.Coordinates.Add(this.Coordinates.Count, currentY);
                            current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                            currentX = (float)this.Coordinates[this.Coordinates.Count - 2];
                            currentY = (float)this.Coordinates[this.Coordinates.Count - 1];
                        }
                        num = (float)this.Coordinates[this.Coordinates.Count - 2];
                        num2 = (float)this.Coordinates[this.Coordinates.Count - 1];
                    }
                }
                else if (current.Command == PathCommand.ElipticalArcAbsolute || current.Command == PathCommand.ElipticalArcRelative)
                {
                    // Pending line points are flushed before the arc without closing the path, so
                    // the arc continues the same subpath.
                    if (this.Coordinates.Count >= 4)
                    {
                        path.Add3((TreeNode)this.ReadFloatArray(node, this.Coordinates, false));
                    }
                    ArrayList arrayList = new ArrayList();
                    // Bezier pieces are built only when the first two arc values have the same
                    // text form. Otherwise arrayList stays empty and the arc adds no segment,
                    // although the current point still moves to its end.
                    if (current.Parameters[0].ToString() == current.Parameters[1].ToString())
                    {
                        arrayList = this.BuildArcPath(node, ref current, previous, size, true, num, num2);
                    }
                    for (int m = 0; m < arrayList.Count; m++)
                    {
                        if (arrayList[m] != null)
                        {
                            // Each non-null entry is read as eight floats: start point, first
                            // control point, second control point and end point, in that order.
                            float[] values = (float[])arrayList[m];
                            BezierSegment2 bezier = default(BezierSegment2);
                            bezier.StartPoint(new PointF(values[0], values[1]));
                            bezier.FirstControl(new PointF(values[2], values[3]));
                            bezier.SecondControl(new PointF(values[4], values[5]));
                            bezier.EndPoint(new PointF(values[6], values[7]));
                            BezierSegment segment = new BezierSegment(bezier);
                            path.Add3(segment);
                        }
                    }
                    // Values 5 and 6 of the arc entry are taken as its end point, with y passed
                    // through Span; Coordinates restarts empty.
                    this.Coordinates = new Hashtable();
                    num = (float)current.Parameters[5];
                    num2 = this.Span((float)current.Parameters[6], size.Height);
                }
                else if (this.ActionNames.Contains((int)current.Command))
                {
                    if (this.Coordinates.Count >= 4)
                    {
                        path.Add3((TreeNode)this.ReadFloatArray(node, this.Coordinates, false));
                    }
                    BezierSegment curve = this.BuildCurvePath(node, ref current, previous, true, num, num2);
                    path.Add3(curve);
                    // If the next command is in ChildNames, the path is closed right after this
                    // curve and a new path is started.
                    if (next != null && this.ChildNames.Contains((int)next.Command))
                    {
                        path.SetClosed(true);
                        path = new PdfPath2();
                        result.Add3(path);
                    }
                    this.Coordinates = new Hashtable();
                    // The new current point is the x and y of the end point read from the curve
                    // through aqdr.
                    BezierSegment2 firstCurve = curve.aqdr();
                    PointF pointF = firstCurve.EndPoint();
                    num = pointF.X;
                    BezierSegment2 secondCurve = curve.aqdr();
                    PointF pointF2 = secondCurve.EndPoint();
                    num2 = pointF2.Y;
                }
                else if (current.Command == PathCommand.ClosePath)
                {
                    // Close adds the current point and then the first recorded point of the
                    // subpath's opening entry, drawing the closing edge.
                    this.Coordinates.Add(this.Coordinates.Count, num);
                    this.Coordinates.Add(this.Coordinates.Count, num2);
                    // When subpathStart is 0, meaning no earlier close, the start point comes from
                    // the first entry of the whole table.
                    if (subpathStart <= 0)
                    {
                        this.Coordinates.Add(this.Coordinates.Count, (float)((ArcParameters)hashtable[0]).Attributes[0]);
                        current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                        this.Coordinates.Add(this.Coordinates.Count, (float)((ArcParameters)hashtable[0]).Attributes[1]);
                        current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                    }
                    else
                    {
                        this.Coordinates.Add(this.Coordinates.Count, (float)((ArcParameters)hashtable[subpathStart]).Attributes[0]);
                        current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                        this.Coordinates.Add(this.Coordinates.Count, (float)((ArcParameters)hashtable[subpathStart]).Attributes[1]);
                        current.Attributes.Add(current.Attributes.Count, this.Coordinates[this.Coordinates.Count - 1]);
                    }
                    // This check holds whenever the two Attributes reads above succeed, since the
                    // buffer then contains at least the current point and the start point.
                    if (this.Coordinates.Count >= 4)
                    {
                        path.Add3((TreeNode)this.ReadFloatArray(node, this.Coordinates, false));
                        path.SetClosed(true);
                        path = new PdfPath2();
                        result.Add3(path);
                    }
                    // After closing, the current point is the subpath start, so following relative
                    // commands are measured from it.
                    num = (float)this.Coordinates[this.Coordinates.Count - 2];
                    num2 = (float)this.Coordinates[this.Coordinates.Count - 1];
                    this.Coordinates = new Hashtable();
                    // The entry after a close starts the next subpath, unless the close is the
                    // last entry.
                    if (k < hashtable.Count - 1)
                    {
                        subpathStart = k + 1;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        // Any trailing line points not yet flushed are added to the last path, which is left open.
        if (this.Coordinates.Count >= 4)
        {
            path.Add3((TreeNode)this.ReadFloatArray(node, this.Coordinates, false));
        }
        // AppendShape runs only when the node has an "o" key, and it adds to the same result after
        // all path entries are processed.
        if (node.iqt.ContainsKey("o"))
        {
            this.AppendShape(node, result, size);
        }
        return result;
    }
}

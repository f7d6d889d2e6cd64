/*
 * Turns a path description read from a dictionary entry into a ShapePath built from figures of
 * point lists and Bezier segments. ParsePath first splits the text into tokens and groups each run
 * of numbers under the command token before it. When isPath is set, the second number of each pair
 * is passed through SpanBetween with the height for commands outside ArgumentCommands, and
 * NormalizePathCommands runs after every token. A second pass walks the segments in order and
 * builds absolute points in the shared Coordinates table, flushing them into the current figure
 * through CreateFloatVector; arcs and curves go to BuildArcCurves and BuildPathSegments.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class SvgParser
{
    /// <summary>
    /// doc supplies both the path text and the context for ResolveLengthValue, and size.Height is
    /// the second argument to every SpanBetween call.
    /// </summary>
    internal ShapePath ParsePath(PdfDictionary doc, SizeF size, bool isPath)
    {
        ShapePath shape = new ShapePath();
        // Holds the last command token seen, so numbers that follow it are interpreted for that
        // command.
        PathCommand currcmd = PathCommand.None;
        // True when the next number is the second of an x,y pair; arc commands never set it, so
        // their numbers are all stored as resolved.
        bool IsContinueCommand = false;
        // The path text is one dictionary entry; a missing key or null value throws here, before
        // any segment work starts.
        string element = doc.Items[LanvoDex.Actions.PdfNamedAction.b("", 8)].ToString();
        string splitCommand = "";

        // Rebuilds the text character by character so separators can be isolated before splitting.
        foreach (char currentToken in element)
        {
            string ds = currentToken.ToString();
            if (ds == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                ds = LanvoDex.Actions.PdfNamedAction.b("", 8);
            }

            // Each character found in Separators is wrapped in inserted delimiter strings, so the
            // Split below cuts the text at that point.
            if (Separators.IndexOf(currentToken) > -1)
            {
                splitCommand = splitCommand + LanvoDex.Actions.PdfNamedAction.b("", 8) + ds + LanvoDex.Actions.PdfNamedAction.b("", 8);
            }
            else
            {
                splitCommand += ds;
            }
        }

        // RemoveEmptyEntries drops the empty pieces that adjacent delimiters would otherwise
        // leave.
        string[] splitstr = splitCommand.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Actions.PdfNamedAction.b("", 8) }, StringSplitOptions.RemoveEmptyEntries);
        // A Hashtable keyed 0, 1, 2 in insertion order, used as an ordered list of PathSegment2
        // entries.
        Hashtable parameterList = new Hashtable();

        for (int ntoken = 0; ntoken < splitstr.Length; ntoken++)
        {
            string str = splitstr[ntoken];
            // A command token opens a new segment with an empty parameter table and restarts the
            // pairing of numbers.
            if (ParsePathCommand(str) != PathCommand.None)
            {
                parameterList.Add(parameterList.Count, new PathSegment2(ParsePathCommand(str), new Hashtable()));
                IsContinueCommand = false;
                currcmd = ParsePathCommand(str);
            }
            else
            {
                // A number token is appended to the most recent segment, and using Count as the
                // key keeps its parameter keys contiguous from 0.
                PathSegment2 current = (PathSegment2)parameterList[parameterList.Count - 1];
                int index = current.Parameters.Count;
                if (!IsContinueCommand)
                {
                    current.Parameters.Add(index, (float)this.ResolveLengthValue(str, "", doc));
                    if (currcmd != PathCommand.ElipticalArcAbsolute && currcmd != PathCommand.ElipticalArcRelative)
                    {
                        IsContinueCommand = true;
                    }
                }
                else
                {
                    // Without isPath, or for commands in ArgumentCommands, the second number is
                    // kept as resolved; otherwise it is mapped through SpanBetween with the
                    // height.
                    if (!isPath || ArgumentCommands.Contains((int)currcmd))
                    {
                        current.Parameters.Add(index, (float)this.ResolveLengthValue(str, "", doc));
                    }
                    else
                    {
                        current.Parameters.Add(index, this.SpanBetween((float)this.ResolveLengthValue(str, "", doc), size.Height));
                    }

                    IsContinueCommand = false;
                }
            }

            // Runs after every token with both the list and currcmd by reference, so it may
            // rewrite either before the next token is read.
            this.NormalizePathCommands(ref parameterList, ref currcmd);
        }

        // Coordinates is a shared member holding flat x,y values keyed 0..n-1; it is cleared here
        // and later replaced with fresh tables after each flush.
        Coordinates.Clear();
        float lastX = 0f;
        float lastY = 0f;
        // Index of the segment that starts the current subpath, whose first point ClosePath
        // returns to.
        int closeIndex = 0;
        PathFigure2 figure = new PathFigure2();
        // The first figure is attached before any segment is read, so the shape always holds at
        // least one figure.
        shape.AddElement(figure);

        for (int ii = 0; ii < parameterList.Count; ii++)
        {
            ScratchValues.Clear();
            PathSegment2 previous = null;
            // Any exception inside one segment abandons the rest of that segment's work and the
            // loop continues with the next; values already added to Coordinates or Extras remain.
            try
            {
                PathSegment2 anny = (PathSegment2)parameterList[ii];
                PathSegment2 next = null;
                if (ii < parameterList.Count - 1)
                {
                    next = (PathSegment2)parameterList[ii + 1];
                }

                if (ii > 0)
                {
                    previous = (PathSegment2)parameterList[ii - 1];
                }

                if (anny.Command == PathCommand.MoveToAbsolute)
                {
                    // Four or more values mean at least two points are pending, so they become a
                    // point list, the figure is closed and a new figure starts for the moved-to
                    // point.
                    if (Coordinates.Count >= 4)
                    {
                        ((ElementContainer)figure).AddElement((ContentElement)this.CreateFloatVector(doc, Coordinates, false));
                        figure.SetClosed(true);
                        Coordinates = new Hashtable();
                        figure = new PathFigure2();
                        shape.AddElement(figure);
                    }

                    for (int k = 0; k < anny.Parameters.Count; k++)
                    {
                        // Each value is also recorded in Extras, which ClosePath later reads as
                        // the subpath start point.
                        Coordinates.Add(Coordinates.Count, anny.Parameters[k]);
                        anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                    }

                    lastX = (float)Coordinates[Coordinates.Count - 2];
                    lastY = (float)Coordinates[Coordinates.Count - 1];
                }
                else if (anny.Command == PathCommand.MoveToRelative)
                {
                    if (Coordinates.Count >= 4)
                    {
                        ((ElementContainer)figure).AddElement((ContentElement)this.CreateFloatVector(doc, Coordinates, false));
                        figure.SetClosed(true);
                        Coordinates = new Hashtable();
                        figure = new PathFigure2();
                        shape.AddElement(figure);
                    }

                    // Each pair is offset from the same lastX/lastY rather than chained, and the y
                    // offset is subtracted; from (10,20) with stored 5,3,2,2 this yields (15,17)
                    // and (12,18).
                    for (int k = 0; k < anny.Parameters.Count; k += 2)
                    {
                        Coordinates.Add(Coordinates.Count, lastX + (float)anny.Parameters[k]);
                        anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                        Coordinates.Add(Coordinates.Count, lastY - (float)anny.Parameters[k + 1]);
                        anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                    }

                    lastX = (float)Coordinates[Coordinates.Count - 2];
                    lastY = (float)Coordinates[Coordinates.Count - 1];
                }
                else if (anny.Command == PathCommand.LineToAbsolute)
                {
                    // With a preceding segment, the current point is pushed first so the point
                    // list starts where the previous segment ended.
                    if (previous != null)
                    {
                        Coordinates.Add(Coordinates.Count, lastX);
                        Coordinates.Add(Coordinates.Count, lastY);
                    }

                    for (int k = 0; k < anny.Parameters.Count; k++)
                    {
                        Coordinates.Add(Coordinates.Count, anny.Parameters[k]);
                        anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                    }

                    lastX = (float)Coordinates[Coordinates.Count - 2];
                    lastY = (float)Coordinates[Coordinates.Count - 1];
                }
                else if (anny.Command == PathCommand.LineToRelative)
                {
                    float currentX = lastX;
                    float currentY = lastY;
                    if (previous != null)
                    {
                        Coordinates.Add(Coordinates.Count, lastX);
                        Coordinates.Add(Coordinates.Count, lastY);
                    }

                    // Unlike the relative move, pairs are chained: from (10,20) with stored
                    // 5,3,2,2 the points are (10,20), (15,17), (17,15), and the last point becomes
                    // (17,15).
                    for (int k = 0; k < anny.Parameters.Count; k += 2)
                    {
                        Coordinates.Add(Coordinates.Count, currentX + (float)anny.Parameters[k]);
                        anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                        Coordinates.Add(Coordinates.Count, currentY - (float)anny.Parameters[k + 1]);
                        anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                        currentX = (float)Coordinates[Coordinates.Count - 2];
                        currentY = (float)Coordinates[Coordinates.Count - 1];
                    }

                    lastX = (float)Coordinates[Coordinates.Count - 2];
                    lastY = (float)Coordinates[Coordinates.Count - 1];
                }
                else if (anny.Command == PathCommand.HorizontalLineToAbsolute)
                {
                    if (previous != null)
                    {
                        Coordinates.Add(Coordinates.Count, lastX);
                        Coordinates.Add(Coordinates.Count, lastY);
                    }

                    for (int k = 0; k < anny.Parameters.Count; k++)
                    {
                        // Each value becomes a new x, while y stays at lastY.
                        Coordinates.Add(Coordinates.Count, anny.Parameters[k]);
                        anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                        Coordinates.Add(Coordinates.Count, lastY);
                        anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                    }

                    lastX = (float)Coordinates[Coordinates.Count - 2];
                    lastY = (float)Coordinates[Coordinates.Count - 1];
                }
                else if (anny.Command == PathCommand.HorizontalLineToRelative)
                {
                    // This command, like both vertical ones, only adds points when a segment
                    // precedes it; as the first segment it changes nothing.
                    if (previous != null)
                    {
                        float currentY = lastY;
                        float currentX = lastX;
                        Coordinates.Add(Coordinates.Count, currentX);
                        Coordinates.Add(Coordinates.Count, currentY);
                        for (int k = 0; k < anny.Parameters.Count; k++)
                        {
                            currentX += (float)anny.Parameters[k];
                            Coordinates.Add(Coordinates.Count, currentX);
                            anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                            Coordinates.Add(Coordinates.Count, currentY);
                            anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                            currentX = (float)Coordinates[Coordinates.Count - 2];
                            currentY = (float)Coordinates[Coordinates.Count - 1];
                        }

                        lastX = (float)Coordinates[Coordinates.Count - 2];
                        lastY = (float)Coordinates[Coordinates.Count - 1];
                    }
                }
                else if (anny.Command == PathCommand.VerticalLineToAbsolute)
                {
                    if (previous != null)
                    {
                        Coordinates.Add(Coordinates.Count, lastX);
                        Coordinates.Add(Coordinates.Count, lastY);
                        for (int k = 0; k < anny.Parameters.Count; k++)
                        {
                            Coordinates.Add(Coordinates.Count, lastX);
                            anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                            // Unlike the other line commands, the absolute vertical value is
                            // mapped through SpanBetween here, because at tokenizing it was the
                            // first number of a pair and was kept as resolved.
                            Coordinates.Add(Coordinates.Count, this.SpanBetween((float)anny.Parameters[k], size.Height));
                            anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                        }

                        lastX = (float)Coordinates[Coordinates.Count - 2];
                        lastY = (float)Coordinates[Coordinates.Count - 1];
                    }
                }
                else if (anny.Command == PathCommand.VerticalLineToRelative)
                {
                    if (previous != null)
                    {
                        float currentY = lastY;
                        float currentX = lastX;
                        Coordinates.Add(Coordinates.Count, currentX);
                        Coordinates.Add(Coordinates.Count, currentY);
                        for (int k = 0; k < anny.Parameters.Count; k++)
                        {
                            // Offsets accumulate and are subtracted: from (4,10) with 3 and 1 the
                            // points are (4,10), (4,7), (4,6).
                            currentY -= (float)anny.Parameters[k];
                            Coordinates.Add(Coordinates.Count, currentX);
                            anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                            Coordinates.Add(Coordinates.Count, currentY);
                            anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                            currentX = (float)Coordinates[Coordinates.Count - 2];
                            currentY = (float)Coordinates[Coordinates.Count - 1];
                        }

                        lastX = (float)Coordinates[Coordinates.Count - 2];
                        lastY = (float)Coordinates[Coordinates.Count - 1];
                    }
                }
                else if (anny.Command == PathCommand.ElipticalArcAbsolute || anny.Command == PathCommand.ElipticalArcRelative)
                {
                    // Pending points are flushed without closing the figure, so the arc continues
                    // the same figure.
                    if (Coordinates.Count >= 4)
                    {
                        ((ElementContainer)figure).AddElement((ContentElement)this.CreateFloatVector(doc, Coordinates, false));
                    }

                    ArrayList curves = new ArrayList();
                    // Curves are built only when the first two parameters match as strings; any
                    // other arc adds no geometry but still moves the current point below.
                    if (anny.Parameters[0].ToString() == anny.Parameters[1].ToString())
                    {
                        curves = this.BuildArcCurves(doc, ref anny, previous, size, true, lastX, lastY);
                    }

                    for (int k = 0; k < curves.Count; k++)
                    {
                        if (curves[k] != null)
                        {
                            // Each entry holds eight floats: start point, first control point,
                            // second control point and end point as x,y pairs.
                            float[] values = (float[])curves[k];
                            BezierCurve curve = default(BezierCurve);
                            curve.SetStartPoint(new PointF(values[0], values[1]));
                            curve.SetFirstControlPoint(new PointF(values[2], values[3]));
                            curve.SetSecondControlPoint(new PointF(values[4], values[5]));
                            curve.SetEndPoint(new PointF(values[6], values[7]));
                            BezierElement arcSegment = new BezierElement(curve);
                            ((ElementContainer)figure).AddElement(arcSegment);
                        }
                    }

                    Coordinates = new Hashtable();
                    // Arc parameters 5 and 6 are the end point, and the y value is mapped through
                    // SpanBetween here because arc numbers were stored as resolved.
                    lastX = (float)anny.Parameters[5];
                    lastY = this.SpanBetween((float)anny.Parameters[6], size.Height);
                }
                else if (QuadraticCommands.Contains((int)anny.Command))
                {
                    if (Coordinates.Count >= 4)
                    {
                        ((ElementContainer)figure).AddElement((ContentElement)this.CreateFloatVector(doc, Coordinates, false));
                    }

                    // BuildPathSegments receives the previous segment and the current point and
                    // returns one Bezier element.
                    BezierElement segment = this.BuildPathSegments(doc, ref anny, previous, true, lastX, lastY);
                    ((ElementContainer)figure).AddElement(segment);
                    // When the next segment is a cubic command, this figure is closed and that
                    // curve begins in a new figure.
                    if (next != null && CubicCommands.Contains((int)next.Command))
                    {
                        figure.SetClosed(true);
                        figure = new PathFigure2();
                        shape.AddElement(figure);
                    }

                    Coordinates = new Hashtable();
                    // The current point moves to the curve's end point.
                    lastX = segment.GetCurve().GetEndPoint().X;
                    lastY = segment.GetCurve().GetEndPoint().Y;
                }
                else if (anny.Command == PathCommand.ClosePath)
                {
                    // Four values are always added here, so the flush below always runs, closes
                    // this figure and starts a new one.
                    Coordinates.Add(Coordinates.Count, lastX);
                    Coordinates.Add(Coordinates.Count, lastY);
                    PathSegment2 start = (PathSegment2)parameterList[closeIndex];
                    // The subpath start is the first x,y recorded in Extras of the segment at
                    // closeIndex; if that segment has none, the cast throws and the catch skips
                    // the rest of this close.
                    Coordinates.Add(Coordinates.Count, (float)start.Extras[0]);
                    anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);
                    Coordinates.Add(Coordinates.Count, (float)start.Extras[1]);
                    anny.Extras.Add(anny.Extras.Count, Coordinates[Coordinates.Count - 1]);

                    if (Coordinates.Count >= 4)
                    {
                        ((ElementContainer)figure).AddElement((ContentElement)this.CreateFloatVector(doc, Coordinates, false));
                        figure.SetClosed(true);
                        figure = new PathFigure2();
                        shape.AddElement(figure);
                    }

                    lastX = (float)Coordinates[Coordinates.Count - 2];
                    lastY = (float)Coordinates[Coordinates.Count - 1];
                    Coordinates = new Hashtable();
                    // The following segment becomes the start of the next subpath, unless this
                    // close is the last segment.
                    if (ii < parameterList.Count - 1)
                    {
                        closeIndex = ii + 1;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // Points still pending after the loop are flushed into the last figure without closing it.
        if (Coordinates.Count >= 4)
        {
            ((ElementContainer)figure).AddElement((ContentElement)this.CreateFloatVector(doc, Coordinates, false));
        }

        // Styling through ApplyTextStyle is applied only when the dictionary holds that key.
        if (doc.Items.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 8)))
        {
            this.ApplyTextStyle(doc, shape, size);
        }

        return shape;
    }
}

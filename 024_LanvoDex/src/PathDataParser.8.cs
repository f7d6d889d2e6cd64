/*
 * Converts path data for a path parser. One method runs a flat list of x,y values through a
 * transform matrix. Another maps command tokens to PathCommand values through a lookup table built
 * on first use. A third splits surplus parameters off the last segment into a new segment.
 * Segments, and the parameters inside each segment, are Hashtables keyed by consecutive integer
 * positions starting at zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PathDataParser
{
    /// <summary>
    /// Built on the first ParseCommand call and shared by every instance afterwards; maps each
    /// token to an index from 0 to 19 that the switch turns into a command.
    /// </summary>
    private static Dictionary<string, int> commandIndex;

    /// <summary>
    /// Treats coordinates as alternating x and y values and joins each point to the next with a
    /// line. It then transforms the whole path and copies the resulting points back as x,y pairs
    /// into an array the same length as the input.
    /// </summary>
    internal float[] FlattenTransformedPath(Matrix matrix, float[] coordinates)
    {
        using (GraphicsPath path = new GraphicsPath())
        {
            // Steps one point at a time while a following point exists; six values (three points)
            // give lines from point 0 to 1 and from 1 to 2, and fewer than four values give no
            // line.
            for (int index = 0; index < coordinates.Length - 3; index += 2)
            {
                path.AddLine(coordinates[index], coordinates[index + 1], coordinates[index + 2], coordinates[index + 3]);
            }

            path.Transform(matrix);

            float[] result = new float[coordinates.Length];
            int position = 0;
            foreach (PointF point in path.PathPoints)
            {
                result[position] = point.X;
                result[position + 1] = point.Y;
                position += 2;
            }
            return result;
        }
    }

    /// <summary>
    /// Returns PathCommand.None for a null token or one missing from the table, otherwise the
    /// command its index maps to.
    /// </summary>
    private PathCommand ParseCommand(string token)
    {
        if (token == null)
        {
            return PathCommand.None;
        }

        if (commandIndex == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(20);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 0);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 1);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 2);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 3);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 4);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 5);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 6);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 7);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 8);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 9);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 10);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 11);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 12);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 13);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 14);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 15);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 16);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 17);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 18);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 19);
            commandIndex = table;
        }

        int index;
        if (!commandIndex.TryGetValue(token, out index))
        {
            return PathCommand.None;
        }

        // Indexes 2 and 3 both give ClosePath; apart from those, even indexes give the absolute
        // form and odd ones the relative form.
        switch (index)
        {
            case 0:
                return PathCommand.MoveToAbsolute;
            case 1:
                return PathCommand.MoveToRelative;
            case 2:
                return PathCommand.ClosePath;
            case 3:
                return PathCommand.ClosePath;
            case 4:
                return PathCommand.LineToAbsolute;
            case 5:
                return PathCommand.LineToRelative;
            case 6:
                return PathCommand.HorizontalLineToAbsolute;
            case 7:
                return PathCommand.HorizontalLineToRelative;
            case 8:
                return PathCommand.VerticalLineToAbsolute;
            case 9:
                return PathCommand.VerticalLineToRelative;
            case 10:
                return PathCommand.CurveToAbsolute;
            case 11:
                return PathCommand.CurveToRelative;
            case 12:
                return PathCommand.SmoothCurveToAbsolute;
            case 13:
                return PathCommand.SmoothCurveToRelative;
            case 14:
                return PathCommand.QuadraticCurveToAbsolute;
            case 15:
                return PathCommand.QuadraticCurveToRelative;
            case 16:
                return PathCommand.SmoothQuadraticCurveToAbsolute;
            case 17:
                return PathCommand.SmoothQuadraticCurveToRelative;
            case 18:
                return PathCommand.ElipticalArcAbsolute;
            case 19:
                return PathCommand.ElipticalArcRelative;
            default:
                return PathCommand.None;
        }
    }

    /// <summary>
    /// Takes the command now in effect. When the last segment holds more values than that command
    /// takes, its final value moves into a newly appended segment, and command is updated through
    /// the ref so later values go there. Any exception is swallowed, including the one from an
    /// empty table with a move or curve command, since key -1 is not found.
    /// </summary>
    private void NormalizeSegments(ref Hashtable segments, ref PathCommand command)
    {
        try
        {
            PathSegment last = (PathSegment)segments[(object)(segments.Count - 1)];

            if (command == PathCommand.MoveToRelative || command == PathCommand.MoveToAbsolute)
            {
                // Example: a move segment whose keys 0, 1 and 2 hold x, y and x2 has x2 moved
                // under key 0 of a new line-to segment, leaving keys 0 and 1.
                if (last.Parameters.Count > 2)
                {
                    PathSegment lineSegment = new PathSegment(command, new Hashtable());
                    if (command == PathCommand.MoveToRelative)
                    {
                        lineSegment.Command = PathCommand.LineToRelative;
                    }
                    if (command == PathCommand.MoveToAbsolute)
                    {
                        lineSegment.Command = PathCommand.LineToAbsolute;
                    }
                    // Values that follow a move are read as line-to values of the same relative or
                    // absolute kind.
                    command = lineSegment.Command;
                    lineSegment.Parameters.Add((object)lineSegment.Parameters.Count, last.Parameters[(object)(last.Parameters.Count - 1)]);
                    // Removing key Count-1 keeps the remaining keys consecutive from zero.
                    last.Parameters.Remove((object)(last.Parameters.Count - 1));
                    // Appended under key segments.Count, so it becomes the last segment for the
                    // next call.
                    segments.Add((object)segments.Count, (object)lineSegment);
                }
            }

            // A curve segment holding more than six values starts another curve of the same kind
            // holding its final value.
            if (command == PathCommand.CurveToRelative || command == PathCommand.CurveToAbsolute)
            {
                if (last.Parameters.Count > 6)
                {
                    PathSegment curveSegment = new PathSegment(command, new Hashtable());
                    if (command == PathCommand.CurveToRelative)
                    {
                        curveSegment.Command = PathCommand.CurveToRelative;
                    }
                    if (command == PathCommand.CurveToAbsolute)
                    {
                        curveSegment.Command = PathCommand.CurveToAbsolute;
                    }
                    command = curveSegment.Command;
                    curveSegment.Parameters.Add((object)curveSegment.Parameters.Count, last.Parameters[(object)(last.Parameters.Count - 1)]);
                    last.Parameters.Remove((object)(last.Parameters.Count - 1));
                    segments.Add((object)segments.Count, (object)curveSegment);
                }
            }
        }
        catch (Exception)
        {
        }
    }
}

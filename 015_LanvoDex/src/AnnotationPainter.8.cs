/*
 * Maps path-command strings to PathCommand values through a lookup table that is built on first
 * use and kept in a static field. It also splits a path segment whose value list has grown past a
 * threshold, so that the extra value starts a new segment. ParseCommand returns PathCommand.None
 * for null or unknown input. ReduceSegments works on a Hashtable of segments keyed by consecutive
 * integer indices, and it may rewrite the caller's current command so that later values are read
 * under the new command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class AnnotationPainter
{
    /// <summary>
    /// Matching uses the dictionary's default string comparison, which is ordinal and
    /// case-sensitive, so only an exact key gives a command.
    /// </summary>
    private PathCommand ParseCommand(string command)
    {
        PathCommand result = PathCommand.None;
        // The initial 3 is never read: TryGetValue always overwrites num. A missing key sets it to
        // 0, and in that case result stays None.
        int num = 3;
        string key;
        if ((key = command) == null)
        {
            return result;
        }
        // The table is built once and stored statically, so every later call from any instance
        // reuses it. Its values 0 to 19 are internal codes used only by the switch below.
        if (ActionCodeTable.apns == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(20);
            dictionary.Add(PdfNamedAction.b("A", 3), 0);
            dictionary.Add(PdfNamedAction.b("B", 3), 1);
            dictionary.Add(PdfNamedAction.b("?", 3), 2);
            dictionary.Add(PdfNamedAction.b("\f", 3), 3);
            dictionary.Add(PdfNamedAction.b("]", 3), 4);
            dictionary.Add(PdfNamedAction.b("Y", 3), 5);
            dictionary.Add(PdfNamedAction.b("J", 3), 6);
            dictionary.Add(PdfNamedAction.b("U", 3), 7);
            dictionary.Add(PdfNamedAction.b("G", 3), 8);
            dictionary.Add(PdfNamedAction.b("H", 3), 9);
            dictionary.Add(PdfNamedAction.b("M", 3), 10);
            dictionary.Add(PdfNamedAction.b("K", 3), 11);
            dictionary.Add(PdfNamedAction.b("R", 3), 12);
            dictionary.Add(PdfNamedAction.b("Q", 3), 13);
            dictionary.Add(PdfNamedAction.b("N", 3), 14);
            dictionary.Add(PdfNamedAction.b("O", 3), 15);
            dictionary.Add(PdfNamedAction.b("P", 3), 16);
            dictionary.Add(PdfNamedAction.b("S", 3), 17);
            dictionary.Add(PdfNamedAction.b("T", 3), 18);
            dictionary.Add(PdfNamedAction.b("I", 3), 19);
            ActionCodeTable.apns = dictionary;
        }
        if (ActionCodeTable.apns.TryGetValue(key, out num))
        {
            // Codes 2 and 3 both give ClosePath, so two different strings close a path. Code 19
            // gives the relative arc and 18 the absolute one, which breaks the order the other
            // cases follow.
            switch (num)
            {
                case 0:
                    result = PathCommand.MoveToAbsolute;
                    break;
                case 1:
                    result = PathCommand.MoveToRelative;
                    break;
                case 2:
                    result = PathCommand.ClosePath;
                    break;
                case 3:
                    result = PathCommand.ClosePath;
                    break;
                case 19:
                    result = PathCommand.ElipticalArcRelative;
                    break;
                case 4:
                    result = PathCommand.LineToAbsolute;
                    break;
                case 5:
                    result = PathCommand.LineToRelative;
                    break;
                case 6:
                    result = PathCommand.HorizontalLineToAbsolute;
                    break;
                case 7:
                    result = PathCommand.HorizontalLineToRelative;
                    break;
                case 8:
                    result = PathCommand.VerticalLineToAbsolute;
                    break;
                case 9:
                    result = PathCommand.VerticalLineToRelative;
                    break;
                case 10:
                    result = PathCommand.CurveToAbsolute;
                    break;
                case 11:
                    result = PathCommand.CurveToRelative;
                    break;
                case 12:
                    result = PathCommand.SmoothCurveToAbsolute;
                    break;
                case 13:
                    result = PathCommand.SmoothCurveToRelative;
                    break;
                case 14:
                    result = PathCommand.QuadraticCurveToAbsolute;
                    break;
                case 15:
                    result = PathCommand.QuadraticCurveToRelative;
                    break;
                case 16:
                    result = PathCommand.SmoothQuadraticCurveToAbsolute;
                    break;
                case 17:
                    result = PathCommand.SmoothQuadraticCurveToRelative;
                    break;
                case 18:
                    result = PathCommand.ElipticalArcAbsolute;
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Only the newest segment, stored under key segments.Count - 1, is examined, so segment keys
    /// must run from 0 to n-1 with no gaps.
    /// </summary>
    private void ReduceSegments(ref Hashtable segments, ref PathCommand command)
    {
        // Any exception is caught and ignored, such as the failure when segments is empty and
        // there is no last segment to read. Changes made before the exception are kept.
        try
        {
            ArcParameters pathSegment = (ArcParameters)segments[segments.Count - 1];
            ArcParameters pathSegment2;
            // When a move segment holds more than two values, its newest value moves into a new
            // LineTo segment of the same relative or absolute kind. command is then updated so the
            // caller treats the following values as LineTo. For example, {0:x,1:y,2:z} becomes
            // {0:x,1:y}, and a new segment {0:z} is appended.
            if ((command == PathCommand.MoveToRelative || command == PathCommand.MoveToAbsolute) && pathSegment.Attributes.Count > 2)
            {
                pathSegment2 = new ArcParameters(command, new Hashtable());
                if (command == PathCommand.MoveToRelative)
                {
                    pathSegment2.Command = PathCommand.LineToRelative;
                }
                else
                {
                    pathSegment2.Command = PathCommand.LineToAbsolute;
                }
                command = pathSegment2.Command;
                pathSegment2.Attributes.Add(pathSegment2.Attributes.Count, pathSegment.Attributes[pathSegment.Attributes.Count - 1]);
                // Removing by the key Count - 1 takes out the newest value only if the attribute
                // keys are contiguous from 0.
                pathSegment.Attributes.Remove(pathSegment.Attributes.Count - 1);
                segments.Add(segments.Count, pathSegment2);
            }
            // This test still looks at the original last segment. After the move branch, command
            // is a LineTo, so the two branches never both run in one call. A curve segment with
            // more than six values has its newest value moved into a new segment that keeps the
            // same curve command.
            if ((command == PathCommand.CurveToRelative || command == PathCommand.CurveToAbsolute) && pathSegment.Attributes.Count > 6)
            {
                pathSegment2 = new ArcParameters(command, new Hashtable());
                if (command == PathCommand.CurveToRelative)
                {
                    pathSegment2.Command = PathCommand.CurveToRelative;
                }
                else
                {
                    pathSegment2.Command = PathCommand.CurveToAbsolute;
                }
                command = pathSegment2.Command;
                pathSegment2.Attributes.Add(pathSegment2.Attributes.Count, pathSegment.Attributes[pathSegment.Attributes.Count - 1]);
                pathSegment.Attributes.Remove(pathSegment.Attributes.Count - 1);
                segments.Add(segments.Count, pathSegment2);
            }
        }
        catch (Exception)
        {
        }
    }
}

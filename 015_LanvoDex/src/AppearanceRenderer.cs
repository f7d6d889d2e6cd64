/*
 * Splits off the newest parameter of the last path segment when too many have piled up for a
 * move-to (more than 2) or curve-to (more than 6), moving it into a new appended segment and
 * updating the caller's command.
 */
using System;
using System.Collections;

internal partial class AppearanceRenderer
{
    /// <summary>
    /// Both arguments are ref, so the caller sees the appended segment and the possibly changed
    /// command; segments is keyed 0..Count-1 and each parameter table is keyed the same way.
    /// </summary>
    private void NormalizePathCommands(ref Hashtable segments, ref PathCommand command)
    {
        PathSegment2 lineSegment = default(PathSegment2);
        PathSegment2 curveSegment = default(PathSegment2);
        // Any exception is swallowed, so segments and command may be left partly updated.
        try {
            // The last segment sits under key Count-1; an empty table yields no segment here.
            PathSegment2 last = (PathSegment2)segments[segments.Count - 1];
            if (command == PathCommand.MoveToRelative || command == PathCommand.MoveToAbsolute) {
                if (last.Parameters.Count > 2) {
                    lineSegment = new PathSegment2(command, new Hashtable());
                    if (command == PathCommand.MoveToRelative) {
                        lineSegment.Command = PathCommand.LineToRelative;
                    }
                    if (command == PathCommand.MoveToAbsolute) {
                        lineSegment.Command = PathCommand.LineToAbsolute;
                    }
                    // Returning line-to lets later parameters be read as line coordinates instead
                    // of starting another move.
                    command = lineSegment.Command;
                    // Example: last holds keys 0,1,2 under MoveToAbsolute; key 2's value becomes
                    // key 0 of a new LineToAbsolute segment, and last keeps 0,1.
                    lineSegment.Parameters.Add(lineSegment.Parameters.Count, last.Parameters[last.Parameters.Count - 1]);
                    last.Parameters.Remove(last.Parameters.Count - 1);
                    segments.Add(segments.Count, lineSegment);
                }
            }
            if (command == PathCommand.CurveToRelative || command == PathCommand.CurveToAbsolute) {
                // Only the single highest-keyed parameter moves, and command keeps its curve type.
                if (last.Parameters.Count > 6) {
                    curveSegment = new PathSegment2(command, new Hashtable());
                    if (command == PathCommand.CurveToRelative) {
                        curveSegment.Command = PathCommand.CurveToRelative;
                    }
                    if (command == PathCommand.CurveToAbsolute) {
                        curveSegment.Command = PathCommand.CurveToAbsolute;
                    }
                    command = curveSegment.Command;
                    curveSegment.Parameters.Add(curveSegment.Parameters.Count, last.Parameters[last.Parameters.Count - 1]);
                    last.Parameters.Remove(last.Parameters.Count - 1);
                    segments.Add(segments.Count, curveSegment);
                }
            }
        }
        catch (Exception) {}
    }
}

internal partial class ActionTextLayout
{
    /// <summary>
    /// Moves the last argument of the final segment into a new segment when a MoveTo or CurveTo
    /// segment holds too many, and may change the caller's command through the ref parameter. Both
    /// tables use consecutive integer keys from zero, so Count - 1 is the last key and Count is the
    /// next free one.
    /// </summary>
    private void NormalizeSegments(ref System.Collections.Hashtable segments,
        ref ActionTextLayout.PathCommand command)
    {
        ActionTextLayout.PathSegment lineSegment = default;
        ActionTextLayout.PathSegment curveSegment = default;
        // Any exception, such as from an empty segments table with no key -1, is swallowed, and
        // any changes already made are kept.
        try
        {
            ActionTextLayout.PathSegment last = (ActionTextLayout.PathSegment)segments[segments.Count - 1];

            // Example: MoveToAbsolute with last arguments {0: a, 1: b, 2: c} has three, so c goes
            // to a new LineToAbsolute segment as key 0, and last keeps {0: a, 1: b}.
            if ((command == ActionTextLayout.PathCommand.MoveToRelative
                    || command == ActionTextLayout.PathCommand.MoveToAbsolute)
                && last.Arguments.Count > 2)
            {
                lineSegment = new ActionTextLayout.PathSegment(command, new System.Collections.Hashtable());
                if (command == ActionTextLayout.PathCommand.MoveToRelative)
                {
                    lineSegment.Command = ActionTextLayout.PathCommand.LineToRelative;
                }
                if (command == ActionTextLayout.PathCommand.MoveToAbsolute)
                {
                    lineSegment.Command = ActionTextLayout.PathCommand.LineToAbsolute;
                }
                // Updating the ref command makes the caller continue as a line, and the curve
                // check below then cannot also fire on this call.
                command = lineSegment.Command;
                lineSegment.Arguments.Add(lineSegment.Arguments.Count, last.Arguments[last.Arguments.Count - 1]);
                // Removing the key just read keeps the remaining keys contiguous.
                last.Arguments.Remove(last.Arguments.Count - 1);
                segments.Add(segments.Count, lineSegment);
            }

            // Only one argument moves per call, and last still refers to the original segment.
            if ((command == ActionTextLayout.PathCommand.CurveToRelative
                    || command == ActionTextLayout.PathCommand.CurveToAbsolute)
                && last.Arguments.Count > 6)
            {
                curveSegment = new ActionTextLayout.PathSegment(command, new System.Collections.Hashtable());
                if (command == ActionTextLayout.PathCommand.CurveToRelative)
                {
                    curveSegment.Command = ActionTextLayout.PathCommand.CurveToRelative;
                }
                if (command == ActionTextLayout.PathCommand.CurveToAbsolute)
                {
                    curveSegment.Command = ActionTextLayout.PathCommand.CurveToAbsolute;
                }
                command = curveSegment.Command;
                curveSegment.Arguments.Add(curveSegment.Arguments.Count, last.Arguments[last.Arguments.Count - 1]);
                last.Arguments.Remove(last.Arguments.Count - 1);
                segments.Add(segments.Count, curveSegment);
            }
        }
        catch (System.Exception)
        {
        }
    }
}

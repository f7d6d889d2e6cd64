/*
 * Splits an over-long final path segment by moving its last value into a new segment appended to
 * the list. A move-to with more than two values spills into an implicit line-to, and a curve-to
 * with more than six spills into a curve-to of the same kind. The new command is passed back
 * through the ref parameter.
 */
using System;
using System.Collections;

internal partial class PathDataParser
{
    /// <summary>
    /// Moves the trailing value of the last segment into a new implicit line or curve segment.
    /// </summary>
    /// <param name="segmentList">the Hashtable.</param>
    /// <param name="pathCommand">the path Command.</param>
    private void RebuildPathSegments(ref Hashtable segmentList, ref PathCommand pathCommand)
    {
        try
        {
            // Both tables are keyed by consecutive integers from zero, so Count - 1 finds the last
            // entry; an empty list raises an exception that the catch below absorbs.
            PathSegment item = (PathSegment)segmentList[segmentList.Count - 1];
            if ((pathCommand == PathCommand.MoveToAbsolute || pathCommand == PathCommand.MoveToRelative) && (item.Attributes.Count > 2))
            {
                PathSegment itemMoveTo = new PathSegment(pathCommand, new Hashtable());
                if (pathCommand == PathCommand.MoveToRelative)
                {
                    itemMoveTo.Command = PathCommand.LineToRelative;
                }
                if (pathCommand == PathCommand.MoveToAbsolute)
                {
                    itemMoveTo.Command = PathCommand.LineToAbsolute;
                }
                // Because the command is now a line-to, the curve check below cannot also run in
                // this call.
                pathCommand = itemMoveTo.Command;
                // Example: if the values are keyed 0, 1 and 2, the new segment gets key 0 holding
                // the value from key 2, and key 2 is then removed.
                itemMoveTo.Attributes.Add(itemMoveTo.Attributes.Count, item.Attributes[item.Attributes.Count - 1]);
                item.Attributes.Remove(item.Attributes.Count - 1);
                segmentList.Add(segmentList.Count, itemMoveTo);
            }

            if ((pathCommand == PathCommand.CurveToAbsolute || pathCommand == PathCommand.CurveToRelative) && (item.Attributes.Count > 6))
            {
                PathSegment itemCurveto = new PathSegment(pathCommand, new Hashtable());
                if (pathCommand == PathCommand.CurveToRelative)
                {
                    itemCurveto.Command = PathCommand.CurveToRelative;
                }
                if (pathCommand == PathCommand.CurveToAbsolute)
                {
                    itemCurveto.Command = PathCommand.CurveToAbsolute;
                }
                pathCommand = itemCurveto.Command;
                itemCurveto.Attributes.Add(itemCurveto.Attributes.Count, item.Attributes[item.Attributes.Count - 1]);
                item.Attributes.Remove(item.Attributes.Count - 1);
                // Only one value moves per call.
                segmentList.Add(segmentList.Count, itemCurveto);
            }
        }
        catch (Exception)
        {
        }
    }
}

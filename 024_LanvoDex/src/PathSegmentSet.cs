/*
 * Groups a graphics path with three path segment references.
 */
using System.Drawing.Drawing2D;

internal class PathSegmentSet
{
    internal GraphicsPath Path;
    internal PathSegment2 Primary;
    internal PathSegment2 Secondary;
    internal PathSegment2 Tertiary;
}

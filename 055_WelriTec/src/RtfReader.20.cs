/*
 * Turns semicolon-separated text into point or path-segment arrays. Field 1 holds a count, field 0
 * is skipped and entries start at field 2.
 */
using System;

internal partial class RtfReader : IDisposable
{
    private PointWrapper[] ParsePoints(string value)
    {
        string[] values = value.Trim().Split(';');
        int length = int.Parse(values[1]);
        // The count is clamped to the entries actually present, so "x;5;(1,2);(3,4)" yields 2
        // points and a negative count yields an empty array.
        length = Math.Max(0, Math.Min(length, values.Length - 2));
        PointWrapper[] points = new PointWrapper[length];
        for (int i = 2; i < length + 2; i++)
        {
            string p = values[i];
            // Removes the parentheses so "(3,4)" splits into "3" and "4".
            p = p.Replace("(", string.Empty).Replace(")", string.Empty);
            string[] coordinates = p.Split(new char[] { ',' });
            points[i - 2] = new PointWrapper(int.Parse(coordinates[0]), int.Parse(coordinates[1]));
        }

        return points;
    }
    private PathSegment[] ParseItems(string value)
    {
        string[] values = value.Trim().Split(';');
        int length = IntConverter.Parse(values[1]);
        length = Math.Max(0, Math.Min(length, values.Length - 2));
        PathSegment[] segments = new PathSegment[length];
        for (int i = 0; i < length; i++)
        {
            // Each entry is an integer code that PathCodec decodes into one segment.
            segments[i] = PathCodec.DecodePathSegment(IntConverter.Parse(values[2 + i]));
        }

        return segments;
    }
}

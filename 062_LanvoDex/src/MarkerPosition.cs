/*
 * Holds a point together with a marker size; both are set once by the constructor and are only
 * read afterwards.
 */
using System.Drawing;

/// <summary>
/// Represents a position and marker size.
/// </summary>
internal class MarkerPosition
{
    private readonly PointF position;
    private readonly float markerSize;

    internal MarkerPosition(PointF position, float markerSize)
    {
        this.position = position;
        this.markerSize = markerSize;
    }

    internal PointF GetPosition()
    {
        return this.position;
    }

    internal float GetMarkerSize()
    {
        return this.markerSize;
    }
}

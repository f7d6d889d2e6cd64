/*
 * Holds a location together with a rotation and a scale.
 */
using System.Drawing;

internal struct ScaledPoint
{
    internal PointF Location;
    internal float Rotation;
    internal float Scale;

    internal ScaledPoint(PointF location, float rotation, float scale)
    {
        Location = location;
        Rotation = rotation;
        Scale = scale;
    }
}

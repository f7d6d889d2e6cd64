/// <summary>
/// Holds X, Y and Z coordinates with their owning Segment2; the owner-only constructor leaves every
/// coordinate at zero.
/// </summary>
internal class Position3D
{
    internal Segment2 Owner;
    internal float X;
    internal float Y;
    internal float Z;

    internal Position3D(Segment2 owner, float x, float y, float z)
    {
        this.Owner = owner;
        this.X = x;
        this.Y = y;
        this.Z = z;
    }

    internal Position3D(Segment2 owner)
    {
        this.Owner = owner;
        this.X = 0.0f;
        this.Y = 0.0f;
    }
}

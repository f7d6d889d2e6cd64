/// <summary>
/// Holds integer minimum and maximum X and Y coordinates of a box.
/// </summary>
internal class BoundsBox
{
    public int MinX;
    public int MinY;
    public int MaxX;
    public int MaxY;
}

/// <summary>
/// Holds a horizontal and a vertical float offset, set in the constructor and exposed read-only.
/// </summary>
internal class Offset2D
{
    internal Offset2D(float offsetX, float offsetY)
    {
        this.offsetX = offsetX;
        this.offsetY = offsetY;
    }

    internal float OffsetX
    {
        get
        {
            return this.offsetX;
        }
    }

    internal float OffsetY
    {
        get
        {
            return this.offsetY;
        }
    }

    private float offsetX;
    private float offsetY;
}

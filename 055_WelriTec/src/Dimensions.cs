/// <summary>
/// Holds a width and height fixed at construction and exposed read-only; negative, zero or NaN
/// values are stored unchecked.
/// </summary>
internal class Dimensions
{
    private float width;

    private float height;

    internal Dimensions(float width, float height)
    {
        this.width = width;
        this.height = height;
    }

    internal float Width
    {
        get
        {
            return width;
        }
    }

    internal float Height
    {
        get
        {
            return height;
        }
    }
}

/// <summary>
/// Holds a fixed width and height as floats, set once by the constructor and exposed only through
/// read-only properties.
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

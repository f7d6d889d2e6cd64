/// <summary>
/// Mutable width/height pair. The constructor sets both through the properties.
/// </summary>
internal class DashInterval
{
    private float width;

    private float height;

    internal DashInterval(float width, float height)
    {
        this.Width = width;
        this.Height = height;
    }

    internal float Width
    {
        get
        {
            return this.width;
        }
        set
        {
            this.width = value;
        }
    }

    internal float Height
    {
        get
        {
            return this.height;
        }
        set
        {
            this.height = value;
        }
    }
}

/// <summary>
/// Holds a name, a width and a height as plain get/set properties with no checks. Until they are
/// set, the doubles are 0 and the name is null, and any value, even a negative one or NaN, is
/// stored as given.
/// </summary>
internal class ShapeSettings
{
    private string name;
    private double width;
    private double height;

    internal string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    internal double Height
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

    internal double Width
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
}

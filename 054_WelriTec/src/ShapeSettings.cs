/// <summary>
/// Holds a name plus weight and opacity as plain settable values. No range is enforced, so any
/// double, negative or NaN included, is stored as given; ExtendedSettings builds on it.
/// </summary>
internal class ShapeSettings
{
    private string name;
    private double weight;
    private double opacity;

    internal string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    internal double Opacity
    {
        get
        {
            return opacity;
        }
        set
        {
            opacity = value;
        }
    }

    internal double Weight
    {
        get
        {
            return weight;
        }
        set
        {
            weight = value;
        }
    }
}

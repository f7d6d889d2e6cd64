/// <summary>
/// Pairs a label string with a ShapeOptions object; Settings starts as a new ShapeOptions, while
/// Label starts null.
/// </summary>
internal class PropertyBag
{
    string label;
    ShapeOptions settings;
    internal PropertyBag()
    {
        settings = new ShapeOptions();
    }

    internal string Label
    {
        get { return label; }
        set { label = value; }
    }

    internal ShapeOptions Settings
    {
        get { return settings; }
        set { settings = value; }
    }
}

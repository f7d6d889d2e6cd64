/// <summary>
/// Holds a stroke's colour-style value and float width as plain mutable properties. The default
/// constructor leaves the style at ColorValue.None and the width at 0, while the other constructor
/// sets both.
/// </summary>
internal class StrokeStyle
{
    private float width;
    private ColorValue style = ColorValue.None;

    public StrokeStyle()
    {
    }
    public StrokeStyle(ColorValue orient, float value)
    {
        style = orient;
        Width = value;
    }

    public ColorValue Style
    {
        get
        {
            return style;
        }
        set
        {
            style = value;
        }
    }

    public float Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
        }
    }
}

/// <summary>
/// Holds one point's formatting: an index, an angle that starts at -1, visible and locked flags, a
/// marker, a text format and a label style. The renderer reads Angle as an explosion percentage, so
/// -1 means no explosion. TextFormat and LabelStyle create empty objects on first read.
/// HasTextFormat checks whether a text format exists without creating one.
/// </summary>
internal class SeriesFormatOptions
{
    private int angle = -1;

    private SeriesNameModel textFormat;

    private ShapeProperties labelStyle;

    private int index;

    private bool visible;

    private bool locked;

    private PictureOptions marker;

    internal int Index()
    {
        return index;
    }

    internal void SetIndex(int value)
    {
        index = value;
    }

    internal int Angle()
    {
        return angle;
    }

    internal void SetAngle(int value)
    {
        angle = value;
    }

    internal bool IsVisible()
    {
        return visible;
    }

    internal void SetVisible(bool value)
    {
        visible = value;
    }

    internal bool IsLocked()
    {
        return locked;
    }

    internal void SetLocked(bool value)
    {
        locked = value;
    }

    internal SeriesNameModel TextFormat()
    {
        if (textFormat == null)
        {
            textFormat = new SeriesNameModel();
        }
        return textFormat;
    }

    internal void SetTextFormat(SeriesNameModel value)
    {
        textFormat = value;
    }

    internal bool HasTextFormat()
    {
        return textFormat != null;
    }

    internal ShapeProperties LabelStyle()
    {
        if (labelStyle == null)
        {
            labelStyle = new ShapeProperties();
        }
        return labelStyle;
    }

    internal PictureOptions Marker()
    {
        return marker;
    }

    internal void SetMarker(PictureOptions value)
    {
        marker = value;
    }
}

// Written from its callers: a gradient stop of FillStyle's stop list (StyleCollection3), the twin of ColorTint over DataPointCollection.
internal class ColorEntry
{
    private StyleCollection3 owner;
    private int milliseconds;
    private ColorSpec color;
    private int rawScale = 100000;

    internal ColorEntry(StyleCollection3 owner)
    {
        this.owner = owner;
        color = new ColorSpec(true);
    }

    internal ColorSpec Color
    {
        get { return color; }
        set { color = value; }
    }

    // Position on a 0-100 scale, kept in thousandths as the twin keeps it.
    internal double Position()
    {
        return milliseconds / 1000d;
    }

    internal void SetPosition(double value)
    {
        milliseconds = (int)(value * 1000d + 0.5);
    }

    // Opacity in percent (100 = opaque).
    internal int Alpha()
    {
        return rawScale / 1000;
    }

    internal void SetAlpha(int value)
    {
        rawScale = value * 1000;
    }

    internal void CopyFrom(ColorEntry source)
    {
        rawScale = source.rawScale;
        color.CopyFrom(source.color);
        milliseconds = source.milliseconds;
    }
}

/*
 * Wraps a System.Drawing.Color so its channels read as bytes, with alpha serving as the
 * IByteSource byte value: Value reads alpha, and SetValue rebuilds the color with a new alpha and
 * the same RGB.
 */
using System.Drawing;

internal class Colors : IByteSource
{
    private System.Drawing.Color _color;
    public Colors(byte r, byte g, byte b)
    {
        // The three-channel FromArgb sets alpha to 255, so Value starts at 255 here.
        _color = System.Drawing.Color.FromArgb(r, g, b);
    }

    public Colors(System.Drawing.Color color)
    {
        _color = color;
    }

    public Colors()
    {
        _color = System.Drawing.Color.Empty;
    }

    public byte Red
    {
        get
        {
            return _color.R;
        }
    }

    public byte Green
    {
        get
        {
            return _color.G;
        }
    }

    public byte Blue
    {
        get
        {
            return _color.B;
        }
    }

    public byte Value()
    {
        return _color.A;
    }

    public void SetValue(byte value)
    {
        _color = System.Drawing.Color.FromArgb(value, _color);
    }

    public IByteSource Copy()
    {
        // The RGB constructor resets alpha to 255, so the source alpha is restored after building
        // the clone.
        Colors clone = new Colors(Red, Green, Blue);
        clone.SetValue(Value());
        return clone;
    }

    public object ColorValue
    {
        get
        {
            return _color;
        }
        set
        {
            _color = (System.Drawing.Color)value;
        }
    }
}

/*
 * Wraps a System.Drawing.Color as a byte property whose byte value is the alpha channel, with
 * separate accessors for the red, green and blue channels and the whole color.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class RgbColor : IByteProperty
{
    // Fields
    Color color;

    // Methods
    public RgbColor(byte red, byte green, byte blue)
    {
        this.color = Color.FromArgb(red, green, blue);
    }

    public RgbColor(Color value)
    {
        this.color = value;
    }

    public RgbColor()
    {
        // Color.Empty has every channel zero, so Value() returns 0 until SetValue is called.
        this.color = Color.Empty;
    }

    [SpecialName]
    public byte Red()
    {
        return this.color.R;
    }

    [SpecialName]
    public byte Green()
    {
        return this.color.G;
    }

    [SpecialName]
    public byte Blue()
    {
        return this.color.B;
    }

    [SpecialName]
    public object Value3()
    {
        return this.color;
    }

    [SpecialName]
    public void Value(object value)
    {
        // Unboxing throws if value is null or is not a Color.
        this.color = (Color) value;
    }

    [SpecialName]
    public byte Value()
    {
        return this.color.A;
    }

    byte IByteProperty.Value
    {
        get { return Value(); }
    }

    [SpecialName]
    public void SetValue(byte value)
    {
        // FromArgb(alpha, baseColor) keeps the current red, green and blue and replaces only
        // alpha.
        this.color = Color.FromArgb(value, this.color);
    }

    public IByteProperty Clone()
    {
        // Builds the copy from the RGB channels, which gives it full alpha, then copies this
        // instance's alpha across.
        RgbColor copy = new RgbColor(this.Red(), this.Green(), this.Blue());
        copy.SetValue(this.Value());
        return copy;
    }
}

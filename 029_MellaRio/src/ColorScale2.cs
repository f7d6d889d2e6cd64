/*
 * Holds a tint colour and a float scale behind getter/setter method pairs, and compares two
 * instances by value.
 */
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;



internal partial class ColorScale2
{
    private Color tint;

    private float scale;

    public Color Tint()
    {
        return this.tint;
    }

    public void Tint(Color value)
    {
        this.tint = value;
    }

    public float Scale()
    {
        return this.scale;
    }

    public void Scale(float value)
    {
        this.scale = value;
    }

    /// <summary>
    /// Equal only when all four ARGB channels match and the scales are exactly equal; a null other
    /// throws.
    /// </summary>
    internal bool IsSameAs(ColorScale2 other)
    {
        return this.Tint().A == other.Tint().A && this.Tint().R == other.Tint().R && this.Tint().G == other.Tint().G && this.Tint().B == other.Tint().B && this.Scale() == other.Scale();
    }
}

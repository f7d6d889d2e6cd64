/*
 * Builds a color from the input color with its alpha raised by Amount on a 0–255 scale; for
 * example, Amount 0.2 adds 51.
 */
using LanvoDex.Graphics;
class RedBoostFilter : ColorEffect
{
    public override Argb Apply(Argb color)
    {
        return new Argb(color.Alpha + ColorMath.ToInt32(255d * this.Amount.Value), color);
    }
    protected override ColorEffect Clone()
    {
        return new RedBoostFilter();
    }
}

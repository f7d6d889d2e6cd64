/*
 * Shifts a color's first component by the effect's factor scaled to 255, and builds the rest of
 * the result from the original color.
 */
using LanvoDex.Graphics;
using LanvoDex.Graphics.Filters;
using LanvoDex.Graphics.Kernel;

internal class OpacityFilter : ColorEffect
{
    public override ArgbColor Apply(ArgbColor A_0)
    {
        ArgbColor namedColor = A_0;
        sprᵎ Factor = this.ᜂ();

        // A factor of 0.5 gives 127.5 before conversion.
        double delta = (255.0) * Factor.ᜀ();

        return new ArgbColor((namedColor.ᜁ() + AngleMath.ᜂ(delta)), namedColor);
    }

    protected override ColorEffect Clone()
    {
        return new OpacityFilter();
    }
}

/*
 * Filter that rebuilds its input, changing only the third constructor argument by a scaled
 * product.
 */
using System.Resources;
using sprᝀ;

internal class ScaledChannelFilter : spr⃗
{
    public override ub ᜀ(ub value)
    {
        // The other three arguments pass through unchanged, in their original positions.
        return new ub(value.ᜁ(), value.ᜃ(), sprừ.ᜂ(value.ᜆ() * ᜂ().ᜀ()), value.ᜄ());
    }

    protected override spr⃗ ᜀ()
    {
        return new ScaledChannelFilter();
    }

}

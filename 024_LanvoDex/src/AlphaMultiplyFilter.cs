/*
 * Builds a new ColorValue from the input color, passing the product of its ᜁ() and ᜂ().ᜁ() through
 * sprᵂ.ᜂ.
 */
using LanvoDex;
using LanvoDex.General.Find;

class AlphaMultiplyFilter : sprᶅ
{
    public override ColorValue ᜀ(ColorValue color)
    {
        {
            return new ColorValue(sprᵂ.ᜂ(color.ᜁ() * ᜂ().ᜁ()), color);
        }
    }

    /// <summary>
    /// Returns a fresh instance, since the filter holds no fields to copy.
    /// </summary>
    protected override sprᶅ ᜀ()
    {
        {
            return new AlphaMultiplyFilter();
        }
    }
}

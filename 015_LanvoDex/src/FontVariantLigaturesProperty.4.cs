using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>Container for the font-variant-ligatures CSS property</summary>
internal class FontVariantLigaturesProperty : PropertyBase<FontVariantLigatures>
{
    internal FontVariantLigaturesProperty(TokenReader referTo, IList<TokenReader> valueTokens)
        : base(PropertyType.FontVariantLigatures, referTo, valueTokens)
    {
    }

    internal FontVariantLigaturesProperty(FontVariantLigatures propertyValue)
        : base(PropertyType.FontVariantLigatures, propertyValue)
    {
    }

    private FontVariantLigaturesProperty()
    {
    }

    /// <summary>Creates an empty instance of the property</summary>
    protected override TypedProperty<CssTypedValue<FontVariantLigatures>> CreateEmpty()
    {
        return new FontVariantLigaturesProperty();
    }

	/// <summary>Gets a new instance holding the normal value</summary>
	public static FontVariantLigaturesProperty Default
	{
		get { return new FontVariantLigaturesProperty(FontVariantLigatures.Normal); }
	}
}

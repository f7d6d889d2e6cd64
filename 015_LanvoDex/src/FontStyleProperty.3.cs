using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>Container for the font-style CSS property</summary>
internal class FontStyleProperty : PropertyBase<FontStyle>
{
    internal FontStyleProperty(TokenReader referTo, IList<TokenReader> valueTokens) : base(PropertyType.FontStyle, referTo, valueTokens)
    {
    }

    internal FontStyleProperty(FontStyle propertyValue)
        : base(PropertyType.FontStyle, propertyValue)
    {
    }

    private FontStyleProperty()
    {
    }

    /// <summary>Creates an empty instance of the property</summary>
    protected override TypedProperty<CssTypedValue<FontStyle>> CreateEmpty()
    {
        return new FontStyleProperty();
    }

	/// <summary>Gets a new instance holding the normal value</summary>
	public static FontStyleProperty Default
	{
		get { return new FontStyleProperty(FontStyle.Normal); }
	}
}

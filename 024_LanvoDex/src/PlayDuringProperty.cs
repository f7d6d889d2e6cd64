/*
 * Parses a play-during value into one of three forms: the keyword none, the keyword auto, or a url
 * with an optional attribute keyword after it. Header checks the value term against the two
 * keywords first, then tries it as a url, and only for a url looks at a second term. Any other
 * input raises CssParseException on the token that failed.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// define sound resource when an element becomes the primary element
/// property:play-during
/// </summary>
internal class PlayDuringProperty : TypedProperty<PlayDuringValue>
{
	/// <summary>
	/// constructor
	/// </summary>
	internal PlayDuringProperty(TokenReader property, IList<TokenReader> terms)
        : base(PropertyType.PlayDuring, property, terms)
	{ }
    /// <summary>
    /// constructor
    /// </summary>
    internal PlayDuringProperty(PlayDuringValue groupValues)
        : base(PropertyType.PlayDuring, groupValues)
    { }
	/// <summary>
	/// construct new instance
	/// </summary>
	private PlayDuringProperty()
		: base()
	{ }
	/// <summary>
	/// parse value
	/// </summary>
	internal override PlayDuringValue Header(IList<TokenReader> terms)
	{
		// The value term from this parser is the only term used for the keyword and url checks.
		var v = new ValueParser2(this.GetProperty(), terms);
		TokenType token = v.GetValue().GetTokenType();
		// A none or auto keyword returns at once, and any later terms are not examined.
		if (token == TokenType.KeywordNone)
		{
			return PlayDuringValue.CreateNone(v.GetValue());
		}
		if (token == TokenType.KeywordAuto)
		{
			return PlayDuringValue.CreateAuto(v.GetValue());
		}

		var mixSound = new UrlValueParser();
		string url;
		if (mixSound.TryParse(v.GetValue(), out url))
		{
			// A url with no second term yields a value without an attribute.
			if (terms.Count <= 1)
			{
				return new PlayDuringValue(v.GetValue(), url);
			}
			TokenReader attrProperty = terms[1];
			// A trailing important marker is treated as if no attribute were given.
			if (attrProperty.GetTokenType() == TokenType.Important)
			{
				return new PlayDuringValue(v.GetValue(), url);
			}
			PlayDuringValue.UrlAttributeType attr;
			var type = new EnumParser<PlayDuringValue.UrlAttributeType>();
			// The second term must parse as a UrlAttributeType keyword; otherwise the exception
			// points at that term. Terms after the second are not read.
			if (type.TryParse(attrProperty, out attr))
			{
				return new PlayDuringValue(v.GetValue(), url, attr);
			}
			throw new CssParseException(attrProperty);
		}

		// A value that is neither keyword nor a url is rejected.
		throw new CssParseException(v.GetValue());
	}
	/// <summary>
	/// create instance
	/// </summary>
	/// <returns>new instance</returns>
	protected override TypedProperty<PlayDuringValue> CreateEmpty()
	{
		return new PlayDuringProperty();
	}
	/// <summary>
	/// default value
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public static PlayDuringProperty CreateDefault()
	{
		return new PlayDuringProperty(PlayDuringValue.CreateDefault());
	}
}

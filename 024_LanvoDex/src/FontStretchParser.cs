using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// property:font-stretch
/// </summary>
internal class FontStretchParser : KeywordProperty<FontStretch>
{
	/// <summary>
	/// constructor
	/// </summary>
	internal FontStretchParser(TokenReader property, IList<TokenReader> terms)
        : base(PropertyType.FontStretch, property, terms)
	{ }
    /// <summary>
    /// constructor
    /// </summary>
    internal FontStretchParser(FontStretch groupValues)
        : base(PropertyType.FontStretch, groupValues)
    { }
	/// <summary>
	/// construct new instance
	/// </summary>
	private FontStretchParser()
		: base()
	{ }
	/// <summary>
	/// create instance
	/// </summary>
	/// <returns>new instance</returns>
	protected override TypedProperty<KeywordValue<FontStretch>> CreateEmpty()
	{
		// Blank instance made through the private constructor. Outside code reaches it only
		// through this override.
		return new FontStretchParser();
	}
	/// <summary>
	/// default value
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public static FontStretchParser CreateNormal()
	{
		// The default is the Normal keyword, built through the value constructor rather than from
		// tokens.
		return new FontStretchParser(FontStretch.Normal);
	}
}

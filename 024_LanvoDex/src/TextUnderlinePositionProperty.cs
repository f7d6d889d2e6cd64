using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// defines how the underline should be aligned.
/// property:text-underline-position
/// </summary>
internal class TextUnderlinePositionProperty : KeywordProperty<TextUnderlinePosition>
{
	/// <summary>
	/// constructor
	/// </summary>
	internal TextUnderlinePositionProperty(TokenReader property, IList<TokenReader> terms)
        : base(PropertyType.TextUnderlinePosition, property, terms)
	{ }
    /// <summary>
    /// constructor
    /// </summary>
    internal TextUnderlinePositionProperty(TextUnderlinePosition groupValues)
        : base(PropertyType.TextUnderlinePosition, groupValues)
    { }
	/// <summary>
	/// construct new instance
	/// </summary>
	private TextUnderlinePositionProperty()
		: base()
	{ }
	/// <summary>
	/// create instance
	/// </summary>
	/// <returns>new instance</returns>
	protected override TypedProperty<KeywordValue<TextUnderlinePosition>> CreateEmpty()
	{
		// Blank instance made through the private constructor. Outside code reaches it only
		// through this override.
		return new TextUnderlinePositionProperty();
	}
	/// <summary>
	/// default value
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public static TextUnderlinePositionProperty CreateAuto()
	{
		// The default is the Auto keyword. It is built through the value constructor rather than
		// parsed from tokens.
		return new TextUnderlinePositionProperty(TextUnderlinePosition.Auto);
	}
}

/*
 * Holds the speak-numeral CSS property as a struct value, built either from tokens passed to the
 * base constructor or directly from an enum value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class SpeakNumeralProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.SpeakNumeral>
{
	// Constructors

	internal SpeakNumeralProperty(Token token, System.Collections.Generic.IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.SpeakNumeral, token, tokens) { }

	internal SpeakNumeralProperty(LanvoDex.General.Paper.Css.Model.SpeakNumeral value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.SpeakNumeral, value)
	{ }

	// Private Constructors

	private SpeakNumeralProperty()
	{ }

	// Protected methods

	protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.SpeakNumeral>> CreateInstance()
	{
		// The private constructor lets the base class create blank instances of this exact type.
		return new SpeakNumeralProperty();
	}

	// Public Static Methods

	public static SpeakNumeralProperty CreateContinuous()
	{
		// Each call builds a new instance with Continuous rather than returning a shared one.
		return new SpeakNumeralProperty(LanvoDex.General.Paper.Css.Model.SpeakNumeral.Continuous);
	}
}

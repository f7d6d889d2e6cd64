/*
 * Parses a VoiceBalance declaration into a VoiceBalanceValue from the first value of its
 * DeclarationValues, defaulting to the centered value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class VoiceBalanceProperty : CssPropertyValue<VoiceBalanceValue>
{
	internal VoiceBalanceProperty(Token token, System.Collections.Generic.IList<Token> values) : base(PropertyType.VoiceBalance, token, values)
	{
	}

	internal VoiceBalanceProperty(VoiceBalanceValue value) : base(PropertyType.VoiceBalance, value)
	{
	}

	private VoiceBalanceProperty()
	{
	}

	internal override VoiceBalanceValue ParseValue(System.Collections.Generic.IList<Token> values)
	{
		// Unlike the TextIndent and VerticalAlign parsers, Validate is not called before
		// FirstValue is read.
		return new VoiceBalanceValue(new DeclarationValues(this.Reader(), values).FirstValue);
	}

	protected override CssPropertyValue<VoiceBalanceValue> CreateInstance()
	{
		return new VoiceBalanceProperty();
	}

	public static VoiceBalanceProperty CreateDefault()
	{
		return new VoiceBalanceProperty(VoiceBalanceValue.CreateCentered());
	}
}

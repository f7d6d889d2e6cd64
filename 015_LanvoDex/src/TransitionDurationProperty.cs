/*
 * Parses a TransitionDuration declaration from its first token alone into an AuralTime, with
 * AuralTime.CreateZero as the default.
 */
using LanvoDex.General.Paper.Css.Model;

internal class TransitionDurationProperty : CssPropertyValue<AuralTime>
{
	internal TransitionDurationProperty(Token token, System.Collections.Generic.IList<Token> values) : base(PropertyType.TransitionDuration, token, values)
	{
	}

	private TransitionDurationProperty()
	{
	}

	internal TransitionDurationProperty(AuralTime value) : base(PropertyType.TransitionDuration, value)
	{
	}

	internal override AuralTime ParseValue(System.Collections.Generic.IList<Token> values)
	{
		// Tokens after the first are ignored; with no count check, an empty list fails at the
		// values[0] indexer instead of raising UnexpectedTokenException.
		return new AuralTime(values[0]);
	}

	protected override CssPropertyValue<AuralTime> CreateInstance()
	{
		return new TransitionDurationProperty();
	}

	public static TransitionDurationProperty CreateDefault()
	{
		return new TransitionDurationProperty(AuralTime.CreateZero());
	}
}

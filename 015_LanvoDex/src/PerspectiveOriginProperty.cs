/*
 * Holds the PerspectiveOrigin declaration as a PositionProperty2, built from tokens or from a
 * given value, and defaults to PositionProperty2.CreateDefault.
 */
using System.Collections.Generic;

internal class PerspectiveOriginProperty : CssPropertyValue<PositionProperty2>
{
	internal PerspectiveOriginProperty(Token token, IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.PerspectiveOrigin, token, tokens)
	{
	}

	internal PerspectiveOriginProperty(PositionProperty2 value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.PerspectiveOrigin, value)
	{
	}

	private PerspectiveOriginProperty()
	{
	}

	internal override PositionProperty2 ParseValue(IList<Token> tokens)
	{
		// Every token, even an empty list, goes straight to PositionProperty2, with no validation
		// or empty check in this method.
		return new PositionProperty2(tokens);
	}

	protected override CssPropertyValue<PositionProperty2> CreateInstance()
	{
		return new PerspectiveOriginProperty();
	}

	public static PerspectiveOriginProperty CreateDefault()
	{
		return new PerspectiveOriginProperty(PositionProperty2.CreateDefault());
	}
}

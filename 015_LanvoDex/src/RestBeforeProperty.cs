/*
 * Holds the RestBefore declaration as a LengthProperty2, parsed from tokens or given directly, and
 * defaults to LengthProperty2.CreateDefault.
 */
using System.Collections.Generic;

internal class RestBeforeProperty : CssPropertyValue<LengthProperty2>
{
	internal RestBeforeProperty(Token token, IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.RestBefore, token, tokens)
	{
	}

	internal RestBeforeProperty(LengthProperty2 value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.RestBefore, value)
	{
	}

	private RestBeforeProperty()
	{
	}

	internal override LengthProperty2 ParseValue(IList<Token> tokens)
	{
		// Validate runs before any value is read, and only FirstValue becomes the LengthProperty2;
		// any further values are ignored.
		DeclarationValues declarationValues = new DeclarationValues(Reader(), tokens);
		declarationValues.Validate();
		return new LengthProperty2(declarationValues.FirstValue);
	}

	protected override CssPropertyValue<LengthProperty2> CreateInstance()
	{
		return new RestBeforeProperty();
	}

	public static RestBeforeProperty CreateDefault()
	{
		return new RestBeforeProperty(LengthProperty2.CreateDefault());
	}
}

/*
 * Splits the Rest shorthand into a CssGroupValue followed by a CssKeywordValue, appended to the
 * collection it is given, and supplies that same pair in its initial form through
 * CreateInitialValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RestProperty : CssShorthandProperty
{
	internal RestProperty(CssNode nameToken, IList<CssNode> valueTokens)
		: base(PropertyType.Rest, nameToken, valueTokens)
	{
	}

	private RestProperty()
	{
	}

	protected override CssPropertyCollection ParseComponents(IList<CssNode> tokens, CssPropertyCollection properties)
	{
		// One token feeds both parts; two tokens go first to the group value and second to the
		// keyword value. No tokens throws a CssParseException built from ilg(), and three or more
		// throw at the third token, so nothing past it is looked at.
		switch (tokens.Count)
		{
		case 1:
			properties.Add(new CssGroupValue(ilg(), new CssNode[1] { tokens[0] }));
			properties.Add(new CssKeywordValue(ilg(), new CssNode[1] { tokens[0] }));
			break;
		case 2:
			properties.Add(new CssGroupValue(ilg(), new CssNode[1] { tokens[0] }));
			properties.Add(new CssKeywordValue(ilg(), new CssNode[1] { tokens[1] }));
			break;
		case 0:
			throw new CssParseException(ilg());
		default:
			throw new CssParseException(tokens[2]);
		}
		return properties;
	}

	protected override CssPropertyCollection CreateInitialValue()
	{
		return new CssPropertyCollection
		{
			CssGroupValue.ilu(),
			CssKeywordValue.ahfp()
		};
	}

	protected override CssProperty<CssPropertyValue> CreateInstance()
	{
		return new RestProperty();
	}
}

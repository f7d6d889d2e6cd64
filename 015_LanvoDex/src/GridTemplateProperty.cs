/*
 * Represents grid-template. Its value is a StringListValue built from the whole token list, and
 * the default holds StringListValue's none value. CreateInstance gives the base class a blank
 * instance made by the parameterless constructor.
 */
using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class GridTemplateProperty : CssPropertyValue<StringListValue>
{
	internal GridTemplateProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.GridTemplate, token, tokens)
	{
	}

	private GridTemplateProperty(StringListValue value)
		: base(Model.PropertyType.GridTemplate, value)
	{
	}

	private GridTemplateProperty()
	{
	}

	internal override StringListValue ParseValue(IList<Token> tokens)
	{
		return new StringListValue(tokens);
	}

	protected override CssPropertyValue<StringListValue> CreateInstance()
	{
		return new GridTemplateProperty();
	}

	internal static GridTemplateProperty CreateDefault()
	{
		return new GridTemplateProperty(StringListValue.CreateNone());
	}
}

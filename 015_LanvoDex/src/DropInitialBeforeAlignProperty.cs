/*
 * Holds the DropInitialBeforeAlign declaration as a BaselineProperty, built either from parsed
 * tokens or from a given value, with caps height as the default.
 */
using System.Collections.Generic;

internal class DropInitialBeforeAlignProperty : CssPropertyValue<BaselineProperty>
{
	internal DropInitialBeforeAlignProperty(Token token, IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialBeforeAlign, token, tokens)
	{
	}

	internal DropInitialBeforeAlignProperty(BaselineProperty value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialBeforeAlign, value)
	{
	}

	/// <summary>
	/// Reached only through CreateInstance, which needs a blank instance of this exact type.
	/// </summary>
	private DropInitialBeforeAlignProperty()
	{
	}

	internal override BaselineProperty ParseValue(IList<Token> tokens)
	{
		// DeclarationValues.Validate checks the tokens before use, and only the first value feeds
		// the BaselineProperty; any later values are not read here.
		DeclarationValues declarationValues = new DeclarationValues(Reader(), tokens);
		declarationValues.Validate();
		return new BaselineProperty(declarationValues.FirstValue);
	}

	protected override CssPropertyValue<BaselineProperty> CreateInstance()
	{
		return new DropInitialBeforeAlignProperty();
	}

	public static DropInitialBeforeAlignProperty CreateDefault()
	{
		return new DropInitialBeforeAlignProperty(BaselineProperty.CreateCapsHeight());
	}
}

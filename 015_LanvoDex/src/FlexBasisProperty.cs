/*
 * Holds the FlexBasis declaration as a NumberProperty, parsed from tokens or given directly, and
 * defaults to NumberProperty.CreateNormal.
 */
using System.Collections.Generic;

internal class FlexBasisProperty : CssPropertyValue<NumberProperty>
{
	internal FlexBasisProperty(Token token, IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexBasis, token, tokens)
	{
	}

	internal FlexBasisProperty(NumberProperty value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexBasis, value)
	{
	}

	/// <summary>
	/// Used only by CreateInstance to produce a blank instance of this type.
	/// </summary>
	private FlexBasisProperty()
	{
	}

	internal override NumberProperty ParseValue(IList<Token> tokens)
	{
		// Once validation passes, only FirstValue becomes the NumberProperty, and any later values
		// are ignored.
		DeclarationValues declarationValues = new DeclarationValues(Reader(), tokens);
		declarationValues.Validate();
		return new NumberProperty(declarationValues.FirstValue);
	}

	protected override CssPropertyValue<NumberProperty> CreateInstance()
	{
		return new FlexBasisProperty();
	}

	public static FlexBasisProperty CreateDefault()
	{
		return new FlexBasisProperty(NumberProperty.CreateNormal());
	}
}

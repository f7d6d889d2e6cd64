using LanvoDex.General.Paper.Css.Model;

internal class TextIndentProperty : CssPropertyValue<NumberProperty>
{
	internal TextIndentProperty(Token token, System.Collections.Generic.IList<Token> values) : base(PropertyType.TextIndent, token, values)
	{
	}

	internal TextIndentProperty(NumberProperty value) : base(PropertyType.TextIndent, value)
	{
	}

	private TextIndentProperty()
	{
	}

	protected override CssPropertyValue<NumberProperty> CreateEmpty()
	{
		return new TextIndentProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TextIndentProperty CreateDefault()
	{
		return new TextIndentProperty(NumberProperty.CreateZero());
	}
}

internal abstract class CssPropertyBase : CssPropertyValue<ColorPropertyValue>
{
	internal CssPropertyBase(LanvoDex.General.Paper.Css.Model.PropertyType type, Token nameToken, System.Collections.Generic.IList<Token> valueTokens)
		: base(type, nameToken, valueTokens)
	{
	}
	
	internal CssPropertyBase(LanvoDex.General.Paper.Css.Model.PropertyType type, ColorValue color)
		: base(type, new ColorPropertyValue(Token.CreateEmpty(), color))
	{
	}
	
	internal CssPropertyBase()
	{
	}
}

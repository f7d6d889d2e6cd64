using LanvoDex.General.Paper.Css.Model;

internal class VerticalAlignProperty : CssPropertyValue<VerticalAlignStyle>
{
	internal VerticalAlignProperty(Token token, System.Collections.Generic.IList<Token> values) : base(PropertyType.VerticalAlign, token, values)
	{
	}

	internal VerticalAlignProperty(VerticalAlignStyle value) : base(PropertyType.VerticalAlign, value)
	{
	}

	private VerticalAlignProperty()
	{
	}

	protected override CssPropertyValue<VerticalAlignStyle> CreateEmpty()
	{
		return new VerticalAlignProperty();
	}

	public static VerticalAlignProperty CreateDefault()
	{
		return new VerticalAlignProperty(VerticalAlignStyle.CreateBaseline());
	}
}

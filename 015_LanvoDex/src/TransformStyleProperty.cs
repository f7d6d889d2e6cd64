/// <summary>
/// Binds the TransformStyle property type to a TransformStyle enumeration value, taken from tokens
/// or given directly. CreateInstance returns a blank instance through the private constructor, and
/// CreateDefault yields Flat.
/// </summary>
internal class TransformStyleProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.TransformStyle>
{
	internal TransformStyleProperty(Token token, System.Collections.Generic.IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.TransformStyle, token, tokens)
	{
	}

	internal TransformStyleProperty(LanvoDex.General.Paper.Css.Model.TransformStyle value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.TransformStyle, value)
	{
	}

	private TransformStyleProperty()
	{
	}

	protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.TransformStyle>> CreateInstance()
	{
		return new TransformStyleProperty();
	}

	public static TransformStyleProperty CreateDefault()
	{
		return new TransformStyleProperty(LanvoDex.General.Paper.Css.Model.TransformStyle.Flat);
	}
}

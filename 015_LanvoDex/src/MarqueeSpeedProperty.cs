/// <summary>
/// Binds the MarqueeSpeed property type to a MarqueeSpeed enumeration value, taken from tokens or
/// given directly. CreateInstance returns a blank instance through the private constructor, and
/// CreateDefault yields Normal.
/// </summary>
internal class MarqueeSpeedProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.MarqueeSpeed>
{
	internal MarqueeSpeedProperty(Token token, System.Collections.Generic.IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeSpeed, token, tokens)
	{
	}

	internal MarqueeSpeedProperty(LanvoDex.General.Paper.Css.Model.MarqueeSpeed value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeSpeed, value)
	{
	}

	private MarqueeSpeedProperty()
	{
	}

	protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.MarqueeSpeed>> CreateInstance()
	{
		return new MarqueeSpeedProperty();
	}

	public static MarqueeSpeedProperty CreateDefault()
	{
		return new MarqueeSpeedProperty(LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal);
	}
}

/// <summary>
/// Binds the RubyOverhang property type to a RubyOverhang enumeration value, taken from tokens or
/// given directly. CreateInstance returns a blank instance through the private constructor, and
/// CreateDefault yields None.
/// </summary>
internal class RubyOverhangProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.RubyOverhang>
{
	internal RubyOverhangProperty(Token token, System.Collections.Generic.IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyOverhang, token, tokens)
	{
	}

	internal RubyOverhangProperty(LanvoDex.General.Paper.Css.Model.RubyOverhang value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyOverhang, value)
	{
	}

	private RubyOverhangProperty()
	{
	}

	protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.RubyOverhang>> CreateInstance()
	{
		return new RubyOverhangProperty();
	}

	public static RubyOverhangProperty CreateDefault()
	{
		return new RubyOverhangProperty(LanvoDex.General.Paper.Css.Model.RubyOverhang.None);
	}
}

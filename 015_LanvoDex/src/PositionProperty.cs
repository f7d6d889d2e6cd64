/// <summary>
/// Binds the Position property type to a PositionType enumeration value, taken from tokens or given
/// directly. CreateInstance returns a blank instance through the private constructor, and
/// CreateDefault yields Static.
/// </summary>
internal class PositionProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.PositionType>
{
	internal PositionProperty(Token token, System.Collections.Generic.IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Position, token, tokens)
	{
	}

	internal PositionProperty(LanvoDex.General.Paper.Css.Model.PositionType value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Position, value)
	{
	}

	private PositionProperty()
	{
	}

	protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.PositionType>> CreateInstance()
	{
		return new PositionProperty();
	}

	public static PositionProperty CreateDefault()
	{
		return new PositionProperty(LanvoDex.General.Paper.Css.Model.PositionType.Static);
	}
}

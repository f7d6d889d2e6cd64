/// <summary>
/// Binds the EmptyCells property type to an EmptyCells enumeration value, taken from tokens or
/// given directly. CreateInstance returns a blank instance through the private constructor, and
/// CreateDefault yields Show.
/// </summary>
internal class EmptyCellsProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.EmptyCells>
{
	internal EmptyCellsProperty(Token token, System.Collections.Generic.IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.EmptyCells, token, tokens)
	{
	}

	internal EmptyCellsProperty(LanvoDex.General.Paper.Css.Model.EmptyCells value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.EmptyCells, value)
	{
	}

	private EmptyCellsProperty()
	{
	}

	protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.EmptyCells>> CreateInstance()
	{
		return new EmptyCellsProperty();
	}

	public static EmptyCellsProperty CreateDefault()
	{
		return new EmptyCellsProperty(LanvoDex.General.Paper.Css.Model.EmptyCells.Show);
	}
}

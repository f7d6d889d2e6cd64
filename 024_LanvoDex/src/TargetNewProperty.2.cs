/// <summary>
/// Holds a TargetNew value as a typed CSS property, built from parsed terms or a direct value, with
/// a private empty constructor used only by CreateDefaultInstance.
/// </summary>
internal class TargetNewProperty : CssProperty<LanvoDex.General.Paper.Css.Model.TargetNew>
{
	internal TargetNewProperty(CssTerm value, System.Collections.Generic.IList<CssTerm> terms)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.TargetNew, value, terms)
	{
	}

	internal TargetNewProperty(LanvoDex.General.Paper.Css.Model.TargetNew value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.TargetNew, value)
	{
	}

	private TargetNewProperty()
	{
	}

	/// <summary>
	/// Builds an empty instance of this exact subtype rather than the generic base type.
	/// </summary>
	protected override CssPropertyGeneric<CssValue<LanvoDex.General.Paper.Css.Model.TargetNew>> CreateDefaultInstance()
	{
		return new TargetNewProperty();
	}

	/// <summary>
	/// Each call returns a new instance holding TargetNew.Window; none is cached or shared.
	/// </summary>
	public static TargetNewProperty WindowTarget()
	{
		return new TargetNewProperty(LanvoDex.General.Paper.Css.Model.TargetNew.Window);
	}
}

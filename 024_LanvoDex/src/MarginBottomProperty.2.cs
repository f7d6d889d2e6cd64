/// <summary>
/// Margin-bottom property holding a CssLength2, built from parsed tokens or a ready length, and
/// giving the base class blank instances through CreateInstance.
/// </summary>
internal class MarginBottomProperty : CssPropertyBase2<CssLength2>
{
	internal MarginBottomProperty(CssToken value, System.Collections.Generic.IList<CssToken> values)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginBottom, value, values)
	{
	}

	internal MarginBottomProperty(CssLength2 value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginBottom, value)
	{
	}

	/// <summary>
	/// Only CreateInstance calls this, so outside code cannot make an instance with no property
	/// type.
	/// </summary>
	private MarginBottomProperty()
	{
	}

	protected override CssPropertyBase2<CssLength2> CreateInstance()
	{
		return new MarginBottomProperty();
	}

	public static MarginBottomProperty CreateDefault()
	{
		// The default value is the length returned by CssLength2.orm().
		return new MarginBottomProperty(CssLength2.orm());
	}
}

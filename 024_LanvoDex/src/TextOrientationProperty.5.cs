/// <summary>
/// Holds a CSS text-orientation property typed to TextOrientation; it is built either from a parsed
/// CssTerm with its list of terms or directly from one enum value, and its members can also hand
/// out blank instances or one preset to MixedRight.
/// </summary>
internal class TextOrientationProperty : CssPropertyBase<LanvoDex.General.Paper.Css.Model.TextOrientation>
{

	internal TextOrientationProperty(CssTerm A_0, System.Collections.Generic.IList<CssTerm> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextOrientation, A_0, A_1)
	{
	}

	internal TextOrientationProperty(LanvoDex.General.Paper.Css.Model.TextOrientation A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextOrientation, A_0)
	{
	}

	private TextOrientationProperty()
	{
	}

	/// <summary>
	/// Returns a new instance made by the private parameterless constructor, so no term or value is
	/// set on it.
	/// </summary>
	protected override PropertyBase<CascadedValue<LanvoDex.General.Paper.Css.Model.TextOrientation>> __n6b86b273ff34fce19d6b804e()
	{
		return new TextOrientationProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TextOrientationProperty que()
	{
		// Each call builds a new object, so callers never share one MixedRight instance.
		return new TextOrientationProperty(LanvoDex.General.Paper.Css.Model.TextOrientation.MixedRight);
	}
}

/// <summary>
/// Holds pitch-range as a CssValue4, built from tokens or from a given value. No ParseValue is
/// defined here, and the default is the plain number 50.
/// </summary>
internal class PitchRangeProperty : PropertyBase<CssValue4>
{
	internal PitchRangeProperty(CssTokenStream token, System.Collections.Generic.IList<CssTokenStream> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange, token, tokens)
	{
	}

	private PitchRangeProperty()
	{
	}

	internal PitchRangeProperty(CssValue4 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange, value)
	{
	}

	protected override PropertyBase<CssValue4> CreateEmpty()
	{
		return new PitchRangeProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static PitchRangeProperty CreateDefault()
	{
		// The default is 50 with the Number unit type, tied to an empty token because it comes
		// from no source text.
		return new PitchRangeProperty(new CssValue4(CssTokenStream.GetEmpty(), new CssLength(50f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
	}
}

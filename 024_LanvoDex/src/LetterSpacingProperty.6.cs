/// <summary>
/// Holds letter-spacing as a CssValue2, built from tokens or from a given value. No ParseValue is
/// defined here, so token parsing is whatever PropertyBase provides.
/// </summary>
internal class LetterSpacingProperty : PropertyBase<CssValue2>
{
	internal LetterSpacingProperty(CssTokenStream token, System.Collections.Generic.IList<CssTokenStream> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing, token, tokens)
	{
	}

	internal LetterSpacingProperty(CssValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing, value)
	{
	}

	private LetterSpacingProperty()
	{
	}

	protected override PropertyBase<CssValue2> CreateEmpty()
	{
		return new LetterSpacingProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static LetterSpacingProperty CreateDefault()
	{
		// The default comes from CssValue2.GetDefault.
		return new LetterSpacingProperty(CssValue2.GetDefault());
	}
}

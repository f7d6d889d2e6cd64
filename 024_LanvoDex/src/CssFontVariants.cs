/// <summary>
/// Reads six font-variant properties: caps, east-asian, ligatures, numeric, position and
/// alternates. Every getter follows one pattern. It calls the base jiw with its PropertyType and a
/// keyword value from a static method of the matching keyword type, then calls izn on the result.
/// Five getters then call izr to reach a font-variant model value; VariantAlternates stops after
/// izn and returns an AlternatesProperty. The constructor only passes the CssResolver to the base
/// class and stores nothing itself.
/// </summary>
internal class CssFontVariants : CssPropertyHolder
{
	internal CssFontVariants(CssResolver resolver)
		: base(resolver)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Css.Model.FontVariantCaps VariantCaps()
	{
		return base.jiw<CapsKeyword>(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantCaps, CapsKeyword.yky()).izn().izr();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Css.Model.FontVariantEastAsian VariantEastAsian()
	{
		return base.jiw<EastAsianKeyword>(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantEastAsian, EastAsianKeyword.aeoz()).izn().izr();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Css.Model.FontVariantLigatures VariantLigatures()
	{
		return base.jiw<LigatureKeyword>(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantLigatures, LigatureKeyword.aarq()).izn().izr();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Css.Model.FontVariantNumeric VariantNumeric()
	{
		return base.jiw<NumericKeyword>(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantNumeric, NumericKeyword.ykx()).izn().izr();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Css.Model.FontVariantPosition VariantPosition()
	{
		return base.jiw<PositionKeyword>(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantPosition, PositionKeyword.lnu()).izn().izr();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AlternatesProperty VariantAlternates()
	{
		return base.jiw<AlternatesKeyword>(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantAlternates, AlternatesKeyword.amrw()).izn();
	}
}

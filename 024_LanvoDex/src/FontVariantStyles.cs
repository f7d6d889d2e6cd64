/// <summary>
/// Exposes six font-variant CSS properties of a parent style, one method per property. Each method
/// calls jix with its PropertyType and a value from a static method of the matching value type,
/// then calls izo on the result; five of them then call izs. FontVariantAlternates stops after izo
/// and returns an AlternatesProperty.
/// </summary>
internal class FontVariantStyles:StyleBase
{
	/// <summary>
	/// Hands the parent straight to the base class; this class keeps no state of its own.
	/// </summary>
	internal FontVariantStyles(ParentStyle A_0) : base(A_0)
	{
	}

	public LanvoDex.General.Paper.Css.Model.FontVariantCaps  FontVariantCaps()
	{
		return this.jix<CapsVariantValue>(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantCaps, CapsVariantValue.yld()).izo().izs();
	}

	public LanvoDex.General.Paper.Css.Model.FontVariantEastAsian  FontVariantEastAsian()
	{
		return this.jix<EastAsianVariantValue>(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantEastAsian, EastAsianVariantValue.aepe()).izo().izs();
	}

	public LanvoDex.General.Paper.Css.Model.FontVariantLigatures  FontVariantLigatures()
	{
		return this.jix<LigatureVariantValue>(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantLigatures, LigatureVariantValue.aart()).izo().izs();
	}

	public LanvoDex.General.Paper.Css.Model.FontVariantNumeric  FontVariantNumeric()
	{
		return this.jix<NumericVariantValue>(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantNumeric, NumericVariantValue.ylc()).izo().izs();
	}

	public LanvoDex.General.Paper.Css.Model.FontVariantPosition  FontVariantPosition()
	{
		return this.jix<PositionVariantValue>(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantPosition, PositionVariantValue.lny()).izo().izs();
	}

	public AlternatesProperty  FontVariantAlternates()
	{
		// Unlike the other five methods, there is no izs step, so the result of izo is returned as
		// it is.
		return this.jix<AlternatesVariantValue>(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantAlternates, AlternatesVariantValue.amsh()).izo();
	}
}

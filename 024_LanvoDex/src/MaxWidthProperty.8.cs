/// <summary>
/// Binds a LengthValue2 to the max-width property type, built from parsed terms or a given value,
/// with the base class doing the parsing.
/// </summary>
internal class MaxWidthProperty : CssProperty<LengthValue2>
{
	internal MaxWidthProperty(CssTerm nameTerm, global::System.Collections.Generic.IList<CssTerm> terms)
		: base(global::LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, nameTerm, terms)
	{
	}

	internal MaxWidthProperty(LengthValue2 value)
		: base(global::LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, value)
	{
	}

	private MaxWidthProperty()
	{
	}

	protected override CssProperty<LengthValue2> CreateInstance()
	{
		return new MaxWidthProperty();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static MaxWidthProperty CreateDefault()
	{
		// Wraps a fresh LengthValue2.CreateDefault() result, so callers never share one default
		// instance.
		return new MaxWidthProperty(LengthValue2.CreateDefault());
	}
}

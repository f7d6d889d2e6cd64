/*
 * Represents padding-right as a TermLengthPair, which holds a source term and a FontSizeMeasure,
 * and leaves parsing of the terms to PropertyBase.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// The padding-right property, by default 0.
/// </summary>
internal class PaddingRightProperty : PropertyBase<TermLengthPair>
{
	internal PaddingRightProperty(CssTerm token, IList<CssTerm> remainder)
		: base(PropertyType.PaddingRight, token, remainder)
	{
	}

	internal PaddingRightProperty(TermLengthPair value)
		: base(PropertyType.PaddingRight, value)
	{
	}

	private PaddingRightProperty()
	{
	}

	protected override PropertyBase<TermLengthPair> CreateBlank()
	{
		return new PaddingRightProperty();
	}

	public static PaddingRightProperty Default
	{
		// The default pairs CssTerm.Empty with a unitless 0, the same form LengthParser produces
		// for a zero length.
		get { return new PaddingRightProperty(new TermLengthPair(CssTerm.Empty, new FontSizeMeasure(0f, CssUnitType.Number))); }
	}
}

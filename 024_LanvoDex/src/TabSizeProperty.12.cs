/*
 * Represents tab-size as a TermLengthPair of source term and FontSizeMeasure, and leaves parsing
 * of the terms to PropertyBase.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// The tab-size property, by default 8.
/// </summary>
internal class TabSizeProperty : PropertyBase<TermLengthPair>
{
	internal TabSizeProperty(CssTerm token, IList<CssTerm> remainder)
		: base(PropertyType.TabSize, token, remainder)
	{
	}

	internal TabSizeProperty(TermLengthPair value)
		: base(PropertyType.TabSize, value)
	{
	}

	private TabSizeProperty()
	{
	}

	protected override PropertyBase<TermLengthPair> CreateBlank()
	{
		return new TabSizeProperty();
	}

	public static TabSizeProperty Default
	{
		// The default is 8 with CssUnitType.Number, a plain count with no unit, paired with
		// CssTerm.Empty because there is no source term.
		get { return new TabSizeProperty(new TermLengthPair(CssTerm.Empty, new FontSizeMeasure(8f, CssUnitType.Number))); }
	}
}

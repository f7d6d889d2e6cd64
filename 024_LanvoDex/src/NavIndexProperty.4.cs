/*
 * Models a nav-index declaration as a CssRangeValue that must be above zero, with an auto value as
 * its default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class NavIndexProperty : CssPropertyBase<CssRangeValue>
{
	internal NavIndexProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.NavIndex, term, terms)
	{
	}

	/// <summary>
	/// This constructor is private, so a nav-index built directly from a value is only produced by
	/// DefaultNavIndex.
	/// </summary>
	private NavIndexProperty(CssRangeValue value) : base(PropertyType.NavIndex, value)
	{
	}

	private NavIndexProperty()
	{
	}

	internal override CssRangeValue ParseValue(IList<CssTerm> terms)
	{
		CssTermReader reader = new CssTermReader(izh(), terms);
		CssRangeValue rangeValue = new CssRangeValue(reader.adds());
		// The number read from the range must be greater than zero. For example, 0 or -3 throws,
		// while 1 passes.
		if (rangeValue.jax().jjq() <= 0f)
		{
			throw new CssParseException(reader.adds());
		}
		return rangeValue;
	}

	protected override CssPropertyBase<CssRangeValue> CreateEmpty()
	{
		return new NavIndexProperty();
	}

	internal static NavIndexProperty DefaultNavIndex()
	{
		return new NavIndexProperty(new CssRangeValue(CssTerm.yjx(), CssAutoValue.akug()));
	}
}

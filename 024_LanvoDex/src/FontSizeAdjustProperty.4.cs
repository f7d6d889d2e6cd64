/*
 * Holds font-size-adjust as a NavIndexValue built from the term returned by a ListValueReader's
 * adks(). CreateEmpty gives a blank instance, and CreateDefault wraps the value from
 * NavIndexValue.jgh().
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class FontSizeAdjustProperty : CssProperty2<NavIndexValue>
{
	internal FontSizeAdjustProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.FontSizeAdjust, A_0, A_1)
	{
	}

	internal FontSizeAdjustProperty(NavIndexValue A_0)
		: base(PropertyType.FontSizeAdjust, A_0)
	{
	}

	private FontSizeAdjustProperty()
	{
	}

	internal override NavIndexValue ParseValue(IList<CssTerm> A_0)
	{
		// The reader is created over the property term and the full term list before its term is
		// taken.
		var a = new ListValueReader(jeo(), A_0);
		return new NavIndexValue(a.adks());
	}

	protected override CssProperty2<NavIndexValue> CreateEmpty()
	{
		return new FontSizeAdjustProperty();
	}

	[SpecialName]
	public static FontSizeAdjustProperty CreateDefault()
	{
		return new FontSizeAdjustProperty(NavIndexValue.jgh());
	}
}

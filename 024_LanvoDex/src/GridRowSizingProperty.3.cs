/*
 * Holds grid-row-sizing as a NavIndexValue read through a ListValueReader. Its default pairs an
 * auto value with the term from CssTerm.yre().
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class GridRowSizingProperty : CssProperty2<NavIndexValue>
{
	internal GridRowSizingProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.GridRowSizing, A_0, A_1)
	{
	}

	/// <summary>
	/// This constructor is private, so within this class only CreateDefault builds an instance from
	/// a ready value.
	/// </summary>
	private GridRowSizingProperty(NavIndexValue A_0)
		: base(PropertyType.GridRowSizing, A_0)
	{
	}

	private GridRowSizingProperty()
	{
	}

	internal override NavIndexValue ParseValue(IList<CssTerm> A_0)
	{
		var a = new ListValueReader(jeo(), A_0);
		return new NavIndexValue(a.adks());
	}

	protected override CssProperty2<NavIndexValue> CreateEmpty()
	{
		return new GridRowSizingProperty();
	}

	[SpecialName]
	internal static GridRowSizingProperty CreateDefault()
	{
		// The default is not parsed from any term.
		return new GridRowSizingProperty(new NavIndexValue(CssTerm.yre(), AutoValue.albd()));
	}
}

/*
 * Holds padding-bottom as a NavIndexValue. CreateDefault gives a zero length in Number units,
 * paired with the term from CssTerm.yre().
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class PaddingBottomProperty : CssProperty2<NavIndexValue>
{
	internal PaddingBottomProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.PaddingBottom, A_0, A_1)
	{
	}

	internal PaddingBottomProperty(NavIndexValue A_0)
		: base(PropertyType.PaddingBottom, A_0)
	{
	}

	private PaddingBottomProperty()
	{
	}

	#region Value

	protected override CssProperty2<NavIndexValue> CreateEmpty()
	{
		return new PaddingBottomProperty();
	}

	[SpecialName]
	public static PaddingBottomProperty CreateDefault()
	{
		// Zero is stored as a unitless number rather than as a length in px or pt.
		return new PaddingBottomProperty(new NavIndexValue(CssTerm.yre(), new CssLength(0f, CssUnitType.Number)));
	}

	#endregion
}

/*
 * Holds padding-left as a NavIndexValue. CreateDefault gives a zero length in Number units, paired
 * with the term from CssTerm.yre().
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class PaddingLeftProperty : CssProperty2<NavIndexValue>
{
	internal PaddingLeftProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.PaddingLeft, A_0, A_1)
	{
	}

	internal PaddingLeftProperty(NavIndexValue A_0)
		: base(PropertyType.PaddingLeft, A_0)
	{
	}

	private PaddingLeftProperty()
	{
	}

	#region Value

	protected override CssProperty2<NavIndexValue> CreateEmpty()
	{
		return new PaddingLeftProperty();
	}

	[SpecialName]
	public static PaddingLeftProperty CreateDefault()
	{
		// Zero is stored as a unitless number rather than as a length in px or pt.
		return new PaddingLeftProperty(new NavIndexValue(CssTerm.yre(), new CssLength(0f, CssUnitType.Number)));
	}

	#endregion
}

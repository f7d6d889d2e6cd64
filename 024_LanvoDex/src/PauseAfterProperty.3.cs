/*
 * Holds pause-after as a NavIndexValue that pairs a term with a CSS length. ParseValue reads the
 * term through a ListValueReader, and CreateDefault gives a zero Number length.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class PauseAfterProperty : CssProperty2<NavIndexValue>
{
	internal PauseAfterProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.PauseAfter, A_0, A_1)
	{
	}

	private PauseAfterProperty()
	{
	}

	internal PauseAfterProperty(NavIndexValue A_0)
		: base(PropertyType.PauseAfter, A_0)
	{
	}

	internal override NavIndexValue ParseValue(IList<CssTerm> A_0)
	{
		var d = new ListValueReader(jeo(), A_0);
		CssLength b;
		// The term from adks() is parsed with CssLengthParser(true). If parsing fails, the
		// property is rejected against that same term.
		if (!new CssLengthParser(true).__n5feceb66ffc86f38d952786c(d.adks(), out b))
		{
			throw new CssParseException(d.adks());
		}
		// On success, the term and its parsed length are stored together.
		return new NavIndexValue(d.adks(), b);
	}

	#region Value

	protected override CssProperty2<NavIndexValue> CreateEmpty()
	{
		return new PauseAfterProperty();
	}

	[SpecialName]
	public static PauseAfterProperty CreateDefault()
	{
		// The default zero is not parsed from input and uses the term from CssTerm.yre().
		return new PauseAfterProperty(new NavIndexValue(CssTerm.yre(), new CssLength(0f, CssUnitType.Number)));
	}

	#endregion
}

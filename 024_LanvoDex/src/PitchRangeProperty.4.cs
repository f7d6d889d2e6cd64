/*
 * Models a pitch-range declaration as a CssRangeValue. Parsing of terms is inherited from
 * CssPropertyBase.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PitchRangeProperty : CssPropertyBase<CssRangeValue>
{
	internal PitchRangeProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.PitchRange, term, terms)
	{
	}

	private PitchRangeProperty()
	{
	}

	internal PitchRangeProperty(CssRangeValue value) : base(PropertyType.PitchRange, value)
	{
	}

	protected override CssPropertyBase<CssRangeValue> CreateEmpty()
	{
		return new PitchRangeProperty();
	}

	/// <summary>
	/// The default range pairs the term from CssTerm.yjx() with the plain number 50, which uses
	/// CssUnitType.Number and so has no length unit.
	/// </summary>
	public static PitchRangeProperty DefaultPitchRange()
	{
		return new PitchRangeProperty(new CssRangeValue(CssTerm.yjx(), new CssLength(50f, CssUnitType.Number)));
	}
}

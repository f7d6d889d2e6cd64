/*
 * Represents the baseline-shift property as a PropertyBase over BaselineShiftValue. An instance is
 * built either from a source term and term list, which are parsed through ParseValue, or from a
 * ready value. CreateBaselineShift builds one from BaselineShiftValue.CreateDefault().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class BaselineShiftProperty : PropertyBase<BaselineShiftValue>
{
	internal BaselineShiftProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.BaselineShift, term, terms)
	{
	}

	internal BaselineShiftProperty(BaselineShiftValue value) : base(PropertyType.BaselineShift, value)
	{
	}

	private BaselineShiftProperty()
	{
	}

	internal override BaselineShiftValue ParseValue(IList<CssTerm> terms)
	{
		// Reads the reader's current term exactly as constructed, with no ReadNext call, and does
		// not call SetInitial.
		return new BaselineShiftValue(new ComponentValueReader(this.GetSourceTerm(), terms).GetCurrent());
	}

	/// <summary>
	/// Gives the base class a blank instance of this concrete type through the private constructor.
	/// </summary>
	protected override PropertyBase<BaselineShiftValue> CreateEmpty()
	{
		return new BaselineShiftProperty();
	}

	[SpecialName]
	public static BaselineShiftProperty CreateBaselineShift()
	{
		return new BaselineShiftProperty(BaselineShiftValue.CreateDefault());
	}
}

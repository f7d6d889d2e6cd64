/*
 * List-valued animation-timing-function property. CreateItem turns one token list into a
 * TimingFunction, and CreateEmpty supplies a blank instance through the private constructor.
 * CreateDefault builds a list holding a single TimingFunction.Default().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TimingFunctionList : PropertyBase<TimingFunction> {
	internal TimingFunctionList(CssToken term, IList<CssToken> rest) : base(PropertyType.AnimationTimingFunction, term, rest) { }

	private TimingFunctionList() { }

	internal TimingFunctionList(TimingFunction expr) : base(PropertyType.AnimationTimingFunction, expr) { }

	public static TimingFunctionList CreateDefault()
	{
		return new TimingFunctionList(TimingFunction.Default());
	}

	internal override TimingFunction CreateItem(IList<CssToken> list)
	{
		return new TimingFunction(list);
	}

	protected override PropertyBase<TimingFunction> CreateEmpty()
	{
		return new TimingFunctionList();
	}
}

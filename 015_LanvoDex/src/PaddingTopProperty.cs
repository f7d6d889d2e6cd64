/*
 * Declares the padding-top property holding a CssNumberValue. It has no Parse override, so token
 * handling is inherited from the base class.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Math;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Exceptions;

internal class PaddingTopProperty : PropertyBase<CssNumberValue>
{
	internal PaddingTopProperty(CssToken token, IList<CssToken> values) : base(PropertyType.PaddingTop, token, values)
	{
	}

	internal PaddingTopProperty(CssNumberValue value) : base(PropertyType.PaddingTop, value)
	{
	}

	private PaddingTopProperty()
	{
	}

	protected override PropertyBase<CssNumberValue> CreateInstance()
	{
		return new PaddingTopProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static PaddingTopProperty CreateDefault()
	{
		// The default is zero with unit type Number, paired with an empty token because it has no
		// source text.
		return new PaddingTopProperty(new CssNumberValue(CssToken.CreateEmpty(), new CssLength2(0f, CssUnitType.Number)));
	}
}

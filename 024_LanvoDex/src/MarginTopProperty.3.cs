/*
 * Models the margin-top CSS property, created either from a parsed token with its value tokens or
 * directly from a length.
 */
using LanvoDex.General.Paper.Css.Model;

internal class MarginTopProperty : CssPropertyBase2<CssLength2>
{
	internal MarginTopProperty(CssToken token, System.Collections.Generic.IList<CssToken> values)
		: base(PropertyType.MarginTop, token, values)
	{
	}

	internal MarginTopProperty(CssLength2 length)
		: base(PropertyType.MarginTop, length)
	{
	}

	private MarginTopProperty()
	{
	}

	/// <summary>
	/// Lets the base class obtain a blank instance of this exact type.
	/// </summary>
	protected override CssPropertyBase2<CssLength2> CreateInstance()
	{
		return new MarginTopProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static MarginTopProperty CreateDefault()
	{
		return new MarginTopProperty(CssLength2.orm());
	}
}

/*
 * Typed CSS property for top padding whose value is a CssValue4. It is built from token streams or
 * from a given value, and CreateDefault supplies a zero length.
 */
using LanvoDex.General;
using LanvoDex.General.Paper.Css.Model;

internal class PaddingTopProperty : PropertyBase<CssValue4>
{
	internal PaddingTopProperty(CssTokenStream _param1, System.Collections.Generic.IList<CssTokenStream> _param2)
		: base(PropertyType.PaddingTop, _param1, _param2)
	{
	}

	internal PaddingTopProperty(CssValue4 _param1)
		: base(PropertyType.PaddingTop, _param1)
	{
	}

	private PaddingTopProperty()
	{
	}

	protected sealed override PropertyBase<CssValue4> CreateEmpty()
	{
		return new PaddingTopProperty();
	}

	public static PaddingTopProperty CreateDefault()
	{
		// The default length is 0 with unit Number, which is a unitless zero.
		return new PaddingTopProperty(new CssValue4(CssTokenStream.yjs(), new CssLength(0f, CssUnitType.Number)));
	}
}

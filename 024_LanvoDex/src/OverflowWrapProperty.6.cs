using System.Collections.Generic;
using System.Collections;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Holds an overflow-wrap setting as one enum value. It is constructed from parsed tokens or from
/// an enum value, and CreateEmpty gives the base class a blank instance.
/// </summary>
class OverflowWrapProperty : CssProperty2<OverflowWrap>
{
	internal OverflowWrapProperty(CssTerm start, IList<CssTerm> tokens)
		: base(PropertyType.OverflowWrap, start, tokens)
	{
	}

	internal OverflowWrapProperty(OverflowWrap value)
		: base(PropertyType.OverflowWrap, value)
	{
	}

	private OverflowWrapProperty()
	{ }

	/// <summary>
	/// Returns the base's generic wrapper type over the enum.
	/// </summary>
	protected override CssProperty3<CssValue2<OverflowWrap>> CreateEmpty()
	{
		return new OverflowWrapProperty();
	}


	/// <summary>
	/// Default value : normal
	/// </summary>
	public static OverflowWrapProperty CreateDefault
	{
		// A new property is created on every access.
		get
		{
			return new OverflowWrapProperty(OverflowWrap.Normal);
		}
	}
}

/*
 * Holds a height as a single BottomValue. It is built either from parsed tokens or from a ready
 * value, and CreateEmpty supplies the blank instance the base class needs.
 */
using System.Collections.Generic;
using System.Collections;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class HeightProperty : CssProperty3<BottomValue>
{
	internal HeightProperty(CssTerm start, IList<CssTerm> tokens)
		: base(PropertyType.Height, start, tokens)
	{
	}

    internal HeightProperty(BottomValue value)
        : base(PropertyType.Height, value)
    {
    }

	private HeightProperty()
	{ }

	protected override CssProperty3<BottomValue> CreateEmpty()
	{
		return new HeightProperty();
	}

	/// <summary>
	/// Returns a new instance on every call, wrapping BottomValue.Default.
	/// </summary>
	public static HeightProperty CreateDefault
	{
		get
		{
			return new HeightProperty(BottomValue.Default);
		}
	}
}

using System.Collections.Generic;
using System.Collections;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Holds a max-width as a single LengthValue. It is built from tokens or from a value, and
/// CreateEmpty supplies the base class with a blank instance.
/// </summary>
class MaxWidthProperty : CssProperty3<LengthValue>
{
	internal MaxWidthProperty(CssTerm start, IList<CssTerm> tokens)
		: base(PropertyType.MaxWidth, start, tokens)
	{
	}

	internal MaxWidthProperty(LengthValue value)
		: base(PropertyType.MaxWidth, value)
	{
	}

	private MaxWidthProperty()
	{ }

	protected override CssProperty3<LengthValue> CreateEmpty()
	{
		return new MaxWidthProperty();
	}

	/// <summary>
	/// Each call returns a fresh property wrapping LengthValue.Default.
	/// </summary>
	public static MaxWidthProperty CreateDefault
	{
		get
		{
			return new MaxWidthProperty(LengthValue.Default);
		}
	}
}

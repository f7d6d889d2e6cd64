/*
 * Declares the min-height property holding a CssNumberValue, built from tokens or from a ready
 * value. No ParseValue override appears, so PropertyBase handles the tokens.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MinHeightProperty : PropertyBase<CssNumberValue>
{
	internal MinHeightProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.MinHeight, token, values)
	{
	}

	internal MinHeightProperty(CssNumberValue value)
		: base(PropertyType.MinHeight, value)
	{
	}

	private MinHeightProperty()
	{
	}

	/// <summary>
	/// Provides the base class with a blank instance.
	/// </summary>
	protected override PropertyBase<CssNumberValue> CreateInstance()
	{
		return new MinHeightProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static MinHeightProperty InitialValue()
	{
		// The default comes from CssNumberValue.Default() afresh on each call.
		return new MinHeightProperty(CssNumberValue.Default());
	}
}

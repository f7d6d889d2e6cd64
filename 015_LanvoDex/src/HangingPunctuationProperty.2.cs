/*
 * Declares the hanging-punctuation property over the HangingPunctuation enum. Parsing is inherited
 * from EnumPropertyBase, and this class supplies only the property type, a blank instance and a
 * None default.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Math;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Exceptions;

internal class HangingPunctuationProperty : EnumPropertyBase<HangingPunctuation>
{
	internal HangingPunctuationProperty(CssToken token, IList<CssToken> values) : base(PropertyType.HangingPunctuation, token, values)
	{
	}

	internal HangingPunctuationProperty(HangingPunctuation value) : base(PropertyType.HangingPunctuation, value)
	{
	}

	private HangingPunctuationProperty()
	{
	}

	/// <summary>
	/// Uses the parameterless constructor, which passes no property type or value to the base.
	/// </summary>
	protected override PropertyBase<StructValueNode<HangingPunctuation>> CreateInstance()
	{
		return new HangingPunctuationProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static HangingPunctuationProperty CreateDefault()
	{
		return new HangingPunctuationProperty(HangingPunctuation.None);
	}
}

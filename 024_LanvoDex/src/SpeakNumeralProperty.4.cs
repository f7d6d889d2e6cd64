/*
 * Wraps a SpeakNumeral value as a CSS property tagged PropertyType.SpeakNumeral, built from parsed
 * terms or a direct value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class SpeakNumeralProperty : CssProperty<SpeakNumeral>
{
	internal SpeakNumeralProperty(CssTerm term, IList<CssTerm> terms)
		: base(PropertyType.SpeakNumeral, term, terms)
	{
	}

	internal SpeakNumeralProperty(SpeakNumeral value)
		: base(PropertyType.SpeakNumeral, value)
	{
	}

	private SpeakNumeralProperty()
	{
	}

	/// <summary>
	/// Returns an empty instance of this exact type through the private constructor.
	/// </summary>
	protected override CssPropertyBase<CssValue<SpeakNumeral>> CreateInstance()
	{
		return new SpeakNumeralProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static SpeakNumeralProperty CreateContinuous()
	{
		// Each call builds a new property rather than sharing one.
		return new SpeakNumeralProperty(SpeakNumeral.Continuous);
	}
}

/*
 * Holds speak-numeral as an enum value, with parsing inherited from StructCssProperty.
 * CreateContinuous gives the Continuous value, and CreateDefault builds an instance through the
 * private parameterless constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class SpeakNumeralProperty : StructCssProperty<SpeakNumeral>
{
	[SpecialName]
	public static SpeakNumeralProperty CreateContinuous()
	{
		return new SpeakNumeralProperty(SpeakNumeral.Continuous);
	}

	internal SpeakNumeralProperty(CssTokenReader name, IList<CssTokenReader> values) : base(PropertyType.SpeakNumeral, name, values)
	{
	}

	internal SpeakNumeralProperty(SpeakNumeral value) : base(PropertyType.SpeakNumeral, value)
	{
	}

	private SpeakNumeralProperty()
	{
	}

	protected override TypedCssProperty<EnumPropertyValue<SpeakNumeral>> CreateDefault()
	{
		return new SpeakNumeralProperty();
	}
}

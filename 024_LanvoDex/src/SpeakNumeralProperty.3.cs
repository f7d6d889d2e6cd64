using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Value of SpeakNumeral property
/// </summary>
internal class SpeakNumeralProperty : PropertyBase<SpeakNumeral>
{
	/// <summary>
	/// Internal constructor.
	/// </summary>
	/// <param name="source">Source</param>
	/// <param name="valueParts">Value parts that compose value.</param>
	internal SpeakNumeralProperty(CssToken source, IList<CssToken> valueParts)
		: base(PropertyType.SpeakNumeral, source, valueParts)
	{}

	/// <summary>
	/// Internal constructor.
	/// </summary>
	/// <param name="valueParts">Value parts that compose value.</param>
	internal SpeakNumeralProperty(SpeakNumeral valueParts)
		: base(PropertyType.SpeakNumeral, valueParts)
	{}

	/// <summary>
	/// Private constructor.
	/// </summary>
	private SpeakNumeralProperty()
	{}

	/// <summary>
	/// Creates instance of value.
	/// </summary>
	/// <returns>Created instance.</returns>
	protected override PropertyBase2<EnumValue<SpeakNumeral>> CreateValue()
	{
		return new SpeakNumeralProperty();
	}

	/// <summary>
	/// Gets value equal to initial value.
	/// </summary>
	/// <returns>Value representation of initial value.</returns>
	public static SpeakNumeralProperty CreateContinuous()
	{
		return new SpeakNumeralProperty(SpeakNumeral.Continuous);
	}
}

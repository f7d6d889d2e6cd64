/*
 * Typed CSS property whose value is one member of an enumeration. It is built either from parsed
 * token streams or from a given member, parsing and storage come from the enum base class, and
 * CreateDefault yields None.
 */
using LanvoDex.General.Paper.Css.Model;

internal class HangingPunctuationProperty : EnumPropertyBase<HangingPunctuation>
{
	internal HangingPunctuationProperty(CssTokenStream _param1, System.Collections.Generic.IList<CssTokenStream> _param2)
		: base(PropertyType.HangingPunctuation, _param1, _param2)
	{
	}

	internal HangingPunctuationProperty(HangingPunctuation _param1)
		: base(PropertyType.HangingPunctuation, _param1)
	{
	}

	private HangingPunctuationProperty()
	{
	}

	/// <summary>
	/// Returns a blank instance through the private constructor, so the result keeps this concrete
	/// type.
	/// </summary>
	protected sealed override PropertyBase<CssValue5<HangingPunctuation>> CreateEmpty()
	{
		return new HangingPunctuationProperty();
	}

	public static HangingPunctuationProperty CreateDefault()
	{
		return new HangingPunctuationProperty(HangingPunctuation.None);
	}
}

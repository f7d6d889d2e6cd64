/*
 * Models the CSS word-break property as an enum value, built from parsed component values or from
 * a WordBreak. The default is Normal.
 */
using LanvoDex.General.Paper.Css.Model;

using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class WordBreakProperty : EnumProperty<WordBreak>
{
	internal WordBreakProperty(ComponentValue2 value, IList<ComponentValue2> values)
		: base(PropertyType.WordBreak, value, values)
	{
	}

	internal WordBreakProperty(WordBreak value)
		: base(PropertyType.WordBreak, value)
	{
	}

	private WordBreakProperty()
	{
	}

	protected override CssProperty<CssValue2<WordBreak>> __n5feceb66ffc86f38d952786c()
	{
		// Overrides the base factory with a blank instance made by the private constructor.
		return new WordBreakProperty();
	}

	[SpecialName]
	public static WordBreakProperty CreateDefault()
	{
		return new WordBreakProperty(WordBreak.Normal);
	}
}

/*
 * Models the CSS word-spacing property with a SpacingValue, built from parsed component values or
 * given directly. The default comes from SpacingValue.uol().
 */
using LanvoDex.General.Paper.Css.Model;

using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class WordSpacingProperty : CssProperty<SpacingValue>
{
	internal WordSpacingProperty(ComponentValue2 value, IList<ComponentValue2> values)
		: base(PropertyType.WordSpacing, value, values)
	{
	}

	internal WordSpacingProperty(SpacingValue value)
		: base(PropertyType.WordSpacing, value)
	{
	}

	private WordSpacingProperty()
	{
	}

	protected override CssProperty<SpacingValue> __n5feceb66ffc86f38d952786c()
	{
		// Overrides the base factory with a blank instance made by the private constructor.
		return new WordSpacingProperty();
	}

	[SpecialName]
	public static WordSpacingProperty CreateDefault()
	{
		return new WordSpacingProperty(SpacingValue.uol());
	}
}

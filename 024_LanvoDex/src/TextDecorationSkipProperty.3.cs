/*
 * Models the CSS text-decoration-skip property as an enum value. It can be built from parsed
 * component values or from a TextDecorationSkip directly, and its default is Objects.
 */
using LanvoDex.General.Paper.Css.Model;

using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class TextDecorationSkipProperty : EnumProperty<TextDecorationSkip>
{
	internal TextDecorationSkipProperty(ComponentValue2 value, IList<ComponentValue2> values)
		: base(PropertyType.TextDecorationSkip, value, values)
	{
	}

	internal TextDecorationSkipProperty(TextDecorationSkip value)
		: base(PropertyType.TextDecorationSkip, value)
	{
	}

	private TextDecorationSkipProperty()
	{
	}

	protected override CssProperty<CssValue2<TextDecorationSkip>> __n5feceb66ffc86f38d952786c()
	{
		// Overrides the base factory with a blank instance made by the private constructor.
		return new TextDecorationSkipProperty();
	}

	[SpecialName]
	public static TextDecorationSkipProperty CreateDefault()
	{
		return new TextDecorationSkipProperty(TextDecorationSkip.Objects);
	}
}

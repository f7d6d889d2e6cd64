/*
 * Declares text-height as an enum-valued property parsed by EnumProperty, constructed from tokens
 * or a ready value, with auto as the value CreateDefault returns.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextHeightProperty : EnumProperty<TextHeight>
{
	internal TextHeightProperty(ComponentValue2 nameToken, IList<ComponentValue2> valueTokens)
		: base(PropertyType.TextHeight, nameToken, valueTokens)
	{
	}

	internal TextHeightProperty(TextHeight value)
		: base(PropertyType.TextHeight, value)
	{
	}

	private TextHeightProperty()
	{
	}

	/// <summary>
	/// Gives the base a blank instance of this subclass.
	/// </summary>
	protected override CssProperty<CssValue2<TextHeight>> CreateEmpty()
	{
		return new TextHeightProperty();
	}

	public static TextHeightProperty CreateDefault()
	{
		return new TextHeightProperty(TextHeight.Auto);
	}
}

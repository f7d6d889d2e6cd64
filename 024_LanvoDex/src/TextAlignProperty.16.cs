using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Text-align property built on EnumProperty, which handles parsing; this class adds the property
/// type and two factories, one for left and one for right alignment.
/// </summary>
internal class TextAlignProperty : EnumProperty<TextAlign>
{
	internal TextAlignProperty(ComponentValue2 nameToken, IList<ComponentValue2> valueTokens)
		: base(PropertyType.TextAlign, nameToken, valueTokens)
	{
	}

	internal TextAlignProperty(TextAlign value)
		: base(PropertyType.TextAlign, value)
	{
	}

	private TextAlignProperty()
	{
	}

	/// <summary>
	/// Blank instance for the base class, made with the private constructor and typed as the
	/// enum-value property.
	/// </summary>
	protected override CssProperty<CssValue2<TextAlign>> __n5feceb66ffc86f38d952786c()
	{
		return new TextAlignProperty();
	}

	public static TextAlignProperty CreateLeft()
	{
		return new TextAlignProperty(TextAlign.Left);
	}

	public static TextAlignProperty CreateRight()
	{
		return new TextAlignProperty(TextAlign.Right);
	}
}

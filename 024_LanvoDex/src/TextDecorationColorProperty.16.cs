/*
 * Holds the TextDecorationColor property as a ColorValue, built from parsed descriptors or,
 * through DefaultBlack, from a System.Drawing colour.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Drawing;

internal class TextDecorationColorProperty : Property<ColorValue>
{
	internal TextDecorationColorProperty(ValueDescriptor value, IList<ValueDescriptor> s)
		: base(PropertyType.TextDecorationColor, value, s)
	{ }

	private TextDecorationColorProperty()
		: base(PropertyType.TextDecorationColor)
	{ }

	/// <summary>
	/// This constructor is private, so DefaultBlack is the only shown way to build one from a
	/// Color. The value's descriptor comes from ValueDescriptor.wgo().
	/// </summary>
	private TextDecorationColorProperty(Color value) : base(PropertyType.TextDecorationColor,
		new ColorValue(ValueDescriptor.wgo(), value))
	{ }

	protected override Property<ColorValue> CreateEmpty()
	{
		return new TextDecorationColorProperty();
	}

	public static TextDecorationColorProperty DefaultBlack()
	{
		return new TextDecorationColorProperty(Color.Black);
	}
}

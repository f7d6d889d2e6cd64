/*
 * Text-decoration colour property holding a ColorValue. The private Color constructor wraps a
 * colour with the component value from ComponentValue.xvo(), and CreateDefault uses that
 * constructor to give black.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Drawing;
internal class TextDecorationColorProperty : PropertyBase<ColorValue>
{
	internal TextDecorationColorProperty(ComponentValue token, IList<ComponentValue> values)
		: base(PropertyType.TextDecorationColor, token, values)
	{
	}

	private TextDecorationColorProperty()
	{
	}

	private TextDecorationColorProperty(Color color)
		: base(PropertyType.TextDecorationColor, new ColorValue(ComponentValue.xvo(), color))
	{
	}

	protected override PropertyBase<ColorValue> CreateInstance()
	{
		return new TextDecorationColorProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TextDecorationColorProperty CreateDefault()
	{
		return new TextDecorationColorProperty(Color.Black);
	}
}

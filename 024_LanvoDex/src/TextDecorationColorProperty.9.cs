/*
 * Defines the TextDecorationColor property, which holds a ColorValue taken from parsed tokens or
 * made directly from a Color.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class TextDecorationColorProperty : PropertyBase<ColorValue>
{
	internal TextDecorationColorProperty(CssToken nameToken, IList<CssToken> valueTokens)
		: base(PropertyType.TextDecorationColor, nameToken, valueTokens)
	{
	}

	private TextDecorationColorProperty()
	{
	}

	/// <summary>
	/// Pairs the given color with the token returned by CssToken.xmk(), since a ColorValue is built
	/// from a token and a color.
	/// </summary>
	private TextDecorationColorProperty(Color color)
		: base(PropertyType.TextDecorationColor, new ColorValue(CssToken.xmk(), color))
	{
	}

	protected override PropertyBase<ColorValue> CreateInstance()
	{
		return new TextDecorationColorProperty();
	}

	/// <summary>
	/// The default decoration color is Color.Black.
	/// </summary>
	public static TextDecorationColorProperty CreateDefault()
	{
		return new TextDecorationColorProperty(Color.Black);
	}
}

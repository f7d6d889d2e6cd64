/*
 * Exposes the text decoration color, line, style and skip of a scoped style. Color is looked up by
 * property type only: when no value is found, the expression's foreground color is returned,
 * otherwise the value is converted through ColorConverter2.
 */
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class TextDecorationStyles : StyleAccessorBase
{
	internal TextDecorationStyles(ScopedStyle style)
		: base(style)
	{
	}

	public Color DecorationColor
	{
		get
		{
			DecorationColorValue textDecorationColor = GetProperty<DecorationColorValue>(PropertyType.TextDecorationColor);
			if (textDecorationColor != null)
			{
				return new ColorConverter2(textDecorationColor.Value.Expression, this.Expression).ToColor();
			}
			else
			{
				return this.Expression.ForeGroundColor;
			}
		}
	}

	public TextDecoration DecorationLine
	{
		get
		{
			// The line, style and skip getters pass their kind's Keyword() value and return the
			// result's Kind.
			return GetProperty<DecorationLineValue>(DecorationLineValue.Keyword()).Value.Kind;
		}
	}

	public TextDecorationStyle DecorationStyleValue
	{
		get
		{
			return GetProperty<DecorationStyleKind>(DecorationStyleKind.Keyword()).Value.Kind;
		}
	}

	public TextDecorationSkip DecorationSkipValue
	{
		get
		{
			return GetProperty<DecorationSkipKind>(DecorationSkipKind.Keyword()).Value.Kind;
		}
	}
}

/*
 * Exposes the background color, image and position of a scoped style, each read through the base
 * GetProperty; the color is then resolved by ColorConverter2 against this accessor's Expression.
 */
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundStyles : StyleAccessorBase
{
	internal BackgroundStyles(ScopedStyle style)
			: base(style)
	{
	}

	public Color BackgroundColor
	{
		get
		{
			ColorValue3 color = GetProperty<ColorValueKind>(ColorValueKind.Create(Expression.ForeGroundColor)).Value;
			return new ColorConverter2(color.Expression, this.Expression).ToColor();
		}
	}

	public ImageValue BackgroundImage
	{
		get
		{
			return GetProperty<ImageKind>(ImageKind.Keyword()).Value;
		}
	}

	public PositionValue BackgroundPosition
	{
		get
		{
			return GetProperty<PositionKind>(PositionKind.Keyword()).Value;
		}
	}
}

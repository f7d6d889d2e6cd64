/*
 * Picks black or white text for an empty color from the nested style in effect. PushStyle pushes
 * the given style only when it is active, otherwise it repeats the current top. Each PushStyle
 * must therefore pair with one PopStyle. Resolve returns a non-empty color unchanged, and
 * otherwise chooses by the weighted luminance of the top style's shading.
 */
using System.Collections;
using System.Drawing;

internal class ColorStyleStack
{
	private const float LuminanceThreshold = 0.238f;

	private static readonly Color DefaultBackground;

	private readonly Stack styles = new Stack();

	internal ColorStyleStack()
	{
		// The null base entry lets Peek work before any push, and makes Resolve return black.
		styles.Push(null);
	}

	internal void PushStyle(StyleNode style)
	{
		styles.Push(IsStyleActive(style) ? style : styles.Peek());
	}

	internal void PopStyle()
	{
		styles.Pop();
	}

	internal Color Resolve(Color color)
	{
		StyleNode style = null;
		if (!color.IsEmpty)
		{
			return color;
		}
		style = (StyleNode)styles.Peek();
		return (style == null) ? Color.Black : GetContrastColor(style);
	}

	internal static Color FallbackIfEmpty(Color color)
	{
		return color.IsEmpty ? DefaultBackground : color;
	}

	internal static Color FallbackBlack(Color color)
	{
		return color.IsEmpty ? Color.Black : color;
	}

	private static Color GetContrastColor(StyleNode style)
	{
		switch (style.qnp())
		{
		case WelriTec.TextureStyle.TextureNil:
		{
			Color color;
			if (!(color = style.qnl()).IsEmpty)
			{
				float num = GetLuminance(color);
				if (!(num > LuminanceThreshold))
				{
					return Color.White;
				}
				return Color.Black;
			}
			return Color.Black;
		}
		default:
			if (!DocumentTextUtil.IsLinePattern(style.qnp()))
			{
				// Mixes the luminance of qno (black if empty) and qnl (white if empty) weighted by
				// the texture fraction; e.g. fraction 0.5 with black and white gives 0.5, above
				// 0.238, so black.
				float num2 = (float)DocumentTextUtil.GetTextureFraction(style.qnp());
				Color color2 = FallbackBlack(style.qno());
				float num3 = GetLuminance(color2) * num2;
				float num4 = 1f - num2;
				Color color3 = FallbackIfEmpty(style.qnl());
				float num5 = GetLuminance(color3) * num4;
				float num6 = num3 + num5;
				if (!(num6 > LuminanceThreshold))
				{
					return Color.White;
				}
				return Color.Black;
			}
			return Color.Black;
		}
	}

	private static bool IsStyleActive(StyleNode style)
	{
		return style != null && style.qnv();
	}

	private static float GetLuminance(Color color)
	{
		// The weights 0.3, 0.59 and 0.11 sum to 1, so the result runs from 0 for black to 1 for
		// white.
		float num = (float)(0.3f * (float)(int)color.R) / 255f;
		float num2 = (float)(0.59f * (float)(int)color.G) / 255f;
		float num3 = (float)(0.11f * (float)(int)color.B) / 255f;
		return (float)(num + num2) + num3;
	}

	static ColorStyleStack()
	{
		DefaultBackground = Color.White;
	}
}

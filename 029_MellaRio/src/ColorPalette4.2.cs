/*
 * Holds a list of packed RGB integers and turns them into colours. A non-empty supplied list is
 * used as is; otherwise kind 1 builds BuildPalette(count) and any other kind
 * BuildAltPalette(count). GetColor reads red from the low byte, green from the next and blue from
 * the third, matching SetValue's packing.
 */
using System.Collections;
using System.Drawing;

internal class ColorPalette4
{
	private SortedList palette;

	internal ColorPalette4(SortedList colors, int count, int kind)
	{
		if (colors != null && colors.Count != 0)
		{
			palette = colors;
			return;
		}
		if (kind == 1)
		{
			palette = ColorPalettes.BuildPalette(count);
			return;
		}
		palette = ColorPalettes.BuildAltPalette(count);
	}

	internal Color GetColor(int index)
	{
		int num = (int)palette[index % palette.Count];
		int a = num & 0xFF;
		int num2 = (num & 0xFF00) >> 8;
		int num3 = (num & 0xFF0000) >> 16;
		return Color.FromArgb(a, num2, num3);
	}

	private int GetValue(int index)
	{
		if (index < palette.Count)
		{
			return (int)palette[index];
		}
		return 0;
	}

	private void SetValue(int value, int index)
	{
		palette[index] = value;
	}

	private void SetValue(Color color, int index)
	{
		SetValue(color.R + (color.G << 8) + (color.B << 16), index);
	}
}

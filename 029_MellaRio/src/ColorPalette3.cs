/*
 * Maps 1-based palette indexes 1 to 56 to colors, taken either from a caller-supplied array or
 * from a built-in table of 56 packed integers. Any index outside that range yields Color.Empty.
 */
using System.Drawing;

internal class ColorPalette3 : IColorPalette
{
	private static readonly int[] defaultBgrValues = new int[]
	{
		0, 16777215, 255, 65280, 16711680, 65535, 16711935, 16776960,
		128, 32768, 8388608, 32896, 8388736, 8421376, 12632256, 8421504,
		16751001, 6697881, 13434879, 16777164, 6684774, 8421631, 13395456, 16764108,
		8388608, 16711935, 65535, 16776960, 8388736, 128, 8421376, 16711680,
		16763904, 16777164, 13434828, 10092543, 16764057, 13408767, 16751052, 10079487,
		16737843, 13421619, 52377, 52479, 39423, 26367, 10053222, 9868950,
		6697728, 6723891, 13056, 13107, 13209, 6697881, 10040115, 3355443
	};

	private Color[] colors;

	internal ColorPalette3()
	{
		this.colors = new Color[56];
		// Slot i holds default index i + 1, because lookups are 1-based.
		for (int i = 0; i < this.colors.Length; i++)
		{
			this.colors[i] = ColorPalette3.GetDefaultColor(i + 1);
		}
	}

	internal ColorPalette3(Color[] colors)
	{
		// The array reference is kept as given, so a lookup of index 56 needs at least 56 entries.
		this.colors = colors;
	}

	public Color __n5feceb66ffc86f38d952786c(int index)
	{
		if (index > 56)
		{
			return Color.Empty;
		}
		if (index < 1)
		{
			return Color.Empty;
		}
		return this.colors[index - 1];
	}

	internal static Color GetDefaultColor(int index)
	{
		if (index < 1)
		{
			return Color.Empty;
		}
		if (index > 56)
		{
			return Color.Empty;
		}
		return ColorPalette3.FromBgr(ColorPalette3.defaultBgrValues[index - 1]);
	}

	private static Color FromBgr(int value)
	{
		// The low byte is red, the next byte green and the third blue, and bits above 24 are
		// ignored. For example, 0x123456 gives red 0x56, green 0x34 and blue 0x12.
		int red = value & 255;
		int green = (value & 65280) >> 8;
		int blue = (value & 16711680) >> 16;
		return Color.FromArgb(red, green, blue);
	}
}

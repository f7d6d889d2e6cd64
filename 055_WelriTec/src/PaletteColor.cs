/*
 * Maps colors to small palette indices and back, using two fixed tables built in the static
 * constructor. The ARGB table serves the instance constructor, IndexToColor and ColorToIndex. The
 * packed table serves the pack, unpack and nearest-index methods. Packed values keep red in the
 * low byte, then green, then blue, with alpha stored inverted in the top byte, and 0xFF000000 is a
 * sentinel for an empty color at slot 0. Lookups with no exact match fall back to the closest
 * entry by the summed per-channel RGB difference, ignoring alpha.
 */
using System;
using System.Drawing;

[CLSCompliant(false)]
internal class PaletteColor
{
	/// <summary>
	/// Fifteen ARGB integers read through Color.FromArgb; the byte index field indexes it directly,
	/// so that byte must be below its length.
	/// </summary>
	private static readonly int[] argbValues;

	/// <summary>
	/// Seventeen packed values; slot 0 holds the sentinel that UnpackColor turns into Color.Empty.
	/// </summary>
	internal static readonly uint[] packedColors;

	/// <summary>
	/// Holds the same seventeen colors in the same slot order as packedColors, with Color.Empty at
	/// slot 0.
	/// </summary>
	internal static readonly Color[] namedColors;

	private Color color;

	private byte index;

	public byte Index()
	{
		return index;
	}

	public int ArgbValue()
	{
		return argbValues[index];
	}

	public Color Color()
	{
		return color;
	}

	public static PaletteColor PaletteIndex0()
	{
		return new PaletteColor(0);
	}

	public static PaletteColor PaletteIndex1()
	{
		return new PaletteColor(1);
	}

	public static PaletteColor PaletteIndex2()
	{
		return new PaletteColor(2);
	}

	public static PaletteColor PaletteIndex3()
	{
		return new PaletteColor(3);
	}

	public static PaletteColor PaletteIndex4()
	{
		return new PaletteColor(4);
	}

	public static PaletteColor PaletteIndex5()
	{
		return new PaletteColor(5);
	}

	public static PaletteColor PaletteIndex6()
	{
		return new PaletteColor(6);
	}

	public static PaletteColor PaletteIndex7()
	{
		return new PaletteColor(7);
	}

	public static PaletteColor PaletteIndex8()
	{
		return new PaletteColor(8);
	}

	public static PaletteColor PaletteIndex9()
	{
		return new PaletteColor(9);
	}

	public static PaletteColor PaletteIndex10()
	{
		return new PaletteColor(10);
	}

	public static PaletteColor PaletteIndex11()
	{
		return new PaletteColor(11);
	}

	public static PaletteColor PaletteIndex12()
	{
		return new PaletteColor(12);
	}

	public static PaletteColor PaletteIndex13()
	{
		return new PaletteColor(13);
	}

	public static PaletteColor PaletteIndex14()
	{
		return new PaletteColor(14);
	}

	public static PaletteColor PaletteIndex15()
	{
		return new PaletteColor(15);
	}

	public static PaletteColor PaletteIndex16()
	{
		return new PaletteColor(16);
	}

	/// <summary>
	/// The color is resolved once here from argbValues, so Color() returns this stored value rather
	/// than looking it up again.
	/// </summary>
	public PaletteColor(byte value)
	{
		color = System.Drawing.Color.FromArgb(argbValues[value]);
		index = value;
	}

	public static Color IndexToColor(int value)
	{
		// An index that is negative or past the table yields Color.Empty instead of throwing.
		if (value < 0 || value >= argbValues.Length)
		{
			return System.Drawing.Color.Empty;
		}
		return System.Drawing.Color.FromArgb(argbValues[value]);
	}

	public static int ColorToIndex(Color value)
	{
		int argb = value.ToArgb();
		// An exact ARGB match, alpha included, is tried first, and the first matching slot wins.
		for (int i = 0; i < argbValues.Length; i++)
		{
			if (argbValues[i] == argb)
			{
				return i;
			}
		}
		return FindNearestArgbIndex(value);
	}

	private static int FindNearestArgbIndex(Color value)
	{
		// Distance is the sum of absolute R, G and B differences with alpha ignored, so an input
		// of 200,0,0 is 55 from an entry of 255,0,0. Strict less-than keeps the earliest slot on
		// ties.
		int num = int.MaxValue;
		int result = 0;
		for (int i = 0; i < argbValues.Length; i++)
		{
			Color color = System.Drawing.Color.FromArgb(argbValues[i]);
			int num2 = Math.Abs(color.R - value.R);
			int num3 = Math.Abs(color.B - value.B);
			int num4 = Math.Abs(color.G - value.G);
			int num5 = num2 + num3 + num4;
			if (num5 < num)
			{
				result = i;
				num = num5;
			}
		}
		return result;
	}

	public static uint ToPackedColor(Color value)
	{
		return PackColor(value, ignoreAlpha: false);
	}

	public static uint PackColor(Color value, bool ignoreAlpha)
	{
		// Opaque red (A=255, R=255) packs to 0x000000FF because ~255 puts 0 in the top byte.
		// Color.Empty, all zero, packs to 0xFF000000, the sentinel.
		uint num = 0u;
		num |= value.R;
		num |= (uint)(value.G << 8);
		num |= (uint)(value.B << 16);
		if (!ignoreAlpha)
		{
			num |= (uint)(byte)(~value.A) << 24;
		}
		return num;
	}

	public static uint PackedColorAt(int value)
	{
		// An index past the table returns the sentinel, which UnpackColor maps to Color.Empty.
		if (value < packedColors.Length)
		{
			return packedColors[value];
		}
		return 0xFF000000u;
	}

	/// <summary>
	/// The alpha byte is masked off, so only RGB counts toward the distance.
	/// </summary>
	private static double ColorDistance(uint first, uint second)
	{
		byte r1 = (byte)(first & 0xFFu);
		byte g1 = (byte)((uint)(first & 0xFF00) >> 8);
		byte b1 = (byte)((uint)(first & 0xFF0000) >> 16);
		byte r2 = (byte)(second & 0xFFu);
		byte g2 = (byte)((uint)(second & 0xFF00) >> 8);
		byte b2 = (byte)((uint)(second & 0xFF0000) >> 16);
		return (double)Math.Abs(r1 - r2) + (double)Math.Abs(g1 - g2) + (double)Math.Abs(b1 - b2);
	}

	public static int FindNearestPackedIndex(uint value)
	{
		// The sentinel goes straight to slot 0, so an empty color is never matched to another
		// entry.
		if (value == 0xFF000000u)
		{
			return 0;
		}
		double num = double.PositiveInfinity;
		int result = 1;
		// Less-than-or-equal lets later slots win ties. Opaque black packs to 0, which is zero
		// distance from both slot 0 and slot 1, so slot 1 is returned.
		for (int i = 0; i < packedColors.Length; i++)
		{
			double num2 = ColorDistance(packedColors[i], value);
			if (num2 <= num)
			{
				result = i;
				num = num2;
			}
		}
		return result;
	}

	public static Color UnpackColor(uint value)
	{
		// The top byte is inverted back, so a stored 0 gives alpha 255.
		if (value != 0xFF000000u)
		{
			byte r = (byte)(value & 0xFFu);
			byte g = (byte)((value & 0xFF00) >> 8);
			byte b = (byte)((value & 0xFF0000) >> 16);
			byte alpha = (byte)(~((value & 0xFF000000u) >> 24));
			return System.Drawing.Color.FromArgb(alpha, r, g, b);
		}
		return System.Drawing.Color.Empty;
	}

	public static int FindNearestIndex(Color value)
	{
		// Packing keeps alpha, so a Color.Empty input hits the sentinel check and returns 0.
		return FindNearestPackedIndex(ToPackedColor(value));
	}

	public static Color PaletteColorAt(int value)
	{
		return UnpackColor(PackedColorAt(value));
	}

	static PaletteColor()
	{
		// argbValues must be assigned before any instance is built. ToPackedColor reads no static
		// table, so the calls below need nothing already initialised.
		argbValues = new int[15]
		{
			0, -16777216, -16776961, -16711681, -16744448, -65281, -65536, -256, -1, -16777077,
			-16741493, -16751616, -7667573, -7667712, -256
		};
		packedColors = new uint[17]
		{
			0xFF000000u,
			ToPackedColor(System.Drawing.Color.Black),
			ToPackedColor(System.Drawing.Color.Blue),
			ToPackedColor(System.Drawing.Color.Cyan),
			ToPackedColor(System.Drawing.Color.Green),
			ToPackedColor(System.Drawing.Color.Magenta),
			ToPackedColor(System.Drawing.Color.Red),
			ToPackedColor(System.Drawing.Color.Yellow),
			ToPackedColor(System.Drawing.Color.White),
			ToPackedColor(System.Drawing.Color.DarkBlue),
			ToPackedColor(System.Drawing.Color.DarkCyan),
			ToPackedColor(System.Drawing.Color.DarkGreen),
			ToPackedColor(System.Drawing.Color.DarkMagenta),
			ToPackedColor(System.Drawing.Color.DarkRed),
			ToPackedColor(System.Drawing.Color.Gold),
			8421504u,
			ToPackedColor(System.Drawing.Color.LightGray)
		};
		namedColors = new Color[17]
		{
			System.Drawing.Color.Empty,
			System.Drawing.Color.Black,
			System.Drawing.Color.Blue,
			System.Drawing.Color.Cyan,
			System.Drawing.Color.Green,
			System.Drawing.Color.Magenta,
			System.Drawing.Color.Red,
			System.Drawing.Color.Yellow,
			System.Drawing.Color.White,
			System.Drawing.Color.DarkBlue,
			System.Drawing.Color.DarkCyan,
			System.Drawing.Color.DarkGreen,
			System.Drawing.Color.DarkMagenta,
			System.Drawing.Color.DarkRed,
			System.Drawing.Color.Gold,
			System.Drawing.Color.FromArgb(8421504),
			System.Drawing.Color.LightGray
		};
	}
}

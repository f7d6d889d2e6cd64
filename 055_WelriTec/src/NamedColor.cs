/*
 * Keeps three static colour tables indexed by one small palette number, and converts between those
 * indexes, Color values and a packed uint form. The factory methods build instances by index, and
 * the constructor reads its colour from argbTable. Colours map back to indexes either by exact
 * match or by nearest RGB distance. PackColor and UnpackColor define the packed layout that
 * packedTable, NearestIndex and ColorAt rely on.
 */
using System;
using System.Drawing;

[CLSCompliant(false)]
internal partial class NamedColor
{
	/// <summary>
	/// ARGB ints read by the constructor, Argb, ArgbColorAt and the ARGB searches; its length
	/// bounds ArgbColorAt and both searches.
	/// </summary>
	private static readonly int[] argbTable;

	/// <summary>
	/// Colours in the PackColor layout, read by PackedAt and searched by NearestIndex; entry 0
	/// equals the value that NearestIndex and PackedAt treat as empty.
	/// </summary>
	internal static readonly uint[] packedTable;

	/// <summary>
	/// System.Drawing colours in the same order as the factory methods, with index 0 being
	/// Color.Empty.
	/// </summary>
	internal static readonly Color[] colorTable;

	private Color color;

	/// <summary>
	/// Palette index the instance was built from; Argb uses it to read argbTable again.
	/// </summary>
	private byte index;

	/// <summary>
	/// Each factory passes a fixed palette index to the constructor, in the same order as
	/// packedTable and colorTable.
	/// </summary>
	public static NamedColor Empty()
	{
		return new NamedColor(0);
	}

	public static NamedColor Black()
	{
		return new NamedColor(1);
	}

	public static NamedColor Blue()
	{
		return new NamedColor(2);
	}

	public static NamedColor Cyan()
	{
		return new NamedColor(3);
	}

	public static NamedColor Green()
	{
		return new NamedColor(4);
	}

	public static NamedColor Magenta()
	{
		return new NamedColor(5);
	}

	public static NamedColor Red()
	{
		return new NamedColor(6);
	}

	public static NamedColor Yellow()
	{
		return new NamedColor(7);
	}

	public static NamedColor White()
	{
		return new NamedColor(8);
	}

	public static NamedColor DarkBlue()
	{
		return new NamedColor(9);
	}

	public static NamedColor DarkCyan()
	{
		return new NamedColor(10);
	}

	public static NamedColor DarkGreen()
	{
		return new NamedColor(11);
	}

	public static NamedColor DarkMagenta()
	{
		return new NamedColor(12);
	}

	public static NamedColor DarkRed()
	{
		return new NamedColor(13);
	}

	public static NamedColor Gold()
	{
		return new NamedColor(14);
	}

	public static NamedColor Gray()
	{
		return new NamedColor(15);
	}

	public static NamedColor LightGray()
	{
		return new NamedColor(16);
	}

	static NamedColor()
	{
		NamedColor.argbTable = new int[]
		{
			0,
			-16777216,
			-16776961,
			-16711681,
			-16744448,
			-65281,
			-65536,
			-256,
			-1,
			-16777077,
			-16741493,
			-16751616,
			-7667573,
			-7667712,
			-256
		};
		// Entries 0 and 15 are written as literals; the rest are packed from the named
		// System.Drawing colours with alpha kept.
		NamedColor.packedTable = new uint[]
		{
			4278190080u,
			NamedColor.ToPacked(System.Drawing.Color.Black),
			NamedColor.ToPacked(System.Drawing.Color.Blue),
			NamedColor.ToPacked(System.Drawing.Color.Cyan),
			NamedColor.ToPacked(System.Drawing.Color.Green),
			NamedColor.ToPacked(System.Drawing.Color.Magenta),
			NamedColor.ToPacked(System.Drawing.Color.Red),
			NamedColor.ToPacked(System.Drawing.Color.Yellow),
			NamedColor.ToPacked(System.Drawing.Color.White),
			NamedColor.ToPacked(System.Drawing.Color.DarkBlue),
			NamedColor.ToPacked(System.Drawing.Color.DarkCyan),
			NamedColor.ToPacked(System.Drawing.Color.DarkGreen),
			NamedColor.ToPacked(System.Drawing.Color.DarkMagenta),
			NamedColor.ToPacked(System.Drawing.Color.DarkRed),
			NamedColor.ToPacked(System.Drawing.Color.Gold),
			8421504u,
			NamedColor.ToPacked(System.Drawing.Color.LightGray)
		};
		NamedColor.colorTable = new Color[]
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

	public Color Color()
	{
		return this.color;
	}

	public byte Index()
	{
		return this.index;
	}

	public int Argb()
	{
		return NamedColor.argbTable[this.index];
	}

	/// <summary>
	/// An index past argbTable's end throws from the array access before any field is set.
	/// </summary>
	public NamedColor(byte styleValue)
	{
		this.color = System.Drawing.Color.FromArgb(NamedColor.argbTable[styleValue]);
		this.index = styleValue;
	}

	public static Color ArgbColorAt(int index)
	{
		// Out-of-range indexes, negatives included, give Color.Empty instead of throwing.
		if (index >= 0 && index <= NamedColor.argbTable.Length - 1)
		{
			return System.Drawing.Color.FromArgb(NamedColor.argbTable[index]);
		}
		return System.Drawing.Color.Empty;
	}

	/// <summary>
	/// An entry must match col's full ARGB value, alpha included; if none does, the nearest entry
	/// by RGB alone is returned.
	/// </summary>
	public static int ArgbIndexOf(Color col)
	{
		int num = col.ToArgb();
		for (int num2 = 0; num2 < NamedColor.argbTable.Length; num2++)
		{
			if (NamedColor.argbTable[num2] == num)
			{
				return num2;
			}
		}
		return NamedColor.NearestArgbIndex(col);
	}

	public static uint ToPacked(Color c)
	{
		return NamedColor.PackColor(c, false);
	}

	/// <summary>
	/// Red goes into the low byte, green into the next and blue into the third. The top byte holds
	/// the inverted alpha, so an opaque colour (A 255) gets a zero top byte and a fully transparent
	/// one gets all ones. With ignoreAlpha the top byte stays zero.
	/// </summary>
	public static uint PackColor(Color c, bool ignoreAlpha)
	{
		uint packed = 0u;
		packed |= c.R;
		packed |= (uint)c.G << 8;
		packed |= (uint)c.B << 16;
		if (ignoreAlpha)
		{
			return packed;
		}
		return packed | (~(uint)c.A) << 24;
	}

	/// <summary>
	/// Indexes at or past the table end return the value that UnpackColor turns into Color.Empty.
	/// </summary>
	public static uint PackedAt(int index)
	{
		if (index < NamedColor.packedTable.Length)
		{
			return NamedColor.packedTable[index];
		}
		return 4278190080u;
	}

	/// <summary>
	/// The special empty value returns index 0 at once. Otherwise every entry is scored with
	/// ColorDistance, and because ties use &lt;= the last equally close index wins; alpha plays no
	/// part.
	/// </summary>
	public static int NearestIndex(uint color)
	{
		if (color == 4278190080u)
		{
			return 0;
		}
		double num = double.PositiveInfinity;
		int result = 1;
		for (int num2 = 0; num2 < NamedColor.packedTable.Length; num2++)
		{
			double num3 = NamedColor.ColorDistance(NamedColor.packedTable[num2], color);
			if (num3 <= num)
			{
				result = num2;
				num = num3;
			}
		}
		return result;
	}

	/// <summary>
	/// Reverses PackColor: the three low bytes give red, green and blue, and inverting the top byte
	/// restores alpha, so a zero top byte gives alpha 255.
	/// </summary>
	public static Color UnpackColor(uint uc)
	{
		if (uc != 4278190080u)
		{
			byte red = (byte)(uc & 255u);
			byte green = (byte)((uc & 65280u) >> 8);
			byte blue = (byte)((uc & 16711680u) >> 16);
			byte alpha = (byte)(~((uc & 4278190080u) >> 24));
			return System.Drawing.Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
		}
		return System.Drawing.Color.Empty;
	}

	public static int NearestIndex(Color col)
	{
		return NamedColor.NearestIndex(NamedColor.ToPacked(col));
	}

	/// <summary>
	/// Reads through the packed table, so an index past its end yields Color.Empty.
	/// </summary>
	public static Color ColorAt(int index)
	{
		return NamedColor.UnpackColor(NamedColor.PackedAt(index));
	}

	/// <summary>
	/// Each argbTable entry is scored by the sum of absolute red, green and blue differences;
	/// strict &lt; keeps the first of equally close entries, and alpha is ignored.
	/// </summary>
	private static int NearestArgbIndex(Color col)
	{
		int num = int.MaxValue;
		int result = 0;
		for (int num2 = 0; num2 < NamedColor.argbTable.Length; num2++)
		{
			Color color = System.Drawing.Color.FromArgb(NamedColor.argbTable[num2]);
			int distance = Math.Abs(color.R - col.R) + Math.Abs(color.B - col.B) + Math.Abs(color.G - col.G);
			if (distance < num)
			{
				result = num2;
				num = distance;
			}
		}
		return result;
	}

	/// <summary>
	/// Sums the absolute differences of the three low bytes of each packed value and ignores the
	/// top byte; for example, low bytes 10 and 13 with the other bytes equal give 3.
	/// </summary>
	private static double ColorDistance(uint arga, uint argb)
	{
		byte b = (byte)(arga & 255u);
		byte g = (byte)((arga & 65280u) >> 8);
		byte r = (byte)((arga & 16711680u) >> 16);
		byte b2 = (byte)(argb & 255u);
		byte b3 = (byte)((argb & 65280u) >> 8);
		byte b4 = (byte)((argb & 16711680u) >> 16);
		return (Math.Abs(b - b2) + Math.Abs(g - b3) + Math.Abs(r - b4));
	}
}

/*
 * Classifies integer codes by bit fields and maps them to and from names held in two parallel
 * 25-entry tables. Bits 0xE000 pick the class (8192, 16384 or 24576), bits 0xE0 pick a subclass
 * inside class 16384, and bits 0xF8 give the base used to order class-16384 codes. The static
 * constructor fills Names and Codes before any member runs, and NameOf and CodeOf search them
 * linearly by matching index.
 */
using System;
using LanvoDex.Actions;

internal class CodeTable
{
	/// <summary>
	/// 57344 is 0xE000, the top three bits tested by IsRangeA and IsRangeB.
	/// </summary>
	public const int ClassMask = 57344;

	public const int ClassNone = 0;

	public const int ClassOne = 8192;

	public const int ClassTwo = 16384;

	public const int ClassThree = 24576;

	public const int SubMask = 224;

	public const int SubOne = 128;

	public const int SubTwo = 96;

	public const int SubThree = 64;

	public const int SubFour = 32;

	public const int SubNone = 0;

	public const int ByteMask = 248;

	public const int ByteFull = 255;

	public const int ZeroCode = 0;

	public const int BaseCode = 8192;

	public const int BaseCodeNext = 8193;

	public const int CodeA = 8208;

	public const int CodeB = 8209;

	public const int CodeC = 8210;

	public const int CodeD = 8211;

	public const int CodeE = 8212;

	public const int CodeF = 8213;

	public const int CodeG = 8214;

	public const int CodeH = 8215;

	public const int CodeI = 8216;

	public const int CodeJ = 8217;

	public const int CodeK = 8218;

	public const int CodeL = 8219;

	public const int CodeM = 8220;

	public const int CodeN = 8221;

	public const int CodeO = 8222;

	public const int CodeP = 8223;

	public const int CodeQ = 16519;

	public const int CodeR = 16481;

	public const int CodeS = 16475;

	public const int CodeT = 16466;

	public const int CodeU = 16457;

	public const int CodeV = 16416;

	public const int CodeW = 16417;

	public const int CodeX = 16412;

	public const int CodeY = 16403;

	public const int CodeZ = 16394;

	public const int CodeAa = 16393;

	public const int RangeStart = 24576;

	public const int RangeStartNext = 24577;

	public const int RangeStartTwo = 24578;

	public const int RangeStartThree = 24579;

	public const int RangeEnd = 24580;

	public const int CodeAb = 16519;

	/// <summary>
	/// Names[i] pairs with Codes[i], so both lookups depend on the arrays keeping the same length
	/// and order.
	/// </summary>
	public static readonly String[] Names;

	public static readonly int[] Codes;

	/// <summary>
	/// Only spaces and tabs are trimmed from names passed to IsKnownName and CodeOf.
	/// </summary>
	private static readonly char[] TrimChars;

	public static bool IsRangeA(int code)
	{
		// Example: 8208 is 0x2010, and 0x2010 & 0xE000 = 0x2000 = 8192, so it is in this range.
		return 8192 == (code & 0xE000);
	}

	public static bool IsHighRange(int code)
	{
		if (IsRangeA(code))
		{
			// The low byte must be at least 16: 8208 passes, while 8192 and 8193 have low bytes 0
			// and 1 and fail.
			return (code & 0xFF) >= 16;
		}
		return false;
	}

	public static bool IsRangeB(int code)
	{
		return (code & 0xE000) == 16384;
	}

	public static bool IsRangeBZero(int code)
	{
		if (IsRangeB(code))
		{
			return (code & 0xE0) == 0;
		}
		return false;
	}

	public static bool IsRangeBOne(int code)
	{
		if (IsRangeB(code))
		{
			// Example: 16519 is 0x4087, and 0x87 & 0xE0 = 0x80 = 128.
			return (code & 0xE0) == 128;
		}
		return false;
	}

	public static bool IsRangeBTwo(int code)
	{
		if (IsRangeB(code))
		{
			return (code & 0xE0) == 96;
		}
		return false;
	}

	public static bool IsRangeBThree(int code)
	{
		if (IsRangeB(code))
		{
			return (code & 0xE0) == 64;
		}
		return false;
	}

	public static bool IsRangeBFour(int code)
	{
		if (IsRangeB(code))
		{
			return (code & 0xE0) == 32;
		}
		return false;
	}

	public static bool IsBelowW(int code)
	{
		// Codes outside class 16384 have base 0, so they always count as below 16417 (base 32),
		// and every IsAtLeast check returns false for them.
		return GetBaseCode(code) < GetBaseCode(16417);
	}

	public static bool IsAtLeastR(int code)
	{
		// The base thresholds rise in this order: W 32, U 72, T 80, S 88, R 96.
		return GetBaseCode(code) >= GetBaseCode(16481);
	}

	public static bool IsAtLeastW(int code)
	{
		return GetBaseCode(code) >= GetBaseCode(16417);
	}

	public static bool IsAtLeastU(int code)
	{
		return GetBaseCode(code) >= GetBaseCode(16457);
	}

	public static bool IsAtLeastT(int code)
	{
		return GetBaseCode(code) >= GetBaseCode(16466);
	}

	public static bool IsAtLeastS(int code)
	{
		return GetBaseCode(code) >= GetBaseCode(16475);
	}

	private CodeTable()
	{
	}

	public static int GetBaseCode(int code)
	{
		if (!IsRangeB(code))
		{
			return 0;
		}
		// Masking with 0xF8 drops the low three bits: 16475 (0x405B) gives 0x58 = 88, and 16481
		// (0x4061) gives 96.
		return code & 0xF8;
	}

	public static bool IsKnownName(String name)
	{
		// Comparison ignores case and surrounding spaces or tabs; a null name throws before the
		// loop.
		name = name.ToLower().Trim(TrimChars);
		for (int i = 0; i < Names.Length; i++)
		{
			if (Names[i].ToLower() == name)
			{
				return true;
			}
		}
		return false;
	}

	public static String NameOf(int code)
	{
		int key = 14;
		// The first matching index wins, and a code not in the table throws
		// InvalidOperationException.
		for (int i = 0; i < Codes.Length; i++)
		{
			if (Codes[i] == code)
			{
				return Names[i];
			}
		}
		throw new InvalidOperationException(PdfNamedAction.DecryptString("\b␂␍⑷⤳⤘⌭❫➺㔺㨖㩣㕠㙆㤽䨦㵸◘␡★⓮㔬RⱶⰰWⲪⳡ≿ⰰ◓␂⤦㱪", key));
	}

	public static int CodeOf(String name)
	{
		int key = 0;
		// Uses the same normalization as IsKnownName, so a name it accepts returns the code at the
		// first matching index.
		name = name.ToLower().Trim(TrimChars);
		for (int i = 0; i < Names.Length; i++)
		{
			if (Names[i].ToLower() == name)
			{
				return Codes[i];
			}
		}
		// The message appends the lowercased, trimmed name, not the caller's original text.
		throw new ArgumentException(PdfNamedAction.DecryptString("Invalid unicode page setup name: ", key) + name + PdfNamedAction.DecryptString(":8><;;(={\"\"8e`dx&~p`y6ggh", key));
	}

	static CodeTable()
	{
		int key = 10;
		Names = new String[25]
		{
			PdfNamedAction.DecryptString("gcmq", key),
			PdfNamedAction.DecryptString("[LL\\", key),
			PdfNamedAction.DecryptString("aDUY", key),
			PdfNamedAction.DecryptString("IUN", key),
			PdfNamedAction.DecryptString("S`UX", key),
			PdfNamedAction.DecryptString("[@\u0011\u0011N", key),
			PdfNamedAction.DecryptString("G1D'%!G0DB", key),
			PdfNamedAction.DecryptString("G1D'%!G0DC", key),
			PdfNamedAction.DecryptString("G1D'%!G0DD", key),
			PdfNamedAction.DecryptString("G1D'%!G0DE", key),
			PdfNamedAction.DecryptString("G1D'%!G0DF", key),
			PdfNamedAction.DecryptString("G1D'%!G0DG", key),
			PdfNamedAction.DecryptString("G1D'%!G0DH", key),
			PdfNamedAction.DecryptString("G1D'%!G0DI", key),
			PdfNamedAction.DecryptString("G1D'%!G0DJ", key),
			PdfNamedAction.DecryptString("G1D'%!G0DK", key),
			PdfNamedAction.DecryptString("G1D'%!G0DL", key),
			PdfNamedAction.DecryptString("G1D'%!G0DM", key),
			PdfNamedAction.DecryptString("G1D'%!G0DN", key),
			PdfNamedAction.DecryptString("G1D'%!G0DO", key),
			PdfNamedAction.DecryptString("G1D'%!G0DP", key),
			PdfNamedAction.DecryptString("G1D'%!G0DQ", key),
			PdfNamedAction.DecryptString("G1D'%!G0DR", key),
			PdfNamedAction.DecryptString("[LL\\", key),
			PdfNamedAction.DecryptString("mAVP[vZG33@", key)
		};
		// Each value must sit at the same index as its name in Names; 24580 is the only
		// class-24576 code listed.
		Codes = new int[25]
		{
			0,
			8192,
			8193,
			8208,
			8209,
			8210,
			8211,
			8212,
			8213,
			8214,
			8215,
			8216,
			8217,
			16519,
			16481,
			16475,
			16466,
			16457,
			16416,
			16417,
			16412,
			16403,
			16394,
			16393,
			24580
		};
		TrimChars = new char[2] { ' ', '\t' };
	}
}

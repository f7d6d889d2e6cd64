/*
 * Translates between colorspace function names and integer codes through two parallel 25-entry
 * arrays, SpaceNames and SpaceCodes, where index i in one matches index i in the other. It also
 * sorts codes by bit fields. The top three bits (mask 0xE000) pick a class. Within class 0x4000,
 * bits 0xE0 form a flag and bits 0xF8 form a base code, which the threshold checks compare. Name
 * lookups lowercase the name and trim spaces and tabs before comparing, and both lookups throw
 * when nothing matches.
 */
using System;

internal class ColorSpaceLookup
	{
		public const int ClassMask = 0xE000;

		public const int ClassNone = 0;

		public const int ClassTwoThousand = 0x2000;

		public const int ClassFourThousand = 0x4000;

		public const int ClassSixThousand = 0x6000;

		public const int FlagMask = 0xE0;

		public const int Flag128 = 0x80;

		public const int Flag96 = 0x60;

		public const int Flag64 = 0x40;

		public const int Flag32 = 0x20;

		public const int FlagNone = 0;

		public const int BaseCodeMask = 0xF8;

		public const int LowByteMask = 0xFF;

		public const int ZeroCode = 0;

		public const int Code8192 = 0x2000;

		public const int Code8193 = 0x2001;

		public const int Code8208 = 0x2010;

		public const int Code8209 = 0x2011;

		public const int Code8210 = 0x2012;

		public const int Code8211 = 0x2013;

		public const int Code8212 = 0x2014;

		public const int Code8213 = 0x2015;

		public const int Code8214 = 0x2016;

		public const int Code8215 = 0x2017;

		public const int Code8216 = 0x2018;

		public const int Code8217 = 0x2019;

		public const int Code8218 = 0x201A;

		public const int Code8219 = 0x201B;

		public const int Code8220 = 0x201C;

		public const int Code8221 = 0x201D;

		public const int Code8222 = 0x201E;

		public const int Code8223 = 0x201F;

		public const int Code16519 = 0x4087;

		public const int Code16481 = 0x4061;

		public const int Code16475 = 0x405B;

		public const int Code16466 = 0x4052;

		public const int Code16457 = 0x4049;

		public const int Code16416 = 0x4020;

		public const int Code16417 = 0x4021;

		public const int Code16412 = 0x401C;

		public const int Code16403 = 0x4013;

		public const int Code16394 = 0x400A;

		public const int Code16393 = 0x4009;

		public const int Code24576 = 0x6000;

		public const int Code24577 = 0x6001;

		public const int Code24578 = 0x6002;

		public const int Code24579 = 0x6003;

		public const int Code24580 = 0x6004;

		public const int LastCode = 0x4087;

		/// <summary>
		/// Names are lowercased before comparison, so their case here does not matter, but their
		/// order must stay aligned with SpaceCodes.
		/// </summary>
		public static readonly string[] SpaceNames = new string[25] { "devicen", "indexed", "separation", "base2base", "base2native", "bool", "bool2bit", "bool4bit", "bool8bit", "bool16bit", "bool32bit", "int8", "int16", "int32", "fixed32", "single", "double", "lstar", "lab", "rgb", "cmyk", "u8", "u16", "end", "wide" };

		/// <summary>
		/// All 25 values are distinct, so a lookup by code matches at most one index; "devicen"
		/// maps to 0 and "int32" to LastCode, 0x4087.
		/// </summary>
		public static readonly int[] SpaceCodes = new int[25]
		{
			ColorSpaceLookup.FlagNone, ColorSpaceLookup.Code8192, ColorSpaceLookup.Code8193, ColorSpaceLookup.Code8208, ColorSpaceLookup.Code8209, ColorSpaceLookup.Code8210, ColorSpaceLookup.Code8211, ColorSpaceLookup.Code8212, ColorSpaceLookup.Code8213, ColorSpaceLookup.Code8214,
			ColorSpaceLookup.Code8215, ColorSpaceLookup.Code8216, ColorSpaceLookup.Code8217, ColorSpaceLookup.LastCode, ColorSpaceLookup.Code16481, ColorSpaceLookup.Code16475, ColorSpaceLookup.Code16466, ColorSpaceLookup.Code16457, ColorSpaceLookup.Code16416, ColorSpaceLookup.Code16417,
			ColorSpaceLookup.Code16412, ColorSpaceLookup.Code16403, ColorSpaceLookup.Code16394, ColorSpaceLookup.Code16393, ColorSpaceLookup.Code24580
		};

		/// <summary>
		/// Characters stripped from both ends of a name; assigned by the static constructor, which
		/// runs before any static member is used.
		/// </summary>
		private static readonly char[] TrimChars;

		public static bool IsClassTwoThousand(int code)
		{
			return 0x2000 == (code & 0xE000);
		}

		/// <summary>
		/// True only for class 0x2000 codes whose low byte is at least 16: 0x2010 passes and 0x2001
		/// does not.
		/// </summary>
		public static bool IsClassTwoThousandLevel(int code)
		{
			if (ColorSpaceLookup.IsClassTwoThousand(code))
			{
				return (code & 0xFF) >= 16;
			}
			return false;
		}

		public static bool IsClassFourThousand(int code)
		{
			return (code & 0xE000) == 16384;
		}

		/// <summary>
		/// Each flag test first requires class 0x4000 and then compares bits 0xE0; 0x4087 has 0x80,
		/// so it passes only the 128 test.
		/// </summary>
		public static bool IsClassFourThousandFlag0(int code)
		{
			if (ColorSpaceLookup.IsClassFourThousand(code))
			{
				return (code & 0xE0) == 0;
			}
			return false;
		}

		public static bool IsClassFourThousandFlag128(int code)
		{
			if (ColorSpaceLookup.IsClassFourThousand(code))
			{
				return (code & 0xE0) == 128;
			}
			return false;
		}

		public static bool IsClassFourThousandFlag96(int code)
		{
			if (ColorSpaceLookup.IsClassFourThousand(code))
			{
				return (code & 0xE0) == 96;
			}
			return false;
		}

		public static bool IsClassFourThousandFlag64(int code)
		{
			if (ColorSpaceLookup.IsClassFourThousand(code))
			{
				return (code & 0xE0) == 64;
			}
			return false;
		}

		public static bool IsClassFourThousandFlag32(int code)
		{
			if (ColorSpaceLookup.IsClassFourThousand(code))
			{
				return (code & 0xE0) == 32;
			}
			return false;
		}

		/// <summary>
		/// Compares base codes, and any code outside class 0x4000 has base 0, so it counts as below
		/// 16417 (base 0x20) and fails every IsAtLeast test.
		/// </summary>
		public static bool IsBelowCode16417(int code)
		{
			return ColorSpaceLookup.GetBaseCode(code) < ColorSpaceLookup.GetBaseCode(16417);
		}

		/// <summary>
		/// 16481 (0x4061) has base 0x60, so 0x4060 also reaches it; the three thresholds below have
		/// bases 0x48, 0x50 and 0x58.
		/// </summary>
		public static bool IsAtLeastCode16481(int code)
		{
			return ColorSpaceLookup.GetBaseCode(code) >= ColorSpaceLookup.GetBaseCode(16481);
		}

		public static bool IsAtLeastCode16417(int code)
		{
			return ColorSpaceLookup.GetBaseCode(code) >= ColorSpaceLookup.GetBaseCode(16417);
		}

		public static bool IsAtLeastCode16457(int code)
		{
			return ColorSpaceLookup.GetBaseCode(code) >= ColorSpaceLookup.GetBaseCode(16457);
		}

		public static bool IsAtLeastCode16466(int code)
		{
			return ColorSpaceLookup.GetBaseCode(code) >= ColorSpaceLookup.GetBaseCode(16466);
		}

		public static bool IsAtLeastCode16475(int code)
		{
			return ColorSpaceLookup.GetBaseCode(code) >= ColorSpaceLookup.GetBaseCode(16475);
		}

		/// <summary>
		/// Private, so the type is used only through its static members.
		/// </summary>
		private ColorSpaceLookup()
		{
		}

		/// <summary>
		/// Keeps bits 0xF8 of a class 0x4000 code, dropping the class bits and the low three bits:
		/// 0x405B gives 0x58.
		/// </summary>
		public static int GetBaseCode(int code)
		{
			if (ColorSpaceLookup.IsClassFourThousand(code))
			{
				return code & 0xF8;
			}
			return 0;
		}

		public static bool ContainsSpaceName(string name)
		{
			// A null name throws here, before the search starts.
			name = name.ToLower().Trim(TrimChars);
			for (int i = 0; i < ColorSpaceLookup.SpaceNames.Length; i++)
			{
				if (ColorSpaceLookup.SpaceNames[i].ToLower() == name)
				{
					return true;
				}
			}
			return false;
		}

		public static string GetNameByCode(int code)
		{
			// The start index is (25 - 9) / 31 = 0 in integer division, so the whole table is
			// searched.
			for (int i = (ColorSpaceLookup.SpaceCodes.Length - 9) / 31; i < ColorSpaceLookup.SpaceCodes.Length; i++)
			{
				if (ColorSpaceLookup.SpaceCodes[i] == code)
				{
					return ColorSpaceLookup.SpaceNames[i];
				}
			}
			throw new InvalidOperationException(Tranlate.ST("Colorspace function type not recognized"));
		}

		public static int GetCodeByName(string name)
		{
			name = name.ToLower().Trim(TrimChars);
			// (25 - 3) / 32 = 0 in integer division, so the search also starts at the first name.
			for (int i = (ColorSpaceLookup.SpaceNames.Length - 3) / 32; i < ColorSpaceLookup.SpaceNames.Length; i++)
			{
				if (ColorSpaceLookup.SpaceNames[i].ToLower() == name)
				{
					// Returns the code at the matching index, which relies on the two arrays
					// staying aligned.
					return ColorSpaceLookup.SpaceCodes[i];
				}
			}
			throw new ArgumentException(Tranlate.ST("could not find") + name + Tranlate.ST("as a colorspace function"));
		}

		static ColorSpaceLookup()
		{
			TrimChars = new char[2] { ' ', '\t' };
		}
	}

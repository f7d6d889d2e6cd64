/*
 * Maps action names to integer codes through two parallel 25-entry arrays and classifies codes by
 * their bit fields. Bits 13–15 (mask 0xE000) pick a range: 0x2000 is special, 0x4000 is mid and
 * 0x6000 is high. Within the mid range, bits 5–7 (mask 0xE0) form a flag group, and bits 3–7 (mask
 * 0xF8) form a base used for ordering comparisons. Name lookups lower-case and trim the input
 * before comparing it.
 */
using System;

internal class NamedActionTable
{
    public const int MaskRangeBits = 57344;

    public const int RangeNone = 0;

    public const int RangeSpecial = 8192;

    public const int RangeMid = 16384;

    public const int RangeHigh = 24576;

    public const int FlagMask = 224;

    public const int FlagBit128 = 128;

    public const int Flag96 = 96;

    public const int Flag64 = 64;

    public const int Flag32 = 32;

    public const int FlagNone = 0;

    public const int BaseMask = 248;

    public const int ByteMask = 255;

    public const int CodeZero = 0;

    public const int CodeSpecialBase = 8192;

    public const int CodeSpecialOffset1 = 8193;

    public const int CodeSpecialOffset16 = 8208;

    public const int CodeSpecialOffset17 = 8209;

    public const int CodeSpecialOffset18 = 8210;

    public const int CodeSpecialOffset19 = 8211;

    public const int CodeSpecialOffset20 = 8212;

    public const int CodeSpecialOffset21 = 8213;

    public const int CodeSpecialOffset22 = 8214;

    public const int CodeSpecialOffset23 = 8215;

    public const int CodeSpecialOffset24 = 8216;

    public const int CodeSpecialOffset25 = 8217;

    public const int CodeSpecialOffset26 = 8218;

    public const int CodeSpecialOffset27 = 8219;

    public const int CodeSpecialOffset28 = 8220;

    public const int CodeSpecialOffset29 = 8221;

    public const int CodeSpecialOffset30 = 8222;

    public const int CodeSpecialOffset31 = 8223;

    public const int MidCodeTop = 16519;

    public const int MidCodeA = 16481;

    public const int MidCodeB = 16475;

    public const int MidCodeC = 16466;

    public const int MidCodeD = 16457;

    public const int MidCodeE = 16416;

    public const int MidCodeF = 16417;

    public const int MidCodeG = 16412;

    public const int MidCodeH = 16403;

    public const int MidCodeI = 16394;

    public const int MidCodeJ = 16393;

    public const int HighCodeBase = 24576;

    public const int HighCodeOne = 24577;

    public const int HighCodeTwo = 24578;

    public const int HighCodeThree = 24579;

    public const int HighCodeFour = 24580;

    public const int MidCodeTopAlias = 16519;

    public static readonly string[] ActionNames;

    public static readonly int[] ActionCodes;

    private static readonly char[] TrimChars;

    public static bool IsSpecialRange(int code)
    {
        return 8192 == (code & 57344);
    }

    /// <summary>
    /// The low byte must be 16 or more: 8208 (0x2010) qualifies, while 8193 (low byte 1) does not.
    /// </summary>
    public static bool IsSpecialCodeAbove15(int code)
    {
        return IsSpecialRange(code) && (code & 0xFF) >= 16;
    }

    public static bool IsMidRange(int code)
    {
        return (code & 0xE000) == 16384;
    }

    /// <summary>
    /// Mid-range codes with all flag bits clear, such as 16412 (0x401C), 16403, 16394 and 16393.
    /// </summary>
    public static bool IsMidRangeBaseFlag(int code)
    {
        return IsMidRange(code) && (code & 0xE0) == 0;
    }

    /// <summary>
    /// For example 16519 (0x4087), whose flag bits are 0x80.
    /// </summary>
    public static bool IsMidRangeFlag128(int code)
    {
        if (IsMidRange(code))
        {
            return (code & 0xE0) == 128;
        }
        return false;
    }

    /// <summary>
    /// For example 16481 (0x4061), whose flag bits are 0x60.
    /// </summary>
    public static bool IsMidRangeFlag96(int code)
    {
        if (IsMidRange(code))
        {
            return (code & 0xE0) == 96;
        }
        return false;
    }

    /// <summary>
    /// For example 16475, 16466 and 16457 (0x405B, 0x4052, 0x4049), whose flag bits are all 0x40.
    /// </summary>
    public static bool IsMidRangeFlag64(int code)
    {
        if (IsMidRange(code))
        {
            return (code & 0xE0) == 64;
        }
        return false;
    }

    /// <summary>
    /// For example 16416 and 16417 (0x4020, 0x4021).
    /// </summary>
    public static bool IsMidRangeFlag32(int code)
    {
        return IsMidRange(code) && (code & 0xE0) == 32;
    }

    public static bool IsBelowThreshold(int code)
    {
        // The base of 16417 is 0x20 (32). Codes outside the mid range have base 0, so they always
        // count as below. 16416 also has base 32, so it does not count as below.
        return GetCodeBase(code) < GetCodeBase(16417);
    }

    public static bool IsAtOrAboveThreshold(int code)
    {
        // The base of 16481 is 0x60 (96).
        return GetCodeBase(code) >= GetCodeBase(16481);
    }

    public static bool IsAboveBase(int code)
    {
        // Exact complement of IsBelowThreshold, since both compare against the same base.
        return GetCodeBase(code) >= GetCodeBase(16417);
    }

    public static bool IsAtOrAbove16457(int code)
    {
        // The bases are ordered: 16457 gives 0x48 (72), 16466 gives 0x50 (80) and 16475 gives 0x58
        // (88).
        return GetCodeBase(code) >= GetCodeBase(16457);
    }

    public static bool IsAtOrAbove16466(int code)
    {
        return GetCodeBase(code) >= GetCodeBase(16466);
    }

    public static bool IsAtOrAbove16475(int code)
    {
        return GetCodeBase(code) >= GetCodeBase(16475);
    }

    /// <summary>
    /// All members are static, and the private constructor prevents instances.
    /// </summary>
    private NamedActionTable()
    {
    }

    /// <summary>
    /// Drops the range bits and the low three bits, so codes that differ only in bits 0–2 share a
    /// base: 16416 and 16417 both give 32. Any code outside the mid range gives 0.
    /// </summary>
    public static int GetCodeBase(int code)
    {
        if (!IsMidRange(code))
        {
            return 0;
        }
        return code & 0xF8;
    }

    public static bool IsKnownName(string name)
    {
        // Case and surrounding spaces or tabs are ignored, so " Copy\t" matches "copy".
        name = name.ToLower().Trim(TrimChars);
        for (int i = 0; i < ActionNames.Length; i++)
        {
            if (ActionNames[i].ToLower() == name)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first match. The codes in the table are all distinct, and an unknown code throws
    /// InvalidOperationException.
    /// </summary>
    public static string GetNameForCode(int code)
    {
        for (int i = 0; i < ActionCodes.Length; i++)
        {
            if (ActionCodes[i] == code)
            {
                return ActionNames[i];
            }
        }
        throw new InvalidOperationException("valueid.notfound");
    }

    public static int GetCodeForName(string name)
    {
        // Uses the same normalization as IsKnownName. An unknown name throws ArgumentException
        // whose message carries the normalized input.
        name = name.ToLower().Trim(TrimChars);
        for (int i = 0; i < ActionNames.Length; i++)
        {
            if (ActionNames[i].ToLower() == name)
            {
                return ActionCodes[i];
            }
        }
        throw new ArgumentException(string.Format("valueid.unknown {0}", name));
    }

    static NamedActionTable()
    {
        // Entry i pairs with ActionCodes[i], so both arrays must keep the same length and order.
        ActionNames = new string[25]
        {
            "transparent",
            "normal",
            "compatible",
            "antialias",
            "mask",
            "null",
            "copy",
            "merge",
            "copyinverted",
            "copypen",
            "mergepeninverted",
            "mergepen",
            "maskpeninverted",
            "notmerge",
            "invert",
            "xor",
            "notxor",
            "and",
            "nand",
            "notand",
            "or",
            "notor",
            "delete",
            "default",
            "value24580"
        };
        // 0 lies outside every range. 8192, 8193 and 8208–8217 are special-range codes,
        // 16393–16519 are mid-range, and 24580 is high-range.
        ActionCodes = new int[25]
        {
            0, 8192, 8193, 8208, 8209, 8210, 8211, 8212, 8213, 8214,
            8215, 8216, 8217, 16519, 16481, 16475, 16466, 16457, 16416, 16417,
            16412, 16403, 16394, 16393, 24580
        };
        TrimChars = new char[2] { ' ', '\t' };
    }
}

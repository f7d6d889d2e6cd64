/*
 * Converts between action names and integer action codes, which are held in two parallel arrays
 * filled by the static constructor, and sorts codes by bit fields. A code's category is bits 13–15
 * (mask 0xE000), its group is bits 5–7 (mask 0xE0) and its base is bits 3–7 (mask 0xF8). Name
 * lookups lowercase the input, trim spaces and tabs from both ends, then scan the table in order.
 * The limit checks compare base codes, and any code outside the mid category has base 0.
 */
using LanvoDex.Actions;
using System;

internal static class ActionNameTable
{
  /// <summary>
  /// Selects bits 13–15. The category tests compare the masked value with 0x2000, 0x4000 or 0x6000.
  /// </summary>
  public const int CategoryMask = 57344; // 0x0000E000
  public const int CategoryNone = 0; // 0x00000000
  public const int CodeRangeOne = 8192; // 0x00002000
  public const int CodeRangeTwo = 16384; // 0x00004000
  public const int CodeRangeThree = 24576; // 0x00006000
  /// <summary>
  /// Selects bits 5–7, which the group tests compare against 0, 32, 64, 96 or 128.
  /// </summary>
  public const int GroupMask = 224; // 0x000000E0
  public const int GroupFour = 128; // 0x00000080
  public const int GroupThree = 96; // 0x00000060
  public const int GroupTwo = 64; // 0x00000040
  public const int GroupOne = 32; // 0x00000020
  public const int GroupZero = 0;
  /// <summary>
  /// Clears the three low bits, so codes that differ only there share a base, for example 0x4021
  /// and 0x4020.
  /// </summary>
  public const int BaseMask = 248; // 0x000000F8
  public const int LowByteMask = 255; // 0x000000FF
  public const int NullCode = 0;
  public const int OpcodeOffset0 = 8192; // 0x00002000
  public const int OpcodeOffset1 = 8193; // 0x00002001
  public const int OpcodeOffset16 = 8208; // 0x00002010
  public const int OpcodeOffset17 = 8209; // 0x00002011
  public const int OpcodeOffset18 = 8210; // 0x00002012
  public const int OpcodeOffset19 = 8211; // 0x00002013
  public const int OpcodeOffset20 = 8212; // 0x00002014
  public const int OpcodeOffset21 = 8213; // 0x00002015
  public const int OpcodeOffset22 = 8214; // 0x00002016
  public const int OpcodeOffset23 = 8215; // 0x00002017
  public const int OpcodeOffset24 = 8216; // 0x00002018
  public const int OpcodeOffset25 = 8217; // 0x00002019
  public const int OpcodeOffset26 = 8218; // 0x0000201A
  public const int OpcodeOffset27 = 8219; // 0x0000201B
  public const int OpcodeOffset28 = 8220; // 0x0000201C
  public const int OpcodeOffset29 = 8221; // 0x0000201D
  public const int OpcodeOffset30 = 8222; // 0x0000201E
  public const int OpcodeOffset31 = 8223; // 0x0000201F
  public const int ExtendedCodeA = 16519; // 0x00004087
  public const int ExtendedCodeB = 16481; // 0x00004061
  public const int ExtendedCodeC = 16475; // 0x0000405B
  public const int ExtendedCodeD = 16466; // 0x00004052
  public const int ExtendedCodeE = 16457; // 0x00004049
  public const int ExtendedCodeF = 16416; // 0x00004020
  public const int ExtendedCodeG = 16417; // 0x00004021
  public const int ExtendedCodeH = 16412; // 0x0000401C
  public const int ExtendedCodeI = 16403; // 0x00004013
  public const int ExtendedCodeJ = 16394; // 0x0000400A
  public const int ExtendedCodeK = 16393; // 0x00004009
  public const int RangeThreeOffset0 = 24576; // 0x00006000
  public const int RangeThreeOffset1 = 24577; // 0x00006001
  public const int RangeThreeOffset2 = 24578; // 0x00006002
  public const int RangeThreeOffset3 = 24579; // 0x00006003
  public const int RangeThreeOffset4 = 24580; // 0x00006004
  /// <summary>
  /// Has the same value as ExtendedCodeA, so both names find the same table entry.
  /// </summary>
  public const int ExtendedCodeL = 16519; // 0x00004087
  /// <summary>
  /// ActionNames and ActionCodes are parallel arrays of 25 entries. The name at index i belongs to
  /// the code at index i.
  /// </summary>
  public static readonly string[] ActionNames;
  public static readonly int[] ActionCodes;
  private static readonly char[] TrimChars;

  /// <summary>
  /// Bits above 15 are ignored. For example, 8210 &amp; 0xE000 = 0x2000, so it is true.
  /// </summary>
  public static bool IsSpecialRange(int code)
    =>
      (code & 57344) == 8192;

  /// <summary>
  /// The low byte must be at least 0x10. So 8192 and 8193 fail and 8208 (low byte 0x10) passes.
  /// </summary>
  public static bool IsValidCode(int code)
    =>
      IsSpecialRange(code) && (code & byte.MaxValue) >= 16;

  public static bool IsMidRange(int code)
    =>
      (code & 57344) == 16384;

  /// <summary>
  /// For 16412 (0x401C), 0x1C &amp; 0xE0 = 0, so it is in group zero. 16393 is in group zero as
  /// well.
  /// </summary>
  public static bool IsGroupZero(int code)
    =>
      IsMidRange(code) && (code & 224) == 0;

  /// <summary>
  /// For 16519 (0x4087), 0x87 &amp; 0xE0 = 0x80, so it matches.
  /// </summary>
  public static bool IsGroupFourMatch(int code)
    =>
      IsMidRange(code) && (code & 224) == 128;

  /// <summary>
  /// For 16481 (0x4061), the group bits give 0x60.
  /// </summary>
  public static bool IsGroupThreeMatch(int code)
    =>
      IsMidRange(code) && (code & 224) == 96;

  /// <summary>
  /// 16475, 16466 and 16457 all give 0x40 here.
  /// </summary>
  public static bool IsGroupTwoMatch(int code)
    =>
      IsMidRange(code) && (code & 224) == 64;

  /// <summary>
  /// 16416 and 16417 both give 0x20.
  /// </summary>
  public static bool IsGroupOneMatch(int code)
    =>
      IsMidRange(code) && (code & 224) == 32;

  /// <summary>
  /// The limit base is 0x21 &amp; 0xF8 = 32. 16412 has base 24, so it is below. Every code outside
  /// the mid category has base 0, so it is always below.
  /// </summary>
  public static bool IsBelowLimit(int code)
    =>
      GetBaseCode(code) < GetBaseCode(16417);

  /// <summary>
  /// The limit base is 0x61 &amp; 0xF8 = 96.
  /// </summary>
  public static bool IsAtOrAboveLimitA(int code)
    =>
      GetBaseCode(code) >= GetBaseCode(16481);

  public static bool IsAtOrAboveLimitMid(int code)
    =>
      GetBaseCode(code) >= GetBaseCode(16417);

  /// <summary>
  /// The limit base is 0x49 &amp; 0xF8 = 72.
  /// </summary>
  public static bool IsAtOrAboveLimitB(int code)
    =>
      GetBaseCode(code) >= GetBaseCode(16457);

  /// <summary>
  /// The limit base is 0x52 &amp; 0xF8 = 80.
  /// </summary>
  public static bool IsAtOrAboveLimitC(int code)
    =>
      GetBaseCode(code) >= GetBaseCode(16466);

  /// <summary>
  /// The limit base is 0x5B &amp; 0xF8 = 88.
  /// </summary>
  public static bool IsAtOrAboveLimitD(int code)
    =>
      GetBaseCode(code) >= GetBaseCode(16475);

  public static int GetBaseCode(int code) => !IsMidRange(code) ? 0 : code & 248;

  public static bool ContainsName(string name)
  {
    // A null name throws at ToLower. Only spaces and tabs are trimmed, and inner whitespace is
    // kept.
    name = name.ToLower().Trim(TrimChars);
    for (int index = 0; index < ActionNames.Length; ++index)
    {
      if (ActionNames[index].ToLower() == name)
        return true;
    }
    return false;
  }

  /// <summary>
  /// Scans in table order and returns the name of the first matching code. A code not in the table
  /// throws InvalidOperationException.
  /// </summary>
  public static string NameForCode(int code)
  {
    for (int index = 0; index < ActionCodes.Length; ++index)
    {
      if (ActionCodes[index] == code)
        return ActionNames[index];
    }
    throw new InvalidOperationException(PdfNamedAction.b("", 13));
  }

  public static int CodeForName(string name)
  {
    // Uses the same normalization as ContainsName. The normalized name, not the caller's original,
    // goes into the exception message.
    name = name.ToLower().Trim(TrimChars);
    for (int index = 0; index < ActionNames.Length; ++index)
    {
      if (ActionNames[index].ToLower() == name)
        return ActionCodes[index];
    }
    throw new ArgumentException(PdfNamedAction.b("MSSN", 11) + name + PdfNamedAction.b("MSSN", 11));
  }

  static ActionNameTable()
  {
    int c = 12;
    ActionNames = new string[] { PdfNamedAction.b("MHP\u0014%I", c), PdfNamedAction.b("M%\u0014%I", c), PdfNamedAction.b("M%\u0014vI", c), PdfNamedAction.b("MHP\u0014vI", c), PdfNamedAction.b("MHP\u0014}VBqI", c), PdfNamedAction.b("MHP\u0014~VBqI", c), PdfNamedAction.b("M.GLPAqG3I", c), PdfNamedAction.b("M.GLPAqG1I", c), PdfNamedAction.b("MSP\u0014We0]Ef\"1eZ3", c), PdfNamedAction.b("M.GLPVPR13I", c), PdfNamedAction.b("M.GLPVPSf2I", c), PdfNamedAction.b("M.GLPVd|04b2I", c), PdfNamedAction.b("M.GLPVd|47a7I", c), PdfNamedAction.b("M\\7] %I", c), PdfNamedAction.b("M\\7] 'I", c), PdfNamedAction.b("M\\7] :I", c), PdfNamedAction.b("M\\7] GI", c), PdfNamedAction.b("MF\\Ef\"% I", c), PdfNamedAction.b("MF\\Ef\"% ,I", c), PdfNamedAction.b("MF\\Ef\"% /I", c), PdfNamedAction.b("MF\\Ef\"% 8I", c), PdfNamedAction.b("MF\\Ef\"% ?I", c), PdfNamedAction.b("MF\\Ef\"% @I", c), PdfNamedAction.b("MF\\Ef\"% BI", c), PdfNamedAction.b("", c) };
    // Entry 0 is NullCode and the last entry is RangeThreeOffset4. The order must stay aligned
    // with ActionNames.
    ActionCodes = new int[] { 0, 8192, 8193, 8208, 8209, 8210, 8211, 8212, 8213, 8214, 8215, 8216, 8217, 16519, 16481, 16475, 16466, 16457, 16416, 16417, 16412, 16403, 16394, 16393, 24580 };
    TrimChars = new char[] { ' ', '\t' };
  }
}

/*
 * Converts between numeric locale codes held as 16-bit shorts, the CultureCode enum, CultureInfo
 * objects and language, country and script strings. GetLcidFromCulture splits a culture name on
 * hyphens and hands the pieces to ParseLcid, which tries a chain of country comparisons first and
 * falls back to a language-only chain, yielding 0 when neither matches. ToLcid and ToLanguageCode
 * translate between CultureCode and codes in opposite directions, and ToCultureInfo turns a code
 * back into a runtime culture. IsSupportedLcid and IsValidLcid test codes against fixed lists,
 * while AreLanguagesEqual compares two codes by their low byte only. Every member is static and
 * none keeps state, so the methods can be called in any order.
 */
using System.Globalization;

/// <summary>
/// Groups the code constants and the conversion helpers; consts are implicitly static and every
/// method is static, so callers use the type name and never need an instance.
/// </summary>
internal class LocaleCodes
{
    /// <summary>
    /// Codes are shorts, so nothing above 32767 can be held; the largest value here, 31748, still
    /// fits. Each name only restates its value, so a name tells nothing beyond the number.
    /// LanguageCode0 is also the result ParseLcid and ToLcid give when nothing matches. Codes pair
    /// up by low byte: LanguageCode9 holds 9 and LanguageCode1033 holds 1033, and 1033 &amp; 255 =
    /// 9, which is the part AreLanguagesEqual compares.
    /// </summary>
    public const short LanguageCode0 = 0;
    /// <summary>
    /// As a short this is negative; ToCultureInfo masks it with 65535 and passes 63488, and its low
    /// byte is 0, so AreLanguagesEqual treats it as equal to LanguageCode0.
    /// </summary>
    public const short LanguageCodeMinus2048 = -2048;
    /// <summary>
    /// Under the same 65535 mask this becomes 62464, and its low byte is also 0.
    /// </summary>
    public const short LanguageCodeMinus3072 = -3072;
    /// <summary>
    /// 54 is the low byte of LanguageCode1078 (1078 = 1024 + 54); ParseLcid returns the bare 54
    /// from its language stage and 1078 only from a refined country branch.
    /// </summary>
    public const short LanguageCode54 = 54;
    public const short LanguageCode1078 = 1078;
    /// <summary>
    /// Low byte 1 is shared by the run of fifteen constants that follows, so AreLanguagesEqual
    /// treats every one of them as equal to this bare value.
    /// </summary>
    public const short LanguageCode1 = 1;
    /// <summary>
    /// Each value from here through 9217 is a multiple of 256 plus 1, for example 14337 = 56 × 256
    /// + 1 and 5121 = 20 × 256 + 1; ToLcid maps twelve CultureCode members onto codes from this
    /// run.
    /// </summary>
    public const short LanguageCode14337 = 14337;
    public const short LanguageCode15361 = 15361;
    public const short LanguageCode5121 = 5121;
    public const short LanguageCode3073 = 3073;
    public const short LanguageCode2049 = 2049;
    public const short LanguageCode11265 = 11265;
    public const short LanguageCode13313 = 13313;
    public const short LanguageCode12289 = 12289;
    public const short LanguageCode4097 = 4097;
    public const short LanguageCode6145 = 6145;
    public const short LanguageCode8193 = 8193;
    public const short LanguageCode16385 = 16385;
    public const short LanguageCode1025 = 1025;
    public const short LanguageCode10241 = 10241;
    public const short LanguageCode7169 = 7169;
    public const short LanguageCode9217 = 9217;
    /// <summary>
    /// 44 is the low byte of both 2092 (8 × 256 + 44) and 1068 (1024 + 44), the two results of one
    /// script-refined branch in ParseLcid.
    /// </summary>
    public const short LanguageCode44 = 44;
    public const short LanguageCode2092 = 2092;
    public const short LanguageCode1068 = 1068;
    public const short LanguageCode35 = 35;
    public const short LanguageCode1059 = 1059;
    public const short LanguageCode2 = 2;
    public const short LanguageCode1026 = 1026;
    public const short LanguageCode3 = 3;
    public const short LanguageCode1027 = 1027;
    public const short LanguageCode5 = 5;
    public const short LanguageCode1029 = 1029;
    public const short LanguageCode6 = 6;
    public const short LanguageCode1030 = 1030;
    /// <summary>
    /// LanguageCode7 and the five codes after it have low byte 7 (3079 = 12 × 256 + 7, 5127 = 20 ×
    /// 256 + 7); ToLcid gives three of them, 3079, 2055 and 1031, to Austria, Switzerland and
    /// Germany.
    /// </summary>
    public const short LanguageCode7 = 7;
    public const short LanguageCode3079 = 3079;
    public const short LanguageCode2055 = 2055;
    public const short LanguageCode1031 = 1031;
    public const short LanguageCode5127 = 5127;
    public const short LanguageCode4103 = 4103;
    /// <summary>
    /// 101 pairs with the next constant the same way: 1125 = 1024 + 101.
    /// </summary>
    public const short LanguageCode101 = 101;
    public const short LanguageCode1125 = 1125;
    public const short LanguageCode8 = 8;
    public const short LanguageCode1032 = 1032;
    /// <summary>
    /// LanguageCode9 and the fourteen codes after it have low byte 9; IsSupportedLcid accepts all
    /// fifteen except 16393.
    /// </summary>
    public const short LanguageCode9 = 9;
    public const short LanguageCode3081 = 3081;
    public const short LanguageCode10249 = 10249;
    public const short LanguageCode4105 = 4105;
    public const short LanguageCode9225 = 9225;
    public const short LanguageCode2057 = 2057;
    public const short LanguageCode6153 = 6153;
    /// <summary>
    /// 16393 = 64 × 256 + 9 is the one low-byte-9 constant that IsSupportedLcid does not list,
    /// although ToLcid returns it for CultureCode.India.
    /// </summary>
    public const short LanguageCode16393 = 16393;
    public const short LanguageCode8201 = 8201;
    public const short LanguageCode5129 = 5129;
    public const short LanguageCode13321 = 13321;
    public const short LanguageCode11273 = 11273;
    public const short LanguageCode1033 = 1033;
    public const short LanguageCode7177 = 7177;
    public const short LanguageCode12297 = 12297;
    /// <summary>
    /// LanguageCode10 heads nineteen codes with low byte 10, ranging up to 20490 = 80 × 256 + 10;
    /// none of them is listed by IsSupportedLcid or IsValidLcid.
    /// </summary>
    public const short LanguageCode10 = 10;
    public const short LanguageCode11274 = 11274;
    public const short LanguageCode16394 = 16394;
    public const short LanguageCode13322 = 13322;
    public const short LanguageCode9226 = 9226;
    public const short LanguageCode5130 = 5130;
    public const short LanguageCode7178 = 7178;
    public const short LanguageCode12298 = 12298;
    public const short LanguageCode3082 = 3082;
    public const short LanguageCode4106 = 4106;
    public const short LanguageCode18442 = 18442;
    public const short LanguageCode2058 = 2058;
    public const short LanguageCode19466 = 19466;
    public const short LanguageCode6154 = 6154;
    public const short LanguageCode10250 = 10250;
    public const short LanguageCode20490 = 20490;
    public const short LanguageCode15370 = 15370;
    public const short LanguageCode17418 = 17418;
    public const short LanguageCode14346 = 14346;
    public const short LanguageCode8202 = 8202;
    public const short LanguageCode37 = 37;
    public const short LanguageCode1061 = 1061;
    public const short LanguageCode45 = 45;
    public const short LanguageCode1069 = 1069;
    public const short LanguageCode56 = 56;
    public const short LanguageCode1080 = 1080;
    public const short LanguageCode41 = 41;
    public const short LanguageCode1065 = 1065;
    public const short LanguageCode11 = 11;
    public const short LanguageCode1035 = 1035;
    /// <summary>
    /// Low byte 12 runs through 6156 = 24 × 256 + 12; ParseLcid reaches 2060, 3084, 4108 and 5132
    /// only through language refinements of country branches, while 6156 and 1036 come from plain
    /// country comparisons.
    /// </summary>
    public const short LanguageCode12 = 12;
    public const short LanguageCode2060 = 2060;
    public const short LanguageCode3084 = 3084;
    public const short LanguageCode1036 = 1036;
    public const short LanguageCode5132 = 5132;
    public const short LanguageCode6156 = 6156;
    public const short LanguageCode4108 = 4108;
    public const short LanguageCode86 = 86;
    public const short LanguageCode1110 = 1110;
    public const short LanguageCode71 = 71;
    public const short LanguageCode1095 = 1095;
    public const short LanguageCode13 = 13;
    public const short LanguageCode1037 = 1037;
    public const short LanguageCode57 = 57;
    public const short LanguageCode1081 = 1081;
    public const short LanguageCode26 = 26;
    public const short LanguageCode1050 = 1050;
    public const short LanguageCode14 = 14;
    public const short LanguageCode1038 = 1038;
    public const short LanguageCode43 = 43;
    public const short LanguageCode1067 = 1067;
    public const short LanguageCode33 = 33;
    public const short LanguageCode1057 = 1057;
    public const short LanguageCode15 = 15;
    public const short LanguageCode1039 = 1039;
    /// <summary>
    /// 16 pairs with 2064 and 1040 below; ParseLcid returns 2064 only as one of the language
    /// refinements in the branch that otherwise yields 2055.
    /// </summary>
    public const short LanguageCode16 = 16;
    public const short LanguageCode2064 = 2064;
    public const short LanguageCode1040 = 1040;
    public const short LanguageCode17 = 17;
    public const short LanguageCode1041 = 1041;
    public const short LanguageCode55 = 55;
    public const short LanguageCode1079 = 1079;
    public const short LanguageCode63 = 63;
    public const short LanguageCode1087 = 1087;
    public const short LanguageCode75 = 75;
    public const short LanguageCode1099 = 1099;
    public const short LanguageCode18 = 18;
    public const short LanguageCode1042 = 1042;
    public const short LanguageCode87 = 87;
    public const short LanguageCode1111 = 1111;
    public const short LanguageCode64 = 64;
    public const short LanguageCode1088 = 1088;
    public const short LanguageCode38 = 38;
    public const short LanguageCode1062 = 1062;
    public const short LanguageCode39 = 39;
    public const short LanguageCode1063 = 1063;
    public const short LanguageCode47 = 47;
    public const short LanguageCode1071 = 1071;
    public const short LanguageCode62 = 62;
    public const short LanguageCode2110 = 2110;
    public const short LanguageCode1086 = 1086;
    public const short LanguageCode78 = 78;
    public const short LanguageCode1102 = 1102;
    public const short LanguageCode80 = 80;
    public const short LanguageCode1104 = 1104;
    /// <summary>
    /// 1044 (1024 + 20) comes right after its bare low byte 20, and 2068 (2048 + 20) appears a few
    /// lines further on, after the low-byte-19 group.
    /// </summary>
    public const short LanguageCode20 = 20;
    public const short LanguageCode1044 = 1044;
    /// <summary>
    /// 19, 2067 and 1043 share low byte 19; ToLcid maps Belgium to 2067 and Netherlands to 1043, so
    /// those two codes compare equal under AreLanguagesEqual.
    /// </summary>
    public const short LanguageCode19 = 19;
    public const short LanguageCode2067 = 2067;
    public const short LanguageCode1043 = 1043;
    public const short LanguageCode2068 = 2068;
    public const short LanguageCode70 = 70;
    public const short LanguageCode1094 = 1094;
    public const short LanguageCode21 = 21;
    public const short LanguageCode1045 = 1045;
    /// <summary>
    /// 22, 1046 and 2070 share low byte 22; ToLcid gives 1046 to Brazil and 2070 to Portugal, so
    /// their codes compare equal under AreLanguagesEqual.
    /// </summary>
    public const short LanguageCode22 = 22;
    public const short LanguageCode1046 = 1046;
    public const short LanguageCode2070 = 2070;
    public const short LanguageCode24 = 24;
    public const short LanguageCode1048 = 1048;
    public const short LanguageCode25 = 25;
    public const short LanguageCode1049 = 1049;
    public const short LanguageCode79 = 79;
    public const short LanguageCode1103 = 1103;
    public const short LanguageCode27 = 27;
    public const short LanguageCode1051 = 1051;
    public const short LanguageCode36 = 36;
    public const short LanguageCode1060 = 1060;
    public const short LanguageCode28 = 28;
    public const short LanguageCode1052 = 1052;
    /// <summary>
    /// 3098 and 2074 follow LanguageCode28 but have low byte 26 (3098 = 12 × 256 + 26, 2074 = 2048
    /// + 26), so they pair with LanguageCode26 and not with 28.
    /// </summary>
    public const short LanguageCode3098 = 3098;
    public const short LanguageCode2074 = 2074;
    /// <summary>
    /// 29 is the low byte of 2077 (2048 + 29) and 1053 (1024 + 29); ToLcid gives 1053 to Sweden.
    /// </summary>
    public const short LanguageCode29 = 29;
    public const short LanguageCode2077 = 2077;
    public const short LanguageCode1053 = 1053;
    public const short LanguageCode65 = 65;
    public const short LanguageCode1089 = 1089;
    public const short LanguageCode90 = 90;
    public const short LanguageCode1114 = 1114;
    public const short LanguageCode73 = 73;
    public const short LanguageCode1097 = 1097;
    public const short LanguageCode74 = 74;
    public const short LanguageCode1098 = 1098;
    public const short LanguageCode30 = 30;
    public const short LanguageCode1054 = 1054;
    public const short LanguageCode31 = 31;
    public const short LanguageCode1055 = 1055;
    public const short LanguageCode68 = 68;
    public const short LanguageCode1092 = 1092;
    public const short LanguageCode34 = 34;
    public const short LanguageCode1058 = 1058;
    public const short LanguageCode32 = 32;
    public const short LanguageCode1056 = 1056;
    /// <summary>
    /// 67 is the low byte of both 2115 (2048 + 67) and 1091 (1024 + 67), the two outcomes of
    /// another script-refined ParseLcid branch.
    /// </summary>
    public const short LanguageCode67 = 67;
    public const short LanguageCode2115 = 2115;
    public const short LanguageCode1091 = 1091;
    public const short LanguageCode42 = 42;
    public const short LanguageCode1066 = 1066;
    /// <summary>
    /// 2052, 4, 31748 (124 × 256 + 4), 3076, 5124, 4100 and 1028 all have low byte 4, and every one
    /// of them is in IsValidLcid's list.
    /// </summary>
    public const short LanguageCode2052 = 2052;
    public const short LanguageCode4 = 4;
    public const short LanguageCode31748 = 31748;
    public const short LanguageCode3076 = 3076;
    public const short LanguageCode5124 = 5124;
    public const short LanguageCode4100 = 4100;
    public const short LanguageCode1028 = 1028;
    /// <summary>
    /// 1077 = 1024 + 53; ParseLcid returns it only from its language stage.
    /// </summary>
    public const short LanguageCode1077 = 1077;

    /// <summary>
    /// Accepts 9 and the thirteen codes 1033, 2057, 3081 and so on up to 13321, each 1033 plus a
    /// multiple of 1024 and each with low byte 9; everything else returns false. The parameter is
    /// int, so a short code widens unchanged and a negative short can never match.
    /// </summary>
    public static bool IsSupportedLcid(int lcid)
    {
        switch (lcid)
        {
            // Worked example: 5129 - 1033 = 4096 = 4 × 1024 and 5129 & 255 = 9, so 5129 is listed;
            // 14345, the next step after 13321, is not listed, and neither is 16393 even though
            // 16393 & 255 = 9.
            case 9:
            case 1033:
            case 2057:
            case 3081:
            case 4105:
            case 5129:
            case 6153:
            case 7177:
            case 8201:
            case 9225:
            case 10249:
            case 11273:
            case 12297:
            case 13321:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Accepts eleven fixed codes whose low byte is 4, 17 or 18, for example 1041 &amp; 255 = 17
    /// and 31748 &amp; 255 = 4; a code with one of those low bytes that is not listed, such as 6148
    /// = 24 × 256 + 4, returns false.
    /// </summary>
    public static bool IsValidLcid(int lcid)
    {
        switch (lcid)
        {
            // ToLcid's results for Taiwan, Japan, Korea and China (1028, 1041, 1042 and 2052) are
            // all in this list, as are the codes 4, 31748, 3076, 4100 and 5124 that ParseLcid
            // returns from plain country comparisons.
            case 4:
            case 17:
            case 18:
            case 1028:
            case 1041:
            case 1042:
            case 2052:
            case 3076:
            case 4100:
            case 5124:
            case 31748:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Compares only the low 8 bits of each code and ignores the rest. 1033 &amp; 255 = 9 and 2057
    /// &amp; 255 = 9, so those two are equal; 1033 and 1036 give 9 and 12, so they are not. A short
    /// is sign-extended before the mask, so -2048 gives 0 and equals 0. Bits 8 and up are dropped
    /// too, so 9 and 265 (256 + 9) also count as equal.
    /// </summary>
    public static bool AreLanguagesEqual(short first, short second)
    {
        return (first & 255) == (second & 255);
    }

    /// <summary>
    /// Looks the exact code up in a switch and returns the string CellsColor.b yields for that
    /// case; any code not listed, such as 0, -2048 and -3072, returns null, so callers must check
    /// for null before using the result. The match is exact, so 1033 and 2057 are separate cases
    /// even though AreLanguagesEqual treats them alike.
    /// </summary>
    public static string GetCultureName(short languageCode)
    {
        switch (languageCode)
        {
            // Labels are in ascending order, first the bare values from 1 to 101 and then the
            // larger codes. C# rejects a duplicated case label at compile time, so adding a code
            // already present fails the build instead of shadowing the earlier case.
            case 1:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 3:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 4:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 5:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 6:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 7:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 8:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 9:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 10:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 11:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 12:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 13:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 14:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 15:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 16:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 17:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 18:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 19:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 20:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 21:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 22:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            // Gaps in the ascending sequence, such as 23, 40 or 46, have no case and fall through
            // to default, returning null.
            case 24:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 25:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 26:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 27:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 28:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 29:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 30:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 31:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 32:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 33:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 34:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 35:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 36:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 37:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 38:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 39:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 41:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 42:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 43:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 44:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 45:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 47:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 54:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 55:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 56:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 57:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 62:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 63:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 64:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 65:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 67:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 68:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 70:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 71:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 73:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 74:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 75:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 78:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 79:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 80:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 86:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 87:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 90:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 101:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            // From 1025 on the labels carry a high byte; each pairs by low byte with a bare value
            // above, for example 1025 & 255 = 1 pairs with case 1.
            case 1025:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1026:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1027:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1028:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1029:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1030:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1031:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1032:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1033:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1035:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1036:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1037:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1038:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1039:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1040:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1041:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1042:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1043:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1044:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1045:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1046:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1048:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1049:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1050:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1051:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1052:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1053:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1054:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1055:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1056:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1057:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1058:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1059:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1060:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1061:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1062:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1063:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1065:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1066:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1067:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1068:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1069:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1071:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1077:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1078:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1079:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1080:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1081:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1086:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1087:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1088:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1089:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1091:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1092:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1094:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1095:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1097:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1098:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1099:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1102:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1103:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1104:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1110:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1111:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1114:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 1125:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            // Codes at or above 2048 repeat low bytes already seen, for example 2049 & 255 = 1 and
            // 2052 & 255 = 4, yet each still needs its own case here.
            case 2049:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2052:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2055:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2057:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2058:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2060:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2064:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2067:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2068:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2070:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2074:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2077:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2092:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2110:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 2115:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 3073:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 3076:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 3079:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 3081:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 3082:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 3084:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 3098:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 4097:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 4100:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 4103:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 4105:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 4106:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 4108:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 5121:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 5124:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 5127:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 5129:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 5130:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 5132:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 6145:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 6153:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 6154:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 6156:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 7169:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 7177:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 7178:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 8193:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 8201:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 8202:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 9217:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 9225:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 9226:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 10241:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 10249:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 10250:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 11265:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 11273:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 11274:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 12289:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 12297:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 12298:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 13313:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 13321:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 13322:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 14337:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 14346:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 15361:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 15370:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 16385:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 16393:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 16394:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 17418:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 18442:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 19466:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            case 20490:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            // 31748 is the largest label and still fits in a short; the switch type rules out any
            // code above 32767.
            case 31748:
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18);
            // Null signals an unknown code here, whereas ToCultureInfo leaves unknown codes to the
            // CultureInfo constructor, which throws instead.
            default:
                return null;
        }
    }

    /// <summary>
    /// Maps each listed CultureCode to one code and any other value to 0. LatinAmerica is the only
    /// member that shares its result, taking 1033 like UnitedStates, so
    /// ToLanguageCode(ToLcid(LatinAmerica)) gives UnitedStates; every other listed member comes
    /// back as itself through ToLanguageCode.
    /// </summary>
    public static short ToLcid(CultureCode cultureCode)
    {
        switch (cultureCode)
        {
            // Results are always full codes with a high byte, never the bare values below 256 that
            // ParseLcid's language stage can return, so comparing 1033 with 9 needs
            // AreLanguagesEqual rather than ==.
            case CultureCode.UnitedStates:
                return 1033;
            // 4105 is also what ParseLcid returns from one country branch when the language does
            // not match its refinement.
            case CultureCode.Canada:
                return 4105;
            // Same 1033 as UnitedStates, which is why this member cannot be recovered from its
            // code.
            case CultureCode.LatinAmerica:
                return 1033;
            case CultureCode.Russia:
                return 1049;
            case CultureCode.Egypt:
                return 3073;
            case CultureCode.Greece:
                return 1032;
            // Netherlands (1043) and Belgium (2067) share low byte 19, so their codes compare
            // equal under AreLanguagesEqual.
            case CultureCode.Netherlands:
                return 1043;
            case CultureCode.Belgium:
                return 2067;
            case CultureCode.France:
                return 1036;
            // 3082 is also ParseLcid's result for both a null and an unmatched language in its
            // three-way language branch.
            case CultureCode.Spain:
                return 3082;
            case CultureCode.Hungary:
                return 1038;
            case CultureCode.Italy:
                return 1040;
            // Switzerland (2055), Austria (3079) and Germany (1031) all have low byte 7.
            case CultureCode.Switzerland:
                return 2055;
            case CultureCode.Austria:
                return 3079;
            case CultureCode.UnitedKingdom:
                return 2057;
            case CultureCode.Denmark:
                return 1030;
            case CultureCode.Sweden:
                return 1053;
            case CultureCode.Norway:
                return 1044;
            case CultureCode.Poland:
                return 1045;
            case CultureCode.Germany:
                return 1031;
            // 2058 has low byte 10, the same as Spain's 3082 above.
            case CultureCode.Mexico:
                return 2058;
            case CultureCode.Brazil:
                return 1046;
            // UnitedStates, Canada, LatinAmerica, UnitedKingdom, Australia and NewZealand get
            // codes that IsSupportedLcid accepts: 1033, 4105, 2057, 3081 and 5129.
            case CultureCode.Australia:
                return 3081;
            case CultureCode.NewZealand:
                return 5129;
            case CultureCode.Thailand:
                return 1054;
            // Japan, Korea, China and Taiwan get 1041, 1042, 2052 and 1028, the results of this
            // method that IsValidLcid accepts.
            case CultureCode.Japan:
                return 1041;
            case CultureCode.Korea:
                return 1042;
            case CultureCode.Vietnam:
                return 1066;
            case CultureCode.China:
                return 2052;
            case CultureCode.Turkey:
                return 1055;
            // 16393 has low byte 9 like the supported codes, but IsSupportedLcid does not list it
            // and returns false.
            case CultureCode.India:
                return 16393;
            // Algeria, Tunisia, Libya, Lebanon, Jordan, Syria, Iraq, Kuwait, SaudiArabia,
            // UnitedArabEmirates, Qatar and Egypt all get codes with low byte 1 (5121 = 20 × 256 +
            // 1), so AreLanguagesEqual treats all twelve as one language.
            case CultureCode.Algeria:
                return 5121;
            case CultureCode.Tunisia:
                return 6145;
            case CultureCode.Libya:
                return 4097;
            case CultureCode.Portugal:
                return 2070;
            case CultureCode.Iceland:
                return 1039;
            case CultureCode.Finland:
                return 1035;
            case CultureCode.CzechRepublic:
                return 1029;
            case CultureCode.Taiwan:
                return 1028;
            case CultureCode.Lebanon:
                return 12289;
            case CultureCode.Jordan:
                return 11265;
            case CultureCode.Syria:
                return 10241;
            case CultureCode.Iraq:
                return 2049;
            case CultureCode.Kuwait:
                return 13313;
            case CultureCode.SaudiArabia:
                return 1025;
            case CultureCode.UnitedArabEmirates:
                return 14337;
            case CultureCode.Israel:
                return 1037;
            case CultureCode.Qatar:
                return 16385;
            case CultureCode.Iran:
                return 1065;
            // Any enum value without a case, including an integer cast to CultureCode that names
            // no member, returns 0, the same value ParseLcid uses when nothing matches.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Reverse of ToLcid over the 48 distinct codes that ToLcid can produce; the match is exact, so
    /// 2057 gives UnitedKingdom while 9, 5130 or any unlisted code gives default(CultureCode).
    /// Codes that ParseLcid returns but ToLcid never does, such as 1026 or 14346, also end at the
    /// default.
    /// </summary>
    public static CultureCode ToLanguageCode(short languageCode)
    {
        switch (languageCode)
        {
            // Labels ascend and mirror the values in ToLcid; a member added to one method and not
            // the other no longer round-trips.
            case 1025:
                return CultureCode.SaudiArabia;
            case 1028:
                return CultureCode.Taiwan;
            case 1029:
                return CultureCode.CzechRepublic;
            case 1030:
                return CultureCode.Denmark;
            case 1031:
                return CultureCode.Germany;
            case 1032:
                return CultureCode.Greece;
            // 1033 maps only to UnitedStates, so a code obtained from LatinAmerica comes back as
            // UnitedStates.
            case 1033:
                return CultureCode.UnitedStates;
            case 1035:
                return CultureCode.Finland;
            case 1036:
                return CultureCode.France;
            case 1037:
                return CultureCode.Israel;
            case 1038:
                return CultureCode.Hungary;
            case 1039:
                return CultureCode.Iceland;
            case 1040:
                return CultureCode.Italy;
            case 1041:
                return CultureCode.Japan;
            case 1042:
                return CultureCode.Korea;
            case 1043:
                return CultureCode.Netherlands;
            case 1044:
                return CultureCode.Norway;
            case 1045:
                return CultureCode.Poland;
            case 1046:
                return CultureCode.Brazil;
            case 1049:
                return CultureCode.Russia;
            case 1053:
                return CultureCode.Sweden;
            case 1054:
                return CultureCode.Thailand;
            case 1055:
                return CultureCode.Turkey;
            case 1065:
                return CultureCode.Iran;
            case 1066:
                return CultureCode.Vietnam;
            // Codes from 2049 up differ from the 1024-range ones only above the low byte, so 2057
            // and 1033 give different members even though AreLanguagesEqual calls them equal.
            case 2049:
                return CultureCode.Iraq;
            case 2052:
                return CultureCode.China;
            case 2055:
                return CultureCode.Switzerland;
            case 2057:
                return CultureCode.UnitedKingdom;
            case 2058:
                return CultureCode.Mexico;
            case 2067:
                return CultureCode.Belgium;
            case 2070:
                return CultureCode.Portugal;
            case 3073:
                return CultureCode.Egypt;
            case 3079:
                return CultureCode.Austria;
            case 3081:
                return CultureCode.Australia;
            case 3082:
                return CultureCode.Spain;
            case 4097:
                return CultureCode.Libya;
            case 4105:
                return CultureCode.Canada;
            case 5121:
                return CultureCode.Algeria;
            case 5129:
                return CultureCode.NewZealand;
            case 6145:
                return CultureCode.Tunisia;
            case 10241:
                return CultureCode.Syria;
            case 11265:
                return CultureCode.Jordan;
            case 12289:
                return CultureCode.Lebanon;
            case 13313:
                return CultureCode.Kuwait;
            case 14337:
                return CultureCode.UnitedArabEmirates;
            case 16385:
                return CultureCode.Qatar;
            case 16393:
                return CultureCode.India;
            // default(CultureCode) is the enum's zero value, returned for 0 and every unlisted
            // code, so a caller cannot tell an unknown code from a member whose value is 0, if the
            // enum has one.
            default:
                return default(CultureCode);
        }
    }

    /// <summary>
    /// Widening a short to int sign-extends it, so the &amp; 65535 mask restores the 16-bit
    /// unsigned value before CultureInfo sees it: -2048 becomes 63488 while 1033 stays 1033. The
    /// constructor throws CultureNotFoundException when the runtime has no culture for the id, so
    /// unlike GetCultureName this never returns null. Passing true lets the user's overridden
    /// settings apply when the id is the current user's default culture.
    /// </summary>
    public static CultureInfo ToCultureInfo(short languageCode)
    {
        return new CultureInfo(languageCode & 65535, true);
    }

    /// <summary>
    /// Splits culture.Name on '-' and passes the first piece as language, the second as country and
    /// the third as script, with null for any piece that is missing; pieces beyond the third are
    /// ignored. For "en-US" the call is ParseLcid("en", "US", null).
    /// </summary>
    public static short GetLcidFromCulture(CultureInfo culture)
    {
        // A null culture throws NullReferenceException here, before any lookup.
        string name = culture.Name;
        // Split without options keeps empty pieces and returns at least one element, so parts[0]
        // always exists; a three-piece name "a-b-c" passes "b" as country and "c" as script.
        string[] parts = name.Split(new char[] { '-' });
        return LocaleCodes.ParseLcid(parts[0], parts.Length > 1 ? parts[1] : null, parts.Length > 2 ? parts[2] : null);
    }

    /// <summary>
    /// Resolves a code in two stages. When country is non-empty it is uppercased and compared with
    /// a long chain of candidates, the first equal one returning its code, a few of them refined
    /// further by language or script. If country is null, empty or matches nothing, the lowercased
    /// language is compared with a second chain, and a null, empty or unmatched language gives 0.
    /// Only exact equality is tested, so extra spaces or other characters prevent a match.
    /// </summary>
    public static short ParseLcid(string language, string country, string script)
    {
        // Null and empty country both skip this stage; a country that matches no candidate does
        // not return 0 but falls through to the language stage.
        if (country != null && !country.Equals(""))
        {
            // ToUpper follows the current culture's casing, so "us" and "US" reach the comparisons
            // identically; under a culture such as Turkish, "i" uppercases to a dotted "İ", which
            // changes the compared text.
            country = country.ToUpper();
            // String.Equals with a string argument is an ordinal comparison against the value from
            // CellsColor.b; the first true comparison returns, so a later branch runs only after
            // every earlier one failed.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 14337;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1052;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1067;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 11274;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 3079;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 3081;
            // Refines by script: a non-null script that lowercases to the compared value returns
            // 2092, anything else 1068; both have low byte 44 (2092 = 8 × 256 + 44), so
            // AreLanguagesEqual treats the two outcomes alike.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            {
                // The null check has to precede ToLower, since ToLower on a null script would
                // throw NullReferenceException, and GetLcidFromCulture passes null whenever the
                // name has fewer than three pieces.
                if (script != null && script.ToLower().Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 2092;
                return 1068;
            }
            // Refines by language: 2060 has low byte 12 and 2067 low byte 19, so unlike the script
            // case above the two outcomes count as different languages; 2067 is also the code
            // ToLcid gives for Belgium.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            {
                if (language != null && language.ToLower().Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 2060;
                return 2067;
            }
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1026;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 15361;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 2110;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 16394;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1046;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1059;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 10249;
            // Same pattern: 3084 (3072 + 12) when the language matches, otherwise 4105 (4096 + 9),
            // the code ToLcid gives for Canada and one that IsSupportedLcid accepts.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            {
                if (language != null && language.ToLower().Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 3084;
                return 4105;
            }
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 9225;
            // Three-way refinement: a null language returns 2055 before ToLower is reached, and an
            // unmatched language also ends at 2055, the code ToLcid gives for Switzerland; the two
            // matches yield 4108 (low byte 12) or 2064 (low byte 16).
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            {
                if (language == null)
                    return 2055;
                // The lowercased value replaces language only for this branch; every path in it
                // returns, so the language stage below never sees the change.
                language = language.ToLower();
                if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 4108;
                if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 2064;
                return 2055;
            }
            // Returns the bare value 4, which IsValidLcid accepts; the next branch returns 31748,
            // which has the same low byte (124 × 256 + 4).
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 4;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 31748;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 13322;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 2052;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 9226;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 5130;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1029;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1031;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1030;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 7178;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 5121;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 12298;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1061;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 3073;
            // A null language returns 3082 at once; otherwise matches give 1027, 1069 or 1110 and
            // anything else falls back to 3082, ToLcid's code for Spain. The three alternatives
            // have low bytes 3, 45 and 86, all different from the low byte 10 of 3082.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            {
                if (language == null)
                    return 3082;
                language = language.ToLower();
                if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 1027;
                if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 1069;
                if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 1110;
                return 3082;
            }
            // 2077 when the language matches, otherwise 1035, ToLcid's code for Finland; their low
            // bytes are 29 and 11.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            {
                if (language != null && language.ToLower().Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 2077;
                return 1035;
            }
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1080;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1036;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 2057;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1079;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1032;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 4106;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 3076;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 18442;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1050;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1038;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1057;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 6153;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1037;
            // Nine language refinements, with 16393 returned both for a null language and for no
            // match; 16393 has low byte 9 but IsSupportedLcid rejects it. Each refined result,
            // such as 1095 (1024 + 71), is also returned by one of the nine country comparisons
            // that follow this branch.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            {
                if (language == null)
                    return 16393;
                language = language.ToLower();
                if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 1095;
                if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 1081;
                if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 1099;
                if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 1111;
                if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 1102;
                if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 1094;
                if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 1103;
                if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 1097;
                if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 1098;
                return 16393;
            }
            // These nine comparisons return the same codes, in the same order, as the language
            // refinements of the branch above, so reaching any of them needs no language argument.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1095;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1081;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1099;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1111;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1102;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1094;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1103;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1097;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1098;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 2049;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1065;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1039;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1040;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 8201;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 11265;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1041;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1089;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1088;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1042;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 13313;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1087;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 12289;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 5127;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1063;
            // 4103 by default and 5132 on a language match; their low bytes are 7 and 12, so only
            // the default pairs with LanguageCode7 under AreLanguagesEqual.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            {
                if (language != null && language.ToLower().Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 5132;
                return 4103;
            }
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1062;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 4097;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 6145;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 6156;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1071;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1104;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 5124;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1125;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 2058;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1086;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 19466;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1043;
            // 1044 by default and 2068 on a language match; both have low byte 20, and the
            // language stage below can return these same two full codes as well as the bare 20.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            {
                if (language != null && language.ToLower().Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 2068;
                return 1044;
            }
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 5129;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 8193;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 6154;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 10250;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 13321;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1056;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1045;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 20490;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 2070;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 15370;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 16385;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1048;
            // 1049, ToLcid's code for Russia, unless the language matches, in which case 1092;
            // their low bytes are 25 and 68.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            {
                if (language != null && language.ToLower().Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 1092;
                return 1049;
            }
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1025;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1053;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 4100;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1060;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1051;
            // Script refinement: 3098 on a match, otherwise 2074; both have low byte 26 (3098 = 12
            // × 256 + 26), and the language stage also returns 3098 without any script check.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            {
                if (script != null && script.ToLower().Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 3098;
                return 2074;
            }
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 17418;
            // 10241 on a language match, otherwise 1114; the low bytes are 1 and 90, so a match
            // moves the result into the group sharing low byte 1, and 10241 is ToLcid's code for
            // Syria.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            {
                if (language != null && language.ToLower().Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 10241;
                return 1114;
            }
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1054;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 7169;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1055;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 11273;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1028;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1058;
            // Returns 1033, the code ToLcid gives for both UnitedStates and LatinAmerica.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1033;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 14346;
            // 2115 on a script match, otherwise 1091; both have low byte 67.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            {
                if (script != null && script.ToLower().Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 2115;
                return 1091;
            }
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 8202;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 1066;
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 9217;
            // 1078 on a language match, otherwise 7177; the low bytes are 54 and 9, and of the two
            // only 7177 passes IsSupportedLcid.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            {
                if (language != null && language.ToLower().Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                    return 1078;
                return 7177;
            }
            // Last country candidate; a country that fails this comparison too leaves the if block
            // and goes on to the language stage instead of returning.
            if (country.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
                return 12297;
        }

        // Reached when country was null, empty or unmatched; with no language to try the result is
        // 0, the same value ToLcid uses for no mapping. The check also keeps the ToLower below
        // from running on null.
        if (language == null || language.Equals(""))
            return 0;

        // Lowercasing follows the current culture, so "EN" and "en" compare alike; this stage has
        // no script refinement, so the script argument never affects its result.
        language = language.ToLower();
        // Most results in this chain are bare values below 256, but five are full codes: 1044,
        // 2068, 3098, 2052 and 1077. For example 2052 & 255 = 4, so AreLanguagesEqual still groups
        // it with the bare 4 returned by the country stage.
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 54;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 1;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 44;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 35;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 2;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 3;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 5;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 6;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 7;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 101;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 8;
        // Returns the bare 9, which IsSupportedLcid accepts, while ToLanguageCode has no case for
        // it and gives default(CultureCode).
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 9;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 10;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 37;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 45;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 56;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 41;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 11;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 12;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 86;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 71;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 13;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 57;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 26;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 14;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 43;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 33;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 15;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 16;
        // 17 and the 18 two branches further on are bare values that IsValidLcid accepts.
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 17;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 55;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 63;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 75;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 18;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 87;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 64;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 38;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 39;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 47;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 62;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 78;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 80;
        // 20, then 1044, then 2068 follow one another; all three have low byte 20, so a caller
        // using AreLanguagesEqual sees the same language whichever one matches.
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 20;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 1044;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 19;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 2068;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 70;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 21;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 22;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 24;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 25;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 79;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 27;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 36;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 28;
        // 3098 is also the script-refined result of the country stage; here it is returned without
        // looking at script.
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 3098;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 29;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 65;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 90;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 73;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 74;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 30;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 31;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 68;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 34;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 32;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 67;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 42;
        // 2052 is also returned by a plain country comparison above and is accepted by IsValidLcid
        // and mapped to China by ToLanguageCode.
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 2052;
        if (language.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18)))
            return 1077;
        // An unmatched language also returns 0, so 0 from this method means neither stage matched;
        // GetCultureName maps 0 to null and ToLanguageCode maps it to the enum default.
        return 0;
    }
}

/*
 * Converts between 16-bit locale identifiers, CellKind country values, CultureInfo objects and the
 * language, region and script parts of a culture name. The constants hold the identifier values.
 * The predicate methods test an identifier against fixed sets or compare its low byte. Each
 * conversion method works in one direction, through a switch table or a chain of string
 * comparisons. GetLocaleId splits a culture name and hands its pieces to ParseLocaleId, which
 * tries the region first and the language second, while ToCultureInfo goes the other way through
 * the CultureInfo constructor. Every member is static or const and keeps no state of its own, so
 * the methods need no call order.
 */
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds only const fields and static methods, so an instance of this class carries no data.
/// </summary>
internal class LocaleIdentifiers {
    /// <summary>
    /// Each constant's value equals the number in its name. The type is short, so every value must
    /// lie within -32768..32767, and the largest here, 31748, fits.
    /// </summary>
    public const short LocaleId0 = 0;
    /// <summary>
    /// These two are the only negative values. Masked to unsigned 16 bits as ToCultureInfo does,
    /// -2048 becomes 63488 and -3072 becomes 62464. Both are multiples of 256, so their low byte is
    /// 0 and HasSamePrimaryLanguage pairs them with LocaleId0.
    /// </summary>
    public const short LocaleIdMinus2048 = -2048;
    public const short LocaleIdMinus3072 = -3072;
    /// <summary>
    /// The constants are mostly grouped so that a value below 256 comes before the larger values
    /// that share its low byte. For example, 54 is followed by 1078 (1024 + 54).
    /// </summary>
    public const short LocaleId54 = 54;
    public const short LocaleId1078 = 1078;
    /// <summary>
    /// From here through 9217, every value has low byte 1 (for example 14337 = 14336 + 1 and 2049 =
    /// 2048 + 1), so HasSamePrimaryLanguage returns true for any pair within this run.
    /// </summary>
    public const short LocaleId1 = 1;
    public const short LocaleId14337 = 14337;
    public const short LocaleId15361 = 15361;
    public const short LocaleId5121 = 5121;
    public const short LocaleId3073 = 3073;
    public const short LocaleId2049 = 2049;
    public const short LocaleId11265 = 11265;
    public const short LocaleId13313 = 13313;
    public const short LocaleId12289 = 12289;
    public const short LocaleId4097 = 4097;
    public const short LocaleId6145 = 6145;
    public const short LocaleId8193 = 8193;
    public const short LocaleId16385 = 16385;
    public const short LocaleId1025 = 1025;
    public const short LocaleId10241 = 10241;
    public const short LocaleId7169 = 7169;
    public const short LocaleId9217 = 9217;
    public const short LocaleId44 = 44;
    public const short LocaleId2092 = 2092;
    public const short LocaleId1068 = 1068;
    public const short LocaleId35 = 35;
    public const short LocaleId1059 = 1059;
    public const short LocaleId2 = 2;
    public const short LocaleId1026 = 1026;
    public const short LocaleId3 = 3;
    public const short LocaleId1027 = 1027;
    public const short LocaleId5 = 5;
    public const short LocaleId1029 = 1029;
    public const short LocaleId6 = 6;
    public const short LocaleId1030 = 1030;
    public const short LocaleId7 = 7;
    public const short LocaleId3079 = 3079;
    public const short LocaleId2055 = 2055;
    public const short LocaleId1031 = 1031;
    public const short LocaleId5127 = 5127;
    public const short LocaleId4103 = 4103;
    public const short LocaleId101 = 101;
    public const short LocaleId1125 = 1125;
    public const short LocaleId8 = 8;
    public const short LocaleId1032 = 1032;
    /// <summary>
    /// This run has low byte 9 throughout. It includes the fourteen values IsKnownLocaleId accepts,
    /// plus 16393 (16384 + 9), which that method does not accept.
    /// </summary>
    public const short LocaleId9 = 9;
    public const short LocaleId3081 = 3081;
    public const short LocaleId10249 = 10249;
    public const short LocaleId4105 = 4105;
    public const short LocaleId9225 = 9225;
    public const short LocaleId2057 = 2057;
    public const short LocaleId6153 = 6153;
    public const short LocaleId16393 = 16393;
    public const short LocaleId8201 = 8201;
    public const short LocaleId5129 = 5129;
    public const short LocaleId13321 = 13321;
    public const short LocaleId11273 = 11273;
    public const short LocaleId1033 = 1033;
    public const short LocaleId7177 = 7177;
    public const short LocaleId12297 = 12297;
    /// <summary>
    /// This is the largest run: 10 and nineteen more values, each equal to a multiple of 256 plus
    /// 10 (for example 20490 = 20480 + 10). None of them is in IsKnownLocaleId's set.
    /// </summary>
    public const short LocaleId10 = 10;
    public const short LocaleId11274 = 11274;
    public const short LocaleId16394 = 16394;
    public const short LocaleId13322 = 13322;
    public const short LocaleId9226 = 9226;
    public const short LocaleId5130 = 5130;
    public const short LocaleId7178 = 7178;
    public const short LocaleId12298 = 12298;
    public const short LocaleId3082 = 3082;
    public const short LocaleId4106 = 4106;
    public const short LocaleId18442 = 18442;
    public const short LocaleId2058 = 2058;
    public const short LocaleId19466 = 19466;
    public const short LocaleId6154 = 6154;
    public const short LocaleId10250 = 10250;
    public const short LocaleId20490 = 20490;
    public const short LocaleId15370 = 15370;
    public const short LocaleId17418 = 17418;
    public const short LocaleId14346 = 14346;
    public const short LocaleId8202 = 8202;
    public const short LocaleId37 = 37;
    public const short LocaleId1061 = 1061;
    public const short LocaleId45 = 45;
    public const short LocaleId1069 = 1069;
    public const short LocaleId56 = 56;
    public const short LocaleId1080 = 1080;
    public const short LocaleId41 = 41;
    public const short LocaleId1065 = 1065;
    public const short LocaleId11 = 11;
    public const short LocaleId1035 = 1035;
    public const short LocaleId12 = 12;
    public const short LocaleId2060 = 2060;
    public const short LocaleId3084 = 3084;
    public const short LocaleId1036 = 1036;
    public const short LocaleId5132 = 5132;
    public const short LocaleId6156 = 6156;
    public const short LocaleId4108 = 4108;
    public const short LocaleId86 = 86;
    public const short LocaleId1110 = 1110;
    public const short LocaleId71 = 71;
    public const short LocaleId1095 = 1095;
    public const short LocaleId13 = 13;
    public const short LocaleId1037 = 1037;
    public const short LocaleId57 = 57;
    public const short LocaleId1081 = 1081;
    public const short LocaleId26 = 26;
    public const short LocaleId1050 = 1050;
    public const short LocaleId14 = 14;
    public const short LocaleId1038 = 1038;
    public const short LocaleId43 = 43;
    public const short LocaleId1067 = 1067;
    public const short LocaleId33 = 33;
    public const short LocaleId1057 = 1057;
    public const short LocaleId15 = 15;
    public const short LocaleId1039 = 1039;
    public const short LocaleId16 = 16;
    public const short LocaleId2064 = 2064;
    public const short LocaleId1040 = 1040;
    public const short LocaleId17 = 17;
    public const short LocaleId1041 = 1041;
    public const short LocaleId55 = 55;
    public const short LocaleId1079 = 1079;
    public const short LocaleId63 = 63;
    public const short LocaleId1087 = 1087;
    public const short LocaleId75 = 75;
    public const short LocaleId1099 = 1099;
    public const short LocaleId18 = 18;
    public const short LocaleId1042 = 1042;
    public const short LocaleId87 = 87;
    public const short LocaleId1111 = 1111;
    public const short LocaleId64 = 64;
    public const short LocaleId1088 = 1088;
    public const short LocaleId38 = 38;
    public const short LocaleId1062 = 1062;
    public const short LocaleId39 = 39;
    public const short LocaleId1063 = 1063;
    public const short LocaleId47 = 47;
    public const short LocaleId1071 = 1071;
    public const short LocaleId62 = 62;
    public const short LocaleId2110 = 2110;
    public const short LocaleId1086 = 1086;
    public const short LocaleId78 = 78;
    public const short LocaleId1102 = 1102;
    public const short LocaleId80 = 80;
    public const short LocaleId1104 = 1104;
    public const short LocaleId20 = 20;
    public const short LocaleId1044 = 1044;
    public const short LocaleId19 = 19;
    public const short LocaleId2067 = 2067;
    public const short LocaleId1043 = 1043;
    public const short LocaleId2068 = 2068;
    public const short LocaleId70 = 70;
    public const short LocaleId1094 = 1094;
    public const short LocaleId21 = 21;
    public const short LocaleId1045 = 1045;
    public const short LocaleId22 = 22;
    public const short LocaleId1046 = 1046;
    public const short LocaleId2070 = 2070;
    public const short LocaleId24 = 24;
    public const short LocaleId1048 = 1048;
    public const short LocaleId25 = 25;
    public const short LocaleId1049 = 1049;
    public const short LocaleId79 = 79;
    public const short LocaleId1103 = 1103;
    public const short LocaleId27 = 27;
    public const short LocaleId1051 = 1051;
    public const short LocaleId36 = 36;
    public const short LocaleId1060 = 1060;
    public const short LocaleId28 = 28;
    public const short LocaleId1052 = 1052;
    public const short LocaleId3098 = 3098;
    public const short LocaleId2074 = 2074;
    public const short LocaleId29 = 29;
    public const short LocaleId2077 = 2077;
    public const short LocaleId1053 = 1053;
    public const short LocaleId65 = 65;
    public const short LocaleId1089 = 1089;
    public const short LocaleId90 = 90;
    public const short LocaleId1114 = 1114;
    public const short LocaleId73 = 73;
    public const short LocaleId1097 = 1097;
    public const short LocaleId74 = 74;
    public const short LocaleId1098 = 1098;
    public const short LocaleId30 = 30;
    public const short LocaleId1054 = 1054;
    public const short LocaleId31 = 31;
    public const short LocaleId1055 = 1055;
    public const short LocaleId68 = 68;
    public const short LocaleId1092 = 1092;
    public const short LocaleId34 = 34;
    public const short LocaleId1058 = 1058;
    public const short LocaleId32 = 32;
    public const short LocaleId1056 = 1056;
    public const short LocaleId67 = 67;
    public const short LocaleId2115 = 2115;
    public const short LocaleId1091 = 1091;
    public const short LocaleId42 = 42;
    public const short LocaleId1066 = 1066;
    /// <summary>
    /// Of the last eight constants, seven have low byte 4 (31748 = 31744 + 4). Those seven are
    /// exactly IsSpecialLocaleId's low-byte-4 set. 1077 has low byte 53 and is not in that set.
    /// </summary>
    public const short LocaleId2052 = 2052;
    public const short LocaleId4 = 4;
    public const short LocaleId31748 = 31748;
    public const short LocaleId3076 = 3076;
    public const short LocaleId5124 = 5124;
    public const short LocaleId4100 = 4100;
    public const short LocaleId1028 = 1028;
    public const short LocaleId1077 = 1077;

    /// <summary>
    /// Returns true for exactly fourteen values, all with low byte 9, whose upper parts step by
    /// 1024 from 0 to 13312 (for example 2057 = 2048 + 9 and 13321 = 13312 + 9). 16393 also has low
    /// byte 9 but returns false, as do 0, negatives and every other input. The parameter is int, so
    /// the short constants widen without a cast.
    /// </summary>
    public static bool IsKnownLocaleId(int localeId) {
        switch (localeId) {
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
        }
        return false;
    }

    /// <summary>
    /// Returns true for eleven values whose low bytes are all 4, 17 or 18. The values 4, 1028,
    /// 2052, 3076, 4100, 5124 and 31748 share low byte 4, while 17 and 1041 share 17, and 18 and
    /// 1042 share 18. Sharing a low byte is not enough on its own: 6148 (6144 + 4) returns false.
    /// </summary>
    public static bool IsSpecialLocaleId(int localeId) {
        switch (localeId) {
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
        }
        return false;
    }

    /// <summary>
    /// Compares only the low 8 bits of the two values and ignores the upper byte. For example, 1033
    /// &amp; 255 = 9 and 3081 &amp; 255 = 9, so the result is true, whereas 1033 against 1036 gives
    /// 9 against 12, so it is false. For negative shorts the mask acts on the two's-complement
    /// bits, so -2048 &amp; 255 = 0.
    /// </summary>
    public static bool HasSamePrimaryLanguage(short first, short second) {
        return (first & 255) == (second & 255);
    }

    /// <summary>
    /// Returns null for any identifier outside the case list. Every positive constant declared
    /// above appears in the list, but 0 and the two negative constants do not, so they yield null.
    /// For a listed identifier, the result is whatever RecordTableEnumerator.b returns for key 2.
    /// This code does not examine that result, so a non-null string depends on that call.
    /// </summary>
    public static string GetCultureName(short localeId) {
        // The same key is used for every listed identifier, so this method draws all its non-null
        // results from a single lookup.
        int key = 2;
        switch (localeId) {
            // The labels are arranged by value, small values first and then in rising blocks. Gaps
            // such as 23, 40 and 46 are not labels and fall through to the null return.
            case 1: case 2: case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
            case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20:
            case 21: case 22: case 24: case 25: case 26: case 27: case 28: case 29: case 30:
            case 31: case 32: case 33: case 34: case 35: case 36: case 37: case 38: case 39:
            case 41: case 42: case 43: case 44: case 45: case 47:
            case 54: case 55: case 56: case 57: case 62: case 63: case 64: case 65:
            case 67: case 68: case 70: case 71: case 73: case 74: case 75:
            case 78: case 79: case 80: case 86: case 87: case 90: case 101:
            case 1025: case 1026: case 1027: case 1028: case 1029: case 1030: case 1031: case 1032: case 1033:
            case 1035: case 1036: case 1037: case 1038: case 1039: case 1040: case 1041: case 1042:
            case 1043: case 1044: case 1045: case 1046:
            case 1048: case 1049: case 1050: case 1051: case 1052: case 1053: case 1054: case 1055:
            case 1056: case 1057: case 1058: case 1059: case 1060: case 1061: case 1062: case 1063:
            case 1065: case 1066: case 1067: case 1068: case 1069: case 1071:
            case 1077: case 1078: case 1079: case 1080: case 1081:
            case 1086: case 1087: case 1088: case 1089: case 1091: case 1092: case 1094: case 1095:
            case 1097: case 1098: case 1099: case 1102: case 1103: case 1104:
            case 1110: case 1111: case 1114: case 1125:
            case 2049: case 2052: case 2055: case 2057: case 2058: case 2060: case 2064:
            case 2067: case 2068: case 2070: case 2074: case 2077: case 2092: case 2110: case 2115:
            case 3073: case 3076: case 3079: case 3081: case 3082: case 3084: case 3098:
            case 4097: case 4100: case 4103: case 4105: case 4106: case 4108:
            case 5121: case 5124: case 5127: case 5129: case 5130: case 5132:
            case 6145: case 6153: case 6154: case 6156:
            case 7169: case 7177: case 7178:
            case 8193: case 8201: case 8202:
            case 9217: case 9225: case 9226:
            case 10241: case 10249: case 10250:
            case 11265: case 11273: case 11274:
            case 12289: case 12297: case 12298:
            case 13313: case 13321: case 13322:
            case 14337: case 14346: case 15361: case 15370:
            case 16385: case 16393: case 16394:
            case 17418: case 18442: case 19466: case 20490: case 31748:
                return RecordTableEnumerator.b("", key);
        }
        // Reached for every unlisted value, including 0 and any negative identifier.
        return null;
    }

    /// <summary>
    /// Maps 49 CellKind members to identifiers, and any member not listed yields 0. UnitedStates
    /// and LatinAmerica both give 1033, so the mapping cannot be fully reversed.
    /// </summary>
    public static short ToLocaleId(CellKind country) {
        switch (country) {
            case CellKind.UnitedStates: return 1033;
            case CellKind.Canada: return 4105;
            // Because this result equals UnitedStates',
            // FromLocaleId(ToLocaleId(CellKind.LatinAmerica)) returns CellKind.UnitedStates.
            case CellKind.LatinAmerica: return 1033;
            case CellKind.Russia: return 1049;
            case CellKind.Egypt: return 3073;
            case CellKind.Greece: return 1032;
            case CellKind.Netherlands: return 1043;
            case CellKind.Belgium: return 2067;
            case CellKind.France: return 1036;
            case CellKind.Spain: return 3082;
            case CellKind.Hungary: return 1038;
            case CellKind.Italy: return 1040;
            case CellKind.Switzerland: return 2055;
            case CellKind.Austria: return 3079;
            case CellKind.UnitedKingdom: return 2057;
            case CellKind.Denmark: return 1030;
            case CellKind.Sweden: return 1053;
            case CellKind.Norway: return 1044;
            case CellKind.Poland: return 1045;
            case CellKind.Germany: return 1031;
            case CellKind.Mexico: return 2058;
            case CellKind.Brazil: return 1046;
            case CellKind.Australia: return 3081;
            case CellKind.NewZealand: return 5129;
            case CellKind.Thailand: return 1054;
            case CellKind.Japan: return 1041;
            case CellKind.Korea: return 1042;
            case CellKind.Vietnam: return 1066;
            case CellKind.China: return 2052;
            case CellKind.Turkey: return 1055;
            case CellKind.India: return 16393;
            case CellKind.Algeria: return 5121;
            case CellKind.Tunisia: return 6145;
            case CellKind.Libya: return 4097;
            case CellKind.Portugal: return 2070;
            case CellKind.Iceland: return 1039;
            case CellKind.Finland: return 1035;
            case CellKind.CzechRepublic: return 1029;
            case CellKind.Taiwan: return 1028;
            case CellKind.Lebanon: return 12289;
            case CellKind.Jordan: return 11265;
            case CellKind.Syria: return 10241;
            case CellKind.Iraq: return 2049;
            case CellKind.Kuwait: return 13313;
            case CellKind.SaudiArabia: return 1025;
            case CellKind.UnitedArabEmirates: return 14337;
            case CellKind.Israel: return 1037;
            case CellKind.Qatar: return 16385;
            case CellKind.Iran: return 1065;
        }
        // An unmapped member yields 0, and passing 0 back to FromLocaleId gives default(CellKind).
        return 0;
    }

    /// <summary>
    /// Each of the 48 distinct non-zero values ToLocaleId returns is a case here. So
    /// FromLocaleId(ToLocaleId(c)) == c for every mapped member except LatinAmerica. Identifiers
    /// that ParseLocaleId can return but ToLocaleId never does, such as 2060 or 16394, fall through
    /// to the default.
    /// </summary>
    public static CellKind FromLocaleId(short localeId) {
        switch (localeId) {
            case 1025: return CellKind.SaudiArabia;
            case 1028: return CellKind.Taiwan;
            case 1029: return CellKind.CzechRepublic;
            case 1030: return CellKind.Denmark;
            case 1031: return CellKind.Germany;
            case 1032: return CellKind.Greece;
            case 1033: return CellKind.UnitedStates;
            case 1035: return CellKind.Finland;
            case 1036: return CellKind.France;
            case 1037: return CellKind.Israel;
            case 1038: return CellKind.Hungary;
            case 1039: return CellKind.Iceland;
            case 1040: return CellKind.Italy;
            case 1041: return CellKind.Japan;
            case 1042: return CellKind.Korea;
            case 1043: return CellKind.Netherlands;
            case 1044: return CellKind.Norway;
            case 1045: return CellKind.Poland;
            case 1046: return CellKind.Brazil;
            case 1049: return CellKind.Russia;
            case 1053: return CellKind.Sweden;
            case 1054: return CellKind.Thailand;
            case 1055: return CellKind.Turkey;
            case 1065: return CellKind.Iran;
            case 1066: return CellKind.Vietnam;
            case 2049: return CellKind.Iraq;
            case 2052: return CellKind.China;
            case 2055: return CellKind.Switzerland;
            case 2057: return CellKind.UnitedKingdom;
            case 2058: return CellKind.Mexico;
            case 2067: return CellKind.Belgium;
            case 2070: return CellKind.Portugal;
            case 3073: return CellKind.Egypt;
            case 3079: return CellKind.Austria;
            case 3081: return CellKind.Australia;
            case 3082: return CellKind.Spain;
            case 4097: return CellKind.Libya;
            case 4105: return CellKind.Canada;
            case 5121: return CellKind.Algeria;
            case 5129: return CellKind.NewZealand;
            case 6145: return CellKind.Tunisia;
            case 10241: return CellKind.Syria;
            case 11265: return CellKind.Jordan;
            case 12289: return CellKind.Lebanon;
            case 13313: return CellKind.Kuwait;
            case 14337: return CellKind.UnitedArabEmirates;
            case 16385: return CellKind.Qatar;
            case 16393: return CellKind.India;
        }
        // Only exact matches count and there is no low-byte fallback. For example, 6153 shares low
        // byte 9 with 1033 yet returns default(CellKind).
        return default(CellKind);
    }

    /// <summary>
    /// The mask with 65535 turns a negative short into its unsigned 16-bit value before the int
    /// constructor sees it: -2048 becomes 63488, while 1033 stays 1033. The second argument, true,
    /// tells CultureInfo to use the user's overrides of the system culture settings. The
    /// constructor throws CultureNotFoundException, an ArgumentException, for an identifier the
    /// platform does not support.
    /// </summary>
    public static CultureInfo ToCultureInfo(short localeId) {
        return new CultureInfo(localeId & 65535, true);
    }

    /// <summary>
    /// Splits culture.Name on '-' and passes the first piece as language, the second as region and
    /// the third as script, with null for any piece that is missing. Pieces after the third are
    /// ignored. The invariant culture's Name is empty, so Split yields one empty piece, region is
    /// null and ParseLocaleId returns 0. A null culture throws NullReferenceException when Name is
    /// read.
    /// </summary>
    public static short GetLocaleId(CultureInfo culture) {
        string name = culture.Name;
        string[] parts = name.Split(new char[] { '-' });
        return ParseLocaleId(parts[0], parts.Length > 1 ? parts[1] : null, parts.Length > 2 ? parts[2] : null);
    }

    /// <summary>
    /// Works in two stages. A non-empty region is upper-cased and tested against a fixed chain of
    /// comparisons, and the first hit returns. Only when region is null, empty or unmatched does
    /// the method move on to the lower-cased language chain. Some region hits then test language or
    /// script to choose between variants, falling back to a per-region default when that part is
    /// null or matches nothing. The result is 0 when no test matches or when language is null or
    /// empty at the second stage.
    /// </summary>
    public static short ParseLocaleId(string language, string region, string script) {
        // Every comparison string comes from RecordTableEnumerator.b with this one key, called
        // once per test as the chain is walked. So an entry late in a chain makes one call for
        // each test before it before it can match.
        int key = 15;
        // An empty region is treated like null and skips straight to the language stage, and the
        // null check is needed before Length is read.
        if (region != null && region.Length != 0) {
            // Upper-casing follows the current culture's casing rules, and region is reassigned,
            // so every later test compares the upper-cased form. Because each test returns on a
            // hit, the order of the tests decides which entry wins.
            region = region.ToUpper();
            if (region.Equals(RecordTableEnumerator.b("", key))) return 14337;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1052;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1067;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 11274;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 3079;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 3081;
            // This region is refined by script rather than language. A lower-cased script that
            // matches gives 2092, and anything else, including a null script, gives 1068. The null
            // check on script comes before ToLower, so a missing third name piece cannot throw.
            if (region.Equals(RecordTableEnumerator.b("", key))) {
                if (script != null && script.ToLower().Equals(RecordTableEnumerator.b("", key))) return 2092;
                return 1068;
            }
            // A matching lower-cased language gives 2060, otherwise the result is 2067. A null
            // language takes the default without calling ToLower.
            if (region.Equals(RecordTableEnumerator.b("", key))) {
                if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return 2060;
                return 2067;
            }
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1026;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 15361;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 2110;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 16394;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1046;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1059;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 10249;
            // A matching language gives 3084, and a null or unmatched language gives 4105.
            if (region.Equals(RecordTableEnumerator.b("", key))) {
                if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return 3084;
                return 4105;
            }
            if (region.Equals(RecordTableEnumerator.b("", key))) return 9225;
            // A null language returns 2055 before any ToLower call. Otherwise language is
            // lower-cased once and reused for both tests, and an unmatched language also ends at
            // 2055.
            if (region.Equals(RecordTableEnumerator.b("", key))) {
                if (language == null) return 2055;
                // Reassigning language here affects nothing after this block, because every path
                // through it returns.
                language = language.ToLower();
                if (language.Equals(RecordTableEnumerator.b("", key))) return 4108;
                if (language.Equals(RecordTableEnumerator.b("", key))) return 2064;
                return 2055;
            }
            // These two region tests return 4 and 31748, both of which are in IsSpecialLocaleId's
            // set.
            if (region.Equals(RecordTableEnumerator.b("", key))) return 4;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 31748;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 13322;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 2052;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 9226;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 5130;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1029;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1031;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1030;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 7178;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 5121;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 12298;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1061;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 3073;
            // There are four outcomes: 1027, 1069 or 1110 for a matching lower-cased language, and
            // 3082 for a null or unmatched one. The null case returns before ToLower is called.
            if (region.Equals(RecordTableEnumerator.b("", key))) {
                if (language == null) return 3082;
                language = language.ToLower();
                if (language.Equals(RecordTableEnumerator.b("", key))) return 1027;
                if (language.Equals(RecordTableEnumerator.b("", key))) return 1069;
                if (language.Equals(RecordTableEnumerator.b("", key))) return 1110;
                return 3082;
            }
            // A matching language gives 2077, otherwise the result is 1035.
            if (region.Equals(RecordTableEnumerator.b("", key))) {
                if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return 2077;
                return 1035;
            }
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1080;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1036;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 2057;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1079;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1032;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 4106;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 3076;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 18442;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1050;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1038;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1057;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 6153;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1037;
            // This is the longest refinement: nine language tests, each returning its own
            // identifier, with 16393 for a null or unmatched language. The nine identifiers, in
            // the same order, are exactly the results of the nine region tests that follow this
            // block.
            if (region.Equals(RecordTableEnumerator.b("", key))) {
                if (language == null) return 16393;
                language = language.ToLower();
                if (language.Equals(RecordTableEnumerator.b("", key))) return 1095;
                if (language.Equals(RecordTableEnumerator.b("", key))) return 1081;
                if (language.Equals(RecordTableEnumerator.b("", key))) return 1099;
                if (language.Equals(RecordTableEnumerator.b("", key))) return 1111;
                if (language.Equals(RecordTableEnumerator.b("", key))) return 1102;
                if (language.Equals(RecordTableEnumerator.b("", key))) return 1094;
                if (language.Equals(RecordTableEnumerator.b("", key))) return 1103;
                if (language.Equals(RecordTableEnumerator.b("", key))) return 1097;
                if (language.Equals(RecordTableEnumerator.b("", key))) return 1098;
                return 16393;
            }
            // A hit on one of these nine region tests yields the same value that the matching
            // language test inside the preceding block returns.
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1095;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1081;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1099;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1111;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1102;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1094;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1103;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1097;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1098;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 2049;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1065;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1039;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1040;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 8201;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 11265;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1041;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1089;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1088;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1042;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 13313;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1087;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 12289;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 5127;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1063;
            // A matching language gives 5132, otherwise the result is 4103.
            if (region.Equals(RecordTableEnumerator.b("", key))) {
                if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return 5132;
                return 4103;
            }
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1062;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 4097;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 6145;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 6156;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1071;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1104;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 5124;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1125;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 2058;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1086;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 19466;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1043;
            // A matching language gives 2068, otherwise 1044. The language stage below also
            // returns both 1044 and 2068 as full identifiers, not only their low byte.
            if (region.Equals(RecordTableEnumerator.b("", key))) {
                if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return 2068;
                return 1044;
            }
            if (region.Equals(RecordTableEnumerator.b("", key))) return 5129;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 8193;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 6154;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 10250;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 13321;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1056;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1045;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 20490;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 2070;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 15370;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 16385;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1048;
            // A matching language gives 1092, and a null or unmatched language gives 1049.
            if (region.Equals(RecordTableEnumerator.b("", key))) {
                if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return 1092;
                return 1049;
            }
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1025;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1053;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 4100;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1060;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1051;
            // This region is refined by script, giving 3098 on a match and 2074 otherwise. 3098 is
            // also a direct result of the language stage.
            if (region.Equals(RecordTableEnumerator.b("", key))) {
                if (script != null && script.ToLower().Equals(RecordTableEnumerator.b("", key))) return 3098;
                return 2074;
            }
            if (region.Equals(RecordTableEnumerator.b("", key))) return 17418;
            // A matching language gives 10241, otherwise the result is 1114. These two have
            // different low bytes, 1 and 90.
            if (region.Equals(RecordTableEnumerator.b("", key))) {
                if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return 10241;
                return 1114;
            }
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1054;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 7169;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1055;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 11273;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1028;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1058;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1033;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 14346;
            // This region is refined by script, giving 2115 on a match and 1091 otherwise,
            // including when the script is null.
            if (region.Equals(RecordTableEnumerator.b("", key))) {
                if (script != null && script.ToLower().Equals(RecordTableEnumerator.b("", key))) return 2115;
                return 1091;
            }
            if (region.Equals(RecordTableEnumerator.b("", key))) return 8202;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 1066;
            if (region.Equals(RecordTableEnumerator.b("", key))) return 9217;
            // A matching language gives 1078, otherwise the result is 7177.
            if (region.Equals(RecordTableEnumerator.b("", key))) {
                if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return 1078;
                return 7177;
            }
            // This is the last region test. An unmatched region leaves the block here, and the
            // language stage runs with the language value as passed in, since no refinement block
            // that reassigns it reaches this point.
            if (region.Equals(RecordTableEnumerator.b("", key))) return 12297;
        }
        // Reached when region was absent, empty or unmatched. A null or empty language ends with
        // 0, the same value returned when nothing matches.
        if (language == null || language.Length == 0) return 0;
        // Lower-casing follows the current culture's casing rules, so every test below compares
        // the lower-cased form.
        language = language.ToLower();
        // Most results of this stage are below 256, that is, a low byte with no upper part. The
        // exceptions 1044, 2068, 3098, 2052 and 1077 carry an upper part.
        if (language.Equals(RecordTableEnumerator.b("", key))) return 54;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 1;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 44;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 35;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 2;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 3;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 5;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 6;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 7;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 101;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 8;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 9;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 10;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 37;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 45;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 56;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 41;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 11;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 12;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 86;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 71;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 13;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 57;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 26;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 14;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 43;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 33;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 15;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 16;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 17;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 55;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 63;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 75;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 18;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 87;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 64;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 38;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 39;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 47;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 62;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 78;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 80;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 20;
        // 1044 and 2068 are both results of the region refinement that tests for 2068, so at this
        // stage the language alone selects one of them.
        if (language.Equals(RecordTableEnumerator.b("", key))) return 1044;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 19;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 2068;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 70;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 21;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 22;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 24;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 25;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 79;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 27;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 36;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 28;
        // 3098 is also the script-refined result of one region block above.
        if (language.Equals(RecordTableEnumerator.b("", key))) return 3098;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 29;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 65;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 90;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 73;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 74;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 30;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 31;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 68;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 34;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 32;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 67;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 42;
        // 2052 is returned both here and by a region test. It is in IsSpecialLocaleId's set, as
        // are the results 17 and 18 of this stage.
        if (language.Equals(RecordTableEnumerator.b("", key))) return 2052;
        if (language.Equals(RecordTableEnumerator.b("", key))) return 1077;
        // No language matched, so the result is 0. ToLocaleId uses the same 0 for an unmapped
        // member, and FromLocaleId maps 0 to default(CellKind).
        return 0;
    }
}

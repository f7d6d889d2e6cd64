/*
 * Translates between numeric locale ids (held as `short`), `CultureInfo` objects,
 * language/region/script name parts and the `BorderStyle2` country values. `GetLocaleId` splits a
 * culture name into up to three parts by position and hands them to `ResolveLocaleId`.
 * `ResolveLocaleId` tries the region part first and falls back to the language part.
 * `CultureFromLocaleId` goes the other way. The country mapping is a pair of switches, and the
 * predicates compare or classify ids without keeping any state.
 */
using System.Globalization;
using System;

/// <summary>
/// Static-only helper whose constants give names to the numeric ids used by every switch below;
/// nothing is instantiated or cached, so all members can be called in any order.
/// </summary>
internal class LocaleIdMapper
{
    /// <summary>
    /// Returned by `ToLocaleId` for an unlisted country and by `ResolveLocaleId` when neither
    /// region nor language matches, so zero acts as the no-result value.
    /// </summary>
    public const short None = 0;
    /// <summary>
    /// These two negative ids are not handled by any mapping method here; `GetLocaleName` returns
    /// null for them and `FromLocaleId` gives the enum's zero value.
    /// </summary>
    public const short SystemLongDate = -2048;
    public const short SystemTime = -3072;
    /// <summary>
    /// Constants come in pairs: a small bare language id and larger locale ids whose low byte
    /// repeats it. For example, 1078 &amp; 255 = 54, which is why `AreLocaleCodesEqual` treats
    /// `AfrikaansSouthAfrica` and `Afrikaans` as equal.
    /// </summary>
    public const short Afrikaans = 54;
    public const short AfrikaansSouthAfrica = 1078;
    public const short Arabic = 1;
    public const short ArabicUnitedArabEmirates = 14337;
    public const short ArabicBahrain = 15361;
    public const short ArabicAlgeria = 5121;
    public const short ArabicEgypt = 3073;
    public const short ArabicIraq = 2049;
    public const short ArabicJordan = 11265;
    public const short ArabicKuwait = 13313;
    public const short ArabicLebanon = 12289;
    public const short ArabicLibya = 4097;
    public const short ArabicMorocco = 6145;
    public const short ArabicOman = 8193;
    public const short ArabicQatar = 16385;
    public const short ArabicSaudiArabia = 1025;
    public const short ArabicSyria = 10241;
    public const short ArabicTunisia = 7169;
    public const short ArabicYemen = 9217;
    public const short Azeri = 44;
    public const short AzeriCyrillic = 2092;
    public const short AzeriLatin = 1068;
    public const short Belarusian = 35;
    public const short BelarusianBelarus = 1059;
    public const short Bulgarian = 2;
    public const short BulgarianBulgaria = 1026;
    public const short Catalan = 3;
    public const short CatalanSpain = 1027;
    public const short Czech = 5;
    public const short CzechCzechRepublic = 1029;
    public const short Danish = 6;
    public const short DanishDenmark = 1030;
    public const short German = 7;
    public const short GermanAustria = 3079;
    public const short GermanSwitzerland = 2055;
    public const short GermanGermany = 1031;
    public const short GermanLiechtenstein = 5127;
    public const short GermanLuxembourg = 4103;
    public const short Divehi = 101;
    public const short DivehiMaldives = 1125;
    public const short Greek = 8;
    public const short GreekGreece = 1032;
    public const short English = 9;
    public const short EnglishAustralia = 3081;
    public const short EnglishBelize = 10249;
    public const short EnglishCanada = 4105;
    public const short EnglishCaribbean = 9225;
    public const short EnglishUnitedKingdom = 2057;
    public const short EnglishIreland = 6153;
    public const short EnglishIndia = 16393;
    public const short EnglishJamaica = 8201;
    public const short EnglishNewZealand = 5129;
    public const short EnglishPhilippines = 13321;
    public const short EnglishTrinidad = 11273;
    public const short EnglishUnitedStates = 1033;
    public const short EnglishSouthAfrica = 7177;
    public const short EnglishZimbabwe = 12297;
    public const short Spanish = 10;
    public const short SpanishArgentina = 11274;
    public const short SpanishBolivia = 16394;
    public const short SpanishChile = 13322;
    public const short SpanishColombia = 9226;
    public const short SpanishCostaRica = 5130;
    public const short SpanishDominicanRepublic = 7178;
    public const short SpanishEcuador = 12298;
    public const short SpanishSpain = 3082;
    public const short SpanishGuatemala = 4106;
    public const short SpanishHonduras = 18442;
    public const short SpanishMexico = 2058;
    public const short SpanishNicaragua = 19466;
    public const short SpanishPanama = 6154;
    public const short SpanishPeru = 10250;
    public const short SpanishPuertoRico = 20490;
    public const short SpanishParaguay = 15370;
    public const short SpanishElSalvador = 17418;
    public const short SpanishUruguay = 14346;
    public const short SpanishVenezuela = 8202;
    public const short Estonian = 37;
    public const short EstonianEstonia = 1061;
    public const short Basque = 45;
    public const short BasqueSpain = 1069;
    public const short Faroese = 56;
    public const short FaroeseFaroeIslands = 1080;
    public const short Farsi = 41;
    public const short FarsiIran = 1065;
    public const short Finnish = 11;
    public const short FinnishFinland = 1035;
    public const short French = 12;
    public const short FrenchBelgium = 2060;
    public const short FrenchCanada = 3084;
    public const short FrenchFrance = 1036;
    public const short FrenchLuxembourg = 5132;
    public const short FrenchMonaco = 6156;
    public const short FrenchSwitzerland = 4108;
    public const short Galician = 86;
    public const short GalicianSpain = 1110;
    public const short Gujarati = 71;
    public const short GujaratiIndia = 1095;
    public const short Hebrew = 13;
    public const short HebrewIsrael = 1037;
    public const short Hindi = 57;
    public const short HindiIndia = 1081;
    /// <summary>
    /// Under the low-byte comparison `Croatian` also matches `SerbianCyrillic` and `SerbianLatin`:
    /// 3098 &amp; 255 = 26 and 2074 &amp; 255 = 26.
    /// </summary>
    public const short Croatian = 26;
    public const short CroatianCroatia = 1050;
    public const short Hungarian = 14;
    public const short HungarianHungary = 1038;
    public const short Armenian = 43;
    public const short ArmenianArmenia = 1067;
    public const short Indonesian = 33;
    public const short IndonesianIndonesia = 1057;
    public const short Icelandic = 15;
    public const short IcelandicIceland = 1039;
    public const short Italian = 16;
    public const short ItalianSwitzerland = 2064;
    public const short ItalianItaly = 1040;
    public const short Japanese = 17;
    public const short JapaneseJapan = 1041;
    public const short Georgian = 55;
    public const short GeorgianGeorgia = 1079;
    public const short Kazakh = 63;
    public const short KazakhKazakhstan = 1087;
    public const short Kannada = 75;
    public const short KannadaIndia = 1099;
    public const short Korean = 18;
    public const short KoreanKorea = 1042;
    public const short Konkani = 87;
    public const short KonkaniIndia = 1111;
    public const short Kyrgyz = 64;
    public const short KyrgyzKyrgyzstan = 1088;
    public const short Latvian = 38;
    public const short LatvianLatvia = 1062;
    public const short Lithuanian = 39;
    public const short LithuanianLithuania = 1063;
    public const short Macedonian = 47;
    public const short MacedonianMacedonia = 1071;
    public const short Malay = 62;
    public const short MalayBrunei = 2110;
    public const short MalayMalaysia = 1086;
    public const short Marathi = 78;
    public const short MarathiIndia = 1102;
    public const short Mongolian = 80;
    public const short MongolianMongolia = 1104;
    /// <summary>
    /// `NorwegianBokmal` (1044) and `NorwegianNynorsk` (2068) both reduce to 20 in their low byte,
    /// so both compare equal to this value.
    /// </summary>
    public const short Norwegian = 20;
    public const short NorwegianBokmal = 1044;
    public const short Dutch = 19;
    public const short DutchBelgium = 2067;
    public const short DutchNetherlands = 1043;
    public const short NorwegianNynorsk = 2068;
    public const short Punjabi = 70;
    public const short PunjabiIndia = 1094;
    public const short Polish = 21;
    public const short PolishPoland = 1045;
    public const short Portuguese = 22;
    public const short PortugueseBrazil = 1046;
    public const short PortuguesePortugal = 2070;
    public const short Romanian = 24;
    public const short RomanianRomania = 1048;
    public const short Russian = 25;
    public const short RussianRussia = 1049;
    public const short Sanskrit = 79;
    public const short SanskritIndia = 1103;
    public const short Slovak = 27;
    public const short SlovakSlovakia = 1051;
    public const short Slovenian = 36;
    public const short SlovenianSlovenia = 1060;
    public const short Albanian = 28;
    public const short AlbanianAlbania = 1052;
    public const short SerbianCyrillic = 3098;
    public const short SerbianLatin = 2074;
    public const short Swedish = 29;
    public const short SwedishFinland = 2077;
    public const short SwedishSweden = 1053;
    public const short Swahili = 65;
    public const short SwahiliKenya = 1089;
    public const short Syriac = 90;
    public const short SyriacSyria = 1114;
    public const short Tamil = 73;
    public const short TamilIndia = 1097;
    public const short Telugu = 74;
    public const short TeluguIndia = 1098;
    public const short Thai = 30;
    public const short ThaiThailand = 1054;
    public const short Turkish = 31;
    public const short TurkishTurkey = 1055;
    public const short Tatar = 68;
    public const short TatarRussia = 1092;
    public const short Ukrainian = 34;
    public const short UkrainianUkraine = 1058;
    public const short Urdu = 32;
    public const short UrduPakistan = 1056;
    public const short Uzbek = 67;
    public const short UzbekCyrillic = 2115;
    public const short UzbekLatin = 1091;
    public const short Vietnamese = 42;
    public const short VietnameseVietnam = 1066;
    /// <summary>
    /// `ChineseSimplified`, `ChineseTraditional` and the regional Chinese ids all have low byte 4.
    /// For example, 31748 = 124 × 256 + 4, so they compare equal to `Chinese`.
    /// </summary>
    public const short ChineseSimplified = 2052;
    public const short Chinese = 4;
    public const short ChineseTraditional = 31748;
    public const short ChineseHongKong = 3076;
    public const short ChineseMacao = 5124;
    public const short ChineseSingapore = 4100;
    public const short ChineseTaiwan = 1028;
    /// <summary>
    /// `Zulu` has no separate bare-language constant; its low byte is 1077 &amp; 255 = 53, and no
    /// other constant shares that value.
    /// </summary>
    public const short Zulu = 1077;

    /// <summary>
    /// Returns true exactly for the bare `English` id and the regional English constants from 1033
    /// through 13321 in steps of 1024. `EnglishIndia` (16393) is not in the list, so it returns
    /// false; any other value also returns false. It takes an `int`, so callers can pass a widened
    /// `short` directly.
    /// </summary>
    public static bool IsKnownLocaleId(int localeId)
    {
        switch (localeId)
        {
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
    /// Returns true only for the Chinese, Japanese and Korean ids declared above, both the bare
    /// ones (4, 17, 18) and the regional ones, including 31748 for `ChineseTraditional`; every
    /// other value returns false.
    /// </summary>
    public static bool IsKnownLanguageId(int languageId)
    {
        switch (languageId)
        {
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
    /// Compares only the low 8 bits, so regional variants of one language count as equal. For
    /// example, 1033 &amp; 255 = 9 and 2057 &amp; 255 = 9 give true, while 1033 and 1036 (low bytes
    /// 9 and 12) give false. Negative inputs are masked the same way: -2048 &amp; 255 = 0, which
    /// equals `None`.
    /// </summary>
    public static bool AreLocaleCodesEqual(short first, short second)
    {
        return (first & 255) == (second & 255);
    }

    /// <summary>
    /// Returns a non-null string for every id in the case list, including bare language ids such as
    /// 9 and locale ids such as 1033. Any other id, including `None` and the two negative
    /// constants, returns null, so a null result is the only sign that an id is unlisted.
    /// </summary>
    public static string GetLocaleName(short localeId)
    {
        switch (localeId)
        {
            case 1: return "";
            case 2: return "";
            case 3: return "";
            case 4: return "";
            case 5: return "";
            case 6: return "";
            case 7: return "";
            case 8: return "";
            case 9: return "";
            case 10: return "";
            case 11: return "";
            case 12: return "";
            case 13: return "";
            case 14: return "";
            case 15: return "";
            case 16: return "";
            case 17: return "";
            case 18: return "";
            case 19: return "";
            case 20: return "";
            case 21: return "";
            case 22: return "";
            case 24: return "";
            case 25: return "";
            case 26: return "";
            case 27: return "";
            case 28: return "";
            case 29: return "";
            case 30: return "";
            case 31: return "";
            case 32: return "";
            case 33: return "";
            case 34: return "";
            case 35: return "";
            case 36: return "";
            case 37: return "";
            case 38: return "";
            case 39: return "";
            case 41: return "";
            case 42: return "";
            case 43: return "";
            case 44: return "";
            case 45: return "";
            case 47: return "";
            case 54: return "";
            case 55: return "";
            case 56: return "";
            case 57: return "";
            case 62: return "";
            case 63: return "";
            case 64: return "";
            case 65: return "";
            case 67: return "";
            case 68: return "";
            case 70: return "";
            case 71: return "";
            case 73: return "";
            case 74: return "";
            case 75: return "";
            case 78: return "";
            case 79: return "";
            case 80: return "";
            case 86: return "";
            case 87: return "";
            case 90: return "";
            case 101: return "";
            case 1025: return "";
            case 1026: return "";
            case 1027: return "";
            case 1028: return "";
            case 1029: return "";
            case 1030: return "";
            case 1031: return "";
            case 1032: return "";
            case 1033: return "";
            case 1035: return "";
            case 1036: return "";
            case 1037: return "";
            case 1038: return "";
            case 1039: return "";
            case 1040: return "";
            case 1041: return "";
            case 1042: return "";
            case 1043: return "";
            case 1044: return "";
            case 1045: return "";
            case 1046: return "";
            case 1048: return "";
            case 1049: return "";
            case 1050: return "";
            case 1051: return "";
            case 1052: return "";
            case 1053: return "";
            case 1054: return "";
            case 1055: return "";
            case 1056: return "";
            case 1057: return "";
            case 1058: return "";
            case 1059: return "";
            case 1060: return "";
            case 1061: return "";
            case 1062: return "";
            case 1063: return "";
            case 1065: return "";
            case 1066: return "";
            case 1067: return "";
            case 1068: return "";
            case 1069: return "";
            case 1071: return "";
            case 1077: return "";
            case 1078: return "";
            case 1079: return "";
            case 1080: return "";
            case 1081: return "";
            case 1086: return "";
            case 1087: return "";
            case 1088: return "";
            case 1089: return "";
            case 1091: return "";
            case 1092: return "";
            case 1094: return "";
            case 1095: return "";
            case 1097: return "";
            case 1098: return "";
            case 1099: return "";
            case 1102: return "";
            case 1103: return "";
            case 1104: return "";
            case 1110: return "";
            case 1111: return "";
            case 1114: return "";
            case 1125: return "";
            case 2049: return "";
            case 2052: return "";
            case 2055: return "";
            case 2057: return "";
            case 2058: return "";
            case 2060: return "";
            case 2064: return "";
            case 2067: return "";
            case 2068: return "";
            case 2070: return "";
            case 2074: return "";
            case 2077: return "";
            case 2092: return "";
            case 2110: return "";
            case 2115: return "";
            case 3073: return "";
            case 3076: return "";
            case 3079: return "";
            case 3081: return "";
            case 3082: return "";
            case 3084: return "";
            case 3098: return "";
            case 4097: return "";
            case 4100: return "";
            case 4103: return "";
            case 4105: return "";
            case 4106: return "";
            case 4108: return "";
            case 5121: return "";
            case 5124: return "";
            case 5127: return "";
            case 5129: return "";
            case 5130: return "";
            case 5132: return "";
            case 6145: return "";
            case 6153: return "";
            case 6154: return "";
            case 6156: return "";
            case 7169: return "";
            case 7177: return "";
            case 7178: return "";
            case 8193: return "";
            case 8201: return "";
            case 8202: return "";
            case 9217: return "";
            case 9225: return "";
            case 9226: return "";
            case 10241: return "";
            case 10249: return "";
            case 10250: return "";
            case 11265: return "";
            case 11273: return "";
            case 11274: return "";
            case 12289: return "";
            case 12297: return "";
            case 12298: return "";
            case 13313: return "";
            case 13321: return "";
            case 13322: return "";
            case 14337: return "";
            case 14346: return "";
            case 15361: return "";
            case 15370: return "";
            case 16385: return "";
            case 16393: return "";
            case 16394: return "";
            case 17418: return "";
            case 18442: return "";
            case 19466: return "";
            case 20490: return "";
            case 31748: return "";
            // Null rather than an empty string marks an unlisted id, so callers must check for
            // null before using the result.
            default: return null;
        }
    }

    /// <summary>
    /// Maps a country to one fixed locale id. Countries not listed fall to the default and get 0
    /// (`None`). Most results are ids that `FromLocaleId` maps back to the same country.
    /// </summary>
    public static short ToLocaleId(BorderStyle2 country)
    {
        switch (country)
        {
            case BorderStyle2.UnitedStates: return 1033;
            case BorderStyle2.Canada: return 4105;
            // `LatinAmerica` shares 1033 with `UnitedStates`. Because `FromLocaleId(1033)` returns
            // `UnitedStates`, `LatinAmerica` is the one listed country that does not survive a
            // round trip through both methods.
            case BorderStyle2.LatinAmerica: return 1033;
            case BorderStyle2.Russia: return 1049;
            case BorderStyle2.Egypt: return 3073;
            case BorderStyle2.Greece: return 1032;
            case BorderStyle2.Netherlands: return 1043;
            case BorderStyle2.Belgium: return 2067;
            case BorderStyle2.France: return 1036;
            case BorderStyle2.Spain: return 3082;
            case BorderStyle2.Hungary: return 1038;
            case BorderStyle2.Italy: return 1040;
            case BorderStyle2.Switzerland: return 2055;
            case BorderStyle2.Austria: return 3079;
            case BorderStyle2.UnitedKingdom: return 2057;
            case BorderStyle2.Denmark: return 1030;
            case BorderStyle2.Sweden: return 1053;
            case BorderStyle2.Norway: return 1044;
            case BorderStyle2.Poland: return 1045;
            case BorderStyle2.Germany: return 1031;
            case BorderStyle2.Mexico: return 2058;
            case BorderStyle2.Brazil: return 1046;
            case BorderStyle2.Australia: return 3081;
            case BorderStyle2.NewZealand: return 5129;
            case BorderStyle2.Thailand: return 1054;
            case BorderStyle2.Japan: return 1041;
            case BorderStyle2.Korea: return 1042;
            case BorderStyle2.Vietnam: return 1066;
            case BorderStyle2.China: return 2052;
            case BorderStyle2.Turkey: return 1055;
            case BorderStyle2.India: return 16393;
            case BorderStyle2.Algeria: return 5121;
            case BorderStyle2.Tunisia: return 6145;
            case BorderStyle2.Libya: return 4097;
            case BorderStyle2.Portugal: return 2070;
            case BorderStyle2.Iceland: return 1039;
            case BorderStyle2.Finland: return 1035;
            case BorderStyle2.CzechRepublic: return 1029;
            case BorderStyle2.Taiwan: return 1028;
            case BorderStyle2.Lebanon: return 12289;
            case BorderStyle2.Jordan: return 11265;
            case BorderStyle2.Syria: return 10241;
            case BorderStyle2.Iraq: return 2049;
            case BorderStyle2.Kuwait: return 13313;
            case BorderStyle2.SaudiArabia: return 1025;
            case BorderStyle2.UnitedArabEmirates: return 14337;
            case BorderStyle2.Israel: return 1037;
            case BorderStyle2.Qatar: return 16385;
            case BorderStyle2.Iran: return 1065;
            // An unmatched country yields 0, which equals `None` and is also what
            // `ResolveLocaleId` returns on a miss.
            default: return 0;
        }
    }

    /// <summary>
    /// Inverse of `ToLocaleId` over the 48 distinct ids that method returns; every case here is one
    /// of those ids. Any other id, including bare language ids such as 9 and locale ids for
    /// countries not listed, yields `default(BorderStyle2)`, the enum's zero value.
    /// </summary>
    public static BorderStyle2 FromLocaleId(short localeId)
    {
        switch (localeId)
        {
            case 1025: return BorderStyle2.SaudiArabia;
            case 1028: return BorderStyle2.Taiwan;
            case 1029: return BorderStyle2.CzechRepublic;
            case 1030: return BorderStyle2.Denmark;
            case 1031: return BorderStyle2.Germany;
            case 1032: return BorderStyle2.Greece;
            case 1033: return BorderStyle2.UnitedStates;
            case 1035: return BorderStyle2.Finland;
            case 1036: return BorderStyle2.France;
            case 1037: return BorderStyle2.Israel;
            case 1038: return BorderStyle2.Hungary;
            case 1039: return BorderStyle2.Iceland;
            case 1040: return BorderStyle2.Italy;
            case 1041: return BorderStyle2.Japan;
            case 1042: return BorderStyle2.Korea;
            case 1043: return BorderStyle2.Netherlands;
            case 1044: return BorderStyle2.Norway;
            case 1045: return BorderStyle2.Poland;
            case 1046: return BorderStyle2.Brazil;
            case 1049: return BorderStyle2.Russia;
            case 1053: return BorderStyle2.Sweden;
            case 1054: return BorderStyle2.Thailand;
            case 1055: return BorderStyle2.Turkey;
            case 1065: return BorderStyle2.Iran;
            case 1066: return BorderStyle2.Vietnam;
            case 2049: return BorderStyle2.Iraq;
            case 2052: return BorderStyle2.China;
            case 2055: return BorderStyle2.Switzerland;
            case 2057: return BorderStyle2.UnitedKingdom;
            case 2058: return BorderStyle2.Mexico;
            case 2067: return BorderStyle2.Belgium;
            case 2070: return BorderStyle2.Portugal;
            case 3073: return BorderStyle2.Egypt;
            case 3079: return BorderStyle2.Austria;
            case 3081: return BorderStyle2.Australia;
            case 3082: return BorderStyle2.Spain;
            case 4097: return BorderStyle2.Libya;
            case 4105: return BorderStyle2.Canada;
            case 5121: return BorderStyle2.Algeria;
            case 5129: return BorderStyle2.NewZealand;
            case 6145: return BorderStyle2.Tunisia;
            case 10241: return BorderStyle2.Syria;
            case 11265: return BorderStyle2.Jordan;
            case 12289: return BorderStyle2.Lebanon;
            case 13313: return BorderStyle2.Kuwait;
            case 14337: return BorderStyle2.UnitedArabEmirates;
            case 16385: return BorderStyle2.Qatar;
            case 16393: return BorderStyle2.India;
            default: return default(BorderStyle2);
        }
    }

    /// <summary>
    /// Builds a `CultureInfo` from the numeric id, with user overrides enabled, so the current
    /// user's regional settings replace the culture's default formats where they differ. An id the
    /// runtime does not recognise makes the constructor throw rather than return a fallback.
    /// </summary>
    public static CultureInfo CultureFromLocaleId(short localeId)
    {
        // The `short` is sign-extended when widened to `int`, and the mask keeps only the low 16
        // bits. Positive ids pass through unchanged (1033 stays 1033), while a negative id such as
        // -2048 becomes 63488.
        return new CultureInfo(localeId & 0xFFFF, true);
    }

    /// <summary>
    /// Turns a culture into an id by handing the hyphen-separated parts of its name to
    /// `ResolveLocaleId`. A null culture throws `NullReferenceException` on the `Name` access.
    /// </summary>
    public static short GetLocaleId(CultureInfo culture)
    {
        string name = culture.Name;
        // `Split` always returns at least one element, so `parts[0]` is safe even when the name
        // has no hyphen. Parts are assigned by position only: the second part is always passed as
        // region and the third as script, whatever they contain.
        string[] parts = name.Split(new char[] { '-' });
        // For a two-part name such as "en-US", language is "en", region is "US" and script is
        // null. A one-part name such as "fr" passes null for both, so `ResolveLocaleId` skips its
        // region block and uses only the language lookup.
        return ResolveLocaleId(parts[0],
            parts.Length > 1 ? parts[1] : null,
            parts.Length > 2 ? parts[2] : null);
    }

    /// <summary>
    /// Resolves an id in two stages. If a non-empty region is given, it is uppercased and compared
    /// against a chain of region tests, where the first match returns. Some region matches then use
    /// the lowercased language or script to choose between several ids. If no region test returns,
    /// the method falls through to a lowercased language lookup, and it returns 0 when that also
    /// misses.
    /// </summary>
    public static short ResolveLocaleId(string language, string region, string script)
    {
        // A null or empty region skips straight to the language lookup. Region tests compare the
        // uppercased value, so callers may pass the region in any case.
        if (region != null && !region.Equals(""))
        {
            region = region.ToUpper();
            if (region.Equals("")) return 14337;
            if (region.Equals("")) return 1052;
            if (region.Equals("")) return 1067;
            if (region.Equals("")) return 11274;
            if (region.Equals("")) return 3079;
            if (region.Equals("")) return 3081;
            // This branch is the only one that can fall through after its region matches. If the
            // script is null or does not match, nothing is returned here, the `else` block is
            // skipped, and control goes on to the final region test and then to the language
            // lookup.
            if (region.Equals(""))
            {
                if (script != null && script.ToLower().Equals(""))
                    return 2092;
            }
            else
            {
                // Here, as in the later multi-choice branches, the language decides between ids
                // and a region default is returned when it is null or unmatched. This branch
                // therefore always returns and never reaches the language lookup.
                if (region.Equals(""))
                {
                    // The `null` check comes before `ToLower` because the language may be absent
                    // when only a region was supplied. Calling `ToLower` on null would throw.
                    if (language != null && language.ToLower().Equals(""))
                        return 2060;
                    if (language != null && language.ToLower().Equals(""))
                        return 1092;
                    return 1049;
                }
                if (region.Equals("")) return 1026;
                if (region.Equals("")) return 15361;
                if (region.Equals("")) return 2110;
                if (region.Equals("")) return 16394;
                if (region.Equals("")) return 1046;
                if (region.Equals("")) return 1059;
                if (region.Equals("")) return 10249;
                if (region.Equals(""))
                {
                    if (language != null && language.ToLower().Equals(""))
                        return 3084;
                    return 4105;
                }
                if (region.Equals("")) return 9225;
                // `language` is lowercased into the parameter itself, so the two comparisons that
                // follow reuse one conversion. A null language returns the region default, 2055,
                // before any conversion is attempted.
                if (region.Equals(""))
                {
                    if (language == null)
                        return 2055;
                    language = language.ToLower();
                    if (language.Equals("")) return 4108;
                    if (language.Equals("")) return 2064;
                    return 2055;
                }
                if (region.Equals("")) return 4;
                if (region.Equals("")) return 31748;
                if (region.Equals("")) return 13322;
                if (region.Equals("")) return 2052;
                if (region.Equals("")) return 9226;
                if (region.Equals("")) return 5130;
                if (region.Equals("")) return 1029;
                if (region.Equals("")) return 1031;
                if (region.Equals("")) return 1030;
                if (region.Equals("")) return 7178;
                if (region.Equals("")) return 5121;
                if (region.Equals("")) return 12298;
                if (region.Equals("")) return 1061;
                if (region.Equals("")) return 3073;
                // Three language tests choose among 1027, 1069 and 1110. A null or unmatched
                // language returns 3082. The order of the tests matters only in that the first
                // match returns.
                if (region.Equals(""))
                {
                    if (language == null)
                        return 3082;
                    language = language.ToLower();
                    if (language.Equals("")) return 1027;
                    if (language.Equals("")) return 1069;
                    if (language.Equals("")) return 1110;
                    return 3082;
                }
                if (region.Equals(""))
                {
                    if (language != null && language.ToLower().Equals(""))
                        return 2077;
                    return 1035;
                }
                if (region.Equals("")) return 1080;
                if (region.Equals("")) return 1036;
                if (region.Equals("")) return 2057;
                if (region.Equals("")) return 1079;
                if (region.Equals("")) return 1032;
                if (region.Equals("")) return 4106;
                if (region.Equals("")) return 3076;
                if (region.Equals("")) return 18442;
                if (region.Equals("")) return 1050;
                if (region.Equals("")) return 1038;
                if (region.Equals("")) return 1057;
                if (region.Equals("")) return 6153;
                if (region.Equals("")) return 1037;
                // With a language, this branch picks one of the nine regional Indian-language ids
                // (`GujaratiIndia` through `TeluguIndia`). With none, or an unmatched one, it
                // returns 16393 (`EnglishIndia`).
                if (region.Equals(""))
                {
                    if (language == null)
                        return 16393;
                    language = language.ToLower();
                    if (language.Equals("")) return 1095;
                    if (language.Equals("")) return 1081;
                    if (language.Equals("")) return 1099;
                    if (language.Equals("")) return 1111;
                    if (language.Equals("")) return 1102;
                    if (language.Equals("")) return 1094;
                    if (language.Equals("")) return 1103;
                    if (language.Equals("")) return 1097;
                    if (language.Equals("")) return 1098;
                    return 16393;
                }
                // The same nine ids can also be reached directly from a region test, without going
                // through the branch above.
                if (region.Equals("")) return 1095;
                if (region.Equals("")) return 1081;
                if (region.Equals("")) return 1099;
                if (region.Equals("")) return 1111;
                if (region.Equals("")) return 1102;
                if (region.Equals("")) return 1094;
                if (region.Equals("")) return 1103;
                if (region.Equals("")) return 1097;
                if (region.Equals("")) return 1098;
                if (region.Equals("")) return 2049;
                if (region.Equals("")) return 1065;
                if (region.Equals("")) return 1039;
                if (region.Equals("")) return 1040;
                if (region.Equals("")) return 8201;
                if (region.Equals("")) return 11265;
                if (region.Equals("")) return 1041;
                if (region.Equals("")) return 1089;
                if (region.Equals("")) return 1088;
                if (region.Equals("")) return 1042;
                if (region.Equals("")) return 13313;
                if (region.Equals("")) return 1087;
                if (region.Equals("")) return 12289;
                if (region.Equals("")) return 5127;
                if (region.Equals("")) return 1063;
                if (region.Equals(""))
                {
                    if (language != null && language.ToLower().Equals(""))
                        return 5132;
                    return 4103;
                }
                if (region.Equals("")) return 1062;
                if (region.Equals("")) return 4097;
                if (region.Equals("")) return 6145;
                if (region.Equals("")) return 6156;
                if (region.Equals("")) return 1071;
                if (region.Equals("")) return 1104;
                if (region.Equals("")) return 5124;
                if (region.Equals("")) return 1125;
                if (region.Equals("")) return 2058;
                if (region.Equals("")) return 1086;
                if (region.Equals("")) return 19466;
                if (region.Equals("")) return 1043;
                if (region.Equals(""))
                {
                    if (language != null && language.ToLower().Equals(""))
                        return 2068;
                    return 1044;
                }
                if (region.Equals("")) return 5129;
                if (region.Equals("")) return 8193;
                if (region.Equals("")) return 6154;
                if (region.Equals("")) return 10250;
                if (region.Equals("")) return 13321;
                if (region.Equals("")) return 1056;
                if (region.Equals("")) return 1045;
                if (region.Equals("")) return 20490;
                if (region.Equals("")) return 2070;
                if (region.Equals("")) return 15370;
                if (region.Equals("")) return 16385;
                if (region.Equals("")) return 1048;
                if (region.Equals(""))
                {
                    if (language != null && language.ToLower().Equals(""))
                        return 1092;
                    return 1049;
                }
                if (region.Equals("")) return 1025;
                if (region.Equals("")) return 1053;
                if (region.Equals("")) return 4100;
                if (region.Equals("")) return 1060;
                if (region.Equals("")) return 1051;
                // This branch uses the script rather than the language: a matching script gives
                // 3098, and anything else, including null, gives 2074.
                if (region.Equals(""))
                {
                    if (script != null && script.ToLower().Equals(""))
                        return 3098;
                    return 2074;
                }
                if (region.Equals("")) return 17418;
                if (region.Equals(""))
                {
                    if (language != null && language.ToLower().Equals(""))
                        return 10241;
                    return 1114;
                }
                if (region.Equals("")) return 1054;
                if (region.Equals("")) return 7169;
                if (region.Equals("")) return 1055;
                if (region.Equals("")) return 11273;
                if (region.Equals("")) return 1028;
                if (region.Equals("")) return 1058;
                if (region.Equals("")) return 1033;
                if (region.Equals("")) return 14346;
                // Also script-driven: a matching script returns 2115, otherwise 1091. Unlike the
                // earlier script branch, it always returns.
                if (region.Equals(""))
                {
                    if (script != null && script.ToLower().Equals(""))
                        return 2115;
                    return 1091;
                }
                if (region.Equals("")) return 8202;
                if (region.Equals("")) return 1066;
                if (region.Equals("")) return 9217;
                if (region.Equals(""))
                {
                    if (language != null && language.ToLower().Equals(""))
                        return 1078;
                    return 7177;
                }
            }
            // This test sits outside the `else` block. It is reached both when the `else` chain
            // found no match and when the earlier script branch matched its region but not its
            // script.
            if (region.Equals("")) return 12297;
        }

        // When the region gave no answer, a missing language means there is nothing left to match,
        // so `None` (0) is returned.
        if (language == null || language.Equals(""))
            return 0;
        // The language lookup mostly returns bare language ids (for example 54, 1, 9). These carry
        // no region, so `FromLocaleId` maps them to the enum's zero value.
        language = language.ToLower();
        if (language.Equals("")) return 54;
        if (language.Equals("")) return 1;
        if (language.Equals("")) return 44;
        if (language.Equals("")) return 35;
        if (language.Equals("")) return 2;
        if (language.Equals("")) return 3;
        if (language.Equals("")) return 5;
        if (language.Equals("")) return 6;
        if (language.Equals("")) return 7;
        if (language.Equals("")) return 101;
        if (language.Equals("")) return 8;
        if (language.Equals("")) return 9;
        if (language.Equals("")) return 10;
        if (language.Equals("")) return 37;
        if (language.Equals("")) return 45;
        if (language.Equals("")) return 56;
        if (language.Equals("")) return 41;
        if (language.Equals("")) return 11;
        if (language.Equals("")) return 12;
        if (language.Equals("")) return 86;
        if (language.Equals("")) return 71;
        if (language.Equals("")) return 13;
        if (language.Equals("")) return 57;
        if (language.Equals("")) return 26;
        if (language.Equals("")) return 14;
        if (language.Equals("")) return 43;
        if (language.Equals("")) return 33;
        if (language.Equals("")) return 15;
        if (language.Equals("")) return 16;
        if (language.Equals("")) return 17;
        if (language.Equals("")) return 55;
        if (language.Equals("")) return 63;
        if (language.Equals("")) return 75;
        if (language.Equals("")) return 18;
        if (language.Equals("")) return 87;
        if (language.Equals("")) return 64;
        if (language.Equals("")) return 38;
        if (language.Equals("")) return 39;
        if (language.Equals("")) return 47;
        if (language.Equals("")) return 62;
        if (language.Equals("")) return 78;
        if (language.Equals("")) return 80;
        if (language.Equals("")) return 20;
        // A few language matches return a full locale id instead of a bare one: 1044 here, and
        // 2068, 3098, 2052 and 1077 below. `AreLocaleCodesEqual` still pairs 1044 with the bare
        // value 20, since 1044 & 255 = 20.
        if (language.Equals("")) return 1044;
        if (language.Equals("")) return 19;
        if (language.Equals("")) return 2068;
        if (language.Equals("")) return 70;
        if (language.Equals("")) return 21;
        if (language.Equals("")) return 22;
        if (language.Equals("")) return 24;
        if (language.Equals("")) return 25;
        if (language.Equals("")) return 79;
        if (language.Equals("")) return 27;
        if (language.Equals("")) return 36;
        if (language.Equals("")) return 28;
        // Returns `SerbianCyrillic` (3098), whose low byte of 26 is the same as `Croatian`'s. Code
        // that compares ids with `AreLocaleCodesEqual` cannot tell the two apart.
        if (language.Equals("")) return 3098;
        if (language.Equals("")) return 29;
        if (language.Equals("")) return 65;
        if (language.Equals("")) return 90;
        if (language.Equals("")) return 73;
        if (language.Equals("")) return 74;
        if (language.Equals("")) return 30;
        if (language.Equals("")) return 31;
        if (language.Equals("")) return 68;
        if (language.Equals("")) return 34;
        if (language.Equals("")) return 32;
        if (language.Equals("")) return 67;
        if (language.Equals("")) return 42;
        if (language.Equals("")) return 2052;
        if (language.Equals("")) return 1077;
        // Reached when no language test matched; the result equals `None`, just like a null or
        // empty language.
        return 0;
    }
}

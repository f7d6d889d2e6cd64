// Written from its callers (UnitConverter.ToListPatternType/FromListPatternType, ListStyleParser): the list number format codes,
// ECMA-376 ST_NumberFormat in alphabetical order (the code's own tables: 13 = decimal -> Arabic, 48 = none, 61 = upperRoman).
internal enum NumberFormatType
{
    const_0 = 0,    // aiueo
    const_1 = 1,    // aiueoFullWidth
    const_2 = 2,    // arabicAbjad
    const_3 = 3,    // arabicAlpha
    const_5 = 5,    // bullet
    const_6 = 6,    // cardinalText
    const_7 = 7,    // chicago
    const_8 = 8,    // chineseCounting
    const_9 = 9,    // chineseCountingThousand
    const_10 = 10,  // chineseLegalSimplified
    const_13 = 13,  // decimal
    const_14 = 14,  // decimalEnclosedCircle
    const_15 = 15,  // decimalEnclosedCircleChinese
    const_16 = 16,  // decimalEnclosedFullstop
    const_18 = 18,  // decimalFullWidth
    const_19 = 19,  // decimalFullWidth2
    const_20 = 20,  // decimalHalfWidth
    const_24 = 24,  // hebrew1
    const_25 = 25,  // hebrew2
    const_31 = 31,  // ideographDigital
    const_32 = 32,  // ideographEnclosedCircle
    const_33 = 33,  // ideographLegalTraditional
    const_34 = 34,  // ideographTraditional
    const_35 = 35,  // ideographZodiac
    const_36 = 36,  // ideographZodiacTraditional
    const_37 = 37,  // iroha
    const_38 = 38,  // irohaFullWidth
    const_39 = 39,  // japaneseCounting
    const_40 = 40,  // japaneseDigitalTenThousand
    const_41 = 41,  // japaneseLegal
    const_42 = 42,  // koreanCounting
    const_43 = 43,  // koreanDigital
    const_44 = 44,  // koreanDigital2
    const_45 = 45,  // koreanLegal
    const_46 = 46,  // lowerLetter
    const_47 = 47,  // lowerRoman
    const_48 = 48,  // none
    const_49 = 49,  // numberInDash
    const_50 = 50,  // ordinal
    const_51 = 51,  // ordinalText
    const_54 = 54,  // taiwaneseCounting
    const_55 = 55,  // taiwaneseCountingThousand
    const_56 = 56,  // taiwaneseDigital
    const_60 = 60,  // upperLetter
    const_61 = 61   // upperRoman
}

/*
 * Declares the integer enumerations the program shares, with no other code. Most are plain lists
 * of named values. The ones marked [Flags], and those with Mask or All members, are bit fields:
 * callers combine them with | and take them apart with &. Several names are aliases for another
 * member's value, such as the Default members, so one value can carry more than one name.
 * SaveOptions supplies the mode that IComStreamHandler passes to COM property-set storage,
 * ExportFlags is the argument of IComStorageAccess.SetFlags, and ImageStyle is the type of
 * TabStopInfo.StyleId.
 */
using System;

/// <summary>
/// Has one member for every integer from 64 to 235, 172 in all, with no gaps. A cast from an int
/// outside that range still compiles and runs, and only Enum.IsDefined tells such a value apart.
/// </summary>
internal enum ValueCode : int {
    Code64 = 64,
    Code65 = 65,
    Code66 = 66,
    Code67 = 67,
    Code68 = 68,
    Code69 = 69,
    Code70 = 70,
    Code71 = 71,
    Code72 = 72,
    Code73 = 73,
    Code74 = 74,
    Code75 = 75,
    Code76 = 76,
    Code77 = 77,
    Code78 = 78,
    Code79 = 79,
    Code80 = 80,
    Code81 = 81,
    Code82 = 82,
    Code83 = 83,
    Code84 = 84,
    Code85 = 85,
    Code86 = 86,
    Code87 = 87,
    Code88 = 88,
    Code89 = 89,
    Code90 = 90,
    Code91 = 91,
    Code92 = 92,
    Code93 = 93,
    Code94 = 94,
    Code95 = 95,
    Code96 = 96,
    Code97 = 97,
    Code98 = 98,
    Code99 = 99,
    Code100 = 100,
    Code101 = 101,
    Code102 = 102,
    Code103 = 103,
    Code104 = 104,
    Code105 = 105,
    Code106 = 106,
    Code107 = 107,
    Code108 = 108,
    Code109 = 109,
    Code110 = 110,
    Code111 = 111,
    Code112 = 112,
    Code113 = 113,
    Code114 = 114,
    Code115 = 115,
    Code116 = 116,
    Code117 = 117,
    Code118 = 118,
    Code119 = 119,
    Code120 = 120,
    Code121 = 121,
    Code122 = 122,
    Code123 = 123,
    Code124 = 124,
    Code125 = 125,
    Code126 = 126,
    Code127 = 127,
    Code128 = 128,
    Code129 = 129,
    Code130 = 130,
    Code131 = 131,
    Code132 = 132,
    Code133 = 133,
    Code134 = 134,
    Code135 = 135,
    Code136 = 136,
    Code137 = 137,
    Code138 = 138,
    Code139 = 139,
    Code140 = 140,
    Code141 = 141,
    Code142 = 142,
    Code143 = 143,
    Code144 = 144,
    Code145 = 145,
    Code146 = 146,
    Code147 = 147,
    Code148 = 148,
    Code149 = 149,
    Code150 = 150,
    Code151 = 151,
    Code152 = 152,
    Code153 = 153,
    Code154 = 154,
    Code155 = 155,
    Code156 = 156,
    Code157 = 157,
    Code158 = 158,
    Code159 = 159,
    Code160 = 160,
    Code161 = 161,
    Code162 = 162,
    Code163 = 163,
    Code164 = 164,
    Code165 = 165,
    Code166 = 166,
    Code167 = 167,
    Code168 = 168,
    Code169 = 169,
    Code170 = 170,
    Code171 = 171,
    Code172 = 172,
    Code173 = 173,
    Code174 = 174,
    Code175 = 175,
    Code176 = 176,
    Code177 = 177,
    Code178 = 178,
    Code179 = 179,
    Code180 = 180,
    Code181 = 181,
    Code182 = 182,
    Code183 = 183,
    Code184 = 184,
    Code185 = 185,
    Code186 = 186,
    Code187 = 187,
    Code188 = 188,
    Code189 = 189,
    Code190 = 190,
    Code191 = 191,
    Code192 = 192,
    Code193 = 193,
    Code194 = 194,
    Code195 = 195,
    Code196 = 196,
    Code197 = 197,
    Code198 = 198,
    Code199 = 199,
    Code200 = 200,
    Code201 = 201,
    Code202 = 202,
    Code203 = 203,
    Code204 = 204,
    Code205 = 205,
    Code206 = 206,
    Code207 = 207,
    Code208 = 208,
    Code209 = 209,
    Code210 = 210,
    Code211 = 211,
    Code212 = 212,
    Code213 = 213,
    Code214 = 214,
    Code215 = 215,
    Code216 = 216,
    Code217 = 217,
    Code218 = 218,
    Code219 = 219,
    Code220 = 220,
    Code221 = 221,
    Code222 = 222,
    Code223 = 223,
    Code224 = 224,
    Code225 = 225,
    Code226 = 226,
    Code227 = 227,
    Code228 = 228,
    Code229 = 229,
    Code230 = 230,
    Code231 = 231,
    Code232 = 232,
    Code233 = 233,
    Code234 = 234,
    Code235 = 235,
}

/// <summary>
/// Packs two flags and a 14-bit number into one int: Locked is bit 15, Protected is bit 14 and
/// ValueMask covers the low 14 bits (0x3FFF). For example, 0xC005 has both flags set, and 0xC005
/// &amp; ValueMask gives 5.
/// </summary>
[Flags]
internal enum FieldFlags : int {
    Locked = 32768,
    Protected = 16384,
    ValueMask = 16383,
}

/// <summary>
/// This enum is not marked [Flags], yet ReadWrite (3) equals Read | Write, so combining those two
/// gives a value equal to ReadWrite. Default and None are the same value, 0, which is also
/// default(ProcessingMode).
/// </summary>
internal enum ProcessingMode : int {
    None = 0,
    Read = 1,
    Write = 2,
    ReadWrite = 3,
    Append = 4,
    Default = 0,
}

/// <summary>
/// Numbering starts at 1, so default(ExportOption), which is 0, has no name.
/// </summary>
internal enum ExportOption : int {
    Embed = 1,
    Link = 2,
}

/// <summary>
/// Names the seven low bits, 1 through 64. A higher bit set in a value survives casts and masks but
/// has no name, and ToString then prints the whole value as a number.
/// </summary>
[Flags]
internal enum PrintFlags : int {
    Bit6 = 64,
    Bit5 = 32,
    Bit4 = 16,
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
}

internal enum ColumnAlignment : int {
    Left = 0,
    Center = 1,
    Right = 2,
    Justify = 3,
    Distribute = 4,
}

internal enum LayoutMode : int {
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    Mode4 = 4,
    Mode5 = 5,
    Mode6 = 6,
    Mode7 = 7,
    Mode8 = 8,
}

internal enum PageOrientation2 : int {
    Portrait = 0,
    Landscape = 1,
    Auto = 2,
}

internal enum TableAlignment : int {
    Left = 0,
    Center = 1,
    Right = 2,
    Inside = 3,
    Outside = 4,
}

/// <summary>
/// The values are sparse: besides None (0), only 101, 356 and the listed numbers from 529 to 555
/// have names. Comparisons such as level &gt;= Level530 work on the underlying ints.
/// </summary>
internal enum CompatibilityLevel : int {
    None = 0,
    Level101 = 101,
    Level356 = 356,
    Level529 = 529,
    Level530 = 530,
    Level531 = 531,
    Level532 = 532,
    Level533 = 533,
    Level534 = 534,
    Level535 = 535,
    Level536 = 536,
    Level546 = 546,
    Level547 = 547,
    Level548 = 548,
    Level555 = 555,
}

/// <summary>
/// Default aliases None (0), so Enum.GetName(0) may return either name. A switch may list only one
/// of them, because two case labels with the same constant do not compile.
/// </summary>
internal enum ViewMode : int {
    None = 0,
    Print = 1,
    Outline = 2,
    Master = 3,
    Normal = 4,
    Web = 5,
    Default = 0,
}

internal enum LineSpacingRule2 : int {
    Auto = 0,
    AtLeast = 1,
    Exactly = 2,
    Multiple = 3,
    Default = 0,
}

/// <summary>
/// Holds two runs of values, 320 to 336 and 378 to 383; the numbers between the runs have no
/// member.
/// </summary>
internal enum ShapeType2 : int {
    Kind320 = 320,
    Kind321 = 321,
    Kind322 = 322,
    Kind323 = 323,
    Kind324 = 324,
    Kind325 = 325,
    Kind326 = 326,
    Kind327 = 327,
    Kind328 = 328,
    Kind329 = 329,
    Kind330 = 330,
    Kind331 = 331,
    Kind332 = 332,
    Kind333 = 333,
    Kind334 = 334,
    Kind335 = 335,
    Kind336 = 336,
    Kind378 = 378,
    Kind379 = 379,
    Kind380 = 380,
    Kind381 = 381,
    Kind382 = 382,
    Kind383 = 383,
}

/// <summary>
/// The only member, 32772, is 0x8004 in hex, so it has bits 15 and 2 set.
/// </summary>
internal enum ContentControlFlags : int {
    Default = 32772,
}

internal enum TextDirection2 : int {
    LeftToRight = 0,
    RightToLeft = 1,
    Vertical = 2,
}

/// <summary>
/// Packs a group into bits 16 to 23 (GroupMask, 0xFF0000) and a level into the low 16 bits
/// (LevelMask, 0xFFFF), and each GroupNLevelM member is Group N plus Level M. For example,
/// Group2Level3 is 131075 (0x20003): masking with GroupMask gives Group2 (131072), and masking with
/// LevelMask gives Level3 (3). None (0) has neither part. The enum lacks [Flags], but &amp; and |
/// still work on it.
/// </summary>
internal enum ImageCompression : int {
    None = 0,
    Group1Level1 = 65537,
    Group1Level2 = 65538,
    Group1Level3 = 65539,
    Group1Level4 = 65540,
    Group2Level1 = 131073,
    Group2Level2 = 131074,
    Group2Level3 = 131075,
    Group2Level4 = 131076,
    GroupMask = 16711680,
    Group1 = 65536,
    Group2 = 131072,
    LevelMask = 65535,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
}

/// <summary>
/// Dirty, value 1, is the only named bit; 0 means no flag is set.
/// </summary>
[Flags]
internal enum FieldUpdateFlags : int {
    Dirty = 1,
}

internal enum WrapStyle : int {
    None = 0,
    Square = 1,
    Tight = 2,
    Through = 3,
    TopBottom = 4,
    Default = 0,
}

internal enum BreakType2 : int {
    Line = 0,
    Page = 1,
    Column = 2,
    Section = 3,
}

/// <summary>
/// Default aliases Single (1), not None. So default(BorderType2), like any zeroed field, is None
/// rather than Default.
/// </summary>
internal enum BorderType2 : int {
    None = 0,
    Single = 1,
    Double = 2,
    Dotted = 3,
    Dashed = 4,
    Thick = 5,
    Default = 1,
}

/// <summary>
/// Holds two runs of values, 832 to 837 and 889 to 895.
/// </summary>
internal enum StyleType2 : int {
    Style832 = 832,
    Style833 = 833,
    Style834 = 834,
    Style835 = 835,
    Style836 = 836,
    Style837 = 837,
    Style889 = 889,
    Style890 = 890,
    Style891 = 891,
    Style892 = 892,
    Style893 = 893,
    Style894 = 894,
    Style895 = 895,
}

/// <summary>
/// The named bits fall into two groups, bits 0 to 3 and bits 16 to 19; a mask of 0xF or 0xF0000
/// separates them. For example, 0x30005 holds Bit0, Bit2, Bit16 and Bit17.
/// </summary>
[Flags]
internal enum SectionPartFlags : int {
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit16 = 65536,
    Bit17 = 131072,
    Bit18 = 262144,
    Bit19 = 524288,
}

/// <summary>
/// Numbering starts at 1, so 0, the default value, names no merge state.
/// </summary>
internal enum CellMergeState : int {
    HorizontalStart = 1,
    HorizontalContinue = 2,
    VerticalStart = 3,
    VerticalContinue = 4,
}

/// <summary>
/// Has twelve single-bit members, Bit0 to Bit11 (1 to 2048), plus None; together the bits fill
/// 0xFFF.
/// </summary>
[Flags]
internal enum ParagraphOptions : int {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 16,
    Bit5 = 32,
    Bit6 = 64,
    Bit7 = 128,
    Bit8 = 256,
    Bit9 = 512,
    Bit10 = 1024,
    Bit11 = 2048,
}

/// <summary>
/// The members are declared out of numeric order. Order does not affect their values, and
/// Enum.GetValues returns them sorted by value.
/// </summary>
internal enum PictureFormatCode : int {
    Format26625 = 26625,
    Format26126 = 26126,
    Format26127 = 26127,
    Format26128 = 26128,
}

internal enum FieldResultType : int {
    Text = 0,
    Number = 1,
    Date = 2,
}

internal enum OutlineLevel2 : int {
    Body = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
}

internal enum RevisionType : int {
    None = 0,
    Insert = 1,
    Delete = 2,
    Format = 3,
    Move = 4,
    Property = 5,
}

/// <summary>
/// Has nine single bits, 1 to 256, whose union is 0x1FF; any bit above that has no name.
/// </summary>
[Flags]
internal enum TableBorderFlags : int {
    Bit8 = 256,
    Bit7 = 128,
    Bit6 = 64,
    Bit5 = 32,
    Bit4 = 16,
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
}

internal enum OrderKind : int {
    Ascending = 0,
    Descending = 1,
}

/// <summary>
/// Runs from 1 to 70 except 29, which has no member, so Enum.IsDefined returns false for it. The
/// default, 0, has no name either.
/// </summary>
internal enum ListLevelNumber2 : int {
    Number1 = 1,
    Number2 = 2,
    Number3 = 3,
    Number4 = 4,
    Number5 = 5,
    Number6 = 6,
    Number7 = 7,
    Number8 = 8,
    Number9 = 9,
    Number10 = 10,
    Number11 = 11,
    Number12 = 12,
    Number13 = 13,
    Number14 = 14,
    Number15 = 15,
    Number16 = 16,
    Number17 = 17,
    Number18 = 18,
    Number19 = 19,
    Number20 = 20,
    Number21 = 21,
    Number22 = 22,
    Number23 = 23,
    Number24 = 24,
    Number25 = 25,
    Number26 = 26,
    Number27 = 27,
    Number28 = 28,
    Number30 = 30,
    Number31 = 31,
    Number32 = 32,
    Number33 = 33,
    Number34 = 34,
    Number35 = 35,
    Number36 = 36,
    Number37 = 37,
    Number38 = 38,
    Number39 = 39,
    Number40 = 40,
    Number41 = 41,
    Number42 = 42,
    Number43 = 43,
    Number44 = 44,
    Number45 = 45,
    Number46 = 46,
    Number47 = 47,
    Number48 = 48,
    Number49 = 49,
    Number50 = 50,
    Number51 = 51,
    Number52 = 52,
    Number53 = 53,
    Number54 = 54,
    Number55 = 55,
    Number56 = 56,
    Number57 = 57,
    Number58 = 58,
    Number59 = 59,
    Number60 = 60,
    Number61 = 61,
    Number62 = 62,
    Number63 = 63,
    Number64 = 64,
    Number65 = 65,
    Number66 = 66,
    Number67 = 67,
    Number68 = 68,
    Number69 = 69,
    Number70 = 70,
}

internal enum ReadingOrder : int {
    LeftToRight = 0,
    RightToLeft = 1,
    Default = 0,
}

/// <summary>
/// Values 1 to 17 run without gaps; the larger values stand alone. This is the type of
/// TabStopInfo.StyleId.
/// </summary>
internal enum ImageStyle : int {
    Style1 = 1,
    Style2 = 2,
    Style3 = 3,
    Style4 = 4,
    Style5 = 5,
    Style6 = 6,
    Style7 = 7,
    Style8 = 8,
    Style9 = 9,
    Style10 = 10,
    Style11 = 11,
    Style12 = 12,
    Style13 = 13,
    Style14 = 14,
    Style15 = 15,
    Style16 = 16,
    Style17 = 17,
    Style128 = 128,
    Style129 = 129,
    Style130 = 130,
    Style131 = 131,
    Style142 = 142,
    Style512 = 512,
    Style767 = 767,
    Style768 = 768,
    Style1023 = 1023,
}

internal enum DocumentProtection : int {
    None = 0,
    ReadOnly = 1,
    Comments = 2,
}

internal enum ExportFormat : int {
    Format0 = 0,
    Format1 = 1,
    Format2 = 2,
    Format3 = 3,
    Format4 = 4,
    Format5 = 5,
    Format6 = 6,
    Format7 = 7,
}

internal enum ColumnWidthUnit : int {
    Unit0 = 0,
    Unit1 = 1,
    Unit2 = 2,
    Unit3 = 3,
    Unit4 = 4,
    Unit5 = 5,
    Unit6 = 6,
    Unit7 = 7,
    Unit8 = 8,
    Unit9 = 9,
    Unit10 = 10,
    Unit11 = 11,
}

internal enum RowHeightRule : int {
    Auto = 0,
    AtLeast = 1,
    Exactly = 2,
}

internal enum TocFormat : int {
    Format0 = 0,
    Format1 = 1,
    Format2 = 2,
}

/// <summary>
/// Names bits 0 to 3 and bit 6; bits 4 and 5 (16 and 32) have no member.
/// </summary>
[Flags]
internal enum StyleFlags : int {
    Bit6 = 64,
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
}

internal enum PageNumberStyle2 : int {
    Arabic = 0,
    UpperRoman = 1,
    LowerRoman = 2,
    UpperLetter = 3,
    LowerLetter = 4,
}

internal enum FootnoteKind : int {
    Footnote = 0,
    Endnote = 1,
    Separator = 2,
    Continuation = 3,
}

/// <summary>
/// Runs from 448 to 482 without 472, then jumps to 511.
/// </summary>
internal enum ListTemplateKind : int {
    Kind448 = 448,
    Kind449 = 449,
    Kind450 = 450,
    Kind451 = 451,
    Kind452 = 452,
    Kind453 = 453,
    Kind454 = 454,
    Kind455 = 455,
    Kind456 = 456,
    Kind457 = 457,
    Kind458 = 458,
    Kind459 = 459,
    Kind460 = 460,
    Kind461 = 461,
    Kind462 = 462,
    Kind463 = 463,
    Kind464 = 464,
    Kind465 = 465,
    Kind466 = 466,
    Kind467 = 467,
    Kind468 = 468,
    Kind469 = 469,
    Kind470 = 470,
    Kind471 = 471,
    Kind473 = 473,
    Kind474 = 474,
    Kind475 = 475,
    Kind476 = 476,
    Kind477 = 477,
    Kind478 = 478,
    Kind479 = 479,
    Kind480 = 480,
    Kind481 = 481,
    Kind482 = 482,
    Kind511 = 511,
}

/// <summary>
/// None is 0 and the named modes start at 3, so 1 and 2 have no member.
/// </summary>
internal enum HyphenationMode : int {
    None = 0,
    Mode3 = 3,
    Mode4 = 4,
    Mode5 = 5,
}

/// <summary>
/// Runs from 512 to 529, then has 574 and 575.
/// </summary>
internal enum BookmarkKind : int {
    Kind512 = 512,
    Kind513 = 513,
    Kind514 = 514,
    Kind515 = 515,
    Kind516 = 516,
    Kind517 = 517,
    Kind518 = 518,
    Kind519 = 519,
    Kind520 = 520,
    Kind521 = 521,
    Kind522 = 522,
    Kind523 = 523,
    Kind524 = 524,
    Kind525 = 525,
    Kind526 = 526,
    Kind527 = 527,
    Kind528 = 528,
    Kind529 = 529,
    Kind574 = 574,
    Kind575 = 575,
}

/// <summary>
/// There is no member for 1: Start is 0 and End is 2.
/// </summary>
internal enum ContentPosition : int {
    Start = 0,
    End = 2,
}

internal enum TextAnchor2 : int {
    Top = 0,
    Middle = 1,
    Bottom = 2,
}

/// <summary>
/// None (-1) lies below every other member. Code160A and Code160B share 160, and each path-command
/// name below aliases a CodeN member, so one value can carry two names. A switch may use only one
/// name per value, and ToString picks one of them.
/// </summary>
internal enum CharacterCode2 : int {
    None = -1,
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
    Code160A = 160,
    Code160B = 160,
    Code161 = 161,
    Code162 = 162,
    Code163 = 163,
    Code164 = 164,
    Code165 = 165,
    Code166 = 166,
    Code167 = 167,
    Code168 = 168,
    Code169 = 169,
    Code170 = 170,
    Code171 = 171,
    Code172 = 172,
    Code173 = 173,
    Code174 = 174,
    Code175 = 175,
    Code176 = 176,
    Code177 = 177,
    Code178 = 178,
    Code179 = 179,
    Code180 = 180,
    Code181 = 181,
    Code182 = 182,
    // The path commands under the names ShapePathCodec and CharacterCodes call them: MS-ODRAW MSOPATHINFO types and, from 0xA0,
    // escapes, as PathCodec packs them (the same values as WelriTec.Fields.Shape.PathType)
    LineTo = Code0,
    CurveTo = Code1,
    MoveTo = Code2,
    Close = Code3,
    End = Code4,
    /// <summary>
    /// These aliases start at 161, so 160 carries only the names Code160A and Code160B.
    /// </summary>
    AngleEllipseTo = Code161,
    AngleEllipse = Code162,
    ArcTo = Code163,
    Arc = Code164,
    ClockwiseArcTo = Code165,
    ClockwiseArc = Code166,
    EllipticalQuadrantX = Code167,
    EllipticalQuadrantY = Code168,
    QuadraticBezier = Code169,
    NoFill = Code170,
    NoLine = Code171,
}

/// <summary>
/// Has five single bits, 1 to 16, whose union is 0x1F.
/// </summary>
[Flags]
internal enum BorderSides : int {
    Bit4 = 16,
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
}

/// <summary>
/// Passed as the argument of IComStorageAccess.SetFlags; None (0) sets no bit.
/// </summary>
[Flags]
internal enum ExportFlags : int {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
}

/// <summary>
/// The values follow the COM STGM mode constants and are given as the mode of
/// IComStreamHandler.Create and Open. Despite [Flags], Read (0), Write (1) and ReadWrite (2) are
/// alternative access values in the low bits, not separate flags. Read, FailIfThere and Direct are
/// all 0, so &amp; cannot test for them; they mean only that the other bits are absent.
/// </summary>
[Flags]
internal enum SaveOptions : int {
    Read = 0,
    Write = 1,
    ReadWrite = 2,
    ShareDenyNone = 64,
    /// <summary>
    /// ShareDenyRead (0x30) contains the bits of both ShareExclusive (0x10) and ShareDenyWrite
    /// (0x20). So read the share mode as a field, mode &amp; 0x70, and compare it with a whole
    /// value rather than testing single bits.
    /// </summary>
    ShareDenyRead = 48,
    ShareDenyWrite = 32,
    ShareExclusive = 16,
    /// <summary>
    /// Priority, Create, Convert, Transacted and the bits above them are independent options, added
    /// to one access value and one share value. For example, ReadWrite | ShareExclusive | Create is
    /// 0x1012.
    /// </summary>
    Priority = 262144,
    Create = 4096,
    Convert = 131072,
    FailIfThere = 0,
    Direct = 0,
    Transacted = 65536,
    NoScratch = 1048576,
    NoSnapshot = 2097152,
    Simple = 134217728,
    DirectSwmr = 4194304,
    DeleteOnRelease = 67108864,
    // the access pair the OLE object writer (OleObjectData) opens its storages with: read-write, exclusive
    SectorRecycle = ReadWrite,
    LeaveOpen = ShareExclusive,
}

internal enum ShapeAnchorMode : int {
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    Mode4 = 4,
    Mode5 = 5,
}

internal enum FieldCode : int {
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
    Code5 = 5,
    Code6 = 6,
    Code7 = 7,
    Code8 = 8,
    Code9 = 9,
    Code10 = 10,
    Code11 = 11,
    Code12 = 12,
    Code13 = 13,
}

internal enum TableStyleType : int {
    Whole = 0,
    Row = 1,
    Column = 2,
    Cell = 3,
}

/// <summary>
/// Has six single bits and two masks: LowMask (15) covers Bit0 to Bit3, and All (63) covers Bit0 to
/// Bit5. For example, 0x2A &amp; LowMask is 0xA (Bit1 and Bit3), and 0x2A &amp; ~All is 0.
/// </summary>
[Flags]
internal enum FormattingFlags : int {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 16,
    Bit5 = 32,
    LowMask = 15,
    All = 63,
}

internal enum LineEndMode : int {
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
}

internal enum PaperSource : int {
    Default = 0,
    Manual = 1,
}

internal enum SectionStart : int {
    Continuous = 0,
    NewPage = 1,
    Default = 0,
}

internal enum ColorMode : int {
    Color = 0,
    Grayscale = 1,
    BlackWhite = 2,
    Default = 0,
}

internal enum EmbedMode : int {
    None = 0,
    Embed = 1,
    Link = 2,
    Package = 3,
}

/// <summary>
/// This enum is not marked [Flags], yet its members are single bits from 1 to 32, with None and
/// Default both 0. Combined values are still valid casts, but ToString prints them as numbers.
/// </summary>
internal enum ParagraphAlignment : int {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 16,
    Bit5 = 32,
    Default = 0,
}

internal enum DropCapPosition2 : int {
    None = 0,
    Normal = 1,
    Margin = 2,
}

internal enum VisibilityState : int {
    Visible = 0,
    Hidden = 1,
}

/// <summary>
/// Holds three runs of values: 1 to 4, 16 to 18, and 64.
/// </summary>
internal enum TextEffect2 : int {
    Effect1 = 1,
    Effect2 = 2,
    Effect3 = 3,
    Effect4 = 4,
    Effect16 = 16,
    Effect17 = 17,
    Effect18 = 18,
    Effect64 = 64,
}

internal enum LanguageId : int {
    Language0 = 0,
    Language1 = 1,
    Language2 = 2,
    Language3 = 3,
    Language4 = 4,
    Language5 = 5,
    Language6 = 6,
    Language7 = 7,
    Language8 = 8,
    Language9 = 9,
    Language10 = 10,
}

/// <summary>
/// Declaration order does not follow the values. All of 0 to 23 appear, but shuffled, and 196 to
/// 243 are listed in steps of 8 (196, 204, and so on up to 236, then 197 and so on), which still
/// covers each number in that range once; 255 stands alone.
/// </summary>
internal enum SymbolCode3 : int {
    Symbol16 = 16,
    Symbol19 = 19,
    Symbol10 = 10,
    Symbol1 = 1,
    Symbol20 = 20,
    Symbol2 = 2,
    Symbol6 = 6,
    Symbol11 = 11,
    Symbol8 = 8,
    Symbol23 = 23,
    Symbol12 = 12,
    Symbol22 = 22,
    Symbol5 = 5,
    Symbol0 = 0,
    Symbol14 = 14,
    Symbol17 = 17,
    Symbol18 = 18,
    Symbol13 = 13,
    Symbol7 = 7,
    Symbol15 = 15,
    Symbol21 = 21,
    Symbol4 = 4,
    Symbol9 = 9,
    Symbol3 = 3,
    Symbol196 = 196,
    Symbol204 = 204,
    Symbol212 = 212,
    Symbol220 = 220,
    Symbol228 = 228,
    Symbol236 = 236,
    Symbol197 = 197,
    Symbol205 = 205,
    Symbol213 = 213,
    Symbol221 = 221,
    Symbol229 = 229,
    Symbol237 = 237,
    Symbol198 = 198,
    Symbol206 = 206,
    Symbol214 = 214,
    Symbol222 = 222,
    Symbol230 = 230,
    Symbol238 = 238,
    Symbol199 = 199,
    Symbol207 = 207,
    Symbol215 = 215,
    Symbol223 = 223,
    Symbol231 = 231,
    Symbol239 = 239,
    Symbol200 = 200,
    Symbol208 = 208,
    Symbol216 = 216,
    Symbol224 = 224,
    Symbol232 = 232,
    Symbol240 = 240,
    Symbol201 = 201,
    Symbol209 = 209,
    Symbol217 = 217,
    Symbol225 = 225,
    Symbol233 = 233,
    Symbol241 = 241,
    Symbol202 = 202,
    Symbol210 = 210,
    Symbol218 = 218,
    Symbol226 = 226,
    Symbol234 = 234,
    Symbol242 = 242,
    Symbol203 = 203,
    Symbol211 = 211,
    Symbol219 = 219,
    Symbol227 = 227,
    Symbol235 = 235,
    Symbol243 = 243,
    Symbol255 = 255,
}

internal enum ListNumberStyle : int {
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    Style3 = 3,
}

internal enum HeadingLevel : int {
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
    Level6 = 6,
    Level7 = 7,
    Level8 = 8,
    Level9 = 9,
    Level10 = 10,
    Level11 = 11,
}

internal enum CommentState : int {
    Open = 0,
    Resolved = 1,
    Deleted = 2,
}

/// <summary>
/// Invalid (-1) lies outside the 0 to 6 run of leaders, and default(TabLeader2) is Leader0, not
/// Invalid.
/// </summary>
internal enum TabLeader2 : int {
    Invalid = -1,
    Leader0 = 0,
    Leader1 = 1,
    Leader2 = 2,
    Leader3 = 3,
    Leader4 = 4,
    Leader5 = 5,
    Leader6 = 6,
}

internal enum ImageWrapMode : int {
    Mode769 = 769,
    Mode771 = 771,
    Mode772 = 772,
    Mode773 = 773,
    Mode774 = 774,
    Mode826 = 826,
    Mode827 = 827,
    Mode828 = 828,
    Mode830 = 830,
    Mode831 = 831,
}

internal enum TrackChangesMode : int {
    Off = 0,
    On = 1,
    Locked = 2,
}

internal enum TableWidthType : int {
    Auto = 0,
    Nil = 1,
    Percent = 2,
    Point = 3,
}

/// <summary>
/// None and Default are both 0, the default value.
/// </summary>
internal enum ViewType : int {
    None = 0,
    Default = 0,
    Type1 = 1,
    Type2 = 2,
    Type3 = 3,
    Type4 = 4,
    Type5 = 5,
    Type6 = 6,
    Type7 = 7,
    Type8 = 8,
    Type9 = 9,
    Type10 = 10,
    Type11 = 11,
    Type12 = 12,
    Type13 = 13,
}

internal enum FontFamilyIndex : int {
    Family0 = 0,
    Family1 = 1,
    Family2 = 2,
    Family3 = 3,
    Family4 = 4,
    Family5 = 5,
    Family6 = 6,
    Family7 = 7,
    Family8 = 8,
    Family9 = 9,
    Family10 = 10,
    Family11 = 11,
    Family12 = 12,
    Family13 = 13,
    Family14 = 14,
    Family15 = 15,
    Family16 = 16,
    Family17 = 17,
    Family18 = 18,
    Family19 = 19,
    Family20 = 20,
    Family21 = 21,
    Family22 = 22,
    Family23 = 23,
    Family24 = 24,
    Family25 = 25,
    Family26 = 26,
    Family27 = 27,
    Family28 = 28,
    Family29 = 29,
    Family30 = 30,
    Family31 = 31,
    Family32 = 32,
    Family33 = 33,
    Family34 = 34,
    Family35 = 35,
    Family36 = 36,
    Family37 = 37,
    Family38 = 38,
    Family39 = 39,
    Family40 = 40,
    Family41 = 41,
    Family42 = 42,
    Family43 = 43,
    Family44 = 44,
    Family45 = 45,
    Family46 = 46,
    Family47 = 47,
    Family48 = 48,
    Family49 = 49,
    Family50 = 50,
    Family51 = 51,
    Family52 = 52,
    Family53 = 53,
}

/// <summary>
/// Numbering starts at 1, so 0 has no name.
/// </summary>
internal enum SpacingMode : int {
    Exact = 1,
    Auto = 2,
}

/// <summary>
/// There is no member for 2.
/// </summary>
internal enum TextWrapSide : int {
    Side0 = 0,
    Side1 = 1,
    Side3 = 3,
    Side4 = 4,
    Side5 = 5,
    Side6 = 6,
}

internal enum PageBorderKind : int {
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
}

internal enum ProtectionType2 : int {
    Type0 = 0,
    Type1 = 1,
    Type2 = 2,
    Type3 = 3,
}

/// <summary>
/// Kind576 to Kind587 and Kind639 lie in a low range apart from the 0xF000 block, so the two sets
/// of values cannot collide. Every value fits in 16 bits.
/// </summary>
internal enum RecordKind2 : int {
    Kind576 = 576,
    Kind577 = 577,
    Kind578 = 578,
    Kind579 = 579,
    Kind580 = 580,
    Kind581 = 581,
    Kind582 = 582,
    Kind583 = 583,
    Kind584 = 584,
    Kind585 = 585,
    Kind586 = 586,
    Kind587 = 587,
    Kind639 = 639,
    // The Office drawing record types RecordFactory.2 creates records for: MS-ODRAW OfficeArt recType (as the MSOFBT enum)
    DggContainer = 0xF000,
    BStoreContainer = 0xF001,
    DgContainer = 0xF002,
    SpgrContainer = 0xF003,
    SpContainer = 0xF004,
    SolverContainer = 0xF005,
    Dgg = 0xF006,
    BSE = 0xF007,
    Dg = 0xF008,
    Spgr = 0xF009,
    Sp = 0xF00A,
    Opt = 0xF00B,
    ClientTextbox = 0xF00D,
    ChildAnchor = 0xF00F,
    ClientAnchor = 0xF010,
    ClientData = 0xF011,
    ConnectorRule = 0xF012,
    ArcRule = 0xF014,
    CalloutRule = 0xF017,
    BlipEmf = 0xF01A,
    BlipWmf = 0xF01B,
    BlipPict = 0xF01C,
    BlipJpeg = 0xF01D,
    BlipPng = 0xF01E,
    BlipDib = 0xF01F,
    BlipJpegCmyk = 0xF02A,
    RegroupItems = 0xF118,
    ColorMRU = 0xF11A,
    DeletedPspl = 0xF11D,
    SplitMenuColors = 0xF11E,
    TertiaryOpt = 0xF122,
}

/* ColorPalette5 - Colors constant definitions */

internal class ColorPalette5
{
    /// <summary>
    /// Each constant is a 32-bit ARGB value: the top byte is alpha, followed by red, green and
    /// blue. Because these are `const` fields, the compiler copies each value into every caller, so
    /// a changed value reaches callers only after they are recompiled. This first value is zero in
    /// all four bytes, so its alpha is zero too.
    /// </summary>
    public const int ArgbColor001 = 0x000000;
    /// <summary>
    /// The values are written as negative literals because a hex literal above `int.MaxValue`, such
    /// as one starting with `0xFF` in the top byte, has type `uint` and cannot initialize a `const
    /// int`. Negating keeps the value inside `int` range. In two's complement, -0x0F0701 has the
    /// bits 0x100000000 - 0x0F0701 = 0xFFF0F8FF, so alpha is 0xFF.
    /// </summary>
    public const int ArgbColor002 = -0x0F0701;
    public const int ArgbColor003 = -0x051429;
    /// <summary>
    /// -0xFF0001 gives the bits 0x100000000 - 0xFF0001 = 0xFF00FFFF: alpha 0xFF, red 0x00, green
    /// 0xFF, blue 0xFF. ArgbColor022 holds the same value, so a caller cannot tell the two apart.
    /// </summary>
    public const int ArgbColor004 = -0xFF0001;
    public const int ArgbColor005 = -0x80002C;
    public const int ArgbColor006 = -0x0F0001;
    public const int ArgbColor007 = -0x0A0A24;
    public const int ArgbColor008 = -0x001B3C;
    /// <summary>
    /// -0x1000000 gives the bits 0xFF000000, so alpha is 0xFF and the red, green and blue bytes are
    /// all zero.
    /// </summary>
    public const int ArgbColor009 = -0x1000000;
    public const int ArgbColor010 = -0x001433;
    public const int ArgbColor011 = -0xFFFF01;
    public const int ArgbColor012 = -0x75D41E;
    public const int ArgbColor013 = -0x5AD5D6;
    public const int ArgbColor014 = -0x214779;
    public const int ArgbColor015 = -0xA06160;
    public const int ArgbColor016 = -0x800100;
    /// <summary>
    /// This is the same literal as ArgbColor004, so the two constants compare equal.
    /// </summary>
    public const int ArgbColor017 = -0x2D96E2;
    public const int ArgbColor018 = -0x0080B0;
    public const int ArgbColor019 = -0x9B6A13;
    public const int ArgbColor020 = -0x000724;
    public const int ArgbColor021 = -0x23EBC4;
    public const int ArgbColor022 = -0xFF0001;
    public const int ArgbColor023 = -0xFFFF75;
    public const int ArgbColor024 = -0xFF7475;
    public const int ArgbColor025 = -0x4779F5;
    public const int ArgbColor026 = -0x565657;
    public const int ArgbColor027 = -0xFF9C00;
    public const int ArgbColor028 = -0x424895;
    public const int ArgbColor029 = -0x74FF75;
    public const int ArgbColor030 = -0xAA94D1;
    public const int ArgbColor031 = -0x007400;
    public const int ArgbColor032 = -0x66CD34;
    public const int ArgbColor033 = -0x750000;
    public const int ArgbColor034 = -0x166986;
    public const int ArgbColor035 = -0x704375;
    public const int ArgbColor036 = -0xB7C275;
    public const int ArgbColor037 = -0xD0B0B1;
    public const int ArgbColor038 = -0xFF312F;
    public const int ArgbColor039 = -0x6BFF2D;
    public const int ArgbColor040 = -0x00EB6D;
    public const int ArgbColor041 = -0xFF4001;
    /// <summary>
    /// -0x00FF01 gives the bits 0xFFFF00FF: alpha 0xFF, red 0xFF, green 0x00, blue 0xFF.
    /// ArgbColor081 repeats this value.
    /// </summary>
    public const int ArgbColor042 = -0x969697;
    public const int ArgbColor043 = -0xE16F01;
    public const int ArgbColor044 = -0x4DDDDE;
    public const int ArgbColor045 = -0x000510;
    public const int ArgbColor046 = -0xDD74DE;
    public const int ArgbColor047 = -0x00FF01;
    public const int ArgbColor048 = -0x232324;
    public const int ArgbColor049 = -0x070701;
    public const int ArgbColor050 = -0x002900;
    public const int ArgbColor051 = -0x255AE0;
    public const int ArgbColor052 = -0x7F7F80;
    public const int ArgbColor053 = -0xFF8000;
    public const int ArgbColor054 = -0x5200D1;
    public const int ArgbColor055 = -0x0F0010;
    public const int ArgbColor056 = -0x00964C;
    public const int ArgbColor057 = -0x32A3A4;
    public const int ArgbColor058 = -0xB4FF7E;
    public const int ArgbColor059 = -0x000010;
    public const int ArgbColor060 = -0x0F1974;
    public const int ArgbColor061 = -0x191906;
    public const int ArgbColor062 = -0x000F0B;
    public const int ArgbColor063 = -0x830400;
    public const int ArgbColor064 = -0x000533;
    public const int ArgbColor065 = -0x52271A;
    public const int ArgbColor066 = -0x0F7F80;
    public const int ArgbColor067 = -0x1F0001;
    public const int ArgbColor068 = -0x05052E;
    public const int ArgbColor069 = -0x2C2C2D;
    public const int ArgbColor070 = -0x6F1170;
    public const int ArgbColor071 = -0x00493F;
    public const int ArgbColor072 = -0x005F86;
    public const int ArgbColor073 = -0xDF4D56;
    public const int ArgbColor074 = -0x783106;
    public const int ArgbColor075 = -0x887767;
    /// <summary>
    /// This is the same literal as ArgbColor047, so the two constants compare equal.
    /// </summary>
    public const int ArgbColor076 = -0x4F3B22;
    /// <summary>
    /// -0x800000 gives the bits 0xFF800000: alpha 0xFF, red 0x80, green and blue zero.
    /// </summary>
    public const int ArgbColor077 = -0x000020;
    public const int ArgbColor078 = -0xFF0100;
    public const int ArgbColor079 = -0xCD32CE;
    public const int ArgbColor080 = -0x050F1A;
    public const int ArgbColor081 = -0x00FF01;
    public const int ArgbColor082 = -0x800000;
    public const int ArgbColor083 = -0x993256;
    public const int ArgbColor084 = -0xFFFF33;
    public const int ArgbColor085 = -0x45AA2D;
    public const int ArgbColor086 = -0x6C8F25;
    public const int ArgbColor087 = -0xC34C8F;
    public const int ArgbColor088 = -0x849712;
    public const int ArgbColor089 = -0xFF0566;
    public const int ArgbColor090 = -0xB72E34;
    public const int ArgbColor091 = -0x38EA7B;
    public const int ArgbColor092 = -0xE6E690;
    public const int ArgbColor093 = -0x0A0006;
    public const int ArgbColor094 = -0x001B1F;
    public const int ArgbColor095 = -0x001B4B;
    public const int ArgbColor096 = -0x002153;
    public const int ArgbColor097 = -0xFFFF80;
    public const int ArgbColor098 = -0x020A1A;
    public const int ArgbColor099 = -0x7F8000;
    public const int ArgbColor100 = -0x9471DD;
    public const int ArgbColor101 = -0x005B00;
    public const int ArgbColor102 = -0x00BB00;
    public const int ArgbColor103 = -0x258F2A;
    public const int ArgbColor104 = -0x111756;
    public const int ArgbColor105 = -0x670468;
    public const int ArgbColor106 = -0x501112;
    public const int ArgbColor107 = -0x248F6D;
    public const int ArgbColor108 = -0x00102B;
    /// <summary>
    /// A negated literal whose magnitude is at most 0xFFFFFF always sets the alpha byte to 0xFF,
    /// because subtracting it from 0x100000000 never reaches below 0xFF000000. This keeps every
    /// negative value in this list with a full alpha byte.
    /// </summary>
    public const int ArgbColor109 = -0x002547;
    public const int ArgbColor110 = -0x327AC1;
    public const int ArgbColor111 = -0x003F35;
    public const int ArgbColor112 = -0x225F23;
    public const int ArgbColor113 = -0x4F1F1A;
    public const int ArgbColor114 = -0x7FFF80;
    public const int ArgbColor115 = -0x010000;
    public const int ArgbColor116 = -0x437071;
    public const int ArgbColor117 = -0xBE961F;
    public const int ArgbColor118 = -0x74BAED;
    public const int ArgbColor119 = -0x057F8E;
    public const int ArgbColor120 = -0x0B5BA0;
    public const int ArgbColor121 = -0xD174A9;
    public const int ArgbColor122 = -0x000A12;
    public const int ArgbColor123 = -0x5FADD3;
    public const int ArgbColor124 = -0x3F3F40;
    public const int ArgbColor125 = -0x783115;
    public const int ArgbColor126 = -0x95A533;
    public const int ArgbColor127 = -0x8F7F70;
    public const int ArgbColor128 = -0x000506;
    public const int ArgbColor129 = -0xFF0081;
    /// <summary>
    /// Like ArgbColor001, this is a positive literal, so its top byte is zero: the bits are
    /// 0x00FFFFFF, giving alpha 0x00 with red, green and blue at 0xFF. Only these two constants
    /// have a zero alpha byte.
    /// </summary>
    public const int ArgbColor130 = -0xB97D4C;
    public const int ArgbColor131 = -0x2D4B74;
    public const int ArgbColor132 = -0xFF7F80;
    public const int ArgbColor133 = -0x274028;
    /// <summary>
    /// -0x000001 gives the bits 0xFFFFFFFF, so all four bytes are 0xFF.
    /// </summary>
    public const int ArgbColor134 = -0x009CB9;
    public const int ArgbColor135 = 0xFFFFFF;
    /// <summary>
    /// -0x000100 gives the bits 0xFFFFFF00: alpha, red and green are 0xFF and blue is zero.
    /// </summary>
    public const int ArgbColor136 = -0xBF1F30;
    public const int ArgbColor137 = -0x117D12;
    public const int ArgbColor138 = -0x0A214D;
    public const int ArgbColor139 = -0x000001;
    public const int ArgbColor140 = -0x0A0A0B;
    public const int ArgbColor141 = -0x000100;
    public const int ArgbColor142 = -0x6532CE;

    /// <summary>
    /// The class holds only `const` members, which are static, so an instance made with this
    /// constructor carries no state. Callers read the values through the type name.
    /// </summary>
    public ColorPalette5() { }
}

/// <summary>
/// Symbol codes as int values, running without gaps from -1 through 187, so each member's name
/// spells its own value and there are 189 members. Because the range is contiguous, casting any int
/// from -1 to 187 yields a named member. A cast from outside that range, such as 188, still
/// succeeds but gives an unnamed value that Enum.IsDefined rejects and ToString prints as digits. A
/// field or array element of this type starts at Symbol0, the zero value, not at SymbolNegativeOne,
/// so code needing -1 must assign it.
/// </summary>
internal enum ColorFlag : int
{
    SymbolNegativeOne = -1,

    Symbol0 = 0,

    Symbol1 = 1,

    Symbol2 = 2,

    Symbol3 = 3,

    Symbol4 = 4,

    Symbol5 = 5,

    Symbol6 = 6,

    Symbol7 = 7,

    Symbol8 = 8,

    Symbol9 = 9,

    Symbol10 = 10,

    Symbol11 = 11,

    Symbol12 = 12,

    Symbol13 = 13,

    Symbol14 = 14,

    Symbol15 = 15,

    Symbol16 = 16,

    Symbol17 = 17,

    Symbol18 = 18,

    Symbol19 = 19,

    Symbol20 = 20,

    Symbol21 = 21,

    Symbol22 = 22,

    Symbol23 = 23,

    Symbol24 = 24,

    Symbol25 = 25,

    Symbol26 = 26,

    Symbol27 = 27,

    Symbol28 = 28,

    Symbol29 = 29,

    Symbol30 = 30,

    Symbol31 = 31,

    Symbol32 = 32,

    Symbol33 = 33,

    Symbol34 = 34,

    Symbol35 = 35,

    Symbol36 = 36,

    Symbol37 = 37,

    Symbol38 = 38,

    Symbol39 = 39,

    Symbol40 = 40,

    Symbol41 = 41,

    Symbol42 = 42,

    Symbol43 = 43,

    Symbol44 = 44,

    Symbol45 = 45,

    Symbol46 = 46,

    Symbol47 = 47,

    Symbol48 = 48,

    Symbol49 = 49,

    Symbol50 = 50,

    Symbol51 = 51,

    Symbol52 = 52,

    Symbol53 = 53,

    Symbol54 = 54,

    Symbol55 = 55,

    Symbol56 = 56,

    Symbol57 = 57,

    Symbol58 = 58,

    Symbol59 = 59,

    Symbol60 = 60,

    Symbol61 = 61,

    Symbol62 = 62,

    Symbol63 = 63,

    Symbol64 = 64,

    Symbol65 = 65,

    Symbol66 = 66,

    Symbol67 = 67,

    Symbol68 = 68,

    Symbol69 = 69,

    Symbol70 = 70,

    Symbol71 = 71,

    Symbol72 = 72,

    Symbol73 = 73,

    Symbol74 = 74,

    Symbol75 = 75,

    Symbol76 = 76,

    Symbol77 = 77,

    Symbol78 = 78,

    Symbol79 = 79,

    Symbol80 = 80,

    Symbol81 = 81,

    Symbol82 = 82,

    Symbol83 = 83,

    Symbol84 = 84,

    Symbol85 = 85,

    Symbol86 = 86,

    Symbol87 = 87,

    Symbol88 = 88,

    Symbol89 = 89,

    Symbol90 = 90,

    Symbol91 = 91,

    Symbol92 = 92,

    Symbol93 = 93,

    Symbol94 = 94,

    Symbol95 = 95,

    Symbol96 = 96,

    Symbol97 = 97,

    Symbol98 = 98,

    Symbol99 = 99,

    Symbol100 = 100,

    Symbol101 = 101,

    Symbol102 = 102,

    Symbol103 = 103,

    Symbol104 = 104,

    Symbol105 = 105,

    Symbol106 = 106,

    Symbol107 = 107,

    Symbol108 = 108,

    Symbol109 = 109,

    Symbol110 = 110,

    Symbol111 = 111,

    Symbol112 = 112,

    Symbol113 = 113,

    Symbol114 = 114,

    Symbol115 = 115,

    Symbol116 = 116,

    Symbol117 = 117,

    Symbol118 = 118,

    Symbol119 = 119,

    Symbol120 = 120,

    Symbol121 = 121,

    Symbol122 = 122,

    Symbol123 = 123,

    Symbol124 = 124,

    Symbol125 = 125,

    Symbol126 = 126,

    Symbol127 = 127,

    Symbol128 = 128,

    Symbol129 = 129,

    Symbol130 = 130,

    Symbol131 = 131,

    Symbol132 = 132,

    Symbol133 = 133,

    Symbol134 = 134,

    Symbol135 = 135,

    Symbol136 = 136,

    Symbol137 = 137,

    Symbol138 = 138,

    Symbol139 = 139,

    Symbol140 = 140,

    Symbol141 = 141,

    Symbol142 = 142,

    Symbol143 = 143,

    Symbol144 = 144,

    Symbol145 = 145,

    Symbol146 = 146,

    Symbol147 = 147,

    Symbol148 = 148,

    Symbol149 = 149,

    Symbol150 = 150,

    Symbol151 = 151,

    Symbol152 = 152,

    Symbol153 = 153,

    Symbol154 = 154,

    Symbol155 = 155,

    Symbol156 = 156,

    Symbol157 = 157,

    Symbol158 = 158,

    Symbol159 = 159,

    Symbol160 = 160,

    Symbol161 = 161,

    Symbol162 = 162,

    Symbol163 = 163,

    Symbol164 = 164,

    Symbol165 = 165,

    Symbol166 = 166,

    Symbol167 = 167,

    Symbol168 = 168,

    Symbol169 = 169,

    Symbol170 = 170,

    Symbol171 = 171,

    Symbol172 = 172,

    Symbol173 = 173,

    Symbol174 = 174,

    Symbol175 = 175,

    Symbol176 = 176,

    Symbol177 = 177,

    Symbol178 = 178,

    Symbol179 = 179,

    Symbol180 = 180,

    Symbol181 = 181,

    Symbol182 = 182,

    Symbol183 = 183,

    Symbol184 = 184,

    Symbol185 = 185,

    Symbol186 = 186,

    Symbol187 = 187
}

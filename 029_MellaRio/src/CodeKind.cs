/// <summary>
/// Each value is explicit, so declaration order does not matter. Value154 and Value155 sit after
/// Value173, and Value174 and Value175 sit before Value156, but each name still equals its number.
/// Values 176 to 254 are undefined, and casting such a number gives an unnamed value.
/// </summary>
internal enum CodeKind
{
	Value136 = 136,
	Value137 = 137,
	Value138 = 138,
	Value139 = 139,
	Value140 = 140,
	Value141 = 141,
	Value142 = 142,
	Value143 = 143,
	Value144 = 144,
	Value145 = 145,
	Value146 = 146,
	Value147 = 147,
	Value148 = 148,
	Value149 = 149,
	Value150 = 150,
	Value151 = 151,
	Value152 = 152,
	Value153 = 153,
	Value174 = 174,
	Value175 = 175,
	Value156 = 156,
	Value157 = 157,
	Value158 = 158,
	Value159 = 159,
	Value160 = 160,
	Value161 = 161,
	Value162 = 162,
	Value163 = 163,
	Value164 = 164,
	Value165 = 165,
	Value166 = 166,
	Value167 = 167,
	Value168 = 168,
	Value169 = 169,
	Value170 = 170,
	Value171 = 171,
	Value172 = 172,
	Value173 = 173,
	Value154 = 154,
	Value155 = 155,
	Value255 = 255
}

// The operand size field of a binary Word sprm (spra, bits 13-15 of the sprm code).

/// <summary>
/// The size of a sprm's operand as the sprm code gives it (the .doc format's spra values): a toggle bit or a byte
/// take one byte, three values two bytes, one four and one three, and Variable an operand that starts with its
/// own length.
/// </summary>
internal enum WordSprmOperandSize
{
	OneBit = 0,
	OneByte = 1,
	TwoBytes = 2,
	FourBytes = 3,
	TwoBytes2 = 4,
	TwoBytes3 = 5,
	Variable = 6,
	ThreeBytes = 7
}

using System;

/// <summary>
/// Seven single-bit flags covering 0x01 to 0x40, combined with bitwise OR.
/// </summary>
[Flags]
internal enum OptionFlags
{
	Bit6 = 0x40,

	Bit5 = 0x20,
	Bit4 = 0x10,
	Bit3 = 0x8,
	Bit2 = 0x4,
	Bit1 = 0x2,
	Bit0 = 0x1
}

using System;

/// <summary>
/// Seven single-bit flags from 1 to 64, combined with bitwise OR.
/// </summary>
[Flags]
internal enum ViewFlags : int
{
	Bit6 = 64,
	Bit5 = 32,

	Bit4 = 16,
	Bit3 = 8,
	Bit2 = 4,
	Bit1 = 2,
	Bit0 = 1,
}

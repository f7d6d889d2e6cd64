/*
 * Four single-bit flags in the low nibble, combined with bitwise OR.
 */
using System;

[Flags]
internal enum AccessFlags : int
{
	Bit3 = 0x08,
	Bit2 = 0x04,
	Bit1 = 0x02,
	Bit0 = 0x01
}

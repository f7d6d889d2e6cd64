/*
 * Single-bit flags; 0x20 has no name, and Bit6 is 0x40.
 */
using System;

[Flags]
internal enum ModeFlags
{
	Bit0 = 0x1,
	Bit1 = 0x2,
	Bit2 = 0x4,
	Bit3 = 0x8,
	Bit4 = 0x10,
	Bit6 = 0x40
}

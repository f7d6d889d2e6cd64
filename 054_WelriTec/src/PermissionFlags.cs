/*
 * Nine single-bit flags from 1 to 256, combined with bitwise OR.
 */
using System;

[Flags]
internal enum PermissionFlags
{
	Bit8 = 256,
	Bit7 = 128,
	Bit6 = 64,
	Bit5 = 32,
	Bit4 = 16,
	Bit3 = 8,
	Bit2 = 4,
	Bit1 = 2,
	Bit0 = 1
}

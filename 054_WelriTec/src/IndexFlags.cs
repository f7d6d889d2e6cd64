/*
 * The two top bits of a 16-bit value, plus Option2, a mask of the low 14 bits.
 */
using System;

[Flags]
internal enum IndexFlags
{
	Option0 = 0x8000,
	Option1 = 0x4000,
	Option2 = 0x3FFF
}

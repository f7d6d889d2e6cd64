/*
 * Five single-bit flags: bits 1 through 8 plus 0x40, with no member for 0x10 or 0x20.
 */
using System;

[Flags]
internal enum CellFlags
{
	Option0 = 0x40,
	Option1 = 8,
	Option2 = 4,
	Option3 = 2,
	Option4 = 1
}

/*
 * Five single-bit flags, from 0x10 down to 1, in the low five bits.
 */
using System;

[Flags]
internal enum RowFlags
{
	Option0 = 0x10,
	Option1 = 8,
	Option2 = 4,
	Option3 = 2,
	Option4 = 1
}

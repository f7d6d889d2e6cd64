/*
 * Five single-bit flags, 1 through 0x10, filling the low five bits.
 */
using System;

[Flags]
internal enum RecordFlags
{
	Option0 = 1,
	Option1 = 2,
	Option2 = 4,
	Option3 = 8,
	Option4 = 0x10
}

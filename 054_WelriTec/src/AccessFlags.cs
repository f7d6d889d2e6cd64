/*
 * Bit flags valued 4 through 0x20; no member uses bits 1 or 2.
 */
using System;

[Flags]
internal enum AccessFlags
{
	Option0 = 4,
	Option1 = 8,
	Option2 = 0x10,
	Option3 = 0x20
}

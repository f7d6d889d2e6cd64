/*
 * Masks such as 0xFF00 appear beside their lowest bit, here 0x100.
 */
using System;

[Flags]
internal enum MaskFlags
{
	Option0 = 0xFF,
	Option1 = 1,
	Option2 = 0xFF00,
	Option3 = 0x100,
	Option4 = 0xFF0000,
	Option5 = 65536,
	Option6 = 0x20000,
	Option7 = 0xF000000,
	Option8 = 0x1000000,
	Option9 = 0x10000000
}

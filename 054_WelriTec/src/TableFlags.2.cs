/*
 * Nine single-bit flags covering bits 1 through 0x100, declared highest first.
 */
using System;

[Flags]
internal enum TableFlags
{
	Option0 = 0x100,
	Option1 = 0x80,
	Option2 = 0x40,
	Option3 = 0x20,
	Option4 = 0x10,
	Option5 = 8,
	Option6 = 4,
	Option7 = 2,
	Option8 = 1
}

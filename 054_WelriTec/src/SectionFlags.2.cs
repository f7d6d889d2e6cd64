/*
 * Six single-bit flags covering bits 1 through 0x20, declared highest first.
 */
using System;

[Flags]
internal enum SectionFlags
{
	Option0 = 0x20,
	Option1 = 0x10,
	Option2 = 8,
	Option3 = 4,
	Option4 = 2,
	Option5 = 1
}

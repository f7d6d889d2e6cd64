/*
 * Seven single-bit flags for bits 1 through 0x40, declared highest first.
 */
using System;

[Flags]
internal enum ParagraphFlags
{
	Option0 = 0x40,
	Option1 = 0x20,
	Option2 = 0x10,
	Option3 = 8,
	Option4 = 4,
	Option5 = 2,
	Option6 = 1
}

/*
 * Sixteen single-bit flags covering a whole 16-bit word, from Option0 at the top bit 0x8000 down
 * to Option15 at bit 1.
 */
using System;

[Flags]
internal enum WordFlags
{
	Option0 = 0x8000,
	Option1 = 0x4000,
	Option2 = 0x2000,
	Option3 = 0x1000,
	Option4 = 0x800,
	Option5 = 0x400,
	Option6 = 0x200,
	Option7 = 0x100,
	Option8 = 0x80,
	Option9 = 0x40,
	Option10 = 0x20,
	Option11 = 0x10,
	Option12 = 8,
	Option13 = 4,
	Option14 = 2,
	Option15 = 1
}

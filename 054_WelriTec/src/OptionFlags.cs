/*
 * Bits 1, 2 and 4 with combinations: Option4 is 1|2, and Option5 sets all three.
 */
using System;

[Flags]
internal enum OptionFlags
{
	Option0 = 0,
	Option1 = 1,
	Option2 = 2,
	Option3 = 4,
	Option4 = 3,
	Option5 = 7
}

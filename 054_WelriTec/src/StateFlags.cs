/*
 * Implicit values give Option0 = 0 and Option3 = 3, which equals Option1 | Option2.
 */
using System;

[Flags]
internal enum StateFlags
{
	Option0,
	Option1,
	Option2,
	Option3,
	Option4 = 4,
	Option5 = 8
}

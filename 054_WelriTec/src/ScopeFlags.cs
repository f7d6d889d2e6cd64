/*
 * The same eight bit values as ProtectionFlags: 1 to 8 and 0x10000 to 0x80000.
 */
using System;

[Flags]
internal enum ScopeFlags
{
	Option0 = 1,
	Option1 = 2,
	Option2 = 4,
	Option3 = 8,
	Option4 = 0x10000,
	Option5 = 0x20000,
	Option6 = 0x40000,
	Option7 = 0x80000
}

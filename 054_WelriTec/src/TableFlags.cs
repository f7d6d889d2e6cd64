/*
 * Eight bits, four low ones from 1 to 8 and four more from 0x10000 to 0x80000.
 */
using System;

[Flags]
internal enum TableFlags
{
	Flag0 = 1,
	Flag1 = 2,
	Flag2 = 4,
	Flag3 = 8,
	Flag4 = 0x10000,
	Flag5 = 0x20000,
	Flag6 = 0x40000,
	Flag7 = 0x80000
}

/*
 * Nine single-bit values from 1 up to 0x100, which can be combined through the Flags attribute.
 */
using System;

[Flags]
internal enum BorderFlags
{
	Flag0 = 0x100,
	Flag1 = 0x80,
	Flag2 = 0x40,
	Flag3 = 0x20,
	Flag4 = 0x10,
	Flag5 = 8,
	Flag6 = 4,
	Flag7 = 2,
	Flag8 = 1
}

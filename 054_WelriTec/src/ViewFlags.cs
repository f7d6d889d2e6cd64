/*
 * Single-bit flags plus two masks: Flag11 = 1443 = Flag1|Flag2|Flag4|Flag6|Flag7|Flag9, and Flag12
 * = Flag11 | Flag5 = 1507.
 */
using System;

[Flags]
internal enum ViewFlags
{
	Flag0 = 0,
	Flag1 = 1,
	Flag2 = 2,
	Flag3 = 8,
	Flag4 = 32,
	Flag5 = 64,
	Flag6 = 128,
	Flag7 = 256,
	Flag8 = 512,
	Flag9 = 1024,
	Flag10 = 4096,
	Flag11 = 1443,
	Flag12 = 1507
}

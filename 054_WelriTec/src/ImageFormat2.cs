/*
 * Long-backed [Flags] enum whose members count up 1 to 39 rather than taking one bit each, so
 * OR-ing two members can give a third, for example Flag0 | Flag1 = 3 = Flag2.
 */
using System;

[Flags]
internal enum ImageFormat2 : long
{
	Flag0 = 1L,
	Flag1 = 2L,
	Flag2 = 3L,
	Flag3 = 4L,
	Flag4 = 5L,
	Flag5 = 6L,
	Flag6 = 7L,
	Flag7 = 8L,
	Flag8 = 9L,
	Flag9 = 10L,
	Flag10 = 11L,
	Flag11 = 12L,
	Flag12 = 13L,
	Flag13 = 14L,
	Flag14 = 15L,
	Flag15 = 16L,
	Flag16 = 17L,
	Flag17 = 18L,
	Flag18 = 19L,
	Flag19 = 20L,
	Flag20 = 21L,
	Flag21 = 22L,
	Flag22 = 23L,
	Flag23 = 24L,
	Flag24 = 25L,
	Flag25 = 26L,
	Flag26 = 27L,
	Flag27 = 28L,
	Flag28 = 29L,
	Flag29 = 30L,
	Flag30 = 31L,
	Flag31 = 32L,
	Flag32 = 33L,
	Flag33 = 34L,
	Flag34 = 35L,
	Flag35 = 36L,
	Flag36 = 37L,
	Flag37 = 38L,
	Flag38 = 39L
}

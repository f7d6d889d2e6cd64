/*
 * Long-backed bit flags, each member a distinct power of two starting at Flag0 = 1, so members OR
 * together without overlapping and any set fits in one long.
 */
using System;
[Flags]
internal enum ImageFormatFlag : long
{
	Flag0 = 1L,
	Flag1 = 2L,
	Flag2 = 4L,
	Flag3 = 8L,
	Flag4 = 16L,
	Flag5 = 32L,
	Flag6 = 64L,
	Flag7 = 128L,
	Flag8 = 256L,
	Flag9 = 512L,
	Flag10 = 1024L,
	Flag11 = 2048L,
	Flag12 = 4096L,
	Flag13 = 8192L,
	Flag14 = 16384L,
	Flag15 = 32768L,
	Flag16 = 65536L,
	Flag17 = 131072L,
	Flag18 = 262144L,
	Flag19 = 524288L,
	Flag20 = 1048576L,
	Flag21 = 2097152L,
	Flag22 = 4194304L,
	Flag23 = 8388608L,
	Flag24 = 16777216L,
	Flag25 = 33554432L,
	Flag26 = 67108864L,
	Flag27 = 134217728L,
	Flag28 = 268435456L,
	Flag29 = 536870912L,
	Flag30 = 1073741824L,
	/// <summary>
	/// Flag31 = 2^31 is larger than int.MaxValue, so this member and every later one needs the long
	/// base type.
	/// </summary>
	Flag31 = 2147483648L,
	Flag32 = 4294967296L,
	Flag33 = 8589934592L,
	Flag34 = 17179869184L,
	Flag35 = 34359738368L,
	Flag36 = 68719476736L,
	Flag37 = 137438953472L,
	Flag38 = 274877906944L,
	Flag39 = 549755813888L,
	Flag40 = 1099511627776L,
	Flag41 = 2199023255552L,
	Flag42 = 4398046511104L,
	Flag43 = 8796093022208L,
	Flag44 = 17592186044416L,
	Flag45 = 35184372088832L,
	Flag46 = 70368744177664L,
	Flag47 = 140737488355328L,
	Flag48 = 281474976710656L,
	Flag49 = 562949953421312L,
	Flag50 = 1125899906842624L,
	/// <summary>
	/// Flag51 is 2^52, not 2^51, so bit 51 has no member and testing it matches no flag.
	/// </summary>
	Flag51 = 4503599627370496L
}

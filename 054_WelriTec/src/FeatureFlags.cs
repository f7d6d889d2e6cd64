/*
 * Single-bit flags with Flag0 as none, and no member for the bits 4 or 128.
 */
using System;

[Flags]
internal enum FeatureFlags
{
	Flag0 = 0,
	Flag1 = 1,
	Flag2 = 2,
	Flag3 = 8,
	Flag4 = 16,
	Flag5 = 32,
	Flag6 = 64,
	Flag7 = 256,
	Flag8 = 512,
	Flag9 = 1024,
	Flag10 = 2048,
	Flag11 = 4096,
	Flag12 = 8192
}

/*
 * Five single-bit values from 1 to 0x10, which combine into masks up to 0x1F.
 */
using System;

[Flags]
internal enum ParagraphFlags
{
	Flag0 = 0x10,
	Flag1 = 8,
	Flag2 = 4,
	Flag3 = 2,
	Flag4 = 1
}

/*
 * Flags enum of bits 1, 2 and 4; combinations such as 3 are valid, and zero is unnamed.
 */
using System;

[Flags]
internal enum ColorSpace : int
{
	Flag1 = 1,
	Flag2 = 2,
	Flag4 = 4
}

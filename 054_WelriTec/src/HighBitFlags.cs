/*
 * Single flag that occupies only the sign bit of a 32-bit int.
 */
using System;

[Flags]
internal enum HighBitFlags
{
	Option0 = int.MinValue
}

/*
 * Four single-bit flags that fill the low nibble, declared from 8 down to 1.
 */
using System;

[Flags]
internal enum NibbleFlags
{
	Option0 = 8,
	Option1 = 4,
	Option2 = 2,
	Option3 = 1
}

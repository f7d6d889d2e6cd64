/*
 * Flags with members 0, 1 and 4; Option0 is the empty combination.
 */
using System;

[Flags]
internal enum EntryFlags
{
	Option0,
	Option1,
	Option2 = 4
}

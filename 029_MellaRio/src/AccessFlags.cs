using System;

/// <summary>
/// Each member is one bit, so members combine with OR, for example Value1 | Value8 gives 9. No
/// member is 0, so an empty set prints as 0.
/// </summary>
[Flags]
internal enum AccessFlags
{
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	Value8 = 8,
	Value16 = 0x10,
	Value32 = 0x20,
	Value64 = 0x40,
	Value128 = 0x80,
	Value256 = 0x100,
	Value512 = 0x200
}

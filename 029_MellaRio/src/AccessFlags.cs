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
	Value512 = 0x200,
	// TrueType composite glyph flags TextMeasurer tests (OpenType 'glyf' composite flags: ARG_1_AND_2_ARE_WORDS 0x1,
	// WE_HAVE_A_SCALE 0x8, MORE_COMPONENTS 0x20, WE_HAVE_AN_X_AND_Y_SCALE 0x40, WE_HAVE_A_TWO_BY_TWO 0x80, WE_HAVE_INSTRUCTIONS 0x100)
	ArgsAreWords = Value1,
	HasScale = Value8,
	MoreComponents = Value32,
	HasXYScale = Value64,
	HasTwoByTwo = Value128,
	HasInstructions = Value256
}

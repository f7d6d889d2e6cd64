/*
 * Holds a sheet field with its flags, index range, caption and note; new spans start with fixed
 * flags.
 */
using System;

internal class SheetSpan
{
	internal PivotField2 Sheet;

	internal short Flags;

	internal int StartIndex;

	internal int EndIndex;

	internal string Caption;

	internal string Note;

	internal SheetSpan(PivotField2 field)
	{
		Sheet = field;
		Flags = 32765;
	}

	internal void CopyFlags(SheetSpan other)
	{
		Flags = other.Flags;
	}
}

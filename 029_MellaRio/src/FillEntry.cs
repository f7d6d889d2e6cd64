/*
 * Holds one fill color's name, value, index and tag.
 */
using System;

internal class FillEntry
{
	internal string ColorName;
	internal string ColorValue;
	internal int ColorIndex;
	internal string ColorTag;

	public FillEntry()
	{
		// Only the name is set here; the other fields keep their defaults.
		ColorName = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 18);
	}
}

/*
 * Plain data record for one column. Its public fields are set and read directly, and nothing is
 * validated.
 */
using System;

internal class ColumnInfo
{
	internal string Name;

	internal string Title;

	internal int Width;

	internal int Index;

	internal WelriTec.Collections.ColumnCollection Owner;

	internal string Caption;

	internal bool IsVisible;

	internal bool IsLocked;

	internal string Format;

	internal ColumnStyle Style;
}

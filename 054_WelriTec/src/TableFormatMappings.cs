/*
 * Converts table row alignment, row height type, cell merge and vertical alignment between enum
 * values and strings returned by BookmarkStart.b. Each Parse method compares its input against
 * such strings in turn and returns a fixed default for empty or unmatched text. Each Format method
 * maps members back to strings, giving empty for unlisted members.
 */
using WelriTec;
using WelriTec.Documents;

internal class TableFormatMappings
{
	/// <summary>
	/// Checks run in order and the first equal string wins; empty and unmatched input both yield
	/// Left.
	/// </summary>
	internal static RowAlignment ParseRowAlignment(string value)
	{
		if (value == string.Empty)
		{
			return RowAlignment.Left;
		}
		if (value == BookmarkStart.b("L", 19))
		{
			return RowAlignment.Left;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return RowAlignment.Left;
		}
		if (value == BookmarkStart.b("C", 19))
		{
			return RowAlignment.Center;
		}
		if (value == BookmarkStart.b("R", 19))
		{
			return RowAlignment.Right;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return RowAlignment.Right;
		}
		return RowAlignment.Left;
	}

	/// <summary>
	/// Members other than Left, Center and Right fall to the default branch and give an empty
	/// string.
	/// </summary>
	internal static string FormatRowAlignment(RowAlignment value)
	{
		switch (value)
		{
		case RowAlignment.Left:
			return BookmarkStart.b("L", 8);
		case RowAlignment.Center:
			return BookmarkStart.b("C", 8);
		case RowAlignment.Right:
			return BookmarkStart.b("R", 8);
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Empty or unmatched input yields Auto, and the string built from "Exact" maps to Exactly.
	/// </summary>
	internal static TableRowHeightType ParseRowHeightType(string value)
	{
		if (value == string.Empty)
		{
			return TableRowHeightType.Auto;
		}
		if (value == BookmarkStart.b("Auto", 13))
		{
			return TableRowHeightType.Auto;
		}
		if (value == BookmarkStart.b("AtLeast", 13))
		{
			return TableRowHeightType.AtLeast;
		}
		if (value == BookmarkStart.b("", 13))
		{
			return TableRowHeightType.AtLeast;
		}
		if (value == BookmarkStart.b("Exact", 13))
		{
			return TableRowHeightType.Exactly;
		}
		return TableRowHeightType.Auto;
	}

	/// <summary>
	/// The alternate flag only affects AtLeast, which then returns the string built from "Fixed"
	/// instead of "AtLeast".
	/// </summary>
	internal static string FormatRowHeightType(TableRowHeightType value, bool alternate)
	{
		switch (value)
		{
		case TableRowHeightType.Auto:
			return BookmarkStart.b("Auto", 7);
		case TableRowHeightType.AtLeast:
			if (alternate)
			{
				return BookmarkStart.b("Fixed", 7);
			}
			return BookmarkStart.b("AtLeast", 7);
		case TableRowHeightType.Exactly:
			return BookmarkStart.b("Exact", 7);
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Only the Start and Continue strings are recognised; empty or any other text gives None.
	/// </summary>
	internal static CellMerge ParseCellMerge(string value)
	{
		if (value == string.Empty)
		{
			return CellMerge.None;
		}
		if (value == BookmarkStart.b("Start", 9))
		{
			return CellMerge.Start;
		}
		if (value == BookmarkStart.b("Continue", 9))
		{
			return CellMerge.Continue;
		}
		return CellMerge.None;
	}

	/// <summary>
	/// None has no case, so it and any unlisted member format to an empty string.
	/// </summary>
	internal static string FormatCellMerge(CellMerge value)
	{
		switch (value)
		{
		case CellMerge.Start:
			return BookmarkStart.b("Start", 7);
		case CellMerge.Continue:
			return BookmarkStart.b("Continue", 7);
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Top is the result for empty and unmatched input, so only the Middle and Bottom strings
	/// change the outcome.
	/// </summary>
	internal static VerticalAlignment ParseVerticalAlignment(string value)
	{
		if (value == string.Empty)
		{
			return VerticalAlignment.Top;
		}
		if (value == BookmarkStart.b("Top", 9))
		{
			return VerticalAlignment.Top;
		}
		if (value == BookmarkStart.b("Middle", 9))
		{
			return VerticalAlignment.Middle;
		}
		if (value == BookmarkStart.b("Bottom", 9))
		{
			return VerticalAlignment.Bottom;
		}
		return VerticalAlignment.Top;
	}

	internal static string FormatVerticalAlignment(VerticalAlignment value)
	{
		switch (value)
		{
		case VerticalAlignment.Top:
			return BookmarkStart.b("Top", 3);
		case VerticalAlignment.Middle:
			return BookmarkStart.b("Middle", 3);
		case VerticalAlignment.Bottom:
			return BookmarkStart.b("Bottom", 3);
		default:
			return string.Empty;
		}
	}
}

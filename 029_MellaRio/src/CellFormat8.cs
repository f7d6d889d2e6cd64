/// <summary>
/// Holds the settings of one cell format as plain fields, with no behaviour of its own. The
/// constructor sets the defaults: no link (LinkIndex -1), general horizontal and bottom vertical
/// alignment, zero borders, indent and rotation, locked but not hidden, colour index 0 and fill
/// index -1. It also clears every "Set" flag, so no part counts as applied. IsHiddenFormula,
/// IsItalic and Font are not assigned there and keep their language defaults.
/// </summary>
internal class CellFormat8
{
	internal int LinkIndex;

	internal bool IsLinked;

	internal ItemKind Alignment;

	internal ItemKind VerticalAlignment;

	internal int IndentLevel;

	internal bool WrapText;

	internal int RotationAngle;

	internal bool IsShrinkToFit;

	internal bool IsLocked;

	internal bool IsHidden;

	internal bool IsHiddenFormula;

	internal bool IsItalic;

	internal short BorderLeft;

	internal short BorderTop;

	internal short BorderRight;

	internal short BorderBottom;

	internal short ColorIndex;

	internal short FillIndex;

	internal LockMode Font;

	internal bool IsStyleApplied;

	internal bool IsNumberFormatSet;

	internal bool IsFontSet;

	internal bool IsBorderSet;

	internal bool IsPatternSet;

	internal bool IsProtectionSet;

	internal CellFormat8()
	{
		LinkIndex = -1;
		IsLinked = false;
		Alignment = ItemKind.General;
		VerticalAlignment = ItemKind.Bottom;
		BorderLeft = 0;
		BorderTop = 0;
		BorderRight = 0;
		BorderBottom = 0;
		IndentLevel = 0;
		WrapText = false;
		RotationAngle = 0;
		IsShrinkToFit = false;
		IsLocked = true;
		IsHidden = false;
		ColorIndex = 0;
		FillIndex = -1;
		IsStyleApplied = false;
		IsNumberFormatSet = false;
		IsFontSet = false;
		IsBorderSet = false;
		IsPatternSet = false;
		IsProtectionSet = false;
	}
}

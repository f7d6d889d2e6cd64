/*
 * Holds a shape's parsed anchor data and transfers it to a DrawingObject target. Mode reads
 * through to the target when one is attached. Align derives a value from AnchorKind and caches it
 * on first read. ApplyLayout picks a placement call according to Kind, then sets the target's
 * state from Text.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class ShapeLayout2
{
	internal string Text;

	internal int LeftOffset;

	internal int TopOffset;

	internal int FromColumn;

	internal int FromRow;

	internal int ToColumn;

	internal int ToRow;

	internal int RightOffset;

	internal int BottomOffset;

	internal double RelLeft;

	internal double RelTop;

	internal double RelRight;

	internal double RelBottom;

	internal int WidthUnits;

	internal int HeightUnits;

	internal int ColumnStart;

	internal int RowStart;

	internal int ColumnEnd;

	internal int RowEnd;

	internal string Name;

	internal bool IsLocked;

	internal bool IsVisible;

	internal string Kind;

	internal string Caption;

	internal string Formula;

	internal string Hyperlink;

	internal string Comment;

	private ShapeKind mode = ShapeKind.Default;

	internal FunctionCode AnchorKind = (FunctionCode)188; // no preset: the code ToLegacyScanCode gives an unmatched shape, the one CellStyleReader.IsSupported skips

	internal CellErrorValue alignment = CellErrorValue.Unset;

	internal DrawingObject Target;

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeKind Mode()
	{
		if (Target != null)
		{
			return Target.Mode();
		}
		return mode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Mode(ShapeKind value)
	{
		mode = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellErrorValue Align()
	{
		if (alignment == CellErrorValue.Unset)
		{
			alignment = EnumTextConverter2.ToStatusCode(AnchorKind);
		}
		return alignment;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Align(CellErrorValue value)
	{
		alignment = value;
	}

	/// <summary>
	/// Requires Target to be set, since every branch calls it.
	/// </summary>
	internal void ApplyLayout()
	{
		int num = 4;
		if (Kind == RecordTableEnumerator.GetString("", num))
		{
			if (Target != null && Target is StyledCell && Target.GetSheetLayout().PrintMode() == BoundSheetType.Chart)
			{
				Target.SetWidthPixels(WidthUnits);
				Target.SetHeightPixels(HeightUnits);
			}
			else
			{
				Target.SetPlacement(ColumnStart, RowStart, WidthUnits, HeightUnits);
			}
		}
		else if (Kind == RecordTableEnumerator.GetString("", num))
		{
			Target.SetCropped(FromColumn, FromRow, LeftOffset, TopOffset, HeightUnits, WidthUnits);
		}
		else if (Kind == RecordTableEnumerator.GetString("", num))
		{
			if (IsVisible)
			{
				Target.SetPlacement(ColumnStart, RowStart, ColumnEnd, RowEnd);
			}
			else
			{
				// The four corner values are passed through EmuToPixels with the column info's
				// resolution before placement.
				int resolution = Target.GetColumnInfo().GetResolution();
				Target.SetPlacement(EnumTextConverter2.EmuToPixels(ColumnStart, resolution), EnumTextConverter2.EmuToPixels(RowStart, resolution), EnumTextConverter2.EmuToPixels(ColumnEnd, resolution), EnumTextConverter2.EmuToPixels(RowEnd, resolution));
			}
		}
		else if (Kind == RecordTableEnumerator.GetString("", num))
		{
			if (Target.IsGrouped2())
			{
				// Fractions are scaled by 4000 and truncated, without the +0.5 used in
				// ChartAnchorRecord; RelLeft 0.25 and RelRight 0.75 give left 1000 and width 2000.
				Target.SetSize((int)(RelLeft * 4000.0), (int)(RelTop * 4000.0), (int)((RelRight - RelLeft) * 4000.0), (int)((RelBottom - RelTop) * 4000.0));
			}
			else
			{
				Target.SetPlacement((int)(RelLeft * 4000.0), (int)(RelTop * 4000.0), (int)((RelRight - RelLeft) * 4000.0), (int)((RelBottom - RelTop) * 4000.0));
			}
		}
		else
		{
			// Any other Kind anchors by a starting and ending cell plus four offsets.
			Target.ApplyScaledBounds(FromColumn, FromRow, LeftOffset, TopOffset, RightOffset, BottomOffset, ToColumn, ToRow);
		}
		// Runs after placement for every Kind; null or empty text leaves the state unchanged.
		if (Text != null && Text.Length != 0)
		{
			Target.State(EnumTextConverter2.ParseLabel(Text));
		}
	}
}

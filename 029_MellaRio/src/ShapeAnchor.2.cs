/*
 * Holds one drawing anchor's cell range, offsets, ratios, pixel bounds and sizes, and pushes the
 * right set onto its target. ApplyBounds dereferences target in every branch, so target must be
 * set before it is called. The branch is chosen by comparing Name with a string returned by
 * RecordTableEnumerator.b. When Label is non-empty, ApplyBounds also passes it to the target's
 * Source method after the bounds are applied.
 */
using System.Drawing;

internal partial class ShapeAnchor
{
	private RecordKind kind = RecordKind.OfficeDrawing;

	internal string Label;

	internal int StartColumn;

	internal int StartRow;

	internal int EndColumn;

	internal int EndRow;

	internal int LeftOffset;

	internal int TopOffset;

	internal int RightOffset;

	internal int BottomOffset;

	internal double LeftRatio;

	internal double TopRatio;

	internal double RightRatio;

	internal double BottomRatio;

	internal int WidthUnits;

	internal int HeightUnits;

	internal int PixelLeft;

	internal int PixelTop;

	internal int PixelRight;

	internal int PixelBottom;

	internal string Description;

	internal bool IsHidden;

	internal bool IsLocked;

	internal AlphaSetting anchorType = AlphaSetting.Default;

	internal ShapeKind5 sizeMode = ShapeKind5.None;

	internal string Name;

	internal string AlternateText;

	internal string Hyperlink;

	internal string Comment;

	internal string Macro;

	internal CellStyle9 target;

	/// <summary>
	/// While target is set, the target's Source() result wins, and a value given to SetKind is not
	/// returned.
	/// </summary>
	internal RecordKind Kind()
	{
		if (target == null)
		{
			return kind;
		}
		return target.Source();
	}

	internal void SetKind(RecordKind value)
	{
		kind = value;
	}

	/// <summary>
	/// Computed lazily from anchorType the first time it is called and cached afterwards. A later
	/// change to anchorType has no effect unless SetSize(ShapeKind5.None) clears the cache.
	/// </summary>
	internal ShapeKind5 Size()
	{
		if (sizeMode == ShapeKind5.None)
		{
			sizeMode = CellTokenMapper.aknf(anchorType);
		}
		return sizeMode;
	}

	internal void SetSize(ShapeKind5 value)
	{
		sizeMode = value;
	}

	internal void ApplyBounds()
	{
		int num = 12;
		if (Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("DKB", num))
		{
			// An embedded chart on a SharedFormulaRecord2 target gets only a size in twips; any
			// other target gets position and size together.
			if (target is SharedFormulaRecord2 && target.GetMetrics().jsw() == ChartFlag.Embedded)
			{
				target.SetWidthTwips(WidthUnits);
				target.SetHeightTwips(HeightUnits);
			}
			else
			{
				target.SetBounds(PixelLeft, PixelTop, WidthUnits, HeightUnits);
			}
		}
		else if (Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("DKB", num))
		{
			target.SetRegion(EndColumn, EndRow, StartColumn, StartRow, HeightUnits, WidthUnits);
		}
		else if (Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("DKB", num))
		{
			// Unless IsLocked is set, each pixel edge is converted with akng using the scale from
			// the target's format before it is applied.
			if (!IsLocked)
			{
				int scale = target.GetFormat().rfs();
				target.SetBounds(CellTokenMapper.akng(PixelLeft, scale), CellTokenMapper.akng(PixelTop, scale), CellTokenMapper.akng(PixelRight, scale), CellTokenMapper.akng(PixelBottom, scale));
			}
			else
			{
				target.SetBounds(PixelLeft, PixelTop, PixelRight, PixelBottom);
			}
		}
		else if (Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("DKB", num))
		{
			// Ratios are scaled by 4000 and truncated without rounding, and the third and fourth
			// values are spans rather than edges. For example, LeftRatio 0.25 and RightRatio 0.75
			// give an x of 1000 and a width of 2000.
			if (!target.IsProtected())
			{
				target.SetBounds((int)(LeftRatio * 4000.0), (int)(TopRatio * 4000.0), (int)((RightRatio - LeftRatio) * 4000.0), (int)((BottomRatio - TopRatio) * 4000.0));
			}
			else
			{
				target.SetPadding((int)(LeftRatio * 4000.0), (int)(TopRatio * 4000.0), (int)((RightRatio - LeftRatio) * 4000.0), (int)((BottomRatio - TopRatio) * 4000.0));
			}
		}
		else
		{
			// Any Name that matches no branch falls through to this cell-range anchoring, which
			// uses the four cell indexes and the four offsets.
			target.ApplyRegion(EndColumn, EndRow, StartColumn, StartRow, RightOffset, BottomOffset, LeftOffset, TopOffset);
		}
		if (Label != null && Label.Length != 0)
		{
			target.Source(CellTokenMapper.akod(Label));
		}
	}
}

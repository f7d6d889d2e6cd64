/*
 * Carries positioning values as text and pushes them onto one of several targets: a text block,
 * the context's margins, a binary part, a cell format or a chart label. Each Apply method compares
 * the reference fields with the string RecordTableEnumerator.GetString returns for that method's
 * own key. Where a match comes with numeric text, the method parses the text, scales it by 4000
 * with rounding, stores it and turns the matching auto flag off. The caller sets the fields
 * beforehand and no method changes them; only ApplyDefaults reads its SheetContext argument.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class ChartAnchorRecord
{
	/// <summary>
	/// Compared, never parsed: a match marks a text block, binary part or chart label collapsed,
	/// and in ApplyDefaults it chooses between direct margin properties and the raw setters.
	/// </summary>
	internal string TopLeftRef;

	internal string TopRef;

	internal string LeftRef;

	internal string RightRef;

	internal string BottomRef;

	/// <summary>
	/// Every use goes through ParseDouble, times 4000, plus 0.5, then an int cast, so "0.3337"
	/// gives 1335, while "-0.3" gives -1199 because the cast truncates toward zero.
	/// </summary>
	internal string WidthText;

	internal string HeightText;

	/// <summary>
	/// Offsets are applied only when RightRef or BottomRef is null or matches, with the same
	/// scaling as WidthText.
	/// </summary>
	internal string OffsetXText;

	internal string OffsetYText;

	internal void ApplyAnchor(SheetContext context, TextBlock2 block)
	{
		int num = 10;
		// Collapsing does not depend on the size handling that follows.
		if (TopLeftRef == RecordTableEnumerator.GetString("", num))
		{
			block.SetIsCollapsed(true);
		}
		// Null counts the same as a match here, so a record with neither reference set still gets
		// its width and height applied, with the pinned and expanded flags cleared.
		if ((TopRef == null || TopRef == RecordTableEnumerator.GetString("", num)) && (LeftRef == null || LeftRef == RecordTableEnumerator.GetString("", num)))
		{
			if (WidthText != null)
			{
				block.SetLeftRaw((int)(EnumTextConverter2.ParseDouble(WidthText) * 4000.0 + 0.5));
				block.SetIsHorizontalAuto(false);
				block.SetIsPinnedCore(false);
			}
			if (HeightText != null)
			{
				block.SetTopRaw((int)(EnumTextConverter2.ParseDouble(HeightText) * 4000.0 + 0.5));
				block.SetIsVerticalAuto(false);
				block.SetIsExpandedCore(false);
			}
			return;
		}
		if (TopRef == RecordTableEnumerator.GetString("", num) && LeftRef == RecordTableEnumerator.GetString("", num))
		{
			block.SetIsFixedCore(false);
			if (WidthText != null)
			{
				block.SetLeftRaw((int)(EnumTextConverter2.ParseDouble(WidthText) * 4000.0 + 0.5));
				block.SetIsHorizontalAuto(false);
				block.SetIsPinnedCore(true);
			}
			if (HeightText != null)
			{
				block.SetTopRaw((int)(EnumTextConverter2.ParseDouble(HeightText) * 4000.0 + 0.5));
				block.SetIsVerticalAuto(false);
				block.SetIsExpandedCore(true);
			}
		}
	}

	/// <summary>
	/// TopLeftRef selects the storage style: a match writes LeftMargin, TopMargin, Right and Bottom
	/// directly, otherwise the raw setters are used. In both cases width and height need a matching
	/// reference, while offsets also accept null.
	/// </summary>
	internal void ApplyDefaults(SheetContext context)
	{
		CellMargins margins = context.Margins;
		int num = 17;
		if (TopLeftRef == RecordTableEnumerator.GetString("", num))
		{
			if (TopRef == RecordTableEnumerator.GetString("", num) && WidthText != null)
			{
				margins.LeftMargin = (int)(EnumTextConverter2.ParseDouble(WidthText) * 4000.0 + 0.5);
				margins.SetIsHorizontalAuto(false);
				margins.SetIsPinnedCore(true);
			}
			if (LeftRef == RecordTableEnumerator.GetString("", num) && HeightText != null)
			{
				margins.TopMargin = (int)(EnumTextConverter2.ParseDouble(HeightText) * 4000.0 + 0.5);
				margins.SetIsVerticalAuto(false);
				margins.SetIsExpandedCore(true);
			}
			if ((RightRef == null || RightRef == RecordTableEnumerator.GetString("", num)) && OffsetXText != null)
			{
				margins.Right = (int)(4000.0 * EnumTextConverter2.ParseDouble(OffsetXText) + 0.5);
				margins.SetIsSelectable(false);
			}
			if ((BottomRef == null || BottomRef == RecordTableEnumerator.GetString("", num)) && OffsetYText != null)
			{
				margins.Bottom = (int)(4000.0 * EnumTextConverter2.ParseDouble(OffsetYText) + 0.5);
				margins.SetIsReadOnly(false);
			}
		}
		else
		{
			if (TopRef == RecordTableEnumerator.GetString("", num) && WidthText != null)
			{
				margins.SetLeftRaw((int)(EnumTextConverter2.ParseDouble(WidthText) * 4000.0 + 0.5));
				margins.SetIsHorizontalAuto(false);
				margins.SetIsPinnedCore(true);
			}
			if (LeftRef == RecordTableEnumerator.GetString("", num) && HeightText != null)
			{
				margins.SetTopRaw((int)(EnumTextConverter2.ParseDouble(HeightText) * 4000.0 + 0.5));
				margins.SetIsVerticalAuto(false);
				margins.SetIsExpandedCore(true);
			}
			if ((RightRef == null || RightRef == RecordTableEnumerator.GetString("", num)) && OffsetXText != null)
			{
				margins.SetBottom((int)(4000.0 * EnumTextConverter2.ParseDouble(OffsetXText) + 0.5));
				margins.SetIsSelectable(false);
			}
			if ((BottomRef == null || BottomRef == RecordTableEnumerator.GetString("", num)) && OffsetYText != null)
			{
				margins.SetRight((int)(4000.0 * EnumTextConverter2.ParseDouble(OffsetYText) + 0.5));
				margins.SetIsReadOnly(false);
			}
		}
		// Runs on every path, setting bits 0x08 and 0x10 of the context flags even if nothing was
		// applied; the OR keeps the other bits.
		context.SetFlags((byte)(context.GetFlags() | 0x18));
	}

	/// <summary>
	/// Unlike ApplyAnchor, the collapse flag and each of the four values are tested independently,
	/// so any mix of them can be applied in one call.
	/// </summary>
	internal void ApplyChartSize(SheetContext context, BinaryPart part)
	{
		int num = 3;
		if (TopLeftRef == RecordTableEnumerator.GetString("", num))
		{
			part.SetIsCollapsed(true);
		}
		if (TopRef == RecordTableEnumerator.GetString("", num) && WidthText != null)
		{
			part.SetLeftRaw((int)(EnumTextConverter2.ParseDouble(WidthText) * 4000.0 + 0.5));
			part.SetIsHorizontalAuto(false);
			part.SetIsPinnedCore(true);
		}
		if (LeftRef == RecordTableEnumerator.GetString("", num) && HeightText != null)
		{
			part.SetTopRaw((int)(EnumTextConverter2.ParseDouble(HeightText) * 4000.0 + 0.5));
			part.SetIsVerticalAuto(false);
			part.SetIsExpandedCore(true);
		}
		if ((RightRef == null || RightRef == RecordTableEnumerator.GetString("", num)) && OffsetXText != null)
		{
			part.SetBottom((int)(EnumTextConverter2.ParseDouble(OffsetXText) * 4000.0 + 0.5));
			part.SetIsSelectable(false);
		}
		if ((BottomRef == null || BottomRef == RecordTableEnumerator.GetString("", num)) && OffsetYText != null)
		{
			part.SetRight((int)(EnumTextConverter2.ParseDouble(OffsetYText) * 4000.0 + 0.5));
			part.SetIsReadOnly(false);
		}
	}

	/// <summary>
	/// A null reference sends width and height only to the margin setters with pinned and expanded
	/// cleared. A matching reference runs that block and then the SetLeft/SetTop block, so pinned
	/// and expanded end up true.
	/// </summary>
	internal void ApplyPosition(SheetContext context, CellFormat3 format)
	{
		int num = 11;
		if ((TopRef == null || TopRef == RecordTableEnumerator.GetString("", num)) && WidthText != null)
		{
			format.SetMarginLeft((int)(EnumTextConverter2.ParseDouble(WidthText) * 4000.0 + 0.5));
			format.SetIsHorizontalAuto(false);
			format.SetIsPinnedCore(false);
		}
		if ((LeftRef == null || LeftRef == RecordTableEnumerator.GetString("", num)) && HeightText != null)
		{
			format.SetMarginTop((int)(EnumTextConverter2.ParseDouble(HeightText) * 4000.0 + 0.5));
			format.SetIsVerticalAuto(false);
			format.SetIsExpandedCore(false);
		}
		if (TopRef == RecordTableEnumerator.GetString("", num) && WidthText != null)
		{
			format.SetLeft((int)(EnumTextConverter2.ParseDouble(WidthText) * 4000.0 + 0.5));
			format.SetIsHorizontalAuto(false);
			format.SetIsPinnedCore(true);
		}
		if (LeftRef == RecordTableEnumerator.GetString("", num) && HeightText != null)
		{
			format.SetTop((int)(EnumTextConverter2.ParseDouble(HeightText) * 4000.0 + 0.5));
			format.SetIsVerticalAuto(false);
			format.SetIsExpandedCore(true);
		}
		// Unconditional, so the format is marked Anchored even when no value was applied.
		format.SetKindInternal(RecordKind3.Anchored);
	}

	/// <summary>
	/// Same tests as ApplyChartSize under key 16, limited to collapse, width and height; the
	/// offsets are ignored.
	/// </summary>
	internal void ApplyExtent(SheetContext context, ChartLabel label)
	{
		int num = 16;
		if (TopLeftRef == RecordTableEnumerator.GetString("", num))
		{
			label.SetIsCollapsed(true);
		}
		if (TopRef == RecordTableEnumerator.GetString("", num) && WidthText != null)
		{
			label.SetLeftRaw((int)(EnumTextConverter2.ParseDouble(WidthText) * 4000.0 + 0.5));
			label.SetIsHorizontalAuto(false);
			label.SetIsPinnedCore(true);
		}
		if (LeftRef == RecordTableEnumerator.GetString("", num) && HeightText != null)
		{
			label.SetTopRaw((int)(EnumTextConverter2.ParseDouble(HeightText) * 4000.0 + 0.5));
			label.SetIsVerticalAuto(false);
			label.SetIsExpandedCore(true);
		}
	}
}

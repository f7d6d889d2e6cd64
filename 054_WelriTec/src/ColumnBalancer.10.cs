/*
 * Lays out the item at the current selection. Floating pictures and text boxes, and absolutely
 * positioned tables, return untouched, and empty hyperlink fields are marked skipped. Other items
 * get their selection bounds grown by the item's margins, and then the layout helper's right edge
 * (no format flags) or bottom edge (row flag) is moved to those bounds. FitBoundsToRange shrinks
 * the page clip bounds of currentTableCell so they start below the item. LayoutParagraphFrame and
 * LayoutTableFrame seed an empty clip rectangle and grow the selection bounds to the frame height.
 * All of them work through the shared CurrentSelection and currentTableCell.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// Places the current layout item within the bounds of the page column.
/// </summary>
internal partial class ColumnBalancer : LayoutBase2
{
	/// <summary>
	/// Lays out the current item.
	/// </summary>
	protected virtual void LayoutCurrentItem()
	{
		int textKey = 16;
		object item = CurrentSelection.GetCurrentItem();

		// Any wrapping style other than inline makes a picture return here, leaving bounds and the
		// layout helper unchanged.
		DocPicture picture = item as DocPicture;
		if (picture != null && picture.TextWrappingStyle != TextWrappingStyle.Inline)
		{
			return;
		}

		Field field = item as Field;
		// An empty hyperlink field takes no space: its layout info is marked skipped and the
		// method stops before margins are applied.
		if (field != null && field.Type == FieldType.FieldHyperlink && field.Text.Length == 0)
		{
			CurrentSelection.GetCurrentItem().GetLayoutInfo().SetSkipped(true);
			return;
		}

		// Paragraphs in cell context narrow the page clip bounds but then carry on. The standalone
		// table and shape cases below return right after FitBoundsToRange.
		if (item is Paragraph && IsInCellContext(item as Paragraph))
		{
			FitBoundsToRange();
		}

		Table table = item as Table;
		if (table != null)
		{
			// For a text-box table, only inline wrapping continues to the margin and edge logic.
			if (table.IsTextBox)
			{
				TextBoxFormat textBoxFormat = table.TextBoxFormat;
				if (textBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
				{
					return;
				}
			}
			else
			{
				if (IsStandaloneTable(table))
				{
					FitBoundsToRange();
					return;
				}

				// A compare result of zero or less means the column is no wider than the table. In
				// compatibility mode 15, such a header or footer table stays in flow even when its
				// floating format uses absolute position.
				bool fitsHeaderFooter = table.Document.Settings.GetCompatibilityMode() == 15
					&& table.OwnerTextBody is HeaderFooter
					&& FloatComparer.Compare(GetColumnLayout().GetWidth(), table.LayoutWidth) <= 0;
				if (!fitsHeaderFooter && (item as FloatingObject).GetFloatingFormat().UseAbsolutePosition)
				{
					return;
				}
			}
		}

		// Shape objects other than pictures, text boxes and OLE objects only narrow the clip
		// bounds.
		if (item is ShapeObject && !(item is DocPicture) && !(item is TextBox) && !(item is DocOleObject))
		{
			FitBoundsToRange();
			return;
		}

		// Worked example: bounds X=100, Y=50, W=200, H=20 with margins of 5 left, 5 right, 3 top
		// and 2 bottom become X=95, W=210, H=25, and Y=47 when no border spacing is taken off.
		SpacingInfo margins = CurrentSelection.GetCurrentItem().GetLayoutInfo().GetMargins();
		RectangleF bounds = CurrentSelection.GetBounds();
		bounds.X -= (float)margins.GetLeft();
		if (GeometryHelper.GetCurrentItem().GetLayoutInfo() is ParagraphLayoutFormatter)
		{
			SpacingInfo previousSpacing = GeometryHelper.GetCurrentItem().GetLayoutInfo().GetBorderSpacing();
			ParagraphLayoutFormatter formatter = GeometryHelper.GetCurrentItem().GetLayoutInfo() as ParagraphLayoutFormatter;
			// Only the first part of a split paragraph that is neither a continuation nor also its
			// last part has its top border spacing subtracted as well. Every other case subtracts
			// just the top margin.
			if (!CurrentSelection.IsContinuation() && !formatter.IsLastPart() && formatter.IsFirstPart())
			{
				bounds.Y -= (float)(margins.GetTop() + previousSpacing.GetTop());
			}
			else
			{
				bounds.Y -= (float)margins.GetTop();
			}
		}
		else
		{
			bounds.Y -= (float)margins.GetTop();
		}
		bounds.Width += (float)(margins.GetLeft() + margins.GetRight());
		bounds.Height += (float)(margins.GetTop() + margins.GetBottom());

		// Only the None and Row flags do work. Any other flag returns without updating the
		// selection or the helper.
		switch (GetFormatContext().GetFormatFlags())
		{
			case FormatFlags.None:
			{
				RectangleF available = LayoutHelper.GetAvailableBounds();
				// With no width left, the code checks whether the item is a PAGE or NUMPAGES
				// field, or is a text range followed by one. Such fields are moved with
				// MovePageFieldRightTo instead of MoveRightTo.
				if (available.Width <= 0f)
				{
					object target;
					// A text range is checked through the selection's current item and a fragment
					// through its first item. Anything else has no target and falls through to
					// MoveRightTo.
					if (item is TextRange)
					{
						target = CurrentSelection.GetCurrentItem();
					}
					else if (item is TextFragment)
					{
						target = (item as TextFragment).GetFirstItem();
					}
					else
					{
						target = null;
					}

					bool isPageField = false;
					TextRange range = target as TextRange;
					if (range != null && range.NextSibling is Field)
					{
						Field nextField = range.NextSibling as Field;
						isPageField = nextField.DocumentObjectType == DocumentObjectType.Field
							&& (nextField.Type == FieldType.FieldPage || nextField.Type == FieldType.FieldNumPages);
					}
					if (!isPageField)
					{
						Field targetField = target as Field;
						isPageField = targetField != null
							&& targetField.DocumentObjectType == DocumentObjectType.Field
							&& (targetField.Type == FieldType.FieldPage || targetField.Type == FieldType.FieldNumPages);
					}

					if (isPageField)
					{
						LayoutHelper.MovePageFieldRightTo(bounds.Right);
					}
					else
					{
						LayoutHelper.MoveRightTo(bounds.Right);
					}
				}
				else
				{
					LayoutHelper.MoveRightTo(bounds.Right);
				}
				// The margin-inflated rectangle replaces the selection bounds after the right edge
				// moves.
				CurrentSelection.SetBounds(bounds);
				return;
			}
			case FormatFlags.Row:
			{
				// In row mode, non-paragraph items only move the bottom edge; their inflated
				// bounds are not stored in the selection.
				if (item is Paragraph)
				{
					Paragraph paragraph = item as Paragraph;
					if (paragraph.Format != null && paragraph.Format.IsFrame && paragraph.Format.FrameVerticalPos != 2
						&& paragraph.Text.Length > 0 && !paragraph.IsInCell)
					{
						return;
					}
					// Framed paragraphs outside cells and collapsed paragraphs inside cells return
					// without moving the bottom edge.
					if (paragraph.IsInCell && paragraph.IsCollapsed())
					{
						return;
					}
					if (paragraph.Format != null && !paragraph.IsInCell && paragraph.Format.IsFrame)
					{
						return;
					}

					RectangleF selectionBounds = CurrentSelection.GetBounds();
					// A zero-height selection is given one line of height. This is skipped for a
					// header or footer paragraph with no children and for an empty end-of-section
					// paragraph. It is also skipped for a paragraph with a column break unless all
					// its text ranges are hidden or it holds an IF field.
					if (selectionBounds.Height == 0f
						&& (!(currentTableCell as PageLayoutItem).GetIsHeaderFooter() || paragraph.ChildObjects.Count > 0)
						&& (!paragraph.IsEndOfSection || !paragraph.IsEmptyParagraph)
						&& (!ContainsColumnBreak() || AreAllTextRangesHidden() || ContainsIfFieldInParagraph()))
					{
						float lineHeight;
						// The line height is measured with the font of the paragraph's break
						// character format, using the exact font when the measurer uses exact
						// metrics.
						if (GetTextMeasurer().UseExactMetrics())
						{
							SizeF exactSize = GetTextMeasurer().MeasureExact(BookmarkStart.DecodeString("", textKey), GetTextMeasurer().GetExactFont(paragraph.BreakCharacterFormat), (StringFormat)null);
							lineHeight = exactSize.Height;
						}
						else
						{
							SizeF size = GetTextMeasurer().MeasureString(BookmarkStart.DecodeString("", textKey), GetTextMeasurer().GetFont(paragraph.BreakCharacterFormat), (StringFormat)null);
							lineHeight = size.Height;
						}

						float extraHeight = lineHeight;
						LineSpacingRule lineSpacingRule = LineSpacingRule.Multiple;
						float reduceFactor = -1f;
						// MeasureBlockHeight may change the rule. Unless the rule is AtLeast, the
						// block height replaces the line height; with AtLeast the larger wins, so
						// a line of 14 and a block of 12 gives 14, and gives 12 otherwise.
						float blockHeight = MeasureBlockHeight(CurrentSelection, ref lineSpacingRule, ref reduceFactor);
						if (lineSpacingRule != LineSpacingRule.AtLeast)
						{
							extraHeight = blockHeight;
						}
						else
						{
							extraHeight = Math.Max(extraHeight, blockHeight);
						}
						// The extra height is added onto the margin-inflated bounds rather than
						// the original selection bounds.
						bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height + extraHeight));
						CurrentSelection.SetBounds(bounds);
					}

					SpacingInfo borderSpacing = CurrentSelection.GetCurrentItem().GetLayoutInfo().GetBorderSpacing();
					RectangleF currentBounds = CurrentSelection.GetBounds();
					if (currentBounds.Height > 0f && borderSpacing.GetBorderWidth() != 0f
						&& !paragraph.Format.Borders.NoBorder
						&& paragraph.Format.Borders.Bottom.BorderType != BorderStyle.None
						&& (CurrentSelection.GetCurrentItem().GetLayoutInfo() as ParagraphLayoutFormatter).HasBottomBorder())
					{
						// The local bounds, which feed MoveBottomTo, and the stored selection
						// bounds both grow by the bottom border spacing.
						bounds.Height += (float)borderSpacing.GetBottom();
						RectangleF grownBounds = CurrentSelection.GetBounds();
						grownBounds.Height += (float)borderSpacing.GetBottom();
						CurrentSelection.SetBounds(grownBounds);
					}
				}
				// The bottom used here includes the margins and any line and border height added
				// above.
				LayoutHelper.MoveBottomTo(bounds.Bottom);
				return;
			}
			default:
				return;
		}
	}

	/// <summary>
	/// Narrows the clip bounds of the page so that they start at the bottom of the current item.
	/// </summary>
	private void FitBoundsToRange()
	{
		// This applies the same margin inflation as LayoutCurrentItem, without any border spacing.
		SpacingInfo margins = CurrentSelection.GetCurrentItem().GetLayoutInfo().GetMargins();
		RectangleF bounds = CurrentSelection.GetBounds();
		bounds.X -= (float)margins.GetLeft();
		bounds.Y -= (float)margins.GetTop();
		bounds.Width += (float)(margins.GetLeft() + margins.GetRight());
		bounds.Height += (float)(margins.GetTop() + margins.GetBottom());
		float bottom = bounds.Bottom;

		PageLayoutItem page = currentTableCell as PageLayoutItem;
		// Clamping keeps the new clip top within the old clip, so its height is never negative.
		// With a clip of Y=0, H=800, an item bottom of 120 gives Y=120, H=680, and a bottom of 900
		// gives Y=800, H=0.
		if (bottom < page.GetClipBounds().Top)
		{
			bottom = page.GetClipBounds().Top;
		}
		else if (bottom > page.GetClipBounds().Bottom)
		{
			bottom = page.GetClipBounds().Bottom;
		}

		RectangleF range = page.GetClipBounds();
		range.Height = range.Bottom - bottom;
		range.Y = bottom;
		page.SetClipBounds(range);
	}

	/// <summary>
	/// Applies the frame height and position of a framed paragraph.
	/// </summary>
	/// <param name="paragraph">The paragraph.</param>
	/// <returns>The placement of the frame.</returns>
	private FloatingPlacement LayoutParagraphFrame(Paragraph paragraph)
	{
		// The placement stays Fitted unless the paragraph ends its frame, in which case it becomes
		// Clipped.
		FloatingPlacement placement = FloatingPlacement.Fitted;
		RectangleF bounds = CurrentSelection.GetBounds();
		PageLayoutItem page = currentTableCell as PageLayoutItem;
		RectangleF clipBounds = page.GetClipBounds();
		// An empty clip rectangle is seeded with the selection bounds before the frame is measured
		// against it.
		if (clipBounds.IsEmpty)
		{
			page.SetClipBounds(bounds);
		}

		if (!paragraph.IsInSameFrameWithNextSibling)
		{
			if (paragraph.Format.FrameHeight != 0)
			{
				ushort frameHeight = (ushort)paragraph.Format.FrameHeight;
				// The top bit of the 16-bit frame height is tested. When it is clear, or when the
				// height used from the page origin is below FrameHeightEx, the bounds change by
				// the difference. For example, FrameHeightEx 100 with 60 used adds 40, and when
				// the bit is clear, 130 used subtracts 30.
				bool isHeightAuto = (frameHeight & 32768) != 0;
				float usedHeight = bounds.Bottom - page.GetOrigin().Y;
				if (!isHeightAuto || usedHeight < paragraph.Format.FrameHeightEx)
				{
					bounds.Height += paragraph.Format.FrameHeightEx - usedHeight;
				}
				CurrentSelection.SetBounds(bounds);
			}
			placement = FloatingPlacement.Clipped;
		}

		// This runs for every FrameWidthRule except Exactly.
		if (paragraph.Format.FrameWidthRule != FrameHeightRule2.Exactly)
		{
			ApplyVerticalOffset(paragraph.Format.FrameX, paragraph.Format.FrameWidthEx);
		}

		bool outsideFramedTable = true;
		// Paragraphs in a cell of a framed table skip the extension to the clip top below.
		if (paragraph.IsInCell && (paragraph.OwnerTextBody as TableCell).OwnerRow.OwnerTable.IsFrame)
		{
			outsideFramedTable = false;
		}

		if (paragraph != null && paragraph.Format.IsFrame && outsideFramedTable)
		{
			RectangleF pageBounds = (currentTableCell as PageLayoutItem).GetClipBounds();
			if (bounds.Bottom < pageBounds.Y)
			{
				bounds.Height = bounds.Height + (pageBounds.Y - bounds.Bottom);
			}
		}
		return placement;
	}

	/// <summary>
	/// Applies the frame height and position of a framed table.
	/// </summary>
	/// <param name="table">The table.</param>
	/// <returns>The placement of the frame.</returns>
	private FloatingPlacement LayoutTableFrame(Table table)
	{
		FloatingPlacement placement = FloatingPlacement.Fitted;
		RectangleF bounds = CurrentSelection.GetBounds();
		PageLayoutItem page = currentTableCell as PageLayoutItem;
		RectangleF clipBounds = page.GetClipBounds();
		if (clipBounds.IsEmpty)
		{
			page.SetClipBounds(bounds);
		}

		if (!table.IsInSameFrameWithNextSibling)
		{
			if (table.FrameFormat.FrameHeight != 0)
			{
				ushort frameHeight = (ushort)table.FrameFormat.FrameHeight;
				bool isHeightAuto = (frameHeight & 32768) != 0;
				// When the top bit is clear, the bounds stretch until their bottom meets the clip
				// bottom. When it is set, they only grow toward FrameHeightEx and are never
				// shrunk.
				if (!isHeightAuto)
				{
					RectangleF pageBounds = page.GetClipBounds();
					bounds.Height = bounds.Height + pageBounds.Bottom - bounds.Bottom;
				}
				else
				{
					float usedHeight = bounds.Bottom - page.GetOrigin().Y;
					if (usedHeight < table.FrameFormat.FrameHeightEx)
					{
						bounds.Height += table.FrameFormat.FrameHeightEx - usedHeight;
					}
				}
				CurrentSelection.SetBounds(bounds);
			}
			placement = FloatingPlacement.Clipped;
		}

		// Frame position, offset and wrapping all come from the first paragraph of the first cell,
		// so the table needs at least one row, one cell and one paragraph. Wrapping uses the
		// selection bounds stored just above.
		Paragraph firstParagraph = table.Rows[0].Cells[0].Paragraphs[0];
		ApplyVerticalOffset(firstParagraph.Format.FrameX, firstParagraph.Format.FrameWidthEx);
		ApplyFrameOffset(firstParagraph.Format.FrameY);
		ApplyFrameWrapping(firstParagraph, CurrentSelection.GetBounds());
		return placement;
	}
}

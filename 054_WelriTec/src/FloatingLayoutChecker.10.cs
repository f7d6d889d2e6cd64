/*
 * Positions floating pictures inside table cells, adjusts the width of text ranges in cells, caps
 * item extents to the page or cell, and splits an element into a placed part and a remainder. The
 * position methods read the picture's owning cell layout. The width and split steps work on the
 * shared PageMetrics, LayoutGeometry and SectionLayouter context, and LayoutElement reports its
 * outcome through State, RemainderItem and ExceedsHeight.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;
using System.Drawing;

internal partial class FloatingLayoutChecker : LayoutBase
{
	private double ComputeVerticalPosition(DocPicture picture)
	{
		double position = 0.0;
		// The picture's paragraph must sit in a table cell with a CellLayout box; otherwise the
		// cast gives null and the call throws.
		double top = ((picture.OwnerParagraph.OwnerTextBody as TableCell).LayoutBox as CellLayout).GetTop();
		VerticalOrigin verticalOrigin = picture.VerticalOrigin;
		// Margin and Page origins are both measured from the cell top, not the page.
		if (verticalOrigin == VerticalOrigin.Margin || verticalOrigin == VerticalOrigin.Page)
		{
			position = top + picture.VerticalPosition;
		}
		else if (verticalOrigin == VerticalOrigin.Paragraph)
		{
			Paragraph paragraph = picture.OwnerParagraph;
			// With no direct owner paragraph, the owner chain is walked up to the nearest
			// Paragraph.
			if (paragraph == null)
			{
				DocumentObject documentObject = picture.Owner;
				while (documentObject != null && !(documentObject is Paragraph))
				{
					documentObject = documentObject.Owner;
				}
				paragraph = documentObject as Paragraph;
			}
			if (paragraph != null)
			{
				position = (((DocumentItem)paragraph).Identity() as ParagraphLayoutInfo).GetTop() + picture.VerticalPosition;
			}
			else
			{
				// With no paragraph found, the offset falls back to the top of the page bounds.
				position = PageMetrics.GetBounds().Y + picture.VerticalPosition;
			}
		}
		else
		{
			position = PageMetrics.GetBounds().Y + picture.VerticalPosition;
		}
		// The result is never above the cell top: with top 100 and a computed 80, 100 is returned.
		if (position < top)
		{
			return top;
		}
		return position;
	}

	private double ComputeHorizontalPosition(DocPicture picture)
	{
		double position = 0.0;
		BoxSpacing spacing = (picture.OwnerParagraph.OwnerTextBody as TableCell).LayoutBox;
		// Left and right padding are added to the engine's value so width spans the padded box.
		double width = GetEngine().GetAvailableHeight(picture) + spacing.GetPadding().GetLeft() + spacing.GetPadding().GetRight();
		// left is the cell's left minus its left padding, so adding the left padding back gives
		// the content edge.
		double left = ((picture.OwnerParagraph.OwnerTextBody as TableCell).LayoutBox as CellLayout).GetLeft() - spacing.GetPadding().GetLeft();
		HorizontalOrigin horizontalOrigin = picture.HorizontalOrigin;
		if (horizontalOrigin == HorizontalOrigin.Margin || horizontalOrigin == HorizontalOrigin.Column)
		{
			switch (picture.HorizontalAlignment)
			{
			case ShapeHorizontalAlignment.None:
				position = left + spacing.GetPadding().GetLeft() + picture.HorizontalPosition;
				break;
			case ShapeHorizontalAlignment.Left:
				position = left + spacing.GetPadding().GetLeft();
				break;
			case ShapeHorizontalAlignment.Center:
				// Centred in the content area: width 200, padding 5 and 5, picture 50 gives
				// (200-10-50)/2 = 70 past the content edge.
				position = left + spacing.GetPadding().GetLeft() + (width - spacing.GetPadding().GetLeft() - spacing.GetPadding().GetRight() - picture.Width) / 2.0;
				break;
			case ShapeHorizontalAlignment.Right:
				position = left + spacing.GetPadding().GetLeft() + (width - spacing.GetPadding().GetLeft() - spacing.GetPadding().GetRight() - picture.Width);
				break;
			}
		}
		else if (horizontalOrigin == HorizontalOrigin.Page)
		{
			// Each of the four alignments overwrites this; it is kept only for other alignment
			// values.
			position = picture.HorizontalPosition;
			switch (picture.HorizontalAlignment)
			{
			case ShapeHorizontalAlignment.None:
				position = left + picture.HorizontalPosition;
				break;
			case ShapeHorizontalAlignment.Left:
				position = left;
				break;
			case ShapeHorizontalAlignment.Center:
				// Page origin aligns against the full padded width, with no padding offset.
				position = left + (width - picture.Width) / 2.0;
				break;
			case ShapeHorizontalAlignment.Right:
				position = left + (width - picture.Width);
				break;
			}
		}
		else
		{
			position = left + spacing.GetPadding().GetLeft() + picture.HorizontalPosition;
		}
		// Only column-relative pictures that wrap text are pulled back to left; behind-text and
		// in-front pictures may extend past it.
		if (picture.HorizontalOrigin == HorizontalOrigin.Column && picture.TextWrappingStyle != TextWrappingStyle.Behind && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText && position < left)
		{
			position = left;
		}
		return position;
	}

	private void ApplyCellSpacing()
	{
		// Only text ranges whose paragraph lies in a table cell are adjusted.
		if (!(LayoutGeometry.GetItem() is TextRange))
		{
			return;
		}
		if ((LayoutGeometry.GetItem() as TextRange).OwnerParagraph == null)
		{
			return;
		}
		if (!(LayoutGeometry.GetItem() as TextRange).OwnerParagraph.IsInCell)
		{
			return;
		}
		TableCell tableCell = (GetCurrentItem() as TextRange).OwnerParagraph.Owner as TableCell;
		CellLayoutInfo cellLayoutInfo = (CellLayoutInfo)((DocumentItem)tableCell).Identity();
		RectangleF bounds = LayoutGeometry.GetBounds();
		// Nothing changes unless the current bounds start left of the cell's content edge.
		if (!(bounds.X < (cellLayoutInfo as CellLayout).GetContentLeft()))
		{
			return;
		}
		float cellSpacing = 0f;
		if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
		{
			// A positive cell spacing counts twice, and it is subtracted from padding plus border.
			cellSpacing = tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
		}
		float offset = (float)(((BoxSpacing)cellLayoutInfo).GetPadding().GetLeft() + ((BoxSpacing)cellLayoutInfo).GetBorders().GetLeft() - cellSpacing);
		float cellLeft = (cellLayoutInfo as CellLayout).GetContentLeft();
		bounds = LayoutGeometry.GetBounds();
		// The width becomes the gap from the bounds' X to the content edge, less that offset.
		LayoutGeometry.SetWidth(cellLeft - bounds.X - offset);
	}

	private double ComputeFittedExtent(double extent, DocumentItem item)
	{
		ParagraphBase paragraphBase = item as ParagraphBase;
		// A container item is resolved to its owner item, which must be a ParagraphBase.
		if (item is ContainerItem)
		{
			paragraphBase = (item as ContainerItem).GetOwnerItem() as ParagraphBase;
		}
		Paragraph paragraph = paragraphBase.OwnerParagraph;
		if (paragraphBase.Owner is SDTInlineContent)
		{
			// Inside an inline content control the paragraph sits three owners up.
			paragraph = paragraphBase.Owner.Owner.Owner as Paragraph;
		}
		// Non-pictures wider than a non-zero page width are capped to it, unless justification is
		// right or centred; right justification in a table cell is still capped.
		if (!(item is DocPicture) && extent > PageMetrics.GetBounds().Width && PageMetrics.GetBounds().Width > 0f)
		{
			if (((SectionLayouter)LayoutContext).Options.GetJustification() != TabJustification.Right && ((SectionLayouter)LayoutContext).Options.GetJustification() != TabJustification.Centered)
			{
				return PageMetrics.GetBounds().Width;
			}
			if (IsInTableCell() && ((SectionLayouter)LayoutContext).Options.GetJustification() == TabJustification.Right)
			{
				return PageMetrics.GetBounds().Width;
			}
		}
		// A cell picture on a fixed-size item is capped by width plus right padding when
		// horizontal, and by height plus bottom padding when vertical.
		if (item is DocPicture && (item as DocPicture).LayoutInCell && GetLayoutItem().IsFixedSize() && extent > PageMetrics.GetContentBounds().Width + (paragraph.Owner as TableCell).LayoutBox.GetPadding().GetRight() && !GetLayoutItem().IsVertical())
		{
			return PageMetrics.GetBounds().Width + (paragraph.Owner as TableCell).LayoutBox.GetPadding().GetRight();
		}
		if (item is DocPicture && (item as DocPicture).LayoutInCell && GetLayoutItem().IsFixedSize() && extent > PageMetrics.GetContentBounds().Height + (paragraph.Owner as TableCell).LayoutBox.GetPadding().GetBottom() && GetLayoutItem().IsVertical())
		{
			return PageMetrics.GetBounds().Height + (paragraph.Owner as TableCell).LayoutBox.GetPadding().GetBottom();
		}
		return extent;
	}

	private void LayoutElement(ElementLayoutItem element, float limit)
	{
		ElementLayoutItem[] parts = null;
		// An empty run marker uses itself as the first part and has no second part, so it leaves
		// no remainder.
		if (GetLayoutItem() is EmptyRunMarker)
		{
			parts = new ElementLayoutItem[]
			{
				element,
				null
			};
		}
		else
		{
			parts = element.Split(GetEngine(), PageMetrics.GetBounds().Size, ((SectionLayouter)LayoutContext).LastBounds.Width, limit);
		}
		// NotFitted is the default, so a null split result leaves the element unplaced.
		State = LayoutState.NotFitted;
		if (parts == null)
		{
			return;
		}
		SizeF size = parts[0].Measure(GetEngine());
		if (!PageMetrics.Fits(size))
		{
			// A part holding bookmark text that does not fit stays unplaced, recording whether it
			// is taller than the bounds.
			if (ContainsBookmarkText())
			{
				State = LayoutState.NotFitted;
				ExceedsHeight = size.Height > PageMetrics.GetBounds().Height;
				return;
			}
			// An empty container that does not fit is given the full bounds width.
			if (parts[0] is ContainerItem && string.IsNullOrEmpty((parts[0] as ContainerItem).GetText()))
			{
				size.Width = PageMetrics.GetBounds().Width;
			}
		}
		LayoutFloatingPicture(size, (DocumentItem)parts[0]);
		// A changed wrap state or a second part hands the remainder on as Splitted.
		if (GetLayoutItem().UpdateWrapState() || parts[1] != null)
		{
			RemainderItem = parts[1];
			State = LayoutState.Splitted;
			return;
		}
		State = LayoutState.Fitted;
	}
}

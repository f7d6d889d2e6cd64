/*
 * Lays out the children of a column-balancing container and then arranges the columns. It first
 * decides whether this element begins at the top of a column. Then it lays out each child in turn.
 * Text, breaks, bookmarks, and inline pictures and shapes are pushed past any floating item that
 * overlaps their area. Finally it sets the completion status. TryPlaceBreak and the wrap loop both
 * pass a smaller rectangle to owy, so the area seen by later children depends on the earlier ones.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ColumnBalancer : LayoutBase2
{
	public override LayoutItem LayoutElement(RectangleF bounds)
	{
		// Starts true. It is cleared when a list of at least two entries exists and its first line
		// meets these bounds, unless the paragraph is a section start, sits in a cell, has
		// page-break-before or starts with a column break.
		bool firstInColumn = true;
		if (owl().ehu() != null && owl().ehu().lgt().Count >= 2)
		{
			RectangleF firstLine = owl().ehu().lgt().iue(0).itg();
			// This is an exact float comparison: the element's top must equal the first line's
			// bottom or the top margin.
			if (firstLine.Bottom == bounds.Top || owl().ehu().lhl().Margins.Top == bounds.Top)
			{
				owl().ehu().lgs(true);
			}

			LayoutNode node = ovw as LayoutNode;
			// The cell comes from the element itself or from the node's cqd(). Content inside a
			// cell skips the column-top test below.
			TableCell cell = ovw is TableCell ? ovw as TableCell : (node != null ? node.cqd() as TableCell : null);

			bool atColumnTop = false;
			if (cell == null && (owl().egv().Count > 1 || owl().ehu().lgt().Count > 2))
			{
				RectangleF lineBounds = owl().ehu().lgt().iue(0).itg();
				if (lineBounds.Bottom == bounds.Top)
				{
					atColumnTop = true;
				}
				else
				{
					float marginTop = Math.Abs(owl().ehu().lhl().Margins.Top);
					// Math.Abs allows a negative margin. For example, a margin of -72 with a
					// bounds top of 72 and a first-line bottom of 50 gives true; a bottom of 80
					// gives false.
					atColumnTop = marginTop == bounds.Top && marginTop > owl().ehu().lgt().iue(0).itg().Bottom;
				}
			}

			if (atColumnTop)
			{
				firstInColumn = false;
				Paragraph paragraph = ovw is Paragraph ? ovw as Paragraph : (node != null ? node.cqd() as Paragraph : null);
				if (ovw != null && paragraph != null)
				{
					if (paragraph.IsStartOfSection && (ovw.__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).pbu() && node == null)
					{
						firstInColumn = true;
					}
					else if (paragraph.IsInCell || paragraph.Format.PageBreakBefore || (paragraph.hj as ParagraphLayoutFormatter).StartsWithColumnBreak())
					{
						firstInColumn = true;
					}
				}
			}
			else if (cell == null && owl().egv().Count == 1)
			{
				Paragraph paragraph = ovw as Paragraph;
				// With a single entry in egv(), a section-start paragraph that uses automatic
				// before-spacing is not treated as first in its column.
				if (paragraph != null && paragraph.IsStartOfSection && paragraph.Format.BeforeAutoSpacing)
				{
					firstInColumn = false;
				}
			}
		}

		this.ows(bounds, firstInColumn);
		this.ows(bounds.Location, firstInColumn);

		LayoutBase2 element;
		while ((element = LayoutNextObject()) != null)
		{
			element.ows(owr());
			var content = element.owp();
			// Only these kinds of content go through float avoidance. Pictures and shapes with a
			// non-inline wrapping style skip it.
			bool isInline = content is TextRange || content is TextFragment || content is BookmarkStart || content is BookmarkEnd || content is Break
				|| (content is DocPicture && ((DocPicture)content).TextWrappingStyle == TextWrappingStyle.Inline)
				|| (content is ShapeObject && ((ShapeObject)content).TextWrappingStyle == TextWrappingStyle.Inline);
			if (isInline)
			{
				SizeF size = MeasureElementSize(element);
				bool isFloating = content is DocPicture || content is ShapeObject;
				// Pictures and shapes keep their measured width, while text claims the full
				// available width, so a float anywhere across the line is detected.
				float width = isFloating ? size.Width : owk().tlv().Width;
				Paragraph ownerParagraph = content is ParagraphBase ? ((ParagraphBase)content).OwnerParagraph : null;
				RectangleF area = owk().tlv();
				RectangleF frame = new RectangleF(area.Location, new SizeF(width, size.Height));
				FloatingItem floating = owl().ehu().lgx(frame, content);
				float top = owk().tlv().Location.Y;
				content.__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90(false);
				content.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(float.MinValue);

				// Each successful break moves the area below the float, so the probe frame is
				// rebuilt at the new location and tested again.
				while (TryPlaceBreak(element, bounds, ref floating))
				{
					frame = new RectangleF(owk().tlv().Location, frame.Size);
					floating = owl().ehu().lgx(frame, content);
				}

				// Repeats until the probe finds no overlap. An empty wrap rectangle replaces the
				// item with an empty one, which ends the loop.
				while (!floating.hif().IsEmpty)
				{
					RectangleF wrapped = ComputeWrapRectangle(floating, owk().tlv(), bounds, ownerParagraph, isFloating, frame.Height, top);
					if (wrapped.IsEmpty)
					{
						floating = new FloatingItem();
						continue;
					}
					content.__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90(true);
					CellBoxMetrics metrics = content.__n6b86b273ff34fce19d6b804e();
					metrics.__n5feceb66ffc86f38d952786c(floating.hif().Bottom);
					owy(wrapped);
					bounds = wrapped;
					// If the wrapped area starts at or to the right of the float's left edge, the
					// frame keeps its size. Otherwise text takes the whole wrapped width.
					if (!(wrapped.Left < floating.hif().Left))
					{
						frame = new RectangleF(wrapped.Location, frame.Size);
					}
					else if (!(content is DocPicture) && !(content is ShapeObject))
					{
						frame = new RectangleF(wrapped.Location, new SizeF(wrapped.Width, frame.Height));
					}
					else
					{
						// For left-wrapped floats, pictures and shapes widen to the available
						// width once it is at least 18, compared with a tolerance of 0.005.
						if (floating.hih().hhs() == TextWrappingType.Left && FloatComparer.taldaren(owk().tlv().Width, 18f, 0.005f) >= 0)
						{
							width = owk().tlv().Width;
						}
						frame = new RectangleF(wrapped.Location, new SizeF(width, frame.Height));
					}
					top = floating.hif().Bottom;
					floating = owl().ehu().lgx(frame, content);
				}
			}

			element.owj().__n3fdba35f04dc8c462986c992(owj().__nb17ef6d19c7a5b1ee83b907c());
			element.owl().eli(owk());
			__nef2d127de37b942baad06145(element);
			DispatchElement(element);
			// A nonzero owi() stops the loop early, and the columns are still arranged before
			// returning.
			if (owi() != 0)
			{
				LayoutColumns();
				return ovx;
			}
		}

		// The status is Deferred when a section ends on a paragraph whose formatter passes paq(),
		// or when a paragraph's own formatter passes both paq() and pam(). Otherwise it is
		// Completed.
		if (oxc)
		{
			if (ovx.itk() is Section && oxa is Paragraph && oxa.__n6b86b273ff34fce19d6b804e() is ParagraphLayoutFormatter
				&& (oxa.__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).paq())
			{
				ovu = LayoutStatus.Deferred;
			}
			else if (ovx.itk() is Paragraph && ovx.itk().__n6b86b273ff34fce19d6b804e() is ParagraphLayoutFormatter
				&& (ovx.itk().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).paq()
				&& (ovx.itk().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).pam())
			{
				ovu = LayoutStatus.Deferred;
			}
			else
			{
				ovu = LayoutStatus.Completed;
			}
		}
		LayoutColumns();
		return ovx;
	}

	private bool TryPlaceBreak(LayoutBase2 element, RectangleF bounds, ref FloatingItem floating)
	{
		if (floating.hif().IsEmpty)
		{
			return false;
		}
		TextRange textRange = element.owp() as TextRange;
		if (textRange == null)
		{
			return false;
		}
		// Applies only to a text range that directly follows a break or is marked as added for a
		// break. The break is then looked up in the previous sibling, then the owner paragraph's
		// last item, then the empty owner paragraph's last item.
		if (!(textRange.PreviousSibling is Break) && !textRange.IsAddForBreak)
		{
			return false;
		}
		Break lineBreak = textRange.PreviousSibling as Break;
		if (lineBreak == null && textRange.OwnerParagraph != null)
		{
			lineBreak = textRange.OwnerParagraph.LastItem as Break;
		}
		if (lineBreak == null && textRange.OwnerEmptyParagraph != null)
		{
			lineBreak = textRange.OwnerEmptyParagraph.LastItem as Break;
		}
		if (lineBreak == null || lineBreak.BreakType != BreakType.LineBreak || lineBreak.ClearType != BreakClearType.All)
		{
			return false;
		}
		RectangleF occupied = floating.hif();
		// For example, bounds with top 100 and height 500 and a float bottom of 250 give a
		// rectangle starting at 250 with height 350, keeping the same X and width.
		RectangleF remaining = new RectangleF(bounds.X, occupied.Bottom, bounds.Width, bounds.Height - (occupied.Bottom - bounds.Top));
		owy(remaining);
		floating = new FloatingItem();
		return true;
	}
}

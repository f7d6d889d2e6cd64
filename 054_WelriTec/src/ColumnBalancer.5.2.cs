/*
 * Lays out a split item inside a column and records the resulting LayoutState in eib.
 * LayoutSplitItem first checks whether the last element of the previous column holds the same
 * paragraph as the current item. When either side has a single line, it pulls a line, or whole
 * trailing elements, back and restarts layout from a new LayoutSlice, leaving the state Unknown.
 * Otherwise it handles table cells, breaks, tables and paragraphs that overrun the page bounds.
 * LayoutRemainingBody and LayoutNestedObjects both relayout paragraph frames first, and they
 * usually end as Splitted.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal class ColumnBalancer : LayoutBase
{
	protected virtual void LayoutSplitItem(LayoutBase item)
	{
		// When item.eir().sku() holds, the item ends as Breaked with no frames relaid and no
		// position advanced.
		if (item.eir().sku())
		{
			eib = LayoutState.Breaked;
			return;
		}

		RelayoutParagraphFrames(item);
		bool hasNext = MoveNextElement();

		// Rebalancing needs more than one hyi() entry, so that the entry at Count - 2 exists. It
		// also needs exactly two vjn() entries and content that is a paragraph slice whose format
		// passes ccw().
		if (eiq().hyi().Count > 1
			&& eiq().hyv().vjn().Count == 2
			&& item.eiu() is LayoutSlice
			&& ((LayoutSlice)item.eiu()).Parent is Paragraph
			&& (item.eiu().Indexer() as Paragraph.k).ccw())
		{
			LayoutElement column = eiq().hyi()[eiq().hyi().Count - 2].vkn();
			if (column != null)
			{
				int count = column.slk().Count;
				// Indexing at count - 1 relies on the column's slk() list being non-empty.
				LayoutElement lastItem = column.slk()[count - 1];
				Paragraph current = (item.eiu() as LayoutSlice).Parent as Paragraph;

				IIndexable lastContent = lastItem.skh();
				Paragraph previous = lastContent is Paragraph
					? lastContent as Paragraph
					: lastContent is LayoutSlice ? (lastContent as LayoutSlice).Parent as Paragraph : null;

				// The last element must continue the current paragraph, must be larger than one
				// point in both width and height, and must not have sll() set.
				if (previous != null
					&& previous == current
					&& lastItem.sli().Width > 1f
					&& lastItem.sli().Height > 1f
					&& !lastItem.sll())
				{
					IIndexable owner = column.skh();
					Section section = owner is Section
						? owner as Section
						: owner is LayoutSlice ? (owner as LayoutSlice).Parent as Section : null;

					int itemLines = item.eir().slk().Count;
					int lastLines = lastItem.slk().Count;

					if (itemLines == 1 || lastLines == 1)
					{
						IIndexable content = lastItem.skh();

						// With three or more lines, only the last line moves back. For example,
						// with four lines three stay and one restarts as a slice at the
						// paragraph's index in the section.
						if (lastItem.slk().Count >= 3)
						{
							content = lastItem.slk()[lastItem.slk().Count - 1].skh();
							lastItem.slk().RemoveAt(lastItem.slk().Count - 1);
							LayoutSlice remainder = new LayoutSlice((IIndexedCollection)section, content, section.WidgetObjectCollection.IndexOf(previous));
							RectangleF area = new RectangleF(DocumentLayout.sli().Location, item.eip().hva().Size);
							eid = remainder;
							eic = remainder;
							OnLayoutStep(0);
							eib = LayoutState.Unknown;
							// Clearing DocumentLayout and setting the state to Unknown makes eix
							// lay out the restart slice again over an area of the item's hva()
							// size.
							DocumentLayout = null;
							this.eix(area);
							return;
						}

						// The whole last element moves only if it fits together with the current
						// item. For example, heights of 30 and 40 against an area of 100 give 70,
						// which fits.
						float height = item.eir().sli().Height + lastItem.sli().Height;
						if (height < item.eip().hva().Height)
						{
							column.slk().RemoveAt(count - 1);
							CollectWrappedItems(lastItem, false);
							count = column.slk().Count;

							List<LayoutElement> moved = new List<LayoutElement>();
							float movedHeight = 0f;
							// Walks backwards and stops at the first element whose format is
							// absent or fails ccs(). Because of this, moved[moved.Count - 1] is
							// the earliest element in the column.
							for (int index = count - 1; index >= 0; index--)
							{
								LayoutElement candidate = column.slk()[index];
								Paragraph.k format = candidate.skh().Indexer() as Paragraph.k;
								if (format == null || !format.ccs())
								{
									break;
								}
								moved.Add(candidate);
								movedHeight += candidate.sli().Height;
							}

							// Trailing elements move too only when their added height still fits,
							// and layout then restarts from the earliest of them.
							if (moved.Count > 0 && height + movedHeight < item.eip().hva().Height)
							{
								LayoutElement first = moved[moved.Count - 1];
								IIndexable firstContent = first.skh();
								previous = firstContent is Paragraph
									? firstContent as Paragraph
									: firstContent is LayoutSlice ? (firstContent as LayoutSlice).Parent as Paragraph : null;
								content = first.skh();

								foreach (LayoutElement movedItem in moved)
								{
									column.slk().Remove(movedItem);
									CollectWrappedItems(movedItem, false);
								}
								height += movedHeight;
							}
							moved.Clear();

							if (height < item.eip().hva().Height)
							{
								LayoutSlice slice = new LayoutSlice((IIndexedCollection)section, content, section.WidgetObjectCollection.IndexOf(previous));
								(content.Indexer() as Paragraph.k).cdx(true);
								RectangleF area = new RectangleF(DocumentLayout.sli().Location, item.eip().hva().Size);
								eid = slice;
								eic = slice;
								OnLayoutStep(0);
								eib = LayoutState.Unknown;
								DocumentLayout = null;
								this.eix(area);
								return;
							}
						}
					}
				}
			}
		}

		if (htr() is LayoutSlice
			&& (htr() as LayoutSlice).Parent is TableCell
			&& !hasNext)
		{
			// In a table cell with no further element, eic is cleared.
			eic = null;
		}

		if (item.eio().__nef2d127de37b942baad06145() && hts() != null)
		{
			DocumentLayout.skf(Spire.CompoundFile.Doc.ClipboardData.b("", 16));
			__n4e07408562bedb8b60ce05c1(hts());
			eib = LayoutState.Splitted;
			return;
		}

		// For a break or table outside a cell, the state is Splitted when the next object follows
		// a Table and Breaked otherwise. With no next object, a slice at the last index of htr()
		// is queued.
		if (item.eio().__n7902699be42c8a8e46fbbb45()
			&& !IsBreakInCell(item.eiu())
			&& (item.eiu() is Break || item.eiu() is Table))
		{
			if (hts() == null)
			{
				eic = new LayoutSlice(htr(), item.eiu(), htr().__nd4735e3a265e16eee03f5971() - 1);
			}
			else
			{
				__n4e07408562bedb8b60ce05c1(hts());
			}

			if (hts() != null && (hts() as DocumentObject).PreviousSibling is Table)
			{
				eib = LayoutState.Splitted;
				return;
			}
			eib = LayoutState.Breaked;
			return;
		}

		if (hts() is Paragraph && __n4e07408562bedb8b60ce05c1(hts() as Paragraph))
		{
			RectangleF bounds = this.eix((DocumentObject)(hts() as Paragraph), LayoutMetrics.hvb());
			// The paragraph is split only when it overruns the page bounds and eiq().rqm() is
			// false.
			if (ExceedsPageBounds(bounds) && !eiq().rqm())
			{
				(LayoutContext as ColumnStateHandle).lql(default(RectangleF));
				__n4e07408562bedb8b60ce05c1(hts());
				eib = LayoutState.Splitted;
			}
			return;
		}

		if (!htn)
		{
			htn = true;
		}
	}

	private bool ExceedsPageBounds(RectangleF bounds)
	{
		// Values are rounded to two decimals, and both height and bottom must exceed the bounds.
		// For example, heights of 500.004 and 500.001 both round to 500.00, so they do not count
		// as exceeding.
		return Math.Round(bounds.Height, 2) > Math.Round(LayoutMetrics.hvb().Height, 2)
		? Math.Round(bounds.Bottom, 2) > Math.Round(LayoutMetrics.hvb().Bottom, 2)
		: false
		;
	}

	private void ApplyLayoutFlags(LayoutBase item, CellContentMetrics metrics)
	{
		// This is one-shot: cdw() is reset before skh(true) is applied to the element.
		if (metrics != null && metrics.cdw())
		{
			metrics.cdx(false);
			if (item.eir() != null)
			{
				item.eir().skh(true);
			}
		}
	}

	protected virtual void LayoutRemainingBody(LayoutBase item)
	{
		eik = item.eiv();
		CellContentMetrics metrics = eio() as CellContentMetrics;

		if (metrics != null)
		{
			if (metrics.ccq() > 0f)
			{
				metrics.ceb();
			}
			if (metrics.cdw() && item.eir().sli().Width > 0f)
			{
				ApplyLayoutFlags(item, metrics);
			}
		}

		// A zero-height paragraph placed below the last line is moved up to that line's bottom,
		// keeping its own X and an empty size.
		if (item.eir().skh() is Paragraph
			&& item.eir().sli().Height == 0f
			&& DocumentLayout.slk().Count > 0
			&& item.eir().sli().Top > DocumentLayout.slk()[DocumentLayout.slk().Count - 1].sli().Bottom)
		{
			LayoutElement element = item.eir();
			float left = item.eir().sli().X;
			RectangleF lastBounds = DocumentLayout.slk()[DocumentLayout.slk().Count - 1].sli();
			element.skf(new RectangleF(new PointF(left, lastBounds.Bottom), default(SizeF)));
		}

		RelayoutParagraphFrames(item);
		__n4e07408562bedb8b60ce05c1(item.eim());
		eib = LayoutState.Splitted;
	}

	protected virtual void LayoutNestedObjects(LayoutBase item)
	{
		RelayoutParagraphFrames(item);
		// Assumes DocumentLayout already holds at least one line.
		LayoutElement lastLine = DocumentLayout.slk()[DocumentLayout.slk().Count - 1];

		if (lastLine != null && lastLine.slk().Count > 0)
		{
			LayoutElement lastChild = lastLine.slk()[lastLine.slk().Count - 1];
			if (lastChild != null)
			{
				IIndexable target = lastChild.skh();

				// A picture with a shape, or a text-box table, is matched through its inner object
				// instead.
				if (target is DocPicture
					&& (target as DocPicture).ShapeInfo != null
					&& (target as DocPicture).ShapeInfo.ewk() != null)
				{
					target = (target as DocPicture).ShapeInfo.ewk() as IIndexable;
				}
				else if (target is Table
					&& (target as Table).IsTextBox
					&& (target as Table).TextBox != null)
				{
					target = (target as Table).TextBox as IIndexable;
				}

				// If no entry in htr() matches, htk keeps its earlier value.
				for (int index = 0; index < htr().__nd4735e3a265e16eee03f5971(); index++)
				{
					if (htr().__n5feceb66ffc86f38d952786c(index) == target)
					{
						htk = index;
						break;
					}
				}
			}
		}

		MoveNextElement();
		if (hts() == null)
		{
			// With nothing left to lay out, the item ends as Breaked rather than Splitted.
			eib = LayoutState.Breaked;
			return;
		}
		__n4e07408562bedb8b60ce05c1(hts());
		eib = LayoutState.Splitted;
	}
}

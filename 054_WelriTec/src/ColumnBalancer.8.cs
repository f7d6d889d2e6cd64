/*
 * RelayoutBlock runs after a block element has been placed and settles the frame's LayoutStatus in
 * ovu: Complete, Break or Continue. Some paths also start a new frame through BeginFrame, or
 * restart layout from a fresh LayoutNode by resetting ovw, ovv and GeometryHelper. Its main branch
 * lays out the children and may then pull the trailing items of the previous column's last
 * paragraph forward when the combined height fits tlu. The private predicates below supply the
 * table, page-bound, merge-field and section tests these decisions use.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class ColumnBalancer : LayoutBase2
{
	/// <summary>
	/// Checks run in order and most branches return, so an earlier match prevents every later test
	/// from running.
	/// </summary>
	protected virtual void RelayoutBlock(LayoutBase2 element)
	{
		if (element.owm().isr())
		{
			this.ovu = LayoutStatus.Complete;
			return;
		}
		// This branch applies only to a section-level selection with at least one itl entry or
		// more than two lgt entries. It handles a wrapped table that must not break and is taller
		// than the remaining space.
		if (this.IsSectionLevelSelection() && element.owp() is Table && (this.GeometryHelper.itl().Count > 0 || this.owl().ehu().lgt().Count > 2))
		{
			Table table = element.owp() as Table;
			if (!table.IsFrame && table.TableFormat.WrapTextAround && table.DontBreakWrappedTables && this.IsTableOverflowing(table, element.owm().itg().Height))
			{
				int boxCount = this.GeometryHelper.itl().Count;
				LayoutItem2 trailingBox = this.FindTrailingBox(this.GeometryHelper.itl().iua().itk(), this.GeometryHelper, boxCount - 1);
				// A frame begins at the trailing box when FindTrailingBox changed the itl count or
				// returned field content. Otherwise it begins at the table's floating object,
				// whose floating objects are processed.
				if (this.GeometryHelper.itl().Count != boxCount || trailingBox is FieldContent)
				{
					this.BeginFrame(trailingBox);
				}
				else
				{
					this.BeginFrame((LayoutItem2)(element.owp() as FloatingObject));
					this.ProcessFloatingObjects(element.owm(), true);
				}
				this.ovu = LayoutStatus.Break;
				return;
			}
		}
		// The result of TryAdvance is kept for the table-cell test further down, which clears ovv
		// only when nothing advanced.
		this.LayoutChildren(element);
		bool advanced = this.TryAdvance();
		// The pull-forward path needs more than one egv entry, exactly two lgt entries, and a
		// paragraph element whose formatter reports pau().
		if (this.owl().egv().Count > 1 && this.owl().ehu().lgt().Count == 2 && element.owp() is LayoutNode
			&& (element.owp() as LayoutNode).cqd() is Paragraph
			&& (element.owp().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).pau())
		{
			LayoutItem previous = this.owl().egv()[this.owl().egv().Count - 2].lid();
			if (previous != null)
			{
				int count = previous.itl().Count;
				LayoutItem last = previous.itl().iue(count - 1);
				Paragraph paragraph = (element.owp() as LayoutNode).cqd() as Paragraph;
				Paragraph lastParagraph = last.itk() as Paragraph;
				if (lastParagraph == null && last.itk() is LayoutNode)
				{
					lastParagraph = (last.itk() as LayoutNode).cqd() as Paragraph;
				}
				// The last child of the previous column must belong to this same paragraph, be
				// larger than 1 by 1, and have itq() false.
				if (lastParagraph != null && ReferenceEquals(lastParagraph, paragraph) && last.itg().Width > 1f && last.itg().Height > 1f && !last.itq())
				{
					Section section = previous.itk() as Section;
					if (section == null && previous.itk() is LayoutNode)
					{
						section = (previous.itk() as LayoutNode).cqd() as Section;
					}
					if (element.owm().itl().Count == 1 || last.itl().Count == 1)
					{
						LayoutItem2 target = last.itk();
						// With three or more children, only the final one is detached. Bounds are
						// taken from GeometryHelper's location and tlu's size before
						// GeometryHelper is passed to both Process calls and then set to null.
						if (last.itl().Count >= 3)
						{
							target = last.itl().iue(last.itl().Count - 1).itk();
							LayoutItem tail = last.itl().iue(last.itl().Count - 1);
							this.ProcessFootnotes(tail, false);
							last.itl().iub(last.itl().Count - 1);
							LayoutNode tailNode = new LayoutNode((BodyElement)section, target, section.WidgetObjectCollection.IndexOf(lastParagraph));
							RectangleF tailBounds = new RectangleF(this.GeometryHelper.itg().Location, element.owk().tlu().Size);
							this.ovw = tailNode;
							this.ovv = tailNode;
							this.ApplyFrameOffset(0);
							this.ovu = LayoutStatus.Continue;
							this.ProcessFloatingObjects(this.GeometryHelper, true);
							this.ProcessFootnotes(this.GeometryHelper, true);
							this.GeometryHelper = null;
							this.ows(tailBounds);
							return;
						}
						// For example, an element 300 high plus a last item 200 high gives 500,
						// which fits a tlu height of 600, so the last item is removed.
						float height = element.owm().itg().Height + last.itg().Height;
						if (height < element.owk().tlu().Height)
						{
							previous.itl().iub(count - 1);
							this.ProcessFloatingObjects(last, false);
							this.ProcessFootnotes(last, false);
							count = previous.itl().Count;
							List<LayoutItem> moved = new List<LayoutItem>();
							float movedHeight = 0f;
							// This walks backward from the new final item and collects items until
							// it meets a paragraph whose formatter reports pao() false, or a table
							// for which TableNeedsBreak is false.
							for (int i = count - 1; i >= 0; i--)
							{
								LayoutItem item = previous.itl().iue(i);
								if (item.itk().__n6b86b273ff34fce19d6b804e() is ParagraphLayoutFormatter && !(item.itk().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).pao())
								{
									break;
								}
								if (item.itk() is Table && !this.TableNeedsBreak(item.itk() as Table))
								{
									break;
								}
								moved.Add(item);
								movedHeight += item.itg().Height;
							}
							// The collected items move only if at least one does, at least one
							// stays, and the total still fits. With 500 plus 80 against 600, the
							// total is 580, so they move. Because items were collected in reverse,
							// the last one in the list is the earliest.
							if (moved.Count > 0 && moved.Count < count && height + movedHeight < element.owk().tlu().Height)
							{
								LayoutItem first = moved[moved.Count - 1];
								Paragraph firstParagraph = first.itk() as Paragraph;
								if (firstParagraph == null && first.itk() is LayoutNode)
								{
									firstParagraph = (first.itk() as LayoutNode).cqd() as Paragraph;
								}
								target = first.itk();
								lastParagraph = firstParagraph;
								foreach (LayoutItem item in moved)
								{
									previous.itl().iud(item);
									this.ProcessFloatingObjects(item, false);
									this.ProcessFootnotes(item, false);
								}
								height += movedHeight;
							}
							if (height < element.owk().tlu().Height)
							{
								// If the restart item is not a paragraph, the method returns with
								// ovu unchanged, even though the removals above have already
								// happened.
								if (lastParagraph == null)
								{
									return;
								}
								LayoutNode node = new LayoutNode((BodyElement)section, target, section.WidgetObjectCollection.IndexOf(lastParagraph));
								(target.__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).pax(true);
								RectangleF bounds = new RectangleF(this.GeometryHelper.itg().Location, element.owk().tlu().Size);
								this.ovw = node;
								this.ovv = node;
								this.ApplyFrameOffset(0);
								this.ovu = LayoutStatus.Continue;
								this.ProcessFloatingObjects(this.GeometryHelper, true);
								this.ProcessFootnotes(this.GeometryHelper, true);
								this.GeometryHelper = null;
								this.ows(bounds);
								return;
							}
						}
					}
				}
			}
		}
		if (this.oxg() is LayoutNode && (this.oxg() as LayoutNode).cqd() is TableCell && !advanced)
		{
			this.ovv = null;
		}
		if (element.owj().__ne629fa6598d732768f7c726b() && this.oxh() != null)
		{
			this.GeometryHelper.irt(BookmarkStart.b("", 5));
			this.BeginFrame(this.oxh());
			this.ovu = LayoutStatus.Break;
			return;
		}
		if (element.owj().__n4523540f1504cd17100c4835() && !this.IsStandaloneBreak(element.owp()) && (element.owp() is Break || element.owp() is Table))
		{
			if (this.oxh() != null)
			{
				this.BeginFrame(this.oxh());
			}
			else
			{
				// When there is no oxh to restart at, ovv becomes a LayoutNode at index
				// __nd4735e3a265e16eee03f5971() minus one under oxg.
				this.ovv = new LayoutNode(this.oxg(), element.owp(), this.oxg().__nd4735e3a265e16eee03f5971() - 1);
			}
			// The status is Break only when oxh directly follows a table; otherwise it is
			// Complete.
			if (this.oxh() != null && (this.oxh() as DocumentObject).PreviousSibling is Table)
			{
				this.ovu = LayoutStatus.Break;
			}
			else
			{
				this.ovu = LayoutStatus.Complete;
			}
			return;
		}
		// For a paragraph in a cell, the cell rectangle is emptied and a new frame begun only when
		// its bounds exceed the page and elm() is false. This branch returns either way.
		if (this.oxh() is Paragraph && this.IsInCellContext(this.oxh() as Paragraph))
		{
			RectangleF cellBounds = this.ows((DocumentObject)(this.oxh() as Paragraph), this.LayoutHelper.tlv());
			if (this.ExceedsPageBounds(cellBounds) && !this.owl().elm())
			{
				(this.currentTableCell as PageLayoutItem).gmv(default(RectangleF));
				this.BeginFrame(this.oxh());
				this.ovu = LayoutStatus.Break;
			}
			return;
		}
		// Once set, oxc stays true; this method never sets it back to false.
		if (!this.oxc && this.ShouldSkipMergeField(element))
		{
			this.oxc = true;
		}
	}

	/// <summary>
	/// The method returns false only for a zero-height (or negative-height) MergeField for which
	/// anf() or ang() is true. Null input, positive height and any other item type all return true.
	/// </summary>
	private bool ShouldSkipMergeField(LayoutBase2 element)
	{
		if (element == null || element.owm() == null)
		{
			return true;
		}
		RectangleF rectangleF = element.owm().itg();
		if (!(rectangleF.Height <= 0f))
		{
			return true;
		}
		MergeField mergeField = element.owm().itk() as MergeField;
		if (mergeField == null)
		{
			return true;
		}
		return !mergeField.anf() && !mergeField.ang();
	}

	/// <summary>
	/// Wrapped tables never need a break. Otherwise, AdjustKeepFollowRows may reduce the row count
	/// through its ref argument, and the method returns true when that count ends at zero.
	/// </summary>
	private bool TableNeedsBreak(Table table)
	{
		if (table == null || table.TableFormat == null || table.TableFormat.WrapTextAround)
		{
			return false;
		}
		int rowCount = table.Rows.Count;
		this.AdjustKeepFollowRows(table, ref rowCount);
		return rowCount == 0;
	}

	private bool IsTableOverflowing(Table table, float height)
	{
		if (table == null)
		{
			return false;
		}
		Section section = table.bzc();
		if (section == null)
		{
			return false;
		}
		float pageHeight = section.PageSetup.PageSize.Height;
		float top = this.owk().tlv().Top;
		RectangleF rectangleF = this.GeometryHelper.itg();
		// The remaining space is page height minus (tlv top minus GeometryHelper top) minus the
		// vertical offset. For example, with a page of 792, both tops at 72 and an offset of 0,
		// the space is 792. It is compared with height at a tolerance of 0.005.
		return FloatComparer.taldaren((double)height, (double)(pageHeight - (top - rectangleF.Top) - this.ComputeVerticalOffset()), 0.005) > 0;
	}

	private bool ExceedsPageBounds(RectangleF bounds)
	{
		// Both height and bottom are rounded to two decimals and must both exceed tlv's values, so
		// a taller box that still ends above tlv's bottom does not count.
		if (Math.Round((double)bounds.Height, 2) > Math.Round((double)this.LayoutHelper.tlv().Height, 2))
		{
			return Math.Round((double)bounds.Bottom, 2) > Math.Round((double)this.LayoutHelper.tlv().Bottom, 2);
		}
		return false;
	}

	/// <summary>
	/// When paw() reports the flag set by pax(true), the flag is cleared and ish(true) is called on
	/// owm, if owm is present.
	/// </summary>
	private void ClearFlowState(LayoutBase2 element, BaseDocumentFormatter formatter)
	{
		if (formatter == null || !formatter.paw())
		{
			return;
		}
		formatter.pax(false);
		if (element.owm() != null)
		{
			element.owm().ish(true);
		}
	}

	/// <summary>
	/// The result is true when GeometryHelper's item is a Section or a LayoutNode wrapping one.
	/// </summary>
	private bool IsSectionLevelSelection()
	{
		bool result = false;
		if (this.GeometryHelper.itk() is Section)
		{
			result = true;
		}
		else if (this.GeometryHelper.itk() is LayoutNode && (this.GeometryHelper.itk() as LayoutNode).cqd() is Section)
		{
			result = true;
		}
		return result;
	}
}

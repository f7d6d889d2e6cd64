/*
 * Decides what the body layout does after a child layout has run: finish, split and continue from
 * some item, or clear the active node and re-arrange from a new resume point. LayoutChildren
 * drives this in a fixed order. It checks a wrapped, unbreakable table that would overrun the
 * page, then lays out the body. It may then pull a keep-together paragraph's tail off the previous
 * page in a two-column section. Last come field results, overflowing plain-cell paragraphs and
 * empty merge fields. The helpers answer geometry and type questions and share the instance fields
 * activeNode, currentItem, resumeItem, layoutState and pageArea.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class BodyLayoutPass : LayoutBase2
{
	/// <summary>
	/// Each branch that returns leaves layoutState set (Finished, Split or Restart) for the caller,
	/// so the order of the checks decides which outcome wins.
	/// </summary>
	protected virtual void LayoutChildren(LayoutBase2 layout)
	{
		if (layout.GetNode().IsCompleted())
		{
			layoutState = LayoutState.Finished;
			return;
		}
		// The table split applies only when the active node belongs to a section and either
		// already holds children or the section has more than two columns.
		if (IsAtSectionBoundary() && layout.GetSource() is Table
			&& (activeNode.Children().Count > 0 || Layouter().GetSection().GetColumns().Count > 2))
		{
			Table table = layout.GetSource() as Table;
			if (!table.IsFrame && table.TableFormat.WrapTextAround && table.DontBreakWrappedTables
				&& TableExceedsPage(table, layout.GetNode().GetRect().Height))
			{
				// The count is taken before ResolveTrailingCell so the next test can tell whether
				// that call changed the child list; if it did not and no LayoutPosition came back,
				// layout continues from the table itself.
				int childCount = activeNode.Children().Count;
				IHasIdentity trailing = ResolveTrailingCell(activeNode.Children().GetLast().GetElement(), activeNode, childCount - 1);
				if (activeNode.Children().Count == childCount && !(trailing is LayoutPosition))
				{
					ContinueFrom((IHasIdentity)(layout.GetSource() as TableModel));
					DetachFloatingItems(layout.GetNode(), true);
				}
				else
				{
					ContinueFrom(trailing);
				}
				layoutState = LayoutState.Split;
				return;
			}
		}

		LayoutBody(layout);
		// Read right after LayoutBody and used further down to decide whether resumeItem survives
		// for table-cell containers.
		bool keepResume = KeepsResumeItem();

		// Requiring at least two pages makes index Count - 2 the previous page; with three pages
		// it reads pages[1].
		if (Layouter().GetPages().Count > 1 && Layouter().GetSection().GetColumns().Count == 2
			&& layout.GetSource() is ParagraphHolder
			&& (layout.GetSource() as ParagraphHolder).GetTarget() is Paragraph
			&& (layout.GetSource().Identity() as ParagraphFormat2).KeepTogether())
		{
			LayoutNode previousBody = Layouter().GetPages()[Layouter().GetPages().Count - 2].GetBody();
			if (previousBody != null)
			{
				int childCount = previousBody.Children().Count;
				LayoutNode lastChild = previousBody.Children().GetAt(childCount - 1);
				Paragraph sourceParagraph = (layout.GetSource() as ParagraphHolder).GetTarget() as Paragraph;

				Paragraph lastParagraph;
				if (lastChild.GetElement() is Paragraph)
				{
					lastParagraph = lastChild.GetElement() as Paragraph;
				}
				else if (lastChild.GetElement() is ParagraphHolder && (lastChild.GetElement() as ParagraphHolder).GetTarget() is Paragraph)
				{
					lastParagraph = (lastChild.GetElement() as ParagraphHolder).GetTarget() as Paragraph;
				}
				else
				{
					lastParagraph = null;
				}

				// The pull-back needs the previous page to end in this same paragraph, with a node
				// larger than 1 by 1 and no column break at its end.
				if (lastParagraph != null && lastParagraph == sourceParagraph
					&& lastChild.GetRect().Width > 1f && lastChild.GetRect().Height > 1f
					&& !lastChild.EndsWithColumnBreak())
				{
					Section section;
					if (previousBody.GetElement() is Section)
					{
						section = previousBody.GetElement() as Section;
					}
					else if (previousBody.GetElement() is ParagraphHolder && (previousBody.GetElement() as ParagraphHolder).GetTarget() is Section)
					{
						section = (previousBody.GetElement() as ParagraphHolder).GetTarget() as Section;
					}
					else
					{
						section = null;
					}

					int nodeChildCount = layout.GetNode().Children().Count;
					int lineCount = lastChild.Children().Count;
					// When the previous fragment has three or more lines, this test means the
					// current node has exactly one child.
					if (nodeChildCount == 1 || lineCount == 1)
					{
						IHasIdentity element = lastChild.GetElement();
						// Only the last line moves: it is removed from the previous page and
						// layout restarts from a holder indexed at the paragraph's position in the
						// section's collection.
						if (lastChild.Children().Count >= 3)
						{
							element = lastChild.Children().GetAt(lastChild.Children().Count - 1).GetElement();
							LayoutNode lastLine = lastChild.Children().GetAt(lastChild.Children().Count - 1);
							DetachFootnotes(lastLine, false);
							lastChild.Children().RemoveAt(lastChild.Children().Count - 1);
							ParagraphHolder holder = new ParagraphHolder((IIndexedCollection)section, element, section.WidgetObjectCollection.IndexOf(lastParagraph));
							// The rectangle is built before activeNode is cleared, because it
							// takes its location from that node.
							RectangleF restartRect = new RectangleF(activeNode.GetRect().Location, layout.GetLayoutArea().GetAvailableRect().Size);
							currentItem = holder;
							resumeItem = holder;
							SetPosition(0);
							layoutState = LayoutState.Restart;
							DetachFloatingItems(activeNode, true);
							DetachFootnotes(activeNode, true);
							activeNode = null;
							this.Arrange(restartRect);
							return;
						}

						// Sum of the current node and the previous fragment, e.g. 200 + 150 = 350;
						// against 600 available the whole fragment can move.
						float usedHeight = layout.GetNode().GetRect().Height + lastChild.GetRect().Height;
						if (usedHeight < layout.GetLayoutArea().GetAvailableRect().Height)
						{
							previousBody.Children().RemoveAt(childCount - 1);
							DetachFloatingItems(lastChild, false);
							DetachFootnotes(lastChild, false);
							childCount = previousBody.Children().Count;
							List<LayoutNode> movedItems = new List<LayoutNode>();
							float movedHeight = 0f;
							// Walks backwards from the new last child and collects items to move
							// with the paragraph. It stops at a paragraph without keep-with-next,
							// or at a table that still has rows after TrimTrailingRows; any other
							// item is collected.
							for (int index = childCount - 1; index >= 0; index--)
							{
								LayoutNode item = previousBody.Children().GetAt(index);
								ParagraphFormat2 format = item.GetElement().Identity() as ParagraphFormat2;
								if (format != null && !format.KeepWithNext())
								{
									break;
								}
								if (item.GetElement() is Table && !IsTableOverflowing(item.GetElement() as Table))
								{
									break;
								}
								movedItems.Add(item);
								movedHeight += item.GetRect().Height;
							}

							// Items move only if at least one is found, the previous page keeps at
							// least one child, and everything still fits. The list's last entry is
							// the earliest in document order, so it becomes the restart element.
							if (movedItems.Count > 0 && movedItems.Count < childCount
								&& usedHeight + movedHeight < layout.GetLayoutArea().GetAvailableRect().Height)
							{
								LayoutNode firstMoved = movedItems[movedItems.Count - 1];
								if (firstMoved.GetElement() is Paragraph)
								{
									lastParagraph = firstMoved.GetElement() as Paragraph;
								}
								else if (firstMoved.GetElement() is ParagraphHolder && (firstMoved.GetElement() as ParagraphHolder).GetTarget() is Paragraph)
								{
									lastParagraph = (firstMoved.GetElement() as ParagraphHolder).GetTarget() as Paragraph;
								}
								else
								{
									lastParagraph = null;
								}
								element = firstMoved.GetElement();
								foreach (LayoutNode moved in movedItems)
								{
									previousBody.Children().Remove(moved);
									DetachFloatingItems(moved, false);
									DetachFootnotes(moved, false);
								}
								usedHeight += movedHeight;
							}
							movedItems.Clear();
							movedItems = null;

							// On restart the format is flagged as moved; if no paragraph could be
							// resolved, the method returns without restarting.
							if (usedHeight < layout.GetLayoutArea().GetAvailableRect().Height)
							{
								if (lastParagraph == null)
								{
									return;
								}
								ParagraphHolder holder = new ParagraphHolder((IIndexedCollection)section, element, section.WidgetObjectCollection.IndexOf(lastParagraph));
								(element.Identity() as ParagraphFormat2).SetMoved(true);
								RectangleF restartRect = new RectangleF(activeNode.GetRect().Location, layout.GetLayoutArea().GetAvailableRect().Size);
								currentItem = holder;
								resumeItem = holder;
								SetPosition(0);
								layoutState = LayoutState.Restart;
								DetachFloatingItems(activeNode, true);
								DetachFootnotes(activeNode, true);
								activeNode = null;
								this.Arrange(restartRect);
								return;
							}
						}
					}
				}
			}
		}

		// For content held in a table cell the resume point is dropped unless KeepsResumeItem
		// asked to keep it.
		if (Elements() is ParagraphHolder && (Elements() as ParagraphHolder).GetTarget() is TableCell && !keepResume)
		{
			resumeItem = null;
		}

		if (layout.GetOptions().CanBreakField() && FindFieldRange() != null)
		{
			activeNode.Equals(BookmarkStart.DecryptString("", 6));
			ContinueFrom(FindFieldRange());
			layoutState = LayoutState.Split;
			return;
		}

		// A block-level break or table inside a field result ends this pass. The resume point is
		// the last element of the collection, or the field range if one exists. The result is a
		// split only when that range follows a table.
		if (layout.GetOptions().IsInFieldResult() && !IsInlineElement(layout.GetSource())
			&& (layout.GetSource() is Break || layout.GetSource() is Table))
		{
			if (FindFieldRange() == null)
			{
				resumeItem = new ParagraphHolder(Elements(), layout.GetSource(), Elements().GetCount() - 1);
			}
			else
			{
				ContinueFrom(FindFieldRange());
			}
			if (FindFieldRange() != null && (FindFieldRange() as DocumentObject).PreviousSibling is Table)
			{
				layoutState = LayoutState.Split;
			}
			else
			{
				layoutState = LayoutState.Finished;
			}
			return;
		}

		if (FindFieldRange() is Paragraph && IsPlainCellParagraph(FindFieldRange() as Paragraph))
		{
			// The paragraph is arranged against the page rectangle. Outside the final pass an
			// overflow clears the context bounds and splits at the paragraph; otherwise layout
			// simply stops here.
			RectangleF fieldBounds = this.Arrange((DocumentObject)(FindFieldRange() as Paragraph), pageArea.GetPageRect());
			if (IsRectOverflowing(fieldBounds) && !Layouter().IsFinalPass())
			{
				(context as LayoutContext2).SetBounds(default(RectangleF));
				ContinueFrom(FindFieldRange());
				layoutState = LayoutState.Split;
			}
			return;
		}

		// Latched once per pass instance; nothing here resets it.
		if (!emptyFieldSeen && IsMergeFieldEmpty(layout))
		{
			emptyFieldSeen = true;
		}
	}

	/// <summary>
	/// Returns true for a missing layout or node, a node with positive height, or a non-merge-field
	/// element. For a zero-height merge field it returns false when the result is hidden, otherwise
	/// true unless the result was removed.
	/// </summary>
	private bool IsMergeFieldEmpty(LayoutBase2 layout)
	{
		if (layout == null || layout.GetNode() == null)
		{
			return true;
		}
		RectangleF rectangleF = layout.GetNode().GetRect();
		if (!(rectangleF.Height <= 0f))
		{
			return true;
		}
		MergeField field = layout.GetNode().GetElement() as MergeField;
		if (field == null)
		{
			return true;
		}
		if (field.IsResultHidden())
		{
			return false;
		}
		return !field.IsResultRemoved();
	}

	/// <summary>
	/// Wrap-around tables never count; any other table counts only when TrimTrailingRows leaves
	/// zero rows.
	/// </summary>
	private bool IsTableOverflowing(Table table)
	{
		if (table == null || table.TableFormat == null || table.TableFormat.WrapTextAround)
		{
			return false;
		}
		int rowCount = table.Rows.Count;
		TrimTrailingRows(table, ref rowCount);
		return rowCount == 0;
	}

	private bool TableExceedsPage(Table table, float height)
	{
		if (table == null)
		{
			return false;
		}
		Section section = table.GetOwnerSection();
		if (section == null)
		{
			return false;
		}
		float pageHeight = section.PageSetup.PageSize.Height;
		RectangleF pageRect = GetLayoutArea().GetPageRect();
		RectangleF nodeRect = activeNode.GetRect();
		// The limit is the page height less the gap between the layout page top and the active
		// node top and less the content offset. E.g. 800 - (100 - 40) - 20 = 720. The 0.005
		// tolerance keeps near-equal heights from counting as exceeding.
		return FloatComparer.Compare(height, (double)(pageHeight - (pageRect.Top - nodeRect.Top) - ComputeContentOffset()), 0.005) > 0;
	}

	private bool IsRectOverflowing(RectangleF bounds)
	{
		// Both the height and the bottom must exceed the page rectangle after rounding to two
		// decimals. So 500.004 against 500.001 rounds to 500.00 each and is not an overflow.
		if (Math.Round((double)bounds.Height, 2) > Math.Round((double)pageArea.GetPageRect().Height, 2))
		{
			return Math.Round((double)bounds.Bottom, 2) > Math.Round((double)pageArea.GetPageRect().Bottom, 2);
		}
		return false;
	}

	/// <summary>
	/// Consumes the moved flag once: it is cleared on the info and transferred to the node, so a
	/// later call does nothing.
	/// </summary>
	private void SetLayoutFlags(LayoutBase2 layout, ParagraphLayoutInfo info)
	{
		if (info == null || !info.IsMoved())
		{
			return;
		}
		info.SetMoved(false);
		if (layout.GetNode() != null)
		{
			layout.GetNode().MarkMoved(true);
		}
	}

	/// <summary>
	/// True when the active node's element is a section or a holder whose target is a section.
	/// </summary>
	private bool IsAtSectionBoundary()
	{
		bool result = false;
		if (activeNode.GetElement() is Section)
		{
			result = true;
		}
		else if (activeNode.GetElement() is ParagraphHolder && (activeNode.GetElement() as ParagraphHolder).GetTarget() is Section)
		{
			result = true;
		}
		return result;
	}
}

/*
 * Applies keep-with-next rules when the body layout pass must break placed content. The splitting
 * routine walks backward from a child of a layout node over paragraphs and table rows that keep
 * with what follows, then removes the trailing children. Every removal goes through
 * SplitRowsAcrossPage, which removes only when the run is shorter than the section's page client
 * height, and decrements PlacedCount for each removed child. Tables that do not wrap text can
 * instead be cut between rows, with ResumePosition and State set so layout continues after the
 * kept rows. IsFirstInCell and ShouldKeepWithNext answer queries about the current layout context
 * and node.
 */
using System;
using System.Drawing;

internal partial class BodyLayoutPass : LayoutBase2
{
	/// <summary>
	/// Returns the item layout continues from: the given or an earlier item, ResumePosition after a
	/// row split, or null. The bounds and original index of the child at index mark the end of
	/// every removed run.
	/// </summary>
	private IHasIdentity SplitTableAtRow(IHasIdentity item, LayoutNode node, int index, bool allowDrop)
	{
		RectangleF bounds = node.GetChildren().ItemAt(index).GetBounds();
		int originalIndex = index;
		ParagraphLayoutInfo layoutInfo = item.Identity() as ParagraphLayoutInfo;

		// A keep-with-next paragraph at the first child: if the body area's first item ends above
		// the last child's top, the first child is dropped and released, and PlacedCount is kept
		// in step.
		if (index == 0 && layoutInfo != null && layoutInfo.HasKeepWithNext()
			&& GetPageLayout().GetBodyArea() != null && GetPageLayout().GetBodyArea().GetItems().Count > 2)
		{
			RectangleF firstItemBounds = GetPageLayout().GetBodyArea().GetItems().ItemAt(0).GetBounds();
			if (firstItemBounds.Bottom < node.GetChildren().LastItem().GetBounds().Top)
			{
				LayoutNode firstNode = node.GetChildren().ItemAt(0);
				node.GetChildren().RemoveAt(0);
				ReleaseNode(firstNode, true);
				PlacedCount--;
				return item;
			}
		}

		if (layoutInfo != null)
		{
			// A paragraph that does not keep with next needs no split.
			if (!layoutInfo.HasKeepWithNext())
			{
				return item;
			}
		}
		else if (item is WelriTec.Table)
		{
			WelriTec.Table table = item as WelriTec.Table;
			if (table.TableFormat != null && !table.TableFormat.WrapTextAround)
			{
				// keptRows starts as the row-node count of the last child and is trimmed back over
				// trailing keep-follow rows. Example: 5 rows laid out, rows 4 and 5 keep with next
				// and row 3 does not, so keptRows is 3 and SplitRowRange cuts two rows.
				int keptRows = node.GetChildren().LastItem().GetChildren().Count;
				int rowCount = keptRows;
				TrimTrailingRows(table, ref keptRows);
				if (keptRows != 0 && rowCount > keptRows)
				{
					SplitRowRange(bounds, node, node.GetChildren().LastItem(), index, originalIndex, rowCount, keptRows);
					return ResumePosition;
				}
				// Every row keeps with next. A last child that is a paragraph not keeping with
				// next ends the run. Otherwise a table whose first row opens with a keep-follow
				// paragraph passes that paragraph's info to the backward walk below.
				if (keptRows == 0 && index > 0)
				{
					layoutInfo = node.GetChildren().ItemAt(node.GetChildren().Count - 1).GetModel().Identity() as ParagraphLayoutInfo;
					if (layoutInfo != null && !layoutInfo.HasKeepWithNext())
					{
						SplitRowsAtIndex(bounds, node, node.GetChildren().Count - 1, originalIndex);
						return item;
					}
					item = node.GetChildren().ItemAt(index).GetModel();
					if (item is WelriTec.Table)
					{
						WelriTec.TableRow firstRow = (item as WelriTec.Table).Rows[0];
						if (firstRow.Cells.Count > 0 && firstRow.Cells[0].Paragraphs.Count > 0 && firstRow.Cells[0].Paragraphs[0].Format.KeepFollow)
						{
							layoutInfo = ((IHasIdentity)firstRow.Cells[0].Paragraphs[0]).Identity() as ParagraphLayoutInfo;
						}
					}
				}
				else if (keptRows == 0 && index == 0
					&& GetPageLayout().GetBodyArea() != null && GetPageLayout().GetBodyArea().GetItems().Count > 2)
				{
					// All rows keep with next at the first child: when the body area's first item
					// ends above the last child, the run including the first child is split off
					// and the current node released.
					RectangleF firstItemBounds = GetPageLayout().GetBodyArea().GetItems().ItemAt(0).GetBounds();
					if (firstItemBounds.Bottom < node.GetChildren().LastItem().GetBounds().Top)
					{
						item = node.GetChildren().ItemAt(index).GetModel();
						SplitRowsAcrossPage(bounds, node, index, originalIndex, true);
						ReleaseNode(CurrentNode, true);
					}
				}
			}
		}

		// Each step examines the child before index. A paragraph there that does not keep with
		// next is where the break falls, so every child after it up to originalIndex is removed.
		while (layoutInfo != null && index > 0)
		{
			if (!layoutInfo.HasKeepWithNext())
			{
				continue;
			}
			int previousIndex = index - 1;
			LayoutNode previousNode = node.GetChildren().ItemAt(previousIndex);
			RectangleF previousBounds = previousNode.GetBounds();
			IHasIdentity previousItem = previousNode.GetModel();
			layoutInfo = previousItem.Identity() as ParagraphLayoutInfo;
			if (layoutInfo != null && !layoutInfo.HasKeepWithNext())
			{
				SplitRowsAtIndex(bounds, node, previousIndex, originalIndex);
				break;
			}
			// For a table before index, a text-wrapping table splits after itself only when it is
			// not the first child. Other tables get the same row trimming as above, and the walk
			// then steps past the table.
			if (layoutInfo == null && previousNode.GetModel() is WelriTec.Table)
			{
				WelriTec.Table previousTable = previousNode.GetModel() as WelriTec.Table;
				if (previousTable.TableFormat == null || previousTable.TableFormat.WrapTextAround)
				{
					if (previousIndex > 0)
					{
						SplitRowsAtIndex(bounds, LayoutContext, previousIndex, originalIndex);
					}
				}
				else
				{
					int keptCount = previousNode.GetChildren().Count;
					int childCount = keptCount;
					TrimTrailingRows(previousTable, ref keptCount);
					// Some trailing rows keep with next but not all of them, so this table is cut
					// between rows when the body area has more than two items or the table is not
					// the first child.
					if (keptCount != 0 && childCount > keptCount
						&& ((GetPageLayout().GetBodyArea() != null && GetPageLayout().GetBodyArea().GetItems().Count > 2) || previousIndex > 0))
					{
						SplitRowRange(bounds, node, previousNode, previousIndex, originalIndex, childCount, keptCount);
						return ResumePosition;
					}
					if (keptCount == 0 && previousIndex > 0)
					{
						IHasIdentity candidate = node.GetChildren().ItemAt(previousIndex).GetModel();
						layoutInfo = candidate.Identity() as ParagraphLayoutInfo;
						if (layoutInfo != null && !layoutInfo.HasKeepWithNext())
						{
							SplitRowsAtIndex(bounds, node, previousIndex, originalIndex);
							break;
						}
						if (candidate is WelriTec.Table)
						{
							WelriTec.TableRow firstRow = (candidate as WelriTec.Table).Rows[0];
							if (firstRow.Cells.Count > 0 && firstRow.Cells[0].Paragraphs.Count > 0 && firstRow.Cells[0].Paragraphs[0].Format.KeepFollow)
							{
								layoutInfo = ((IHasIdentity)firstRow.Cells[0].Paragraphs[0]).Identity() as ParagraphLayoutInfo;
							}
						}
					}
					else if (previousIndex != 0)
					{
						// No row of this table keeps with next, so the break falls right after it.
						if (keptCount == childCount)
						{
							SplitRowsAtIndex(bounds, node, previousIndex, originalIndex);
							break;
						}
					}
					else if (GetPageLayout().GetBodyArea() != null && GetPageLayout().GetBodyArea().GetItems().Count > 2)
					{
						RectangleF firstItemBounds = GetPageLayout().GetBodyArea().GetItems().ItemAt(0).GetBounds();
						if (firstItemBounds.Bottom < previousBounds.Top)
						{
							SplitRowsAcrossPage(bounds, node, previousIndex, originalIndex, true);
						}
					}
				}
				// Moving item and index to the table makes the next iteration examine the child
				// before it.
				item = previousItem;
				index--;
				continue;
			}
			item = previousItem;
			// Reaching the first child while it still keeps with next moves the whole run, that
			// child included, when the body area's first item ends above it.
			if (previousIndex == 0 && layoutInfo != null && layoutInfo.HasKeepWithNext()
				&& GetPageLayout().GetBodyArea() != null && GetPageLayout().GetBodyArea().GetItems().Count > 2)
			{
				RectangleF firstItemBounds = GetPageLayout().GetBodyArea().GetItems().ItemAt(0).GetBounds();
				if (firstItemBounds.Bottom < previousBounds.Top)
				{
					SplitRowsAcrossPage(bounds, node, previousIndex, originalIndex, true);
				}
			}
			index--;
		}

		// Null is returned only when allowDrop is set, the walk reached the first child and the
		// body area holds at most two items.
		if (allowDrop && index == 0 && GetPageLayout().GetBodyArea() != null && GetPageLayout().GetBodyArea().GetItems().Count <= 2)
		{
			return null;
		}
		return item;
	}

	private void SplitRowsAcrossPage(RectangleF bounds, LayoutNode node, int index, int endIndex, bool includePrevious)
	{
		// Children are removed from endIndex down to startIndex + 1, so includePrevious also
		// removes the child at index. Example: with index 3 and endIndex 5, includePrevious
		// removes 5, 4 and 3; without it, only 5 and 4.
		int startIndex = includePrevious ? index - 1 : index;
		// Space is the height from the bottom of the child at index to the bottom of the end item.
		// Example: 700 - 400 = 300.
		float space = bounds.Bottom - node.GetChildren().ItemAt(index).GetBounds().Bottom;
		WelriTec.Section section;
		if (node.GetModel() is WelriTec.Section)
		{
			section = node.GetModel() as WelriTec.Section;
		}
		else if (node.GetModel() is ParagraphHolder && (node.GetModel() as ParagraphHolder).GetOwner() is WelriTec.Section)
		{
			section = (node.GetModel() as ParagraphHolder).GetOwner() as WelriTec.Section;
		}
		else
		{
			section = null;
		}
		// The section comes from the node's model, then its ParagraphHolder owner, then
		// FindSection, and last the OwnerSection of that owner or model.
		if (section == null)
		{
			IHasIdentity item = node.GetChildren().ItemAt(index).GetModel();
			section = FindSection(node, ref item);
			if (section == null)
			{
				if (node.GetModel() is ParagraphHolder)
				{
					item = (node.GetModel() as ParagraphHolder).GetOwner();
				}
				else
				{
					item = node.GetModel();
				}
				section = (item as WelriTec.DocumentObject).OwnerSection();
			}
		}
		// Nothing is removed unless a section is found and space is less than its page client
		// height.
		if (section == null || !(space < section.PageSetup.ClientHeight))
		{
			return;
		}
		// Removing from the highest index down keeps the lower indices still to be removed valid.
		for (int i = endIndex; i > startIndex; i--)
		{
			LayoutNode child = node.GetChildren().ItemAt(i);
			node.GetChildren().RemoveAt(i);
			ReleaseNode(child, true);
			PlacedCount--;
		}
	}

	private void SplitRowsAtIndex(RectangleF bounds, LayoutNode node, int index, int endIndex)
	{
		SplitRowsAcrossPage(bounds, node, index, endIndex, false);
	}

	private void SplitRowRange(RectangleF bounds, LayoutNode node, LayoutNode rowNode, int index, int endIndex, int rowCount, int keptRows)
	{
		// The trailing run is removed first, rowNode included. Its last excess row nodes are then
		// dropped and it is appended back, so the table stays on this page with keptRows rows.
		SplitRowsAcrossPage(bounds, node, index, endIndex, true);
		if (rowCount > keptRows)
		{
			int excess = rowCount - keptRows;
			while (excess > 0)
			{
				rowNode.GetChildren().RemoveAt(rowNode.GetChildren().Count - 1);
				excess--;
			}
			node.GetChildren().Add(rowNode);
			// Example: with rowCount 5 and keptRows 3, two row nodes go and the position is built
			// with 4. The table's last paragraph is marked split and the state becomes LeftToTop.
			ResumePosition = new LayoutPosition(rowNode.GetModel() as TableModel, keptRows + 1);
			(rowNode.GetModel() as TableModel).LastParagraph().IsSplitted = true;
			State = LayoutState.LeftToTop;
		}
	}

	/// <summary>
	/// Moves the row index back over the trailing rows whose first paragraph keeps with the next.
	/// </summary>
	/// <param name="table">the table</param>
	private void TrimTrailingRows(WelriTec.Table table, ref int rowIndex)
	{
		WelriTec.TableRow tableRow = null;
		// The scan stops at the first row, going up from the end, whose first cell has no
		// paragraph or whose first paragraph does not keep with next. A result of 0 means every
		// row keeps with next.
		for (int i = rowIndex - 1; i > -1; i--)
		{
			tableRow = table.Rows[i];
			if (tableRow.Cells.Count <= 0 || tableRow.Cells[0].Paragraphs.Count <= 0 || !tableRow.Cells[0].Paragraphs[0].Format.KeepFollow)
			{
				break;
			}
			rowIndex = rowIndex - 1;
		}
	}

	/// <summary>
	/// True when the layout context has exactly one child and is either not a cell, or a cell whose
	/// top, less top spacing and top border, equals the current area's Y. A cell whose adjusted top
	/// differs gives false.
	/// </summary>
	private bool IsFirstInCell()
	{
		if (LayoutContext.GetChildren().Count != 1)
		{
			return false;
		}
		if (LayoutContext.GetModel() is WelriTec.TableCell
			|| (LayoutContext.GetModel() is ParagraphHolder && (LayoutContext.GetModel() as ParagraphHolder).GetOwner() is WelriTec.TableCell))
		{
			double top = (LayoutContext.GetModel().Identity() as CellLayout2).GetTop()
				- LayoutContext.GetModel().Identity().TopSpacing().GetSize()
				- LayoutContext.GetModel().Identity().TopBorder().GetSize();
			RectangleF area = (CurrentArea as LayoutContext2).GetArea();
			if (top == area.Y)
			{
				return true;
			}
		}
		return !(LayoutContext.GetModel() is WelriTec.TableCell
			|| (LayoutContext.GetModel() is ParagraphHolder && (LayoutContext.GetModel() as ParagraphHolder).GetOwner() is WelriTec.TableCell));
	}

	/// <summary>
	/// Climbs from the current paragraph or table to the outermost table, three Owner steps per
	/// level while IsInCell holds. It returns the KeepFollow of the first child of that table's
	/// first cell in the first row; with no table, or when that child is not a paragraph, it
	/// returns false.
	/// </summary>
	private bool ShouldKeepWithNext()
	{
		WelriTec.Table table = null;
		if (CurrentNode.GetModel() is WelriTec.Documents.Paragraph)
		{
			WelriTec.Documents.Paragraph paragraph = CurrentNode.GetModel() as WelriTec.Documents.Paragraph;
			bool inCell = paragraph.IsInCell;
			table = inCell ? paragraph.Owner.Owner.Owner as WelriTec.Table : null;
			if (table != null)
			{
				inCell = table.IsInCell;
			}
			while (inCell)
			{
				table = table.Owner.Owner.Owner as WelriTec.Table;
				inCell = table != null && table.IsInCell;
			}
		}
		else if (CurrentNode.GetModel() is WelriTec.Table)
		{
			table = CurrentNode.GetModel() as WelriTec.Table;
			bool inCell = table.IsInCell;
			while (inCell)
			{
				table = table.Owner.Owner.Owner as WelriTec.Table;
				inCell = table != null && table.IsInCell;
			}
		}
		if (table == null)
		{
			return false;
		}
		WelriTec.Documents.Paragraph firstParagraph = table.Rows[0].Cells[0].ChildObjects[0] as WelriTec.Documents.Paragraph;
		if (firstParagraph == null)
		{
			return false;
		}
		return firstParagraph.Format.KeepFollow;
	}
}

/*
 * Decides how to move the container's last laid-out paragraph on when it cannot stay, and records
 * the split. If the last node is keep-with-next, FindSplitNode walks back through the chain.
 * TrimOverflowingNodes may then remove the chain's later nodes, provided they fit within the
 * section's client height. Otherwise a breakable last node is removed outright, unless splitting
 * is prevented. Each removal decrements layoutedNodeCount, and most also re-lay floating objects.
 * Each path that commits a split also sets the state to Splitted.
 */
using System.Drawing;

internal partial class BodyLayouter
{
    /// <summary>
    /// Returns true only when the last node itself was removed. The keep-with-next path commits a
    /// split but still returns false.
    /// </summary>
    private bool TrySplitLastNode()
    {
        if (containerNode.GetChildren().Count <= 0)
            return false;

        // A lone node at the top of a table cell is not split here.
        if (IsTableCellBoundary())
            return false;

        DocumentItem item = containerNode.GetChildren()[containerNode.GetChildren().Count - 1].GetItem();
        ParagraphLayoutInfo info = item.Identity() as ParagraphLayoutInfo;
        if (info == null)
            return false;

        if (info.IsKeepWithNext())
        {
            item = FindSplitNode(item, containerNode, containerNode.GetChildren().Count - 1);
            CommitSplit(item);
            layoutState = global::LayoutState.Splitted;
            return false;
        }

        if (!info.CanBreak())
            return false;
        if (preventSplit)
            return false;

        // The node removal and the count decrement must stay paired, so layoutedNodeCount matches
        // the children.
        containerNode.GetChildren().RemoveAt(containerNode.GetChildren().Count - 1);
        layoutedNodeCount -= 1;
        // A negative indent offset is cleared before the paragraph is committed to lay out again.
        if (info.IndentOffset < 0)
        {
            info.ResetSplitOffset();
        }

        CommitSplit(item);
        layoutState = global::LayoutState.Splitted;
        return true;
    }

    /// <summary>
    /// Example: children 3, 4 and 5 are keep-with-next and child 2 is not, starting at index 5. The
    /// walk steps back to item 3. On seeing child 2, it trims indices 5 to 3 and returns child 3.
    /// </summary>
    private DocumentItem FindSplitNode(DocumentItem item, LayoutNode parent, int index)
    {
        RectangleF bounds = parent.GetChildren()[index].GetBounds();
        int lastIndex = index;
        ParagraphLayoutInfo info = item.Identity() as ParagraphLayoutInfo;

        // A keep-with-next first child has nothing before it to stay with, so it alone is removed
        // and returned.
        if (index == 0 && info.IsKeepWithNext())
        {
            LayoutNode firstNode = parent.GetChildren()[0];
            parent.GetChildren().RemoveAt(0);
            LayoutFloatingObjects(firstNode, true);
            layoutedNodeCount -= 1;
            return item;
        }

        while (info != null && index > 0 && info.IsKeepWithNext())
        {
            int previousIndex = index - 1;
            DocumentItem previousItem = parent.GetChildren()[previousIndex].GetItem();
            info = previousItem.Identity() as ParagraphLayoutInfo;
            if (info != null && !info.IsKeepWithNext())
            {
                TrimOverflowingNodes(bounds, parent, previousIndex, lastIndex);
                return item;
            }
            item = previousItem;
            index--;
        }
        return item;
    }

    private void TrimOverflowingNodes(RectangleF bounds, LayoutNode parent, int startIndex, int endIndex)
    {
        WelriTec.Section section = null;
        // This is the height from the bottom of the non-keep node to the bottom of the chain's
        // last node.
        float height = bounds.Bottom - parent.GetChildren()[startIndex].GetBounds().Bottom;
        if (parent.GetItem() is WelriTec.Section)
        {
            section = parent.GetItem() as WelriTec.Section;
        }
        else if (parent.GetItem() is ParagraphHolder)
        {
            if ((parent.GetItem() as ParagraphHolder).GetOwner() is WelriTec.Section)
            {
                section = (parent.GetItem() as ParagraphHolder).GetOwner() as WelriTec.Section;
            }
        }

        if (section == null)
        {
            DocumentItem item = parent.GetChildren()[startIndex].GetItem();
            // When neither the container nor its holder's owner is a section, the section is
            // searched for from the node at startIndex.
            section = FindFirstSection(parent, ref item);
        }

        if (section != null)
        {
            // A chain at least one page's client height tall is left in place.
            if (height < section.PageSetup.ClientHeight)
            {
                // Removing from the highest index down keeps the lower indices valid. startIndex
                // itself is kept.
                for (int i = endIndex; i > startIndex; i--)
                {
                    LayoutNode node = parent.GetChildren()[i];
                    parent.GetChildren().RemoveAt(i);
                    LayoutFloatingObjects(node, true);
                    layoutedNodeCount -= 1;
                }
            }
        }
    }

    /// <summary>
    /// With more than one child, this returns false. With one child, it returns true if the cell's
    /// content top minus its top margin and padding equals the section layouter's last Y. Failing
    /// that, it returns true unless the container item is directly a TableCell.
    /// </summary>
    private bool IsTableCellBoundary()
    {
        if (containerNode.GetChildren().Count == 1)
        {
            if (containerNode.GetItem() is WelriTec.TableCell
                || (containerNode.GetItem() is ParagraphHolder && (containerNode.GetItem() as ParagraphHolder).GetOwner() is WelriTec.TableCell))
            {
                double contentTop = (containerNode.GetItem().Identity() as CellLayout).GetContentTop()
                    - ((BoxSpacing)containerNode.GetItem().Identity()).Margins.Top
                    - ((BoxSpacing)containerNode.GetItem().Identity()).Paddings.Top;
                if (contentTop == (LayoutContext as SectionLayouter).LastBounds.Y)
                {
                    return true;
                }
            }
            return !(containerNode.GetItem() is WelriTec.TableCell);
        }
        return false;
    }
}

/*
 * Decides how the body layout continues after a child layout stops. It sets jeo to Breaked,
 * Splitted or Unknown and records where layout should resume. LayoutSplitContent is the main path:
 * it relayouts items and tries TryKeepWithPrevious. Otherwise it picks a split or a break from the
 * child's flags and from whether the remaining paragraph overflows. TryKeepWithPrevious pulls the
 * last node, or only its last line, out of the previous part and calls RestartLayout, which resets
 * jeq, jep, jer and the state before laying out again. LayoutFloatingItem and LayoutChildren are
 * other handlers that fix the resume position before splitting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using Spire.Layouting;

internal partial class BodyLayouter : LayoutBase
{
    /// <summary>
    /// The checks run in a fixed order and the first that applies returns; if none applies, jfs is
    /// set to true and jeo stays unchanged.
    /// </summary>
    protected virtual void LayoutSplitContent(LayoutBase layout)
    {
        // When the child's node reports gbg, the layout stops as Breaked before any relayout.
        if (layout.jfd().gbg())
        {
            jeo = LayoutState.Breaked;
            return;
        }

        RelayoutItems(layout);
        // The result is only used by the table-cell check below.
        bool advanced = TryAdvance();

        // On success the layout has already been restarted, so no further state may be changed
        // here.
        if (TryKeepWithPrevious(layout))
        {
            return;
        }

        // Inside a table cell where TryAdvance made no progress, jep is cleared.
        if (jfw() is ParagraphHolder && (jfw() as ParagraphHolder).cdf() is TableCell && !advanced)
        {
            jep = null;
        }

        // With this child flag set and a resume item present, jer gets new bounds and layout
        // splits at that item.
        if (layout.jfa().__n7902699be42c8a8e46fbbb45() && jfx() != null)
        {
            jer.gbj(BookmarkStart.b("", 16));
            __n4e07408562bedb8b60ce05c1(jfx());
            jeo = LayoutState.Splitted;
            return;
        }

        // A Break or Table that is not in a cell, with this flag set, ends the current part.
        if (layout.jfa().__n19581e27de7ced00ff1ce50b() && !IsBreakInCell(layout.jfg())
            && (layout.jfg() is Break || layout.jfg() is Table))
        {
            if (jfx() == null)
            {
                // With no resume item, a holder for the child's item is built at the last index of
                // jfw().
                jep = new ParagraphHolder(jfw(), layout.jfg(), jfw().Count - 1);
            }
            else
            {
                __n4e07408562bedb8b60ce05c1(jfx());
            }

            // A resume item that directly follows a Table gives Splitted; otherwise the result is
            // Breaked.
            if (jfx() != null && (jfx() as DocumentObject).PreviousSibling is Table)
            {
                jeo = LayoutState.Splitted;
                return;
            }
            jeo = LayoutState.Breaked;
            return;
        }

        if (jfx() is Paragraph && __n4e07408562bedb8b60ce05c1(jfx() as Paragraph))
        {
            // Only an overflow of jeu.mad() without jfc().cvg() clears ClipBounds and splits;
            // otherwise the method returns and jeo is unchanged.
            RectangleF bounds = this.jfj((DocumentObject)(jfx() as Paragraph), jeu.mad());
            if (ExceedsPageBounds(bounds) && !jfc().cvg())
            {
                (LayoutContext as SectionLayouter).ClipBounds = default(RectangleF);
                __n4e07408562bedb8b60ce05c1(jfx());
                jeo = LayoutState.Splitted;
            }
            return;
        }

        jfs = true;
    }

    /// <summary>
    /// Requires more than one part in csb(), exactly two entries in csn().hmg(), a Paragraph-backed
    /// holder whose info reports exs(), and a previous part that ends with the same paragraph.
    /// Returns true only after moving content and restarting.
    /// </summary>
    private bool TryKeepWithPrevious(LayoutBase layout)
    {
        if (jfc().csb().Count <= 1 || jfc().csn().hmg().Count != 2)
        {
            return false;
        }
        if (!(layout.jfg() is ParagraphHolder) || !((layout.jfg() as ParagraphHolder).cdf() is Paragraph))
        {
            return false;
        }
        if (!(layout.jfg().__n6b86b273ff34fce19d6b804e() as Paragraph.cw).exs())
        {
            return false;
        }

        // The second-to-last entry of csb() is the previous part.
        LayoutNode previous = jfc().csb()[jfc().csb().Count - 2].hne();
        if (previous == null)
        {
            return false;
        }

        int count = previous.gba().Count;
        LayoutNode last = previous.gba()[count - 1];
        Paragraph current = (layout.jfg() as ParagraphHolder).cdf() as Paragraph;
        Paragraph paragraph = GetParagraph(last.gbv());
        if (paragraph == null || paragraph != current)
        {
            return false;
        }
        // A node no larger than 1 by 1, or one flagged by gar(), is not moved.
        if (!(last.gbu().Width > 1f) || !(last.gbu().Height > 1f) || last.gar())
        {
            return false;
        }

        Section section = GetSection(previous.gbv());
        int currentLineCount = layout.jfd().gba().Count;
        int lastLineCount = last.gba().Count;
        // One side must have a single line: 1 current line with 4 previous lines passes, while 2
        // and 3 fail.
        if (currentLineCount != 1 && lastLineCount != 1)
        {
            return false;
        }

        DocumentItem item = last.gbv();
        // With three or more lines, only the last line moves, so the previous part keeps at least
        // two.
        if (last.gba().Count >= 3)
        {
            // Move only the last line of the previous part.
            item = last.gba()[last.gba().Count - 1].gbv();
            last.gba().RemoveAt(last.gba().Count - 1);
            ParagraphHolder lineHolder = new ParagraphHolder((IIndexedCollection)section, item, section.WidgetObjectCollection.IndexOf(paragraph));
            RestartLayout(layout, lineHolder);
            return true;
        }

        // Example: a current height of 200 plus a previous height of 150 gives 350, which must
        // stay below mac().Height (say 700) for the whole node to move.
        float height = layout.jfd().gbu().Height + last.gbu().Height;
        if (!(height < layout.jfb().mac().Height))
        {
            return false;
        }

        // The floating objects of the removed node are laid out with false before the count is
        // refreshed for the walk below.
        previous.gba().RemoveAt(count - 1);
        LayoutFloatingObjects(last, false);
        count = previous.gba().Count;

        // Collect the preceding nodes that must stay with the moved paragraph.
        List<LayoutNode> moved = new List<LayoutNode>();
        float movedHeight = 0f;
        // Walks backwards from the new last node and stops at the first node whose info is missing
        // or whose exo() is false.
        for (int index = count - 1; index >= 0; index--)
        {
            LayoutNode node = previous.gba()[index];
            Paragraph.cw info = node.gbv().Identity() as Paragraph.cw;
            if (info == null || !info.exo())
            {
                break;
            }
            moved.Add(node);
            movedHeight += node.gbu().Height;
        }

        // The collected nodes move only together and only if the total still fits; the restart
        // then begins at the earliest of them, which was added last.
        if (moved.Count > 0 && height + movedHeight < layout.jfb().mac().Height)
        {
            LayoutNode first = moved[moved.Count - 1];
            Paragraph firstParagraph = GetParagraph(first.gbv());
            item = first.gbv();
            paragraph = firstParagraph;
            foreach (LayoutNode node in moved)
            {
                previous.gba().Remove(node);
                LayoutFloatingObjects(node, false);
            }
            height += movedHeight;
        }

        if (!(height < layout.jfb().mac().Height))
        {
            return false;
        }

        ParagraphHolder holder = new ParagraphHolder((IIndexedCollection)section, item, section.WidgetObjectCollection.IndexOf(paragraph));
        (item.Identity() as Paragraph.cw).eyt(true);
        RestartLayout(layout, holder);
        return true;
    }

    /// <summary>
    /// The new area keeps the location of jer's bounds but takes the size of layout.jfb().mac().
    /// jer is read before it is cleared, so the order matters.
    /// </summary>
    private void RestartLayout(LayoutBase layout, ParagraphHolder holder)
    {
        RectangleF bounds = jer.gbu();
        RectangleF area = new RectangleF(bounds.Location, layout.jfb().mac().Size);
        jeq = holder;
        jep = holder;
        ResetLayout(0);
        jeo = LayoutState.Unknown;
        jer = null;
        this.jfj(area);
    }

    /// <summary>
    /// Accepts a Paragraph or a ParagraphHolder wrapping one, else returns null; GetSection below
    /// does the same for sections.
    /// </summary>
    private static Paragraph GetParagraph(DocumentItem item)
    {
        if (item is Paragraph)
        {
            return item as Paragraph;
        }
        if (item is ParagraphHolder && (item as ParagraphHolder).cdf() is Paragraph)
        {
            return (item as ParagraphHolder).cdf() as Paragraph;
        }
        return null;
    }

    private static Section GetSection(DocumentItem item)
    {
        if (item is Section)
        {
            return item as Section;
        }
        if (item is ParagraphHolder && (item as ParagraphHolder).cdf() is Section)
        {
            return (item as ParagraphHolder).cdf() as Section;
        }
        return null;
    }

    /// <summary>
    /// Values are rounded to two decimals, so 700.004 against 700.0 counts as equal. Overflow needs
    /// bounds that are both taller than jeu.mad() and end below it.
    /// </summary>
    private bool ExceedsPageBounds(RectangleF bounds)
    {
        if (!(Math.Round((double)bounds.Height, 2) > Math.Round((double)jeu.mad().Height, 2)))
        {
            return false;
        }
        return Math.Round((double)bounds.Bottom, 2) > Math.Round((double)jeu.mad().Bottom, 2);
    }

    /// <summary>
    /// Does nothing for null or non-split info; otherwise clears the split flag and calls gax(true)
    /// on the child's node, if it has one.
    /// </summary>
    private void ApplyLayoutState(LayoutBase layout, ParagraphLayoutInfo info)
    {
        if (info == null || !info.IsSplit())
        {
            return;
        }
        info.SetSplit(false);
        if (layout.jfd() != null)
        {
            layout.jfd().gax(true);
        }
    }

    protected virtual void LayoutFloatingItem(LayoutBase layout)
    {
        jew = layout.jfh();
        ParagraphLayoutInfo info = jfa() as ParagraphLayoutInfo;
        if (info != null)
        {
            // A positive IndentOffset resets the split offset before the split flag is handled.
            if (info.IndentOffset > 0f)
            {
                info.ResetSplitOffset();
            }
            if (info.IsSplit() && layout.jfd().gbu().Width > 0f)
            {
                ApplyLayoutState(layout, info);
            }
        }

        // A zero-height paragraph node lying below jer's last node is moved up to that node's
        // bottom, keeping its X and using an empty size.
        if (layout.jfd().gbv() is Paragraph && layout.jfd().gbu().Height == 0f && jer.gba().Count > 0)
        {
            RectangleF bounds = layout.jfd().gbu();
            RectangleF lastBounds = jer.gba()[jer.gba().Count - 1].gbu();
            if (bounds.Top > lastBounds.Bottom)
            {
                LayoutNode node = layout.jfd();
                float x = layout.jfd().gbu().X;
                RectangleF previousBounds = jer.gba()[jer.gba().Count - 1].gbu();
                node.gbj(new RectangleF(new PointF(x, previousBounds.Bottom), default(SizeF)));
            }
        }

        RelayoutItems(layout);
        // Resumes at layout.jey() and always reports Splitted.
        __n4e07408562bedb8b60ce05c1(layout.jey());
        jeo = LayoutState.Splitted;
    }

    /// <summary>
    /// Stores in jfp the index in jfw() of the item behind the last child of jer's last node.
    /// Pictures and text-box tables are first mapped to their shape or text box. With no match, jfp
    /// is left unchanged.
    /// </summary>
    protected virtual void LayoutChildren(LayoutBase layout)
    {
        RelayoutItems(layout);
        LayoutNode lastNode = jer.gba()[jer.gba().Count - 1];
        if (lastNode != null && lastNode.gba().Count > 0)
        {
            LayoutNode lastChild = lastNode.gba()[lastNode.gba().Count - 1];
            if (lastChild != null)
            {
                DocumentItem item = lastChild.gbv();
                if (item is WelriTec.Fields.DocPicture
                    && (item as WelriTec.Fields.DocPicture).ShapeInfo != null
                    && (item as WelriTec.Fields.DocPicture).ShapeInfo.hxf() != null)
                {
                    item = (item as WelriTec.Fields.DocPicture).ShapeInfo.hxf() as DocumentItem;
                }
                else if (item is Table && (item as Table).IsTextBox && (item as Table).TextBox != null)
                {
                    item = (item as Table).TextBox as DocumentItem;
                }

                for (int index = 0; index < jfw().Count; index++)
                {
                    if (jfw()[index] == item)
                    {
                        jfp = index;
                        break;
                    }
                }
            }
        }

        // After advancing, a resume item gives Splitted and no resume item gives Breaked.
        TryAdvance();
        if (jfx() != null)
        {
            __n4e07408562bedb8b60ce05c1(jfx());
            jeo = LayoutState.Splitted;
            return;
        }
        jeo = LayoutState.Breaked;
    }
}

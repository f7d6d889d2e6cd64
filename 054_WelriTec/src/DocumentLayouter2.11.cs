/*
 * Moves the trailing children of a section-level layout box into a new layout area when their
 * bounds fail a test, and otherwise hands the current element to normal layout. ReflowLines is the
 * entry point. It either computes the next area and passes it to csu, or falls through to
 * PrepareLayoutNode. PrepareLayoutNode attaches jts to crz, runs frame and wrapped-object layout,
 * and then ApplyBlockLayout, which shrinks the height of the area read from csd. The methods share
 * state through the fields jts, crz, crw and jtu.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// This class used to divide all elements into pages
/// </summary>
internal partial class DocumentLayouter2 : TableLayoutBase
{
    /// <summary>
    /// Moves the child elements that no longer fit into the next layout area.
    /// </summary>
    /// <param name="root">Element passed on to the layout steps.</param>
    protected void ReflowLines(TableLayoutBase root)
    {
        // Reflow only runs while jts is empty and crz belongs to a Section, either directly or
        // through a LayoutContainer whose oyz() is a Section; every other case goes straight to
        // PrepareLayoutNode.
        if (jts.IsEmpty
            && (crz.Container is WelriTec.Section
                || (crz.Container is LayoutContainer && (crz.Container as LayoutContainer).oyz() is WelriTec.Section)))
        {
            List<LayoutBox3> childrenToLayout = new List<LayoutBox3>();        // The child elements to be layout again
            // Scans from the last child down, so the list is in descending index order and its
            // final entry is the lowest-index child that fails the scl test.
            for (int index = this.crz.Children.Count - 1; index >= 0; index--)
            {
                if (this.csn().nrt().scl(this.crz.Children[index].Bounds))
                {
                    childrenToLayout.Add(this.crz.Children[index]);
                }
            }

            if (childrenToLayout.Count <= 0)
            {
                // No child fails the test but crz still has children, so jts is marked not empty
                // and laid out normally in this area.
                if (this.crz.Children.Count != 0)
                {
                    jts.IsEmpty = false;
                    PrepareLayoutNode(root);
                    return;
                }

                // crz has no children at all, so jtu rectangles failing the same test are dropped,
                // crz is marked wrapped, and csu gets a full area at crz's location sized by
                // csm().xmw() and xmv().
                this.crw = global::LayoutState.Unknown;
                List<RectangleF> removedFootnoteList = new List<RectangleF>();      // store the rectangles of the footnotes added
                int i = this.jtu.Count - 1;
                while (i >= 0)
                {
                    if (this.csn().nrt().scl(this.jtu[i]))
                    {
                        removedFootnoteList.Add(this.jtu[i]);
                    }
                    i--;
                }

                // Removal happens after the scan so jtu is not changed while it is being indexed.
                foreach (RectangleF rect in removedFootnoteList)
                {
                    this.jtu.Remove(rect);
                }
                removedFootnoteList.Clear();

                this.crz.IsWrapped = true;
                this.csu(new RectangleF(this.crz.Bounds.X, this.crz.Bounds.Y, (float)this.csm().xmw(), (float)this.csm().xmv()));
                return;
            }

            int startLoc = this.crz.Children.Count - 1;                 // The index of the child element to be layout
            // The list is rebuilt as every child from the last one down to the first failing
            // child, so children between them move too even if they pass. With five children where
            // indexes 4 and 2 fail, endLoc is 2 and children 4, 3 and 2 move.
            int endLoc = this.crz.Children.IndexOf(childrenToLayout[childrenToLayout.Count - 1]);
            childrenToLayout.Clear();
            for (int index = startLoc; index >= endLoc; index--)
            {
                childrenToLayout.Add(this.crz.Children[index]);
            }

            // Distance from the top of the lowest moved child to crz's bottom; a bottom of 400 and
            // a child top of 250 give 150.
            float layoutedHeight = this.crz.Bounds.Bottom - childrenToLayout[childrenToLayout.Count - 1].Bounds.Top;  // The height that has been layout

            #region Correct the location of the child element

            // jts and each moved child go through text wrapping and footnote layout with true
            // before the child is taken out of crz.Children through cxl.
            ApplyTextWrapping(jts, true);
            ApplyFootnoteLayout(jts, true);

            foreach (LayoutBox3 child in childrenToLayout)
            {
                ApplyTextWrapping(child, true);
                ApplyFootnoteLayout(child, true);
                crz.Children.cxl(child);
            }

            #endregion

            // The count read by jua() drops by the number of moved children.
            jub(jua() - childrenToLayout.Count);

            PointF childLocation = childrenToLayout[childrenToLayout.Count - 1].Bounds.Location;
            PointF position = this.crz.Bounds.Location;                  // The position of current element
            float top = childLocation.Y;
            // If crz is left empty, the next area may not start above crz's own top.
            if (this.crz.Children.Count == 0 && childLocation.Y < position.Y)
            {
                top = position.Y;
            }

            // Height still unused in crz: zero when crz is already wrapped, and clamped at zero. A
            // height of 300 with 150 laid out leaves 150.
            float remainHeight = this.crz.IsWrapped ? 0f : this.crz.Bounds.Height - layoutedHeight;
            if (remainHeight <= 0f)
            {
                remainHeight = 0f;
            }

            // The next area keeps csm().xmw() as its width, and its height is csm().xmx() minus
            // the remaining height and nrt().sdn().
            SizeF size = new SizeF((float)this.csm().xmw(), (float)(this.csm().xmx() - remainHeight - this.csn().nrt().sdn()));
            RectangleF nextBounds = new RectangleF(new PointF(position.X, top), size);
            this.crw = global::LayoutState.Unknown;
            childrenToLayout.Clear();

            #region remove footnote

            // Same jtu cleanup as in the no-children case, done before the next area is handed to
            // csu.
            List<RectangleF> footnoteList = new List<RectangleF>();      // store the rectangles of the footnotes added
            int indexToRemove = this.jtu.Count - 1;
            while (indexToRemove >= 0)
            {
                if (this.csn().nrt().scl(this.jtu[indexToRemove]))
                {
                    footnoteList.Add(this.jtu[indexToRemove]);
                }
                indexToRemove--;
            }

            foreach (RectangleF rect in footnoteList)
            {
                this.jtu.Remove(rect);
            }
            footnoteList.Clear();

            #endregion

            this.crz.IsWrapped = true;
            this.csu(nextBounds);
            return;
        }

        PrepareLayoutNode(root);
    }

    private void PrepareLayoutNode(TableLayoutBase child)
    {
        // When the owning Section has ReLayout set, crz restarts at jts's location with zero size.
        if ((jts.Container is WelriTec.Section && (jts.Container as WelriTec.Section).ReLayout)
            || (jts.Container is LayoutContainer
                && (jts.Container as LayoutContainer).oyz() is WelriTec.Section
                && ((jts.Container as LayoutContainer).oyz() as WelriTec.Section).ReLayout))
        {
            crz.Bounds = new RectangleF(jts.Bounds.Location, new SizeF(0, 0));
        }

        crz.Children.cxf(jts);
        if (jts.Container is WelriTec.Documents.Paragraph)
        {
            // A paragraph's jts takes its bounds from the iiz() result instead of keeping its own.
            jts.Bounds = csx().__nd4735e3a265e16eee03f5971().iiz();
        }
        // crz takes jts's pending flag before the frame, wrapped-object and block steps run in
        // that order.
        crz.IsLayoutPending = jts.IsLayoutPending;
        LayoutFrameObjects();
        LayoutWrappedObject(child);
        ApplyBlockLayout(csn(), child);
    }

    /// <summary>
    /// Shrinks the height of the area read through csd.xms() and written back with xmt, for the
    /// first of three cases that matches: a footnote of type Footnote while nrt().scn() has items,
    /// a break-before paragraph, or a break-before table.
    /// </summary>
    protected virtual void ApplyBlockLayout(TextMeasurer2 nd, TableLayoutBase child)
    {
        if (nd.nrt().scn().Count > 0
            && child.cso().Container is Footnote
            && (child.cso().Container as Footnote).FootnoteType == FootnoteType.Footnote)
        {
            nd.nrt().scn().cxf().SetParent(child.cso());

            // Spacing is sdo() plus 12 when scn() holds exactly one item, so an sdo() of 6 gives
            // 18. It is added to the container's Padding and also taken off the area height.
            float bpSpacing = nd.nrt().sdo();

            if (nd.nrt().scn().Count == 1)
            {
                bpSpacing = bpSpacing + 12f;
            }

            LayoutContainer2 @object = this.crz.Container.__n6b86b273ff34fce19d6b804e() as LayoutContainer2;
            @object.Padding = @object.Padding + bpSpacing;

            // Footnotes whose paragraph is in a table cell get the padding but leave the area
            // height unchanged.
            if ((child.cso().Container as Footnote).OwnerParagraph.IsInCell)
                return;

            RectangleF pageBounds = csd.xms();
            csd.xmt(new RectangleF(pageBounds.Location, new SizeF(pageBounds.Width, pageBounds.Height - bpSpacing)));
            return;
        }

        bool isParagraph = child.cso().Container is WelriTec.Documents.Paragraph
            || (child.cso().Container is LayoutContainer
                && (child.cso().Container as LayoutContainer).oyz() is WelriTec.Documents.Paragraph);

        if (isParagraph && (child.cso().Container.__n6b86b273ff34fce19d6b804e() as LayoutContainer2).IsBreakBefore)
        {
            // The paragraph comes either directly from the container or from a LayoutContainer's
            // oyz(). A null result, or a paragraph inside a cell, leaves the area as it is.
            Paragraph footnoteParagraph = null;
            if (child.cso().Container is WelriTec.Documents.Paragraph)
            {
                footnoteParagraph = child.cso().Container as WelriTec.Documents.Paragraph;
            }
            else if (child.cso().Container is LayoutContainer)
            {
                footnoteParagraph = (child.cso().Container as LayoutContainer).oyz() as WelriTec.Documents.Paragraph;
            }

            if (footnoteParagraph == null || footnoteParagraph.IsInCell)
                return;

            RectangleF pageBounds = csd.xms();
            csd.xmt(new RectangleF(pageBounds.Location,
                new SizeF(pageBounds.Width, pageBounds.Height - (child.cso().Container.__n6b86b273ff34fce19d6b804e() as LayoutContainer2).Padding)));
            return;
        }

        // Break-before tables shrink the area by their Padding, with no cell check.
        if (child.cso().Container is WelriTec.Table
            && (child.cso().Container.__n6b86b273ff34fce19d6b804e() as LayoutContainer2).IsBreakBefore)
        {
            RectangleF pageBounds = csd.xms();
            csd.xmt(new RectangleF(pageBounds.Location,
                new SizeF(pageBounds.Width, pageBounds.Height - (child.cso().Container.__n6b86b273ff34fce19d6b804e() as LayoutContainer2).Padding)));
        }
    }

    /// <summary>
    /// According to whether it is textbox, the way of layout is different
    /// </summary>
    /// <returns></returns>
    private bool IsTextBoxInline()
    {
        // Returns false only for a text-box table whose wrapping style is not Inline; any other
        // container counts as inline.
        if (jts.Container is Table)
        {
            Table table = jts.Container as Table;
            if (table.IsTextBox)
            {
                TextBoxFormat textboxFormat = table.TextBoxFormat;
                if (textboxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
                    return false;
            }
        }
        return true;
    }

}

/*
 * Decides how a frame's content continues after a section, floating-object or anchor step: each
 * entry point calls LayoutFloats, adjusts the cursor and shared fields (csv, csw, csx, csy, hyh,
 * hye), then ends by setting csv to Breaked, Splitted or Unknown, or by returning without changing
 * it. LayoutSection can also pull the tail of a paragraph back from the previous entry of
 * ctm().ldv() and restart layout from it through ctt. LayoutChildren walks that pulled-back
 * content so that pictures and text boxes drawn behind or in front of text are handed to the
 * current or previous ldv() entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec;

internal partial class FrameLayoutEngine : TableLayoutBase {
        /// <summary>
        /// Walks the element tree depth first. A child drawn behind or in front of text is handed
        /// to ohl and ogs, and its own children are not visited; every other child is searched
        /// recursively. With toCurrentPage false the target is the second-to-last entry of
        /// ctm().ldv(), so that list needs at least two entries.
        /// </summary>
        private void LayoutChildren (LayoutElement element, bool toCurrentPage)
        {
            foreach (LayoutElement child in element.cvr())
            {
                bool isBehindOrInFront = false;
                // A table counts only when IsTextBox is set, and only its TextBoxFormat wrapping
                // style is checked.
                if ((child.cwv() is WelriTec.Table && (child.cwv() as WelriTec.Table).IsTextBox))
                {
                    if ((child.cwv() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText || (child.cwv() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind)
                    {
                        isBehindOrInFront = true;
                    }
                }
                // Pictures are tested on their own TextWrappingStyle, and only if the text-box
                // test has not already matched.
                if (!isBehindOrInFront && child.cwv() is WelriTec.Fields.DocPicture && ((child.cwv() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText || (child.cwv() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind))
                {
                    isBehindOrInFront = true;
                }
                // Any other wrapping style, or any other item type, is treated as ordinary content
                // whose descendants may still hold floating objects.
                if (!isBehindOrInFront)
                {
                    this.LayoutChildren(child, toCurrentPage);
                    continue;
                }
                if (toCurrentPage)
                {
                    ctm().lei().ohl(child);
                    ctm().lei().ogs(child);
                }
                else
                {
                    ctm().ldv()[(ctm().ldv().Count - 2)].ohl(child);
                    ctm().ldv()[(ctm().ldv().Count - 2)].ogs(child);
                }
            }
        }

        /// <summary>
        /// Ends a section step: breaks at once when cwf() holds, otherwise tries to rejoin a split
        /// paragraph and then settles the state from the field range.
        /// </summary>
        protected virtual void LayoutSection (TableLayoutBase layout)
        {
            if (layout.ctn().cwf())
            {
                this.csv = global::LayoutState.Breaked;
                return;
            }
            this.LayoutFloats(layout);
            bool movedToNextFrame = this.MoveToNextFrame();
            // The rejoin path is tried only when an earlier ldv() entry exists, lei().ogt() holds
            // exactly two items, and the current content is a CellWrapper around a Paragraph whose
            // format reports hfo().
            if (ctm().ldv().Count > 1 && ctm().lei().ogt().Count == 2 && layout.ctq() is CellWrapper
                && (layout.ctq() as CellWrapper).lzc() is WelriTec.Documents.Paragraph
                && (layout.ctq().__n6b86b273ff34fce19d6b804e() as WelriTec.Documents.Paragraph.dk).hfo())
            {
                // The previous block's last child is taken to be the earlier part of the same
                // paragraph.
                LayoutElement previousBlock = ctm().ldv()[(ctm().ldv().Count - 2)].oht();
                if (previousBlock != null)
                {
                    int blockCount = previousBlock.cvr().Count;
                    LayoutElement lastBlock = previousBlock.cvr()[(blockCount - 1)];
                    WelriTec.Documents.Paragraph currentParagraph = ((layout.ctq() as CellWrapper).lzc() as WelriTec.Documents.Paragraph);
                    WelriTec.Documents.Paragraph paragraph = null;
                    if (lastBlock.cwv() is WelriTec.Documents.Paragraph)
                    {
                        paragraph = lastBlock.cwv() as WelriTec.Documents.Paragraph;
                    }
                    else if (lastBlock.cwv() is CellWrapper && (lastBlock.cwv() as CellWrapper).lzc() is WelriTec.Documents.Paragraph)
                    {
                        paragraph = (lastBlock.cwv() as CellWrapper).lzc() as WelriTec.Documents.Paragraph;
                    }
                    // The merge goes ahead only if that piece wraps the very same Paragraph
                    // object, is larger than one unit in each dimension and cvo() is false.
                    if (paragraph != null && paragraph == currentParagraph && lastBlock.cwu().Width > 1f && lastBlock.cwu().Height > 1f && !lastBlock.cvo())
                    {
                        WelriTec.Section section = null;
                        if (previousBlock.cwv() is WelriTec.Section)
                        {
                            section = previousBlock.cwv() as WelriTec.Section;
                        }
                        else if (previousBlock.cwv() is CellWrapper && (previousBlock.cwv() as CellWrapper).lzc() is WelriTec.Section)
                        {
                            section = (previousBlock.cwv() as CellWrapper).lzc() as WelriTec.Section;
                        }
                        int currentCount = layout.ctn().cvr().Count;
                        int lastCount = lastBlock.cvr().Count;
                        // Only a one-piece current block or a one-piece previous tail is merged.
                        if (currentCount == 1 || lastCount == 1)
                        {
                            LayoutItem2 item = lastBlock.cwv();
                            // The tail has three or more pieces, so this branch is reached only
                            // when the current block has a single piece. Only the last piece is
                            // detached, and layout restarts from it at csy's location, using the
                            // full size of layout.ctl().sng().
                            if (lastBlock.cvr().Count >= 3)
                            {
                                item = lastBlock.cvr()[(lastBlock.cvr().Count - 1)].cwv();
                                lastBlock.cvr().RemoveAt(lastBlock.cvr().Count - 1);
                                // The wrapper starts at the paragraph's index in the section's
                                // WidgetObjectCollection.
                                CellWrapper splitWrapper = new CellWrapper(section, item, section.WidgetObjectCollection.IndexOf(paragraph));
                                RectangleF splitBounds = new RectangleF(csy.cwu().Location, layout.ctl().sng().Size);
                                this.csx = splitWrapper;
                                this.csw = splitWrapper;
                                // Resetting the position, clearing csy and setting csv to Unknown
                                // before ctt makes the frame lay out again from the new wrapper.
                                this.SetPosition(0);
                                this.csv = global::LayoutState.Unknown;
                                this.csy = null;
                                this.ctt(splitBounds);
                                return;
                            }
                            // For example, with 700 available, a current block of 200 and a tail
                            // of 300 give 500, so the whole tail is moved.
                            float totalHeight = layout.ctn().cwu().Height + lastBlock.cwu().Height;
                            if (totalHeight < layout.ctl().sng().Height)
                            {
                                previousBlock.cvr().RemoveAt((blockCount - 1));
                                // The detached tail's behind or in-front objects are given to the
                                // previous ldv() entry, which they stay attached to.
                                this.LayoutChildren(lastBlock, false);
                                blockCount = previousBlock.cvr().Count;
                                List<LayoutElement> keptBlocks = new List<LayoutElement>();
                                float keptHeight = 0f;
                                // Scans backwards from the new last block and collects the
                                // consecutive blocks whose paragraph format reports hfk(). The
                                // scan stops at the first block whose format is not a Paragraph.dk
                                // or fails hfk().
                                for (int index = (blockCount - 1); index >= 0; index--)
                                {
                                    LayoutElement block = previousBlock.cvr()[index];
                                    WelriTec.Documents.Paragraph.dk format = block.cwv().__n6b86b273ff34fce19d6b804e() as WelriTec.Documents.Paragraph.dk;
                                    if (format == null || !format.hfk())
                                    {
                                        break;
                                    }
                                    keptBlocks.Add(block);
                                    keptHeight += block.cwu().Height;
                                }
                                // Continuing the example, kept blocks of 150 give 650 < 700, so
                                // they move too; kept blocks of 250 give 750, so only the tail
                                // moves.
                                if (keptBlocks.Count > 0 && totalHeight + keptHeight < layout.ctl().sng().Height)
                                {
                                    // The list was filled backwards, so its last entry is the
                                    // earliest kept block, and layout restarts from it.
                                    LayoutElement firstKept = keptBlocks[(keptBlocks.Count - 1)];
                                    WelriTec.Documents.Paragraph keptParagraph = null;
                                    if (firstKept.cwv() is WelriTec.Documents.Paragraph)
                                    {
                                        keptParagraph = firstKept.cwv() as WelriTec.Documents.Paragraph;
                                    }
                                    else if (firstKept.cwv() is CellWrapper && (firstKept.cwv() as CellWrapper).lzc() is WelriTec.Documents.Paragraph)
                                    {
                                        keptParagraph = (firstKept.cwv() as CellWrapper).lzc() as WelriTec.Documents.Paragraph;
                                    }
                                    item = firstKept.cwv();
                                    paragraph = keptParagraph;
                                    foreach (var block in keptBlocks)
                                    {
                                        previousBlock.cvr().Remove(block);
                                        this.LayoutChildren(block, false);
                                    }
                                    totalHeight += keptHeight;
                                }
                                keptBlocks.Clear();
                                if (totalHeight < layout.ctl().sng().Height)
                                {
                                    // Marks the restart item's paragraph format with hgt(true)
                                    // before layout restarts from the wrapper at csy's location.
                                    CellWrapper wrapper = new CellWrapper(section, item, section.WidgetObjectCollection.IndexOf(paragraph));
                                    (item.__n6b86b273ff34fce19d6b804e() as WelriTec.Documents.Paragraph.dk).hgt(true);
                                    RectangleF bounds = new RectangleF(csy.cwu().Location, layout.ctl().sng().Size);
                                    this.csx = wrapper;
                                    this.csw = wrapper;
                                    this.SetPosition(0);
                                    this.csv = global::LayoutState.Unknown;
                                    this.csy = null;
                                    this.ctt(bounds);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            // Inside a table cell, csw is cleared unless MoveToNextFrame reported a move.
            if (this.Container() is CellWrapper && (this.Container() as CellWrapper).lzc() is WelriTec.TableCell && !movedToNextFrame)
            {
                this.csw = null;
            }
            // When ctk() reports this flag and a field range remains, csy receives the value from
            // ColumnCollection.b, the cursor is bound to the range and the step ends Splitted.
            if (layout.ctk().__nef2d127de37b942baad06145() && this.ExtractFieldRange() != null)
            {
                csy.cwj(WelriTec.Collections.ColumnCollection.b("", 8));
                this.BindFrameCursor(this.ExtractFieldRange());
                this.csv = global::LayoutState.Splitted;
                return;
            }
            // A Break or Table outside a table cell ends the frame. Without a field range, csw
            // restarts at the container's last index.
            if (layout.ctk().__n7902699be42c8a8e46fbbb45() && !this.IsInTableCell(layout.ctq()) && (layout.ctq() is WelriTec.Break || layout.ctq() is WelriTec.Table))
            {
                if (this.ExtractFieldRange() == null)
                {
                    this.csw = new CellWrapper(this.Container(), layout.ctq(), this.Container().__n5feceb66ffc86f38d952786c() - 1);
                }
                else
                {
                    this.BindFrameCursor(this.ExtractFieldRange());
                }
                // A range that directly follows a table is continued as Splitted rather than
                // broken.
                if (this.ExtractFieldRange() != null && (this.ExtractFieldRange() as WelriTec.DocumentObject).PreviousSibling is WelriTec.Table)
                {
                    this.csv = global::LayoutState.Splitted;
                    return;
                }
                this.csv = global::LayoutState.Breaked;
                return;
            }
            // For a flowing paragraph, the frame stays open unless the paragraph's bounds overflow
            // ctc.snh() and ctm().lhh() is false.
            if (this.ExtractFieldRange() is WelriTec.Documents.Paragraph && this.IsFlowingParagraph(this.ExtractFieldRange() as WelriTec.Documents.Paragraph))
            {
                RectangleF paragraphBounds = this.ctt(this.ExtractFieldRange() as WelriTec.Documents.Paragraph, ctc.snh());
                if (!this.ExceedsBounds(paragraphBounds) || ctm().lhh())
                {
                    return;
                }
                (this.ctd as LayoutContext).hbf(default(RectangleF));
                this.BindFrameCursor(this.ExtractFieldRange());
                this.csv = global::LayoutState.Splitted;
                return;
            }
            // hyh is set the first time this point is reached and returns early on every later
            // call.
            if (hyh)
            {
                return;
            }
            hyh = true;
        }
        /// <summary>
        /// Overflow needs both a greater height and a lower bottom than ctc.snh(), each compared
        /// after rounding to two decimals. For example, heights of 100.004 and 100.001 both round
        /// to 100.00, so the result is false.
        /// </summary>
        private bool ExceedsBounds (System.Drawing.RectangleF bounds)
        {
            if (Math.Round(bounds.Height, 2) > Math.Round(ctc.snh().Height, 2))
                return Math.Round(bounds.Bottom, 2) > Math.Round(ctc.snh().Bottom, 2);
            else
                return false;
        }
        /// <summary>
        /// Clears the hgs() flag through hgt(false) and, when layout.ctn() exists, passes true to
        /// its cvw.
        /// </summary>
        private void ApplyFloatingWrap (TableLayoutBase layout, ParagraphLayout paragraphLayout)
        {
            if (paragraphLayout != null && paragraphLayout.hgs())
            {
                paragraphLayout.hgt(false);
                if (layout.ctn() != null)
                {
                    layout.ctn().cvw(true);
                }
            }
        }
        /// <summary>
        /// Lays out a floating object: records layout.ctr() in cte, settles the paragraph layout's
        /// pending state, pins an empty paragraph under the previous element, then continues
        /// Splitted from layout.cti().
        /// </summary>
        protected virtual void LayoutFloatingObject (TableLayoutBase layout)
        {
            this.cte = layout.ctr();
            ParagraphLayout paragraphLayout = (this.ctk() as ParagraphLayout);
            if (paragraphLayout != null)
            {
                // hgx() runs only when hfi() is positive.
                if (paragraphLayout.hfi() > 0f)
                    paragraphLayout.hgx();
                if (paragraphLayout.hgs() && layout.ctn().cwu().Width > 0f)
                    this.ApplyFloatingWrap(layout, paragraphLayout);
            }
            // A zero-height paragraph that starts below the previous element's bottom is moved up
            // to that bottom with an empty size. This closes the gap, and its X is kept.
            if (layout.ctn().cwv() is WelriTec.Documents.Paragraph && layout.ctn().cwu().Height == 0f && csy.cvr().Count > 0)
            {
                var currentBounds = layout.ctn().cwu();
                var previousBounds = (csy.cvr()[(csy.cvr().Count - 1)].cwu());
                if (currentBounds.Top > previousBounds.Bottom)
                {
                    layout.ctn().cwj(new RectangleF(new PointF(layout.ctn().cwu().X, previousBounds.Bottom), new SizeF()));
                }
            }
            this.LayoutFloats(layout);
            this.BindFrameCursor(layout.cti());
            this.csv = global::LayoutState.Splitted;
        }
        /// <summary>
        /// Finds the container index of the item behind csy's last laid-out child, stores it in
        /// hye, then moves on. The step breaks when no field range is left and otherwise continues
        /// Splitted from that range.
        /// </summary>
        protected virtual void ResolveAnchor (TableLayoutBase layout)
        {
            this.LayoutFloats(layout);
            // csy.cvr() must not be empty here, because its last entry is read without a check.
            LayoutElement lastElement = csy.cvr()[(csy.cvr().Count - 1)];
            if (lastElement != null && lastElement.cvr().Count > 0)
            {
                LayoutElement lastChild = lastElement.cvr()[(lastElement.cvr().Count - 1)];
                if (lastChild != null)
                {
                    LayoutItem2 item = lastChild.cwv();
                    // A picture is matched through its ShapeInfo's parent container, and a
                    // text-box table through its TextBox, so the search finds the object the
                    // container actually holds.
                    if (item is WelriTec.Fields.DocPicture && (item as WelriTec.Fields.DocPicture).ShapeInfo != null && (item as WelriTec.Fields.DocPicture).ShapeInfo.ParentContainer != null)
                    {
                        item = (item as WelriTec.Fields.DocPicture).ShapeInfo.ParentContainer as LayoutItem2;
                    }
                    else if (item is WelriTec.Table && (item as WelriTec.Table).IsTextBox && (item as WelriTec.Table).TextBox != null)
                    {
                        item = (item as WelriTec.Table).TextBox as LayoutItem2;
                    }
                    // The search compares references. If nothing matches, hye keeps its earlier
                    // value.
                    for (int index = 0; index < this.Container().__n5feceb66ffc86f38d952786c(); index++)
                    {
                        LayoutItem2 candidate = this.Container().__n5feceb66ffc86f38d952786c(index);
                        if (candidate == item)
                        {
                            hye = index;
                            break;
                        }
                    }
                }
            }
            this.MoveToNextFrame();
            if (this.ExtractFieldRange() == null)
            {
                this.csv = global::LayoutState.Breaked;
                return;
            }
            this.BindFrameCursor(this.ExtractFieldRange());
            this.csv = global::LayoutState.Splitted;
        }
}

/*
 * Adjusts layout results for breaks, wrapped tables and floating content. Paragraph boxes are
 * pinned to the top of the page content area at breaks. Wrapped tables are marked as fitted or
 * split. Floating shapes, footnotes and framed paragraphs are pruned from the layout tree. A
 * vertical content offset is computed from the page margins. All of these read and write the
 * shared layouts kept by MeasureService. The "not current" paths use the second-to-last entry of
 * GetLayouts(), so they need at least two layouts to exist.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class FloatingObjectLayouter : LayoutBase2
{
        /// <summary>
        /// Locks a plain paragraph and sets its bottom to the content top, or to its object bounds.
        /// For an ElementWrapper holding a paragraph, checks the last child that was not skipped: a
        /// trailing page or column break pulls the bottom up to the content top.
        /// </summary>
        private void AdjustBreakPosition(DocumentElement2 element)
        {
            if (element is Paragraph)
            {
                (element.GetLayoutInfo() as BoxMetrics).SetLocked(true);

                // Paragraphs that IsOutsideIfField accepts take the Y of their own object bounds
                // inside the content area; all others take the content area's top.
                if (IsOutsideIfField(element as Paragraph))
                {
                    RectangleF bounds = this.GetObjectBounds(element as Paragraph, PageMetrics.GetContentBounds());
                    (element.GetLayoutInfo() as BoxMetrics).SetBottom(bounds.Y);
                }
                else
                {
                    (element.GetLayoutInfo() as BoxMetrics).SetBottom(PageMetrics.GetContentBounds().Y);
                }
            }

            // Only wrappers go on; a plain paragraph has already been handled above.
            if (!(element is ElementWrapper))
            {
                return;
            }

            Paragraph paragraph = (element as ElementWrapper).GetElement() as Paragraph;
            if (paragraph == null)
            {
                return;
            }

            // The break test looks past the skipped trailing children, for example 5 children with
            // 1 skipped checks index 3; the count check keeps that index from going negative.
            int count = paragraph.ChildObjects.Count;
            if (count > (element as ElementWrapper).GetSkippedCount()
                && paragraph.ChildObjects[count - 1 - (element as ElementWrapper).GetSkippedCount()].DocumentObjectType == DocumentObjectType.Break)
            {
                Break br = paragraph.ChildObjects[count - 1 - (element as ElementWrapper).GetSkippedCount()] as Break;
                // Other break types leave the bottom alone, but any trailing break still ends the
                // method here.
                if (br.BreakType == BreakType.PageBreak || br.BreakType == BreakType.ColumnBreak)
                {
                    (paragraph.LayoutInfo as BoxMetrics).SetBottom(PageMetrics.GetContentBounds().Y);
                }

                return;
            }

            // With no trailing break, the bottom is clamped to the content top only when the
            // current layout has exactly two first frames.
            if (MeasureService.GetCurrentLayout().FirstFrames.Count == 2
                && (paragraph.LayoutInfo as BoxMetrics).GetBottom() > PageMetrics.GetContentBounds().Y)
            {
                (paragraph.LayoutInfo as BoxMetrics).SetBottom(PageMetrics.GetContentBounds().Y);
            }
        }

        /// <summary>
        /// Returns early, without setting State, when ArrangeTableCells handles the layout or when
        /// a cell's table both wraps text and must not break. Otherwise it marks the layouter
        /// Splitted or Fitted.
        /// </summary>
        protected virtual void LayoutWrappedTables(LayoutBase2 layout)
        {
            LayoutArea = layout.GetLayoutArea();
            if (ArrangeTableCells(layout))
            {
                return;
            }

            if (CurrentLayoutContext.Owner is TableCell)
            {
                TableCell cell = CurrentLayoutContext.Owner as TableCell;
                Table table = cell.OwnerRow.OwnerTable;
                if ((table.TableFormat.WrapTextAround &&

                    table.DontBreakWrappedTables))
                {
                    this.LayoutTableContent(layout);
                    return;
                }
            }

            // For a split, the next layouter is processed first through this same method, which
            // also resets LayoutArea from it; then the layout flag is applied to this layouter's
            // metrics.
            if (IsSplit)
            {
                LayoutWrappedTables(GetNextLayouter());
                BoxMetrics metrics = GetBoxMetrics() as BoxMetrics;
                if (metrics != null)
                {
                    this.ApplyLayoutFlag(layout, metrics);
                }

                State = LayoutState.Splitted;
                return;
            }

            State = LayoutState.Fitted;
        }

        /// <summary>
        /// Returns true only for a Break whose owner paragraph is inside a cell; any other element,
        /// or a break without an owner paragraph, gives false.
        /// </summary>
        private bool IsTopLevelBreak(DocumentElement2 element)
        {
            if (element is Break)
            {
                Break b = element as Break;
                if (b.OwnerParagraph != null)
                {
                    IParagraph ownerParagraph = b.OwnerParagraph;
                    if (ownerParagraph.IsInCell)
                    {
                        return true;
                    }
                }
            }

             return false;
        }

        /// <summary>
        /// Walks the item tree and removes floating content from the current layout, or from the
        /// layout before it when current is false. A child counts as floating if it is a text-box
        /// table set behind or in front of text, or a picture that is not inline.
        /// </summary>
        private void LayoutFloatingObjects(LayoutItem item, bool current)
        {
            foreach (LayoutItem child in item.Children)
            {
                bool floating = false;
                if (child.Owner is Table)
                {
                    Table table = child.Owner as Table;
                    if (table.IsTextBox
                        && (table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind
                            || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText))
                    {
                        floating = true;
                    }
                }

                if (!floating && child.Owner is DocPicture)
                {
                    DocPicture picture = child.Owner as DocPicture;
                    if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
                    {
                        floating = true;
                    }
                }

                // Only non-floating children are searched deeper; a removed floating child takes
                // its subtree with it.
                if (!floating)
                {
                    this.LayoutFloatingObjects(child, current);
                    continue;
                }

                if (current)
                {
                    MeasureService.GetCurrentLayout().RemoveEntriesOwnedBy(child);
                    MeasureService.GetCurrentLayout().RemoveFromLayoutList(child);
                }
                else
                {
                    // Count - 2 picks the layout just before the current one.
                    MeasureService.GetLayouts()[MeasureService.GetLayouts().Count - 2].RemoveEntriesOwnedBy(child);
                    MeasureService.GetLayouts()[MeasureService.GetLayouts().Count - 2].RemoveFromLayoutList(child);
                }
            }
        }

        /// <summary>
        /// Removes footnote items from the current or previous layout and searches every other
        /// child recursively.
        /// </summary>
        private void LayoutFootnotes(LayoutItem item, bool current)
        {
            foreach (LayoutItem child in item.Children)
            {
                if (child.Owner is Footnote)
                {
                    if (current)
                    {
                        MeasureService.GetCurrentLayout().RemoveFootnote(child);
                    }
                    else
                    {
                        // When a footnote is removed from the previous layout, the current
                        // layout's LineCount is also lowered by one for each such footnote.
                        MeasureService.GetLayouts()[MeasureService.GetLayouts().Count - 2].RemoveFootnote(child);
                        DocumentLayout layout = MeasureService.GetCurrentLayout();
                        layout.LineCount = layout.LineCount - 1;
                    }
                }
                else
                {
                    LayoutFootnotes(child, current);
                }
            }
        }

        /// <summary>
        /// Removes the floating object of each frame paragraph from the chosen layout.
        /// </summary>
        private void LayoutFramedParagraphs(LayoutItem item, bool current)
        {
            foreach (LayoutItem child in item.Children)
            {
                if (child.Owner is Paragraph)
                {
                    if ((child.Owner as Paragraph).Format.IsFrame)
                    {
                        if (current)
                        {
                            MeasureService.GetCurrentLayout().RemoveFloatingObjectFor(child);
                        }
                        else
                        {
                            (MeasureService.GetLayouts())[MeasureService.GetLayouts().Count - 2].RemoveFloatingObjectFor(child);
                        }

                        continue;
                    }
                }

                // Every other child, including non-frame paragraphs, goes to the floating-object
                // walk against the current layout.
                this.LayoutFloatingObjects(child, true);
            }
        }

        /// <summary>
        /// Returns 0 unless the current layout has at least two first frames. With more than two,
        /// it starts from the context box top; with exactly two, from the larger of the first box
        /// bottom and the top margin. Then it adds the larger of the remaining height and the
        /// bottom margin.
        /// </summary>
        private float GetContentOffset()
        {
            DocumentLayout layout = null;
            float offset = 0;
            offset = 0f;
            if (MeasureService.GetCurrentLayout().FirstFrames.Count >= 2)
            {
                layout = MeasureService.GetCurrentLayout();
                if (layout.FirstFrames.Count > 2)
                {
                    RectangleF box = CurrentLayoutContext.Box;
                    offset = box.Top;
                }
                else
                {
                    float firstBottom = layout.GetFirstBoxBottom();
                    if (firstBottom > layout.PageSetup.Margins.Top)
                    {
                        offset = firstBottom;
                    }
                    else
                    {
                        offset = layout.PageSetup.Margins.Top;
                    }
                }

                // Example: first bottom 50 and top margin 72 give 72; remaining 30 and bottom
                // margin 72 then add 72, so the offset is 144.
                float remaining = layout.GetRemainingHeight();
                if (remaining > layout.PageSetup.Margins.Bottom)
                {
                    offset += remaining;
                }
                else
                {
                    offset += layout.PageSetup.Margins.Bottom;
                }
            }

            return offset;
        }
}

/*
 * After an element has been laid out, decides how the floating-object layouter continues, and
 * records the decision in oxp as a LayoutState code and in the resume fields oxq and oxr.
 * LayoutTableContent runs a chain of checks in a fixed order, and the first one that matches
 * returns, so later checks only see elements that passed the earlier ones. One branch moves the
 * trailing lines or items of a paragraph from the previous measured entry into a new
 * ElementWrapper, clears CurrentLayoutContext and restarts through oyn(bounds). The private
 * helpers supply the tests that the chain uses on tables, bounds, sections and merge fields.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class FloatingObjectLayouter : LayoutBase2
{
    /// <summary>
    /// The checks run in order: kept-together content, an overflowing wrapped table, rejoining a
    /// split paragraph, the table-cell resume reset, the two oye() flag cases, a paragraph from
    /// ozc() outside an IF field, and finally the merge-field flag.
    /// </summary>
    protected virtual void LayoutTableContent(LayoutBase2 layout)
    {
        // Kept-together content sets state 4 and returns before LayoutBody runs, so nothing else
        // is measured for it.
        if (layout.oyh().IsKeptTogether())
        {
            this.oxp = (LayoutState)4;
            return;
        }

        // Only applies once the context already has children or lii() holds more than two entries,
        // so the first element of a fresh context is never pushed on by this branch.
        if (this.IsInSection() && layout.oyk() is Table && (this.CurrentLayoutContext.Children().Count > 0 || this.MeasureService().eiz().lii().Count > 2))
        {
            Table table = layout.oyk() as Table;
            if (!table.IsFrame && table.TableFormat.WrapTextAround && table.DontBreakWrappedTables && this.IsTableOverflowing(table, layout.oyh().Box().Height))
            {
                int childCount = this.CurrentLayoutContext.Children().Count;
                // childCount is read before ResolveNestedRow so that a change in the number of
                // children can be detected straight after the call.
                DocumentElement2 nestedRow = this.ResolveNestedRow(this.CurrentLayoutContext.Children().ivg().Owner(), this.CurrentLayoutContext, childCount - 1);
                // If resolving changed the child count or gave a ContentMarker, that row becomes
                // the continuation; otherwise the table itself is used and its floating objects
                // are laid out with true.
                if (this.CurrentLayoutContext.Children().Count != childCount || nestedRow is ContentMarker)
                {
                    this.__n4b227777d4dd1fc61c6f884f(nestedRow);
                }
                else
                {
                    this.__n4b227777d4dd1fc61c6f884f((DocumentElement2)(layout.oyk() as PositionedObject));
                    this.LayoutFloatingObjects(layout.oyh(), true);
                }
                this.oxp = (LayoutState)2;
                return;
            }
        }

        this.LayoutBody(layout);
        // flag is taken right after LayoutBody and only decides later whether oxq is cleared for a
        // table-cell owner.
        bool flag = this.ozm();

        // Applies only when eib() has at least two entries, lii() has exactly two, and the current
        // element wraps a Paragraph whose ParagraphLayout reports pcp().
        if (this.MeasureService().eib().Count > 1
            && this.MeasureService().eiz().lii().Count == 2
            && layout.oyk() is ElementWrapper
            && (layout.oyk() as ElementWrapper).crh() is Paragraph
            && (layout.oyk().__n6b86b273ff34fce19d6b804e() as ParagraphLayout).pcp())
        {
            // The previous entry is the second-to-last of eib(); its ljw() item may be null, and
            // then this branch is skipped.
            LayoutItem previous = this.MeasureService().eib()[this.MeasureService().eib().Count - 2].ljw();
            if (previous != null)
            {
                int count = previous.Children().Count;
                LayoutItem lastItem = previous.Children().ivk(count - 1);
                Paragraph paragraph = (layout.oyk() as ElementWrapper).crh() as Paragraph;

                Paragraph lastParagraph = lastItem.Owner() as Paragraph;
                if (lastParagraph == null && lastItem.Owner() is ElementWrapper)
                {
                    lastParagraph = (lastItem.Owner() as ElementWrapper).crh() as Paragraph;
                }

                // The previous item's last child must belong to this same paragraph, be larger
                // than 1 by 1 in size, and not end with a column break.
                if (lastParagraph != null
                    && lastParagraph == paragraph
                    && lastItem.Box().Width > 1f
                    && lastItem.Box().Height > 1f
                    && !lastItem.EndsWithColumnBreak())
                {
                    Section section = previous.Owner() as Section;
                    if (section == null && previous.Owner() is ElementWrapper)
                    {
                        section = (previous.Owner() as ElementWrapper).crh() as Section;
                    }

                    int itemCount = layout.oyh().Children().Count;
                    int lineCount = lastItem.Children().Count;
                    // Continues only when the current item or the previous last item has exactly
                    // one child.
                    if (itemCount == 1 || lineCount == 1)
                    {
                        DocumentElement2 owner = lastItem.Owner();
                        // With three or more lines, owner is taken from the last line, which goes
                        // to LayoutFootnotes with false and then to ivh by its index before the
                        // resume wrapper is built.
                        if (lastItem.Children().Count >= 3)
                        {
                            owner = lastItem.Children().ivk(lastItem.Children().Count - 1).Owner();
                            LayoutItem lastLine = lastItem.Children().ivk(lastItem.Children().Count - 1);
                            this.LayoutFootnotes(lastLine, false);
                            lastItem.Children().ivh(lastItem.Children().Count - 1);
                            // The wrapper resumes at the index of lastParagraph in the section's
                            // WidgetObjectCollection.
                            ElementWrapper wrapper = new ElementWrapper((ContentNode)section, owner, section.WidgetObjectCollection.IndexOf(lastParagraph));
                            // bounds is built before CurrentLayoutContext is set to null, because
                            // it reads that context's location.
                            RectangleF bounds = new RectangleF(this.CurrentLayoutContext.Box().Location, layout.oyf().tnp().Size);
                            this.oxr = wrapper;
                            this.oxq = wrapper;
                            this.ozf(0);
                            this.oxp = (LayoutState)0;
                            this.LayoutFloatingObjects(this.CurrentLayoutContext, true);
                            this.LayoutFootnotes(this.CurrentLayoutContext, true);
                            this.CurrentLayoutContext = null;
                            this.oyn(bounds);
                            return;
                        }

                        // Example: a current item 200 high plus a last item 150 high gives 350,
                        // which continues only if it is under the tnp() height, say 600.
                        float height = layout.oyh().Box().Height + lastItem.Box().Height;
                        if (height < layout.oyf().tnp().Height)
                        {
                            previous.Children().ivh(count - 1);
                            this.LayoutFloatingObjects(lastItem, false);
                            this.LayoutFootnotes(lastItem, false);
                            // count is read again after ivh so that the backward walk starts from
                            // the current last child.
                            count = previous.Children().Count;

                            List<LayoutItem> movedItems = new List<LayoutItem>();
                            float movedHeight = 0f;
                            // Walks backwards and collects items until it meets a paragraph whose
                            // layout reports pcj() false, or a table that ShouldWrapTable rejects;
                            // movedItems therefore ends with the earliest item.
                            for (int i = count - 1; i >= 0; i--)
                            {
                                LayoutItem item = previous.Children().ivk(i);
                                if (item.Owner().__n6b86b273ff34fce19d6b804e() is ParagraphLayout && !(item.Owner().__n6b86b273ff34fce19d6b804e() as ParagraphLayout).pcj())
                                {
                                    break;
                                }
                                if (item.Owner() is Table && !this.ShouldWrapTable(item.Owner() as Table))
                                {
                                    break;
                                }
                                movedItems.Add(item);
                                movedHeight += item.Box().Height;
                            }

                            // Example: height 350 plus 180 from moved items gives 530, under 600,
                            // so they are taken; the rule movedItems.Count < count keeps at least
                            // one child in previous.
                            if (movedItems.Count > 0 && movedItems.Count < count && height + movedHeight < layout.oyf().tnp().Height)
                            {
                                LayoutItem firstMoved = movedItems[movedItems.Count - 1];
                                Paragraph movedParagraph = firstMoved.Owner() as Paragraph;
                                if (movedParagraph == null && firstMoved.Owner() is ElementWrapper)
                                {
                                    movedParagraph = (firstMoved.Owner() as ElementWrapper).crh() as Paragraph;
                                }
                                owner = firstMoved.Owner();
                                lastParagraph = movedParagraph;
                                foreach (LayoutItem moved in movedItems)
                                {
                                    previous.Children().ivj(moved);
                                    this.LayoutFloatingObjects(moved, false);
                                    this.LayoutFootnotes(moved, false);
                                }
                                height += movedHeight;
                            }

                            if (height < layout.oyf().tnp().Height)
                            {
                                // If the earliest moved item does not belong to a paragraph, the
                                // method returns without changing oxp.
                                if (lastParagraph == null)
                                {
                                    return;
                                }
                                ElementWrapper wrapper = new ElementWrapper((ContentNode)section, owner, section.WidgetObjectCollection.IndexOf(lastParagraph));
                                (owner.__n6b86b273ff34fce19d6b804e() as ParagraphLayout).pcs(true);
                                RectangleF bounds = new RectangleF(this.CurrentLayoutContext.Box().Location, layout.oyf().tnp().Size);
                                this.oxr = wrapper;
                                this.oxq = wrapper;
                                this.ozf(0);
                                this.oxp = (LayoutState)0;
                                this.LayoutFloatingObjects(this.CurrentLayoutContext, true);
                                this.LayoutFootnotes(this.CurrentLayoutContext, true);
                                this.CurrentLayoutContext = null;
                                this.oyn(bounds);
                                return;
                            }
                        }
                    }
                }
            }
        }

        // When resuming inside a table cell and ozm() returned false, the resume point oxq is
        // dropped.
        if (this.ozb() is ElementWrapper && (this.ozb() as ElementWrapper).crh() is TableCell && !flag)
        {
            this.oxq = null;
        }

        if (layout.oye().__ne629fa6598d732768f7c726b() && this.ozc() != null)
        {
            this.CurrentLayoutContext.Label(BookmarkStart.b("", 17));
            this.__n4b227777d4dd1fc61c6f884f(this.ozc());
            this.oxp = (LayoutState)2;
            return;
        }

        // Only for Break or Table elements that IsTopLevelBreak rejects; without ozc() a wrapper
        // is built at the index one before ozb()'s __nd4735e3a265e16eee03f5971() value.
        if (layout.oye().__n4523540f1504cd17100c4835() && !this.IsTopLevelBreak(layout.oyk()) && (layout.oyk() is Break || layout.oyk() is Table))
        {
            if (this.ozc() == null)
            {
                this.oxq = new ElementWrapper(this.ozb(), layout.oyk(), this.ozb().__nd4735e3a265e16eee03f5971() - 1);
            }
            else
            {
                this.__n4b227777d4dd1fc61c6f884f(this.ozc());
            }

            // State 2 follows when ozc() comes right after a Table, and state 4 in every other
            // case.
            if (this.ozc() != null && (this.ozc() as DocumentObject).PreviousSibling is Table)
            {
                this.oxp = (LayoutState)2;
            }
            else
            {
                this.oxp = (LayoutState)4;
            }
            return;
        }

        // This branch always returns, so the merge-field check below never runs for such a
        // paragraph.
        if (this.ozc() is Paragraph && this.IsOutsideIfField(this.ozc() as Paragraph))
        {
            RectangleF paragraphBounds = this.oyn((DocumentObject)(this.ozc() as Paragraph), this.PageMetrics.tnq());
            // The paragraph is pushed on only when it exceeds the page area and emr() is false;
            // the view bounds are then cleared first.
            if (this.ExceedsBounds(paragraphBounds) && !this.MeasureService().emr())
            {
                (this.oxx as LayoutPage).ViewBounds2(default(RectangleF));
                this.__n4b227777d4dd1fc61c6f884f(this.ozc());
                this.oxp = (LayoutState)2;
            }
            return;
        }

        // oyx is only ever set here, never cleared.
        if (!this.oyx && this.IsMergeFieldPlaceholder(layout))
        {
            this.oyx = true;
        }
    }

    /// <summary>
    /// Null input, a non-positive height failing the test (for example NaN), or a non-MergeField
    /// owner all give true; false needs a MergeField with anr() or ans() set.
    /// </summary>
    private bool IsMergeFieldPlaceholder(LayoutBase2 layout)
    {
        if (layout == null || layout.oyh() == null)
        {
            return true;
        }

        RectangleF bounds = layout.oyh().Box();
        if (!(bounds.Height <= 0f))
        {
            return true;
        }

        MergeField mergeField = layout.oyh().Owner() as MergeField;
        if (mergeField == null)
        {
            return true;
        }

        return !(mergeField.anr() || mergeField.ans());
    }

    /// <summary>
    /// Tables that wrap text, have no format, or are null are rejected; otherwise the table is
    /// accepted only if ozf brings rowOffset, which starts at Rows.Count, down to zero.
    /// </summary>
    private bool ShouldWrapTable(Table mergeTable)
    {
        if (mergeTable == null)
        {
            return false;
        }

        if (mergeTable.TableFormat == null)
        {
            return false;
        }

        if (mergeTable.TableFormat.WrapTextAround)
        {
            return false;
        }

        int rowOffset = mergeTable.Rows.Count;
        this.ozf(mergeTable, ref rowOffset);
        return rowOffset == 0;
    }

    private bool IsTableOverflowing(Table table, float height)
    {
        if (table == null)
        {
            return false;
        }

        Section section = table.bzk();
        if (section == null)
        {
            return false;
        }

        float pageHeight = section.PageSetup.PageSize.Height;
        RectangleF pageView = this.oyf().tnq();
        RectangleF rectangleF = this.CurrentLayoutContext.Box();
        // Example: a page height of 792, view top 72, context top 72 and an offset of 20 give a
        // limit of 772, so a height of 700 is not overflowing.
        return FloatComparer.cnw((double)height, (double)(pageHeight - (pageView.Top - rectangleF.Top) - this.GetContentOffset()), 0.005) > 0;
    }

    private bool ExceedsBounds(RectangleF bounds)
    {
        // Values are rounded to two decimals, so 700.004 against 700.001 counts as equal; the
        // bottom edge is only checked when the height is strictly larger.
        if (Math.Round((double)bounds.Height, 2) > Math.Round((double)this.PageMetrics.tnq().Height, 2))
        {
            return Math.Round((double)bounds.Bottom, 2) > Math.Round((double)this.PageMetrics.tnq().Bottom, 2);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// When pcr() is set, the flag is reset with pcs(false) and the current item, if any, is marked
    /// collapsed.
    /// </summary>
    private void ApplyLayoutFlag(LayoutBase2 layout, BoxMetrics metrics)
    {
        if (metrics == null || !metrics.pcr())
        {
            return;
        }

        metrics.pcs(false);
        if (layout.oyh() != null)
        {
            layout.oyh().IsCollapsed(true);
        }
    }

    /// <summary>
    /// True when the context owner is a Section, either directly or wrapped in an ElementWrapper.
    /// </summary>
    private bool IsInSection()
    {
        if (this.CurrentLayoutContext.Owner() is Section)
        {
            return true;
        }

        ElementWrapper wrapper = this.CurrentLayoutContext.Owner() as ElementWrapper;
        return wrapper != null && wrapper.crh() is Section;
    }
}

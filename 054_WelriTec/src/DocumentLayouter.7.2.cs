/*
 * Handles the column and section bookkeeping of the layouter. It measures the first line of a
 * section body, compares column widths, and records column and page breaks in three parallel
 * lists, columnHeights, flags and breakOffsets, alongside columnIndex, accumulatedHeight,
 * forceBreak and balanceColumns. The item-level IHasSource entry first restores the column
 * position from the last recorded break, then records the current frame, and only then switches to
 * a new section, updating page counts and endnote options. The frame-level entries reset the cells
 * of tables that end section frames and add paragraph and table heights to childHeightTotal,
 * columnWidths and leftGaps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Spire.Layouting;
using WelriTec.Documents;

internal partial class DocumentLayouter : IHasSource, IDisposable
{
    /// <summary>
    /// Gets the height of the first line in the body of the current section.
    /// </summary>
    private float GetFirstLineHeight()
    {
        Paragraph paragraph;
        WelriTec.Table table;
        // Stays 0 when the first body item is neither a paragraph nor a table, so that case
        // returns 0.
        float height = 0;
        float rowHeight;
        SizeF rlt;
        SizeF rlt2;

        if (nrv().Body.Items.FirstItem is Paragraph)
        {
            paragraph = nrv().Body.Items.FirstItem as Paragraph;
            // The same text "1" is measured in both branches; nqy() only picks whether the font
            // comes through engine.nvj or straight from the break character format.
            if (engine.nqy())
                rlt = engine.nvg("1", engine.nvj(paragraph.BreakCharacterFormat), null);
            else
                rlt = engine.nvg("1", paragraph.BreakCharacterFormat.Font, null);

            height = rlt.Height;
        }
        else if (nrv().Body.Items.FirstItem is WelriTec.Table)
        {
            table = (this.nrv().Body.Items.FirstItem) as WelriTec.Table;
            if (engine.nqy())
                rlt2 = engine.nvg("1", engine.nvj(table.Rows[0].Cells[0].bng().BreakCharacterFormat), null);
            else
                rlt2 = engine.nvg("1", table.Rows[0].Cells[0].bng().BreakCharacterFormat.Font, null);

            height = rlt2.Height;

            rowHeight = table.Rows[0].Height;
            // A negative row height is made positive before the comparisons below, so only its
            // size counts.
            if (rowHeight < 0)
            {
                rowHeight = -1 * rowHeight;
            }

            // An Exactly row caps the measured line, for example 12 becomes 10 when the row is 10;
            // an AtLeast row raises it, so 12 becomes 20 when the row is 20; any other height type
            // keeps the measured value.
            if (table.Rows[0].HeightType == WelriTec.Documents.TableRowHeightType.Exactly)
            {
                if (rowHeight < height)
                {
                    height = rowHeight;
                }
            }
            else if (table.Rows[0].HeightType == WelriTec.Documents.TableRowHeightType.AtLeast
                && rowHeight > height)
            {
                height = rowHeight;
            }
        }

        return height;
    }

    /// <summary>
    /// Determines whether all columns of the current section have the same width.
    /// </summary>
    private bool AreColumnWidthsUniform()
    {
        float width = nrv().Columns[0].Width;
        bool uniform = true;

        // Each column is compared with the one before it, and the loop stops at the first
        // difference.
        foreach (WelriTec.Column column in nrv().Columns)
        {
            if (width != column.Width)
            {
                uniform = false;
                break;
            }
            width = column.Width;
        }

        return uniform;
    }

    /// <summary>
    /// Prepares the column state before the layout of the next section.
    /// </summary>
    private bool PrepareSectionLayout(bool result)
    {
        int sectionIndex;
        WelriTec.Interface.ISection nextSection;

        // Every return path below hands back false, whatever was passed in; the method's effect
        // lies in the fields it changes.
        sectionIndex = nrv().Document.Sections.IndexOf(nrv());
        // The last section, or a next section that starts with a break, or a single-column
        // section, clears forceBreak and leaves the column lists as they are.
        if (nrv().Document.Sections.Count - 1 <= sectionIndex)
        {
            result = false;
            forceBreak = false;
            return result;
        }

        nextSection = nrv().Document.Sections[sectionIndex + 1];
        if (nextSection.BreakCode != SectionBreakType.NoBreak || nrv().Columns.Count <= 1)
        {
            result = false;
            forceBreak = false;
            return result;
        }

        result = false;

        if (columnRects == null)
            columnRects = new List<RectangleF>();
        columnRects = DocumentLayouter2.jtu;

        if (wrappingStyles == null)
            wrappingStyles = new List<TextWrappingStyle>();
        wrappingStyles = DocumentLayouter2.jtv;

        // The reset runs only at the first column and only once per section index, since lastIndex
        // records the section that has been handled.
        if (columnIndex == 0 && lastIndex != sectionIndex)
        {
            balanceColumns = false;
            forceBreak = false;
            lastIndex = sectionIndex;
        }

        return result;
    }

    void IHasSource.__n5feceb66ffc86f38d952786c(LayoutBox3 A_0)
    {
        // Cell state is reset before the frame is passed on to nrt().scm().cxf.
        LayoutChildren(A_0);
        this.nrt().scm().cxf(A_0);
    }

    /// <summary>
    /// Resets the cell layout state of the tables that end the section frames.
    /// </summary>
    /// <param name="sectionFrame"></param>
    private void LayoutChildren(LayoutBox3 sectionFrame)
    {
        int i;
        LayoutBox3 outerFrame, innerFrame;
        LayoutBox3 headFooter;

        // Null children are skipped, and only frames whose container is a section, directly or
        // through oyz() of a LayoutContainer, are looked at.
        for (i = 0; i < sectionFrame.Children().Count; i++)
        {
            outerFrame = sectionFrame.Children()[i];
            if (outerFrame == null)
                continue;

            if (outerFrame.Container() is WelriTec.Section
                || (outerFrame.Container() is LayoutContainer
                    && (outerFrame.Container() as LayoutContainer).oyz() is WelriTec.Section))
            {
                if (outerFrame.Children().Count > 0)
                {
                    // Only the last child of a section frame is checked, and when it is a table
                    // only its last child row is handed on, so earlier rows keep their state.
                    innerFrame = outerFrame.Children()[outerFrame.Children().Count - 1];
                    if ((innerFrame.Container() is WelriTec.Table)
                        && innerFrame.Children().Count > 0)
                    {
                        headFooter = innerFrame.Children()[innerFrame.Children().Count - 1];
                        this.CollectCellHeights(headFooter);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the layout flag of every cell in the given row frame.
    /// </summary>
    private void CollectCellHeights(LayoutBox3 rowFrame)
    {
        LayoutBox3 cellFrame;
        int i;

        for (i = 0; i < rowFrame.Children().Count; i++)
        {
            cellFrame = rowFrame.Children()[i];
            // Children that are not table cells are skipped; each cell's CellLayoutInfo gets
            // ofc(false).
            if (cellFrame != null && cellFrame.Container() is WelriTec.TableCell)
            {
                (cellFrame.Container().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo).ofc(false);
            }
        }
    }

    /// <summary>
    /// Tracks column breaks of the first item and switches to a new section when it starts one.
    /// </summary>
    /// <returns>false when a pending column break stops the layout, otherwise true.</returns>
    bool IHasSource.__n5feceb66ffc86f38d952786c(LayoutContainer items,
        LayoutState state,
        LayoutBox3 frame,
        ref bool isBreak)
    {
        LayoutItem headerFooter;
        WelriTec.Interface.ISection firstSection;
        LayoutContainer tableForStruct;
        bool result;

        // An empty container is rejected as well, because the first item decides which section is
        // being laid out.
        if (items == null)
            throw new ArgumentNullException("");

        if (items.__n5feceb66ffc86f38d952786c() < 1)
            throw new WelriTec.Documents.DLSException("");

        headerFooter = items.oyy(0);
        // The section is the item itself or, for a LayoutContainer, the object its oyz() returns.
        firstSection = headerFooter as WelriTec.Interface.ISection;
        if (firstSection == null)
        {
            tableForStruct = headerFooter as LayoutContainer;
            if (tableForStruct != null)
                firstSection = tableForStruct.oyz() as WelriTec.Interface.ISection;
        }

        // When a break is pending and a recorded break was restored, the method returns false at
        // once and leaves isBreak untouched.
        result = CollectBreakHeights(firstSection, frame, isBreak);
        if (!result && firstSection != null && isBreak)
            return false;

        if (firstSection == null)
        {
            tableForStruct = headerFooter as LayoutContainer;
            if (tableForStruct != null)
                firstSection = tableForStruct.oyz() as WelriTec.Interface.ISection;
        }

        // Records the frame and updates isBreak before the section check, so the lists are filled
        // even when the section does not change.
        isBreak = CollectElementBreaks(frame, isBreak, result);

        if (firstSection == null)
            throw new WelriTec.Documents.DLSException("");

        // Staying in the same section marks the layout unbalanced and changes nothing else.
        if (currentSection == firstSection)
        {
            isBalanced = false;
            return true;
        }

        // The old section's pages are the last SectionCountPages entries of pages; with 10 pages
        // and a count of 3, pages 7 to 9 get the count.
        ApplySectionCountPages(pages.Count - ((WelriTec.Section)currentSection).SectionCountPages);
        currentSection = firstSection;
        ((WelriTec.Section)currentSection).ReLayout = false;
        ((WelriTec.Section)currentSection).IsColumnsBreak = false;
        // Section fields are cleared before the layout state is reset and endnote options are
        // applied to the new section.
        ResetLayoutState();
        ApplyFootnoteOptions(false, 0);

        isBalanced = true;
        return true;
    }

    #region updateSectionsCountPage
    /// <summary>
    /// Update the count page of sections, other section's total page of document's total count page will change.
    /// </summary>
    /// <param name="startIndex"></param>
    private void ApplySectionCountPages(int startIndex)
    {
        int i;
        ElementItem layoutInfo;

        for (i = startIndex; i < pages.Count; ++i)
        {
            // Each page from startIndex to the end gets the current section's SectionCountPages
            // through scl.
            layoutInfo = pages[i];
            layoutInfo.scl(
                ((WelriTec.Section)currentSection).SectionCountPages,
                true);
        }
    }
    #endregion
    #region updateFootnoteOptions
    /// <summary>
    /// Updates the footnote options.
    /// </summary>

    private void ApplyFootnoteOptions(bool isFootnote, int startNumber)
    {
        WelriTec.FootEndnoteOptions endnoteOptions;

        // Either branch first merges the document-wide options into the section's own options
        // through ApplyBase, then checks the restart rule.
        if (!isFootnote)
        {
            endnoteOptions = (nrv() as WelriTec.Section).EndnoteOptions;
            endnoteOptions.ApplyBase(((WelriTec.Document)document).EndnoteOptions);

            if (endnoteOptions.RestartRule == WelriTec.FootnoteRestartRule.RestartSection)
            {
                now.sct(0);
            }
        }
        else
        {
            WelriTec.FootEndnoteOptions footnoteOptions;
            footnoteOptions = (nrv() as WelriTec.Section).FootnoteOptions;
            footnoteOptions.ApplyBase(((WelriTec.Document)document).FootnoteOptions);

            if (footnoteOptions.RestartRule == WelriTec.FootnoteRestartRule.RestartSection)
            {
                now.scq(0);
            }
            else if (footnoteOptions.RestartRule != WelriTec.FootnoteRestartRule.RestartPage)
            {
                now.scq(startNumber);
            }
        }
    }

    #endregion
    /// <summary>
    /// Restores the column position from the last recorded break and stores the frame height.
    /// </summary>
    /// <returns>true when a recorded break was found.</returns>
    private bool CollectBreakHeights(WelriTec.Interface.ISection section, LayoutBox3 frame, bool hasBreak)
    {
        float lineSpacingInPt;
        int i;
        bool returnStatus = false;

        if (section == null || !hasBreak)
            return returnStatus;

        // The running height is saved first because the loop below overwrites it with a recorded
        // offset.
        this.forceBreak = true;
        lineSpacingInPt = this.accumulatedHeight;
        this.columnIndex = 0;
        this.accumulatedHeight = 0f;

        // The last true flag wins: with flags true, false, true, columnIndex becomes 3 and
        // accumulatedHeight becomes breakOffsets[2].
        for (i = 0; i < this.flags.Count; i++)
        {
            if (this.flags[i])
            {
                this.columnIndex = i + 1;
                this.accumulatedHeight = breakOffsets[i];
                returnStatus = true;
            }
        }

        // Appending to all three lists together keeps their entries aligned by index.
        if (returnStatus)
        {
            this.columnHeights.Insert(this.columnHeights.Count, frame.Bounds().Height);
            this.flags.Insert(this.flags.Count, false);
            this.breakOffsets.Insert(this.breakOffsets.Count, lineSpacingInPt);
            this.ClampBreakHeights();
        }

        return returnStatus;
    }
    /// <summary>
    /// Records the height of the frame and whether its last element is a column or page break.
    /// </summary>
    /// <returns></returns>
    private bool CollectElementBreaks(LayoutBox3 frame, bool isBreak, bool keepBreak)
    {
        LayoutBox3 lastBox;

        // Recording happens only when scm() holds at least two entries, a break is pending and
        // CollectBreakHeights did not set forceBreak.
        if (nrt().scm().Count >= 2 && isBreak && !this.forceBreak)
        {
            isBreak = false;
            lastBox = frame;
            // Follows the last child at each level down to the deepest last box, which is the
            // final element laid out in the frame.
            while (lastBox.Children().Count != 0)
            {
                lastBox = lastBox.Children()[lastBox.Children().Count - 1];
            }

            if (lastBox.Container() is WelriTec.Break)
            {
                // A page break also turns on column balancing, a column break turns it off; other
                // break types return false without recording anything.
                if (((WelriTec.Break)lastBox.Container()).BreakType == BreakType.PageBreak
                    || ((WelriTec.Break)lastBox.Container()).BreakType == BreakType.ColumnBreak)
                {
                    isBreak = true;
                    // Entries go in at columnIndex - 1, so columnIndex must be at least 1 here for
                    // the insert to succeed.
                    this.columnHeights.Insert(this.columnIndex - 1, frame.Bounds().Height);
                    this.flags.Insert(this.columnIndex - 1, true);
                    this.breakOffsets.Insert(this.columnIndex - 1, accumulatedHeight);
                    this.balanceColumns = ((WelriTec.Break)lastBox.Container()).BreakType == BreakType.PageBreak;
                }
                return isBreak;
            }

            // A frame that does not end in a break is still recorded, with a false flag.
            this.columnHeights.Insert(this.columnIndex - 1, frame.Bounds().Height);
            this.flags.Insert(this.columnIndex - 1, false);
            this.breakOffsets.Insert(this.columnIndex - 1, accumulatedHeight);
            return isBreak;
        }

        // Outside the recording case, a pending break is kept only when CollectBreakHeights
        // restored a recorded break.
        if (!keepBreak)
        {
            isBreak = false;
        }

        return isBreak;
    }

    private void ClampBreakHeights()
    {
        this.lastOffset = 0;
        // lastOffset becomes the tallest column height, each clipped to availableHeight; with
        // availableHeight 700 and heights 300 and 750, it is 700. An empty list leaves it 0.
        foreach (float columnHeight in columnHeights)
        {
            this.lastOffset = System.Math.Max(this.lastOffset, System.Math.Min(this.availableHeight, columnHeight));
        }

        // Balancing is turned on when bottomOffset plus lastOffset comes within 10 of
        // availableHeight.
        if (((this.bottomOffset + this.lastOffset) + 10) >= this.availableHeight)
        {
            this.balanceColumns = true;
        }
    }

    #region calcFrameHeight

    void IHasSource.__n6b86b273ff34fce19d6b804e(LayoutBox3 frame)
    {
        int i;
        System.Drawing.RectangleF rLayoutArea;
        // Each child frame's paragraph and table heights are collected before the frame's own
        // height is added to childHeightTotal.
        for (i = 0; i < frame.Children().Count; i++)
        {
            CollectRowHeights(frame.Children()[i]);
        }
        rLayoutArea = frame.Bounds();
        this.childHeightTotal += rLayoutArea.Height;
    }

    private void CollectRowHeights(LayoutBox3 frame)
    {
        int i, j;
        LayoutBox3 child;

        for (i = 0; i < frame.Children().Count; i++)
        {
            child = frame.Children()[i];
            // Children that are neither paragraphs nor tables are skipped.
            if (!(child.Container() is WelriTec.Documents.Paragraph || child.Container() is WelriTec.Table))
                continue;

            // An absolutely positioned table adds its whole height to columnWidths, which is
            // created on first use.
            if (child.Container() is WelriTec.Table
                && (child.Container() as PositionedElement).__n6b86b273ff34fce19d6b804e().UseAbsolutePosition)
            {
                if (this.columnWidths == null)
                    this.columnWidths = new List<float>();

                columnWidths.Add(child.Bounds().Height);
            }
            else
            {
                // A paragraph, or a table that is not absolutely positioned, adds each child box's
                // height to the end of leftGaps.
                for (j = 0; j < child.Children().Count; j++)
                {
                    this.leftGaps.Insert(this.leftGaps.Count, child.Children()[j].Bounds().Height);
                }
            }
        }
    }
    #endregion
}

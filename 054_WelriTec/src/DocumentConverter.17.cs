/*
 * Converts parsed input into WelriTec document objects by keeping paragraph, section and table
 * state on a partial DocumentConverter. Paragraph conversion closes the current paragraph and
 * starts a new one that takes over its format. Section-content and item conversion put the pending
 * items into a fresh paragraph. Section-break handling opens a new section that copies the
 * previous page setup and a saved column state. BeginTable and EndTable bracket a row: the first
 * pushes fresh cell and row formats, paddings and context and sets applyOutline, which makes
 * section-break handling return early, and the second pops them, applies them to the last row and
 * recomputes cell widths.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;

internal partial class DocumentConverter : IDisposable
{
    /// <summary>
    /// Ends the current paragraph and starts the next one, which inherits the old paragraph's
    /// format.
    /// </summary>
    private void ConvertParagraph()
    {
        isPendingSection2 = false;
        KeywordStack.Clear();

        // With an active list style on a numbered paragraph, the list level's paragraph and
        // character formats replace the pending ones before anything is emitted.
        if (whg().ListFormat.CurrentListStyle != null && isNumbered)
        {
            CopyParagraphFormat(newParagraphFormat, whg().ListFormat.CurrentListLevel.ParagraphFormat);
            CopyCharacterFormat(characterFormat, whg().ListFormat.CurrentListLevel.CharacterFormat);
        }

        columnIndex = 0;
        // Keeps the outgoing paragraph so that its format can be copied onto the new one after
        // currentParagraph is replaced.
        WelriTec.Interface.IParagraph a = whg();

        // Nothing is built and no new paragraph is made when a paragraph is already pending or the
        // bookmark matches, unless a field is open.
        if ((hasPendingParagraph || currentBookmark == WelriTec.BookmarkStart.b("", 1)) && !isFieldOpen)
            return;

        // In this case the content is kept as text in textBuffer instead of being built into a
        // row, cell or section.
        if (hasCaption && !hasPendingText && !IsNested && hasCellSpacing && !isFieldOpen)
        {
            textBuffer += WelriTec.BookmarkStart.b("", 1);
        }
        else
        {
            // Inside an open field whose body belongs to a TextBox, no row or cell is ensured.
            if (!isFieldOpen || !(currentBody.Owner is WelriTec.Fields.TextBox))
                EnsureRowAndCell();
            BuildSectionContent(whg());
        }

        currentParagraph = new WelriTec.Documents.Paragraph(document);
        DisableWidowControl(currentParagraph.Format);
        // The old paragraph's format is reset before it is copied, so the copy starts from a reset
        // state.
        ResetParagraphFormat(a);
        CopyParagraphFormat(a, currentParagraph);

        if (whc() != WelriTec.BookmarkStart.b("", 1))
            return;

        // Each BorderSpec is taken from the builder only when its matching flag is set; otherwise
        // a new BorderSpec is used.
        var firstSpec = CurrentBuilder != null && CurrentBuilder.wjp ? CurrentBuilder.wjo : new BorderSpec();
        var secondSpec = CurrentBuilder != null && CurrentBuilder.wjr ? CurrentBuilder.wjq : new BorderSpec();
        var thirdSpec = CurrentBuilder != null && CurrentBuilder.wjt ? CurrentBuilder.wjs : new BorderSpec();

        // CopyCellState overwrites the builder from savedListState, so the three specs captured
        // above are put back afterwards wherever wqd() returns false.
        CopyCellState(savedListState, CurrentBuilder);

        if (!firstSpec.wqd())
            CurrentBuilder.wjo = firstSpec;
        if (!secondSpec.wqd())
            CurrentBuilder.wjq = secondSpec;
        if (!thirdSpec.wqd())
            CurrentBuilder.wjs = thirdSpec;
    }

    /// <summary>
    /// Copies style, paragraph format and list format from source to target; returns at once if
    /// either is null.
    /// </summary>
    private void CopyParagraphFormat(WelriTec.Interface.IParagraph source, WelriTec.Interface.IParagraph target)
    {
        if (source == null || target == null)
        {
            return;
        }
        WelriTec.Formatting.ParagraphFormat format = source.Format;

        // The style is applied only outside the whb() mode tested here; in that mode the format
        // comes from the top of ParagraphFormatStack instead of from source.
        if (whb() != WelriTec.BookmarkStart.b("", 18) && source.StyleName != null)
        {
            ((WelriTec.Interface.IStyleHolder)target).ApplyStyle(source.StyleName);
        }

        if (whb() == WelriTec.BookmarkStart.b("", 18))
        {
            format = ParagraphFormatStack.Peek();
        }

        CopyParagraphFormat(format, target.Format);
        // Tabs are cleared after the format copy, so the target never keeps tab stops from this
        // copy.
        target.Format.Tabs.Clear();

        if (source.ListFormat.CurrentListStyle != null && isNumbered
            && whb() != WelriTec.BookmarkStart.b("", 18))
        {
            target.ListFormat.jdw((WelriTec.Formatting.FormatBase)source.ListFormat);
        }
    }

    /// <summary>
    /// Starts fresh section content: column counters, the colour table and cell style state are
    /// reset, and pending paragraph items are carried into a new paragraph.
    /// </summary>
    private void ConvertSectionContent()
    {
        // An open table outside a footnote sets isDocumentEnded.
        if (currentTable != null && !isFootnote)
        {
            isDocumentEnded = true;
        }

        isPendingSection2 = true;
        IsDeferred = false;
        columnCount = 0;
        columnIndex = 0;
        ColorTable.Clear();
        whi(new CellStyleState());
        isFootnote = false;
        isNumbered = false;

        if (whg().Items.Count > 0)
        {
            // The existing items are passed to cku along with a new collection, and each entry of
            // that collection is then added again through AppendItem.
            var by = new WelriTec.Collections.ParagraphItemCollection(document);
            whg().Items.cku(by);

            currentParagraph = new WelriTec.Documents.Paragraph(document);
            DisableWidowControl(whg().Format);
            foreach (WelriTec.DocumentObject ob in by)
            {
                AppendItem(ob);
            }
        }
        else
        {
            currentParagraph = new WelriTec.Documents.Paragraph(document);
            DisableWidowControl(whg().Format);
        }

        ResetParagraph(currentParagraph.Format);
        applyPageTop = false;
        applyPageBottom = false;
        applyPageLeft = false;
        applyPageRight = false;
        isInTable = 0;
    }

    private void ResetTableState()
    {
        columnCount = 0;
        columnIndex = 0;
        ColorTable.Clear();
        whi(new CellStyleState());
    }

    /// <summary>
    /// Works like ConvertSectionContent but leaves the table state alone; when reset is false, the
    /// format taken by jeb() before the items are moved is put back with jea.
    /// </summary>
    private void ConvertParagraphItems(bool reset)
    {
        IsDeferred = false;
        isFootnote = false;
        isNumbered = false;
        var savedFormat = (WelriTec.Formatting.ParagraphFormat)whg().Format.jeb();

        if (whg().Items.Count > 0)
        {
            var by = new WelriTec.Collections.ParagraphItemCollection(document);
            whg().Items.cku(by);

            currentParagraph = new WelriTec.Documents.Paragraph(document);
            DisableWidowControl(whg().Format);
            foreach (WelriTec.DocumentObject ob in by)
            {
                AppendItem(ob);
            }
        }
        else
        {
            currentParagraph = new WelriTec.Documents.Paragraph(document);
            DisableWidowControl(whg().Format);
        }

        if (reset)
            ResetParagraph(currentParagraph.Format);
        else
            currentParagraph.Format.jea(savedFormat);

        applyPageTop = false;
        applyPageBottom = false;
        applyPageLeft = false;
        applyPageRight = false;
        isInTable = 0;
    }

    /// <summary>
    /// The first call saves CurrentImportState into newColumnState, and later sections copy their
    /// column state from it.
    /// </summary>
    private void ConvertSectionBreaks()
    {
        if (!isColumnsActive)
        {
            isColumnsActive = true;
            newColumnState = new ColumnState();
            CopyColumnState(CurrentImportState, newColumnState);
        }

        // Returns early between BeginTable and EndTable, because applyOutline is set there, and
        // also while columns or a break are pending.
        if (isInColumns || hasPendingBreak || applyOutline)
            return;

        if (currentBookmark != WelriTec.BookmarkStart.b("", 6))
        {
            // For other bookmark values no section is made; the current columns are cleared and
            // the break is set to NewPage.
            whi((WelriTec.Column)null);
            whj().Columns.InnerList.Clear();
            whj().BreakCode = WelriTec.Documents.SectionBreakType.NewPage;
            return;
        }

        sectionCount++;
        WelriTec.Interface.ISection previousSection = currentSection;
        currentSection = new WelriTec.Section(document);
        // The new section takes the previous section's page setup and always uses equal column
        // widths.
        CopyPageSetup(currentSection, previousSection);
        currentSection.PageSetup.EqualColumnWidth = true;
        currentBody = currentSection.Body;
        CurrentImportState = new ColumnState();

        if (isColumnsActive)
            CopyColumnState(newColumnState, CurrentImportState);

        ApplyPageSetup();
        whi((WelriTec.Column)null);
    }

    /// <summary>
    /// Copies the column settings from source into target one member at a time; both must be
    /// non-null.
    /// </summary>
    private void CopyColumnState(ColumnState source, ColumnState target)
    {
        target.wlp(source.wlp());
        target.wle = source.wle;
        target.wlb = source.wlb;
        target.wlc = source.wlc;
        target.wla = source.wla;
        target.wkz = source.wkz;
        target.wld = source.wld;
        target.wll(source.wln());
        target.wlh = source.wlh;
        target.wlg = source.wlg;
        target.wlo(source.wlo());
        target.wln(source.wlm());
        target.wlf = source.wlf;
        target.wlm(source.wll());
        target.wlk = source.wlk;
    }

    private void BeginTable()
    {
        // applyOutline stays set until EndTable and blocks section-break handling in the meantime.
        applyOutline = true;
        CellIndex = -1;
        ParagraphIndex = -1;
        whi(new WelriTec.Formatting.CellFormat());
        wht().Paddings.All = 0f;
        cellFormatStack.Clear();
        RowFormatStack.Clear();
        // A new dictionary is made for each table row and pushed, so EndTable can pop the formats
        // gathered for this row.
        cellFormats = new Dictionary<int, WelriTec.Formatting.CellFormat>();
        cellFormatStack.Push(cellFormats);
        isFirstInRow = false;
        whi(new WelriTec.Formatting.RowFormat());
        whu().apb(document);
        whu().LayoutType = WelriTec.LayoutType.Fixed;
        whu().Paddings.Left = 0f;
        whu().Paddings.Right = 0f;
        RowFormatStack.Push(whu());
        PaddingStack.Push(why());
        savedPaddings = null;
        // The current context is saved and cleared; EndTable restores it from ContextStack.
        ContextStack.Push(CurrentContext);
        CurrentContext = default(ImportContext);
    }

    private void EndTable()
    {
        applyOutline = false;
        int a = 0;
        // Copies of both stacks are taken before the pop and are put back at the end, so these
        // stacks keep their item count after this method.
        SavedCellFormatStack = new Stack<Dictionary<int, WelriTec.Formatting.CellFormat>>(cellFormatStack.ToArray());
        SavedRowFormatStack = new Stack<WelriTec.Formatting.RowFormat>(RowFormatStack.ToArray());
        cellFormats = cellFormatStack.Pop();

        // The a-th dictionary entry is applied to the a-th cell of the last row, and the keys are
        // not used. TwipCellWidth is the cell's own span: for Cellx values 1440 and 4320 it is
        // 1440 and 2880.
        foreach (KeyValuePair<int, WelriTec.Formatting.CellFormat> b in cellFormats)
        {
            if (currentTable != null)
            {
                ApplyCellFormat(currentTable.LastRow.Cells[a], b.Value);
                var cellFormat = currentTable.LastRow.Cells[a].CellFormat;
                cellFormat.TwipCellWidth = a == 0
                    ? currentTable.LastRow.Cells[a].CellFormat.Cellx
                    : currentTable.LastRow.Cells[a].CellFormat.Cellx - currentTable.LastRow.Cells[a - 1].CellFormat.Cellx;
            }
            a++;
        }
        ComputeCellWidths();

        if (RowFormatStack.Count > 0)
            whi(RowFormatStack.Pop());

        // If any edge flag is set in the context, the row is marked HasTblPrEx and those edges
        // take paddings from why(). The left and right edges fall back to wqz() when wqy() holds.
        if (CurrentContext.wra() || CurrentContext.wrb() || CurrentContext.wrd() || CurrentContext.wrc())
        {
            currentTable.LastRow.HasTblPrEx = true;

            if (CurrentContext.wra())
                whu().Paddings.Top = why().Top;

            if (CurrentContext.wrb())
                whu().Paddings.Bottom = why().Bottom;

            if (CurrentContext.wrd())
                whu().Paddings.Left = why().Left;
            else if (CurrentContext.wqy())
                whu().Paddings.Left = CurrentContext.wqz().Value;

            if (CurrentContext.wrc())
                whu().Paddings.Right = why().Right;
            else if (CurrentContext.wqy())
                whu().Paddings.Right = CurrentContext.wqz().Value;
        }

        if (currentTable != null)
            ApplyTableRowFormat(currentTable.LastRow, whu());

        whi(new WelriTec.Formatting.RowFormat());

        if (ContextStack.Count > 0)
            CurrentContext = ContextStack.Pop();

        if (PaddingStack.Count > 0)
            savedPaddings = PaddingStack.Pop();

        // A fresh fixed-layout row format is made ready for the next row.
        whu().LayoutType = WelriTec.LayoutType.Fixed;
        whu().apb(document);
        ParagraphIndex = -1;
        currentRow = null;
        cellFormatStack = new Stack<Dictionary<int, WelriTec.Formatting.CellFormat>>(SavedCellFormatStack.ToArray());
        RowFormatStack = new Stack<WelriTec.Formatting.RowFormat>(SavedRowFormatStack.ToArray());
    }

    /// <summary>
    /// Cell widths are in points, and Cellx values are twips divided by 20. The first merge-start
    /// cell gets Cellx/20; a later one is only shrunk. For example, with Cellx 1440 then 4320 and
    /// CellWidth 200, the span is 2880/20 = 144 points, so the width becomes 144.
    /// </summary>
    private void ComputeCellWidths()
    {
        for (int a = 0; a < currentTable.LastRow.Cells.Count; a++)
        {
            WelriTec.TableCell ab = currentTable.LastRow.Cells[a].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start
                ? currentTable.LastRow.Cells[a]
                : null;
            if (ab == null)
                continue;

            if (a == 0)
            {
                ab.CellFormat.CellWidth = ab.CellFormat.Cellx / 20f;
            }
            else if ((ab.CellFormat.Cellx - currentTable.LastRow.Cells[a - 1].CellFormat.Cellx) / 20f < ab.CellFormat.CellWidth)
            {
                ab.CellFormat.CellWidth = (ab.CellFormat.Cellx - currentTable.LastRow.Cells[a - 1].CellFormat.Cellx) / 20f;
            }

            // Every Continue cell after a merge-start cell, up to the end of the row, is shrunk to
            // its own span in the same way when that span is smaller.
            for (int b = a + 1; b < currentTable.LastRow.Cells.Count; b++)
            {
                if (currentTable.LastRow.Cells[b].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue
                    && (currentTable.LastRow.Cells[b].CellFormat.Cellx - currentTable.LastRow.Cells[b - 1].CellFormat.Cellx) / 20f
                        < currentTable.LastRow.Cells[b].CellFormat.CellWidth)
                {
                    currentTable.LastRow.Cells[b].CellFormat.CellWidth =
                        (currentTable.LastRow.Cells[b].CellFormat.Cellx - currentTable.LastRow.Cells[b - 1].CellFormat.Cellx) / 20f;
                }
            }
        }
    }
}

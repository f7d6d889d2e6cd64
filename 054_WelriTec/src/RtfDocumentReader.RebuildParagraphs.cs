internal partial class RtfDocumentReader : System.IDisposable {
    private void RebuildParagraphs() {
        WelriTec.Interface.IParagraph host;
        RtfColor firstBorder, secondBorder, thirdBorder;
        isDeferred = false;
        attributeNameStack.Clear();
        // When the outgoing paragraph has a list style and a list is pending, clonedFormat and
        // characterFormat are copied to or from its current list level's formats before anything
        // else changes.
        if (GetParagraph().ListFormat.CurrentListStyle != null && hasPendingList) {
            CopyParagraphFormat(clonedFormat, GetParagraph().ListFormat.CurrentListLevel.ParagraphFormat);
            CopyCharacterFormat(characterFormat, GetParagraph().ListFormat.CurrentListLevel.CharacterFormat);
        }
        pendingListId = 0;
        host = GetParagraph();
        // This early return keeps the existing paragraph current. Nothing is appended and no new
        // paragraph is created unless hasOverride is set.
        if ((inParagraph || currentName == WelriTec.BookmarkStart.GetText("", 14)) && !hasOverride) {
            return;
        }
        // When every one of these flags matches, the paragraph is not appended to the body. Only
        // the marker text is added to pendingHeaderText, but a new paragraph is still built from
        // host below.
        if (inPicture && !hasPendingBreak && !inShape && inHyperlink && !hasOverride) {
            pendingHeaderText += WelriTec.BookmarkStart.GetText("", 14);
        }
        else {
            // StartCellContent is skipped only when an override is active and the current body
            // belongs to a TextBox.
            if (!hasOverride || !(currentBody.Owner is WelriTec.Fields.TextBox)) {
                StartCellContent();
            }
            AppendParagraphs(GetParagraph());
        }
        currentParagraph = new WelriTec.Documents.Paragraph(document);
        ResetParagraphFormat(currentParagraph.Format);
        NormalizeParagraphFormat(host);
        CopyParagraphProperties(host, currentParagraph);
        if (GetCurrentKeyword() != WelriTec.BookmarkStart.GetText("", 14)) {
            return;
        }
        if (currentContext != null && currentContext.HasFirstBorder) {
            firstBorder = currentContext.FirstBorder;
        }
        else {
            firstBorder = new RtfColor();
        }
        if (currentContext != null && currentContext.HasSecondBorder) {
            secondBorder = currentContext.SecondBorder;
        }
        else {
            secondBorder = new RtfColor();
        }
        if (currentContext != null && currentContext.HasThirdBorder) {
            thirdBorder = currentContext.ThirdBorder;
        }
        else {
            thirdBorder = new RtfColor();
        }
        CopyFormat(savedContext, currentContext);
        // Only a non-empty captured border is written back, so a border that was set in the
        // current context outlasts the CopyFormat call. Empty ones leave whatever CopyFormat
        // produced.
        if (!firstBorder.IsEmpty()) {
            currentContext.FirstBorder = firstBorder;
        }
        if (!secondBorder.IsEmpty()) {
            currentContext.SecondBorder = secondBorder;
        }
        if (!thirdBorder.IsEmpty()) {
            currentContext.ThirdBorder = thirdBorder;
        }
    }
    /// <summary>
    /// Copies style, paragraph format and list settings from one paragraph to another. If either
    /// argument is null, nothing is done.
    /// </summary>
    private void CopyParagraphProperties(WelriTec.Interface.IParagraph source, WelriTec.Interface.IParagraph target) {
        WelriTec.Formatting.ParagraphFormat a;
        if (source == null) {
            return;
        }
        if (target == null) {
            return;
        }
        a = source.Format;
        // The target must implement IStyleHolder, or the cast throws InvalidCastException.
        if (GetLastKeyword() != WelriTec.BookmarkStart.GetText("", 1) && source.StyleName != null) {
            ((WelriTec.Interface.IStyleHolder)target).ApplyStyle(source.StyleName);
        }
        // When the last keyword matches, the format comes from the top of paragraphFormatStack
        // instead of the source paragraph. Peek leaves the stack unchanged.
        if (GetLastKeyword() == WelriTec.BookmarkStart.GetText("", 1)) {
            a = paragraphFormatStack.Peek();
        }
        CopyParagraphFormat(a, target.Format);
        // Tabs are cleared after the format copy, so the target starts with no tab stops even if
        // the source had some.
        target.Format.Tabs.Clear();
        if (source.ListFormat.CurrentListStyle != null && hasPendingList && GetLastKeyword() != WelriTec.BookmarkStart.GetText("", 1)) {
            target.ListFormat.ImportContainer(source.ListFormat);
        }
    }
    /// <summary>
    /// Resets list, field and default-format state, then rebuilds the current paragraph. Its items
    /// are moved into a temporary collection and re-added one by one through AddDocumentObject, so
    /// they land in a fresh paragraph whose format has been reset.
    /// </summary>
    private void ProcessParagraphItems() {
        if (currentTable != null && !isInField) {
            hasPendingText = true;
        }
        isDeferred = true;
        isNumbered = false;
        pendingListLevel = 0;
        pendingListId = 0;
        activeEntries.Clear();
        SetDefaultParagraphFormat(new DefaultParagraphFormat());
        isInField = false;
        hasPendingList = false;
        if (GetParagraph().Items.Count > 0) {
            WelriTec.Collections.ParagraphItemCollection paragraphItemCollection = new WelriTec.Collections.ParagraphItemCollection(document);
            GetParagraph().Items.MoveItemsTo(paragraphItemCollection);
            // The new paragraph is set as current before the loop, so AddDocumentObject adds each
            // moved item to it and not to the emptied old one.
            currentParagraph = new WelriTec.Documents.Paragraph(document);
            ResetParagraphFormat(GetParagraph().Format);
            foreach (WelriTec.DocumentObject documentObject in paragraphItemCollection) {
                AddDocumentObject(documentObject);
            }
        }
        else {
            currentParagraph = new WelriTec.Documents.Paragraph(document);
            ResetParagraphFormat(GetParagraph().Format);
        }
        // FormatParagraph runs after the items are re-added, and both branches reach it.
        FormatParagraph(currentParagraph.Format);
        hasTopBorder = false;
        hasBottomBorder = false;
        hasLeftBorder = false;
        hasRightBorder = false;
        itemIndex2 = 0;
    }
    /// <summary>
    /// Clears only list level, list id, active entries and the default paragraph format. It leaves
    /// the current paragraph and the flags that ProcessParagraphItems also resets untouched.
    /// </summary>
    private void ResetParagraphState() {
        pendingListLevel = 0;
        pendingListId = 0;
        activeEntries.Clear();
        SetDefaultParagraphFormat(new DefaultParagraphFormat());
    }
    /// <summary>
    /// Rebuilds the current paragraph the same way as ProcessParagraphItems, but without resetting
    /// list ids, entries, the default format or isDeferred. When applyFormatting is false, the new
    /// paragraph keeps the old paragraph's format instead of receiving FormatParagraph.
    /// </summary>
    private void ApplyParagraphFormat(bool applyFormatting) {
        isNumbered = false;
        isInField = false;
        hasPendingList = false;
        WelriTec.Formatting.ParagraphFormat paragraph = (WelriTec.Formatting.ParagraphFormat)GetParagraph().Format.Clone();
        if (GetParagraph().Items.Count > 0) {
            WelriTec.Collections.ParagraphItemCollection paragraphItemCollection = new WelriTec.Collections.ParagraphItemCollection(document);
            GetParagraph().Items.MoveItemsTo(paragraphItemCollection);
            currentParagraph = new WelriTec.Documents.Paragraph(document);
            ResetParagraphFormat(GetParagraph().Format);
            foreach (WelriTec.DocumentObject documentObject in paragraphItemCollection) {
                AddDocumentObject(documentObject);
            }
        }
        else {
            currentParagraph = new WelriTec.Documents.Paragraph(document);
            ResetParagraphFormat(GetParagraph().Format);
        }
        if (applyFormatting) {
            FormatParagraph(currentParagraph.Format);
        }
        else {
            currentParagraph.Format.ImportContainer(paragraph);
        }
        hasTopBorder = false;
        hasBottomBorder = false;
        hasLeftBorder = false;
        hasRightBorder = false;
        itemIndex2 = 0;
    }
    /// <summary>
    /// The first call saves a snapshot of pageLayout, and later new sections are started from that
    /// snapshot. Inside a table, a drawing or a row with border settings, the method does nothing
    /// further.
    /// </summary>
    private void ProcessSections() {
        if (!hasSavedLayout) {
            hasSavedLayout = true;
            savedLayout = new PageLayout();
            CopySectionState(pageLayout, savedLayout);
        }
        if (inTable2 || inDrawing || hasBorderSettings) {
            return;
        }
        // When the name does not match the marker, no section is created. The current section only
        // loses its columns and gets a NewPage break.
        if (currentName != WelriTec.BookmarkStart.GetText("", 1)) {
            SetColumn(null);
            GetSection().Columns.Clear();
            GetSection().BreakCode = WelriTec.Documents.SectionBreakType.NewPage;
            return;
        }
        sectionCount++;
        {
            // The previous section is kept in a local variable so that CopySection can work with
            // both it and the new section that replaces it.
            WelriTec.Interface.ISection section = currentSection;
            currentSection = new WelriTec.Section(document);
            CopySection(currentSection, section);
        }
        currentSection.PageSetup.EqualColumnWidth = true;
        // New content is directed into the new section's body from here on.
        currentBody = currentSection.Body;
        // A fresh layout replaces the one used by the previous section and is filled from the
        // snapshot taken on the first call.
        pageLayout = new PageLayout();
        if (hasSavedLayout) {
            CopySectionState(savedLayout, pageLayout);
        }
        ApplyPageLayout();
        SetColumn(null);
    }
    /// <summary>
    /// The margins and gutter are moved through their accessor methods. The remaining values are
    /// assigned field by field.
    /// </summary>
    private void CopySectionState(RtfDocumentReader.PageLayout source, RtfDocumentReader.PageLayout target) {
        target.SetBottomMargin(source.wku());
        target.wkj = source.wkj;
        target.wkg = source.wkg;
        target.wkh = source.wkh;
        target.wkf = source.wkf;
        target.wke = source.wke;
        target.wki = source.wki;
        target.SetLeftMargin(source.wks());
        target.wkm = source.wkm;
        target.wkl = source.wkl;
        target.SetRightMargin(source.wkt());
        target.SetTopMargin(source.wkr());
        target.wkk = source.wkk;
        target.SetGutter(source.wkq());
        target.wkp = source.wkp;
    }
    /// <summary>
    /// Starts a table row. hasBorderSettings makes ProcessSections return early until
    /// FinishTableRow clears it. The cell and row format stacks are emptied and then hold exactly
    /// one fresh dictionary and one fresh Fixed-layout row format. The current paddings and cell
    /// context are pushed so that FinishTableRow can restore them.
    /// </summary>
    private void BeginTableRow() {
        hasBorderSettings = true;
        cellIndex = -1;
        columnIndex = -1;
        SetCellFormat(new WelriTec.Formatting.CellFormat());
        GetCellFormat().Paddings.All = 0f;
        cellFormatStack.Clear();
        rowFormatStack.Clear();
        cellFormats = new System.Collections.Generic.Dictionary<int, WelriTec.Formatting.CellFormat>();
        cellFormatStack.Push(cellFormats);
        needsReset = false;
        SetRowFormat(new WelriTec.Formatting.RowFormat());
        GetRowFormat().SetOwner(document);
        GetRowFormat().LayoutType = WelriTec.LayoutType.Fixed;
        GetRowFormat().Paddings.Left = 0f;
        GetRowFormat().Paddings.Right = 0f;
        rowFormatStack.Push(GetRowFormat());
        paddingStack.Push(GetPaddings());
        lastPaddings = null;
        elementStack.Push(currentElement);
        currentElement = default(CellContext);
    }
    /// <summary>
    /// Applies the collected cell and row formats to the table's last row. Snapshots of both stacks
    /// are taken before popping and reinstated at the end, so the pops here do not shrink the
    /// stacks that later code sees.
    /// </summary>
    private void FinishTableRow() {
        int index;
        hasBorderSettings = false;
        index = 0;
        mergedCellStack = new System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, WelriTec.Formatting.CellFormat>>(cellFormatStack.ToArray());
        pendingRowFormatStack = new System.Collections.Generic.Stack<WelriTec.Formatting.RowFormat>(rowFormatStack.ToArray());
        cellFormats = cellFormatStack.Pop();
        // index counts dictionary entries in enumeration order, and each entry is applied to the
        // cell at that position; the int keys do not pick the cell. Width is the distance from the
        // previous cell's Cellx edge. For example, Cellx values 1440 and 4320 give 1440 and 2880
        // twips.
        foreach (System.Collections.Generic.KeyValuePair<int, WelriTec.Formatting.CellFormat> keyValuePair in cellFormats) {
            if (currentTable != null) {
                CopyCellFormat(currentTable.LastRow.Cells[index], keyValuePair.Value);
                WelriTec.Formatting.CellFormat cellFormat = currentTable.LastRow.Cells[index].CellFormat;
                int width;
                if (index == 0) {
                    width = currentTable.LastRow.Cells[index].CellFormat.Cellx;
                }
                else {
                    width = currentTable.LastRow.Cells[index].CellFormat.Cellx - currentTable.LastRow.Cells[index - 1].CellFormat.Cellx;
                }
                cellFormat.TwipCellWidth = width;
            }
            index++;
        }
        CalculateCellWidths();
        if (rowFormatStack.Count > 0) {
            SetRowFormat(rowFormatStack.Pop());
        }
        // Any explicit side padding marks the row with HasTblPrEx. Left and right fall back to the
        // default padding when their own side is not set.
        if (currentElement.HasTopPadding() || currentElement.HasBottomPadding() || currentElement.HasLeftPadding() || currentElement.HasRightPadding()) {
            currentTable.LastRow.HasTblPrEx = true;
            if (currentElement.HasTopPadding()) {
                GetRowFormat().Paddings.Top = GetPaddings().Top;
            }
            if (currentElement.HasBottomPadding()) {
                GetRowFormat().Paddings.Bottom = GetPaddings().Bottom;
            }
            if (currentElement.HasLeftPadding()) {
                GetRowFormat().Paddings.Left = GetPaddings().Left;
            }
            else if (currentElement.HasDefaultPadding()) {
                WelriTec.Formatting.Paddings paddings2 = GetRowFormat().Paddings;
                float? num3 = currentElement.GetDefaultPadding();
                paddings2.Left = num3.Value;
            }
            if (currentElement.HasRightPadding()) {
                GetRowFormat().Paddings.Right = GetPaddings().Right;
            }
            else if (currentElement.HasDefaultPadding()) {
                WelriTec.Formatting.Paddings paddings = GetRowFormat().Paddings;
                float? num2 = currentElement.GetDefaultPadding();
                paddings.Right = num2.Value;
            }
        }
        if (currentTable != null) {
            CopyRowFormat(currentTable.LastRow, GetRowFormat());
        }
        // The finished row format has already been copied to the last row. A fresh one, with Fixed
        // layout and the document as owner, takes its place for the next row.
        SetRowFormat(new WelriTec.Formatting.RowFormat());
        if (elementStack.Count > 0) {
            currentElement = elementStack.Pop();
        }
        if (paddingStack.Count > 0) {
            lastPaddings = paddingStack.Pop();
        }
        GetRowFormat().LayoutType = WelriTec.LayoutType.Fixed;
        GetRowFormat().SetOwner(document);
        columnIndex = -1;
        currentRow = null;
        cellFormatStack = new System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, WelriTec.Formatting.CellFormat>>(mergedCellStack.ToArray());
        rowFormatStack = new System.Collections.Generic.Stack<WelriTec.Formatting.RowFormat>(pendingRowFormatStack.ToArray());
    }
    /// <summary>
    /// Converts twip spans to CellWidth by dividing by 20. This is done only for cells that start a
    /// horizontal merge and for the Continue cells after them. Each value is only ever lowered,
    /// except for the first cell, which is always set. For example, Cellx 2880 after 1440 with
    /// CellWidth 100 gives 1440 / 20 = 72, which is below 100, so the width becomes 72.
    /// </summary>
    private void CalculateCellWidths() {
        for (int index = 0; index < currentTable.LastRow.Cells.Count; index++) {
            WelriTec.TableCell tableCell;
            if (currentTable.LastRow.Cells[index].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start) {
                tableCell = currentTable.LastRow.Cells[index];
            }
            else {
                tableCell = null;
            }
            if (tableCell == null) {
                continue;
            }
            if (index == 0) {
                tableCell.CellFormat.CellWidth = tableCell.CellFormat.Cellx / 20f;
            }
            else if ((tableCell.CellFormat.Cellx - currentTable.LastRow.Cells[index - 1].CellFormat.Cellx) / 20f < tableCell.CellFormat.CellWidth) {
                tableCell.CellFormat.CellWidth = (tableCell.CellFormat.Cellx - currentTable.LastRow.Cells[index - 1].CellFormat.Cellx) / 20f;
            }
            // The scan runs to the end of the row rather than stopping at the first cell that is
            // not a Continue cell. Every later Continue cell whose span is narrower than its
            // CellWidth is shrunk.
            for (int next = index + 1; next < currentTable.LastRow.Cells.Count; next++) {
                if (currentTable.LastRow.Cells[next].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue
                    && (currentTable.LastRow.Cells[next].CellFormat.Cellx - currentTable.LastRow.Cells[next - 1].CellFormat.Cellx) / 20f < currentTable.LastRow.Cells[next].CellFormat.CellWidth) {
                    currentTable.LastRow.Cells[next].CellFormat.CellWidth = (currentTable.LastRow.Cells[next].CellFormat.Cellx - currentTable.LastRow.Cells[next - 1].CellFormat.Cellx) / 20f;
                }
            }
        }
    }
}

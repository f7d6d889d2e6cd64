/*
 * Handles paragraph, section and table boundaries while reading RTF: each boundary finishes the
 * paragraph under construction, starts a new one and carries its format, style, list and border
 * settings forward. ProcessListItems and the two item-moving methods rebuild currentParagraph from
 * the previous one, while ProcessSections opens a new section from a column-layout snapshot taken
 * on its first call. BeginTable and EndTable act as a pair: BeginTable pushes the cell-format
 * dictionary, row format, paddings and row-padding state onto stacks, and EndTable pops them to
 * apply the collected formats to the last table row. EndTable then puts both format stacks back as
 * they were on entry.
 */
using System.Collections.Generic;

internal partial class RtfReader : System.IDisposable
{
    private void ProcessListItems()
    {
        isImageTypeSet = false;
        bookmarkStack2.Clear();
        if (GetOrCreateParagraph().ListFormat.CurrentListStyle != null && isListActive)
        {
            CopyParagraphFormat(newParagraphFormat, GetOrCreateParagraph().ListFormat.CurrentListLevel.ParagraphFormat);
            ᜀ(characterFormat, GetOrCreateParagraph().ListFormat.CurrentListLevel.CharacterFormat);
        }
        itemIndex2 = 0;
        // The finished paragraph is kept here because currentParagraph is replaced below, and its
        // format and style are then copied into the new one.
        WelriTec.Interface.IParagraph paragraph = GetOrCreateParagraph();
        // Unless the hidden flag is set, skipping or a matching bookmarkName ends processing
        // before anything is appended or replaced.
        if (isSkipping || bookmarkName == WelriTec.BookmarkStart.b("", 13))
        {
            if (!isHidden)
                return;
        }
        // In this combination the paragraph is not appended; only imageExtension is extended, but
        // a new paragraph is still started below.
        if (hasFieldCode && !hasPendingGroup && !inParagraphGroup && ignoreGroup && !isHidden)
        {
            imageExtension += WelriTec.BookmarkStart.b("", 13);
        }
        else
        {
            if (!isHidden || !(currentBody.Owner is WelriTec.Fields.TextBox))
                ᜃ();
            AppendParagraphs(GetOrCreateParagraph());
        }
        currentParagraph = new WelriTec.Documents.Paragraph(document);
        ᜀ(currentParagraph.Format);
        ApplyParagraphFormat(paragraph);
        CopyParagraph(paragraph, currentParagraph);
        // The border handling below runs only when ReadImageTypeNameLazy returns the compared
        // value.
        if (ReadImageTypeNameLazy() != WelriTec.BookmarkStart.b("", 13))
            return;
        // Each border is kept only when its flag (IsItalic, IsStrike, IsCaps) is set on
        // paragraphState, otherwise a fresh border is used; they are read before ᜀ overwrites
        // paragraphState from clonedSource.
        sprῗ topBorder = (paragraphState != null && paragraphState.IsItalic) ? paragraphState.TopBorder : new sprῗ();
        sprῗ bottomBorder = (paragraphState != null && paragraphState.IsStrike) ? paragraphState.BottomBorder : new sprῗ();
        sprῗ leftBorder = (paragraphState != null && paragraphState.IsCaps) ? paragraphState.LeftBorder : new sprῗ();
        ᜀ(clonedSource, paragraphState);
        // Only non-empty saved borders are written back, so a border set before the reset survives
        // it.
        if (!topBorder.IsEmpty())
            paragraphState.TopBorder = topBorder;
        if (!bottomBorder.IsEmpty())
            paragraphState.BottomBorder = bottomBorder;
        if (!leftBorder.IsEmpty())
            paragraphState.LeftBorder = leftBorder;
    }

    /// <summary>
    /// Does nothing if either paragraph is null. When ReadImageTypeName returns the compared value,
    /// the source style and list are ignored and the format comes from the top of
    /// paragraphFormatStack instead of the source.
    /// </summary>
    private void CopyParagraph(WelriTec.Interface.IParagraph source, WelriTec.Interface.IParagraph target)
    {
        if (source == null || target == null)
            return;
        WelriTec.Formatting.ParagraphFormat format = source.Format;
        if (ReadImageTypeName() != WelriTec.BookmarkStart.b("", 3) && source.StyleName != null)
            ((WelriTec.Interface.IStyleHolder)target).ApplyStyle(source.StyleName);
        if (ReadImageTypeName() == WelriTec.BookmarkStart.b("", 3))
            format = paragraphFormatStack.Peek();
        CopyParagraphFormat(format, target.Format);
        // Tabs are cleared after the format copy, so tab stops never pass from one paragraph to
        // the next.
        target.Format.Tabs.Clear();
        if (source.ListFormat.CurrentListStyle != null && isListActive && ReadImageTypeName() != WelriTec.BookmarkStart.b("", 3))
            target.ListFormat.ᜅ(source.ListFormat);
    }

    private void ProcessParagraphItems()
    {
        // This check must run before inHeader is reset further down, because it reads the previous
        // value.
        if (currentTable != null && !inHeader)
            isPendingSectionBreak = true;
        isImageTypeSet = true;
        isBorderPending = false;
        borderIndex = 0;
        itemIndex2 = 0;
        cellBorders.Clear();
        SetCurrentShading(new CellBorderInfo());
        inHeader = false;
        isListActive = false;
        // Existing items are handed to ᜀ with a fresh collection, and each item in that collection
        // is appended to the new paragraph through AppendItem; with no items, only a new paragraph
        // is started.
        if (GetOrCreateParagraph().Items.Count > 0)
        {
            WelriTec.Collections.ParagraphItemCollection items = new WelriTec.Collections.ParagraphItemCollection(document);
            GetOrCreateParagraph().Items.ᜀ(items);
            currentParagraph = new WelriTec.Documents.Paragraph(document);
            ᜀ(GetOrCreateParagraph().Format);
            foreach (WelriTec.DocumentObject item in items)
                AppendItem(item);
        }
        else
        {
            currentParagraph = new WelriTec.Documents.Paragraph(document);
            ᜀ(GetOrCreateParagraph().Format);
        }
        ᜁ(currentParagraph.Format);
        hasPendingBorder = false;
        applyFormatBorders = false;
        applyLeftEdges = false;
        applyRightEdges = false;
        itemIndex = 0;
    }

    /// <summary>
    /// Resets only the border index, item index, cell borders and shading, leaving the paragraph
    /// itself untouched.
    /// </summary>
    private void ResetParagraphState()
    {
        borderIndex = 0;
        itemIndex2 = 0;
        cellBorders.Clear();
        SetCurrentShading(new CellBorderInfo());
    }

    /// <summary>
    /// Like ProcessParagraphItems but without resetting cell borders or shading; with applyFormat
    /// false the new paragraph receives the old paragraph format, captured through dwn() before the
    /// paragraph is replaced.
    /// </summary>
    private void ProcessItemsWithFormat(bool applyFormat)
    {
        isBorderPending = false;
        inHeader = false;
        isListActive = false;
        WelriTec.Formatting.ParagraphFormat format = (WelriTec.Formatting.ParagraphFormat)GetOrCreateParagraph().Format.dwn();
        if (GetOrCreateParagraph().Items.Count > 0)
        {
            WelriTec.Collections.ParagraphItemCollection items = new WelriTec.Collections.ParagraphItemCollection(document);
            GetOrCreateParagraph().Items.ᜀ(items);
            currentParagraph = new WelriTec.Documents.Paragraph(document);
            ᜀ(GetOrCreateParagraph().Format);
            foreach (WelriTec.DocumentObject item in items)
                AppendItem(item);
        }
        else
        {
            currentParagraph = new WelriTec.Documents.Paragraph(document);
            ᜀ(GetOrCreateParagraph().Format);
        }
        if (applyFormat)
            ᜁ(currentParagraph.Format);
        else
            ((WelriTec.Formatting.FormatBase)currentParagraph.Format).ᜂ(format);
        hasPendingBorder = false;
        applyFormatBorders = false;
        applyLeftEdges = false;
        applyRightEdges = false;
        itemIndex = 0;
    }

    private void ProcessSections()
    {
        // On the first call only, the current column layout is saved into listOverrideInfo so
        // every later section starts from it.
        if (!hasMultipleColumns)
        {
            hasMultipleColumns = true;
            listOverrideInfo = new PageLayout();
            CopyColumnState(currentColumns, listOverrideInfo);
        }
        // Nothing more happens while columns, a row break or a table (applyDefaults is set by
        // BeginTable) is active.
        if (hasColumnLayout || hasRowBreak || applyDefaults)
            return;
        // Without a match, no section is created: the current section loses its columns and gets a
        // new-page break.
        if (bookmarkName != WelriTec.BookmarkStart.b("", 6))
        {
            SetCurrentColumn(null);
            GetOrCreateSection().Columns.InnerList.Clear();
            GetOrCreateSection().BreakCode = WelriTec.Documents.SectionBreakType.NewPage;
            return;
        }
        fontSize++;
        WelriTec.Interface.ISection previousSection = currentSection;
        currentSection = new WelriTec.Section(document);
        CopyPageSetup(currentSection, previousSection);
        currentSection.PageSetup.EqualColumnWidth = true;
        currentBody = currentSection.Body;
        currentColumns = new PageLayout();
        // hasMultipleColumns is always true here after the first block, so the new section's
        // layout is always rebuilt from the saved snapshot.
        if (hasMultipleColumns)
            CopyColumnState(listOverrideInfo, currentColumns);
        ApplyPageSetup();
        SetCurrentColumn(null);
    }

    /// <summary>
    /// Copies each layout setting member by member into an existing target rather than sharing the
    /// source object.
    /// </summary>
    private void CopyColumnState(PageLayout source, PageLayout target)
    {
        target.ᜀ(source.ᜄ());
        target.SideInset = source.SideInset;
        target.HasHeader = source.HasHeader;
        target.HasFooter = source.HasFooter;
        target.BottomInset = source.BottomInset;
        target.TopInset = source.TopInset;
        target.DifferentFirstPage = source.DifferentFirstPage;
        target.ᜁ(source.ᜃ());
        target.Orientation = source.Orientation;
        target.PageSize = source.PageSize;
        target.ᜃ(source.ᜁ());
        target.ᜂ(source.ᜀ());
        target.PageAlignment = source.PageAlignment;
        target.ᜄ(source.ᜂ());
        target.TitlePage = source.TitlePage;
    }

    private void BeginTable()
    {
        applyDefaults = true;
        // An index of -1 means no cell or row cell has been read yet in this table.
        currentCellIndex = -1;
        cellIndex2 = -1;
        SetCurrentCellFormat(new WelriTec.Formatting.CellFormat());
        GetCurrentCellFormat().Paddings.All = 0f;
        cellFormatStack.Clear();
        rowFormatStack.Clear();
        cellFormats = new Dictionary<int, WelriTec.Formatting.CellFormat>();
        // The dictionary pushed here collects cell formats by position and is popped by EndTable.
        cellFormatStack.Push(cellFormats);
        isCellStarted = false;
        SetRowFormat(new WelriTec.Formatting.RowFormat());
        ((WelriTec.OwnerHolder)GetRowFormat()).ᜀ(document);
        GetRowFormat().LayoutType = WelriTec.LayoutType.Fixed;
        GetRowFormat().Paddings.Left = 0f;
        GetRowFormat().Paddings.Right = 0f;
        rowFormatStack.Push(GetRowFormat());
        // The outer paddings and row-padding state are saved and cleared so nested table settings
        // start fresh; EndTable restores them.
        paddingsStack.Push(GetPaddings());
        currentPaddings = null;
        rowPaddingStack.Push(currentRowPadding);
        currentRowPadding = default(RowPaddingState);
    }

    private void EndTable()
    {
        applyDefaults = false;
        int index = 0;
        // Copies are taken before popping; constructing a Stack from ToArray reverses the order,
        // and the second reversal at the end of the method restores the original order, popped
        // entries included.
        cellFormatBackupStack = new Stack<Dictionary<int, WelriTec.Formatting.CellFormat>>(cellFormatStack.ToArray());
        savedRowFormatStack = new Stack<WelriTec.Formatting.RowFormat>(rowFormatStack.ToArray());
        cellFormats = cellFormatStack.Pop();
        // Entries are matched to last-row cells by position, so the row must have at least as many
        // cells as entries; index advances even without a table.
        foreach (KeyValuePair<int, WelriTec.Formatting.CellFormat> entry in cellFormats)
        {
            if (currentTable != null)
            {
                CopyCellFormat(currentTable.LastRow.Cells[index], entry.Value);
                WelriTec.Formatting.CellFormat cellFormat = currentTable.LastRow.Cells[index].CellFormat;
                // Cellx is a right edge, so widths are differences: edges 1440 and 2880 give
                // widths 1440 and 1440.
                int width = index == 0
                    ? currentTable.LastRow.Cells[index].CellFormat.Cellx
                    : currentTable.LastRow.Cells[index].CellFormat.Cellx - currentTable.LastRow.Cells[index - 1].CellFormat.Cellx;
                cellFormat.TwipCellWidth = width;
            }
            index++;
        }
        ᜄ();
        if (rowFormatStack.Count > 0)
            SetRowFormat(rowFormatStack.Pop());
        if (currentRowPadding.ᜁ() || currentRowPadding.ᜀ() || currentRowPadding.ᜄ() || currentRowPadding.ᜅ())
        {
            currentTable.LastRow.HasTblPrEx = true;
            // For left and right, the ᜄ/ᜅ check takes the current paddings first, and the ᜂ check
            // supplies ᜃ().Value only as a fallback.
            if (currentRowPadding.ᜁ())
                GetRowFormat().Paddings.Top = GetPaddings().Top;
            if (currentRowPadding.ᜀ())
                GetRowFormat().Paddings.Bottom = GetPaddings().Bottom;
            if (currentRowPadding.ᜄ())
                GetRowFormat().Paddings.Left = GetPaddings().Left;
            else if (currentRowPadding.ᜂ())
                GetRowFormat().Paddings.Left = currentRowPadding.ᜃ().Value;
            if (currentRowPadding.ᜅ())
                GetRowFormat().Paddings.Right = GetPaddings().Right;
            else if (currentRowPadding.ᜂ())
                GetRowFormat().Paddings.Right = currentRowPadding.ᜃ().Value;
        }
        if (currentTable != null)
            CopyRowFormat(currentTable.LastRow, GetRowFormat());
        // A fresh fixed-layout row format replaces the applied one so the next row does not
        // inherit it.
        SetRowFormat(new WelriTec.Formatting.RowFormat());
        if (rowPaddingStack.Count > 0)
            currentRowPadding = rowPaddingStack.Pop();
        if (paddingsStack.Count > 0)
            currentPaddings = paddingsStack.Pop();
        GetRowFormat().LayoutType = WelriTec.LayoutType.Fixed;
        ((WelriTec.OwnerHolder)GetRowFormat()).ᜀ(document);
        cellIndex2 = -1;
        currentRow = null;
        cellFormatStack = new Stack<Dictionary<int, WelriTec.Formatting.CellFormat>>(cellFormatBackupStack.ToArray());
        rowFormatStack = new Stack<WelriTec.Formatting.RowFormat>(savedRowFormatStack.ToArray());
    }
}

/*
 * Converts parsed RTF state into document objects: it opens and closes tables, rows and cells,
 * starts sections, and decodes escaped hex characters into text. Table building follows a fixed
 * order: InitializeCellFormats sets up one cell-format dictionary and one row format on their
 * stacks, ApplyCellWidth then records a format per cell boundary, and CommitRows applies the
 * collected formats to the table's last row. BeginTable and ApplyParagraphs both swap in a fresh
 * current paragraph, carry its items over and reset the pending flags. DecodeEscapedText fills
 * ByteBuffer across calls, so a two-byte character is decoded only once both bytes have arrived.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Formatting;

internal partial class RtfImporter : IDisposable
{
    /// <summary>
    /// Closes any open tables, except in the first section, then resets span counters, borders and
    /// paragraph props. It replaces the current paragraph with a fresh one, moving the old items
    /// over through AddItem so they are re-added in their original order. The character format
    /// comes from a clone of savedParagraphState when there is one, so later edits do not reach the
    /// saved state.
    /// </summary>
    void BeginTable()
    {
        if (currentTable != null && !isFirstSection)
        {
            CloseTables(0);
        }
        inPictureDataGroup = true;
        IsInLevelGroup = false;
        rowSpanCount = 0;
        cellSpanCount = 0;
        BorderStyles.Clear();
        SetParagraphProps(new ParagraphProps());
        isFirstSection = false; isBreakPending = false;
        if (GetCurrentParagraph().Items.Count <= 0)
        {
            SetCurrentParagraph(new Paragraph(this.document)); DisableWidowControl(GetCurrentParagraph().Format);
        }
        else
        {
            ParagraphItemCollection items = new ParagraphItemCollection(document);
            GetCurrentParagraph().Items.MoveItemsTo(items);
            SetCurrentParagraph(new Paragraph(this.document));
            DisableWidowControl(GetCurrentParagraph().Format);
            foreach (DocumentObject item in items)
            {
                AddItem(item);
            }
        }
        ApplyParagraphFormat(currentParagraph.Format);
        if (savedParagraphState == null)
        {
            CurrentFormat = new CharacterProperties();
        }
        else
        {
            CurrentFormat = savedParagraphState.Clone2();
        }
        isCellPending = false; isRowPending = false; isTableStarted = false; isParagraphOpen = false; pendingItemCount = 0;
    }
    /// <summary>
    /// Clears only the span counters, border styles and paragraph props, leaving the current
    /// paragraph and pending flags untouched.
    /// </summary>
    void ResetRowState()
    {
        rowSpanCount = 0;
        cellSpanCount = 0;
        BorderStyles.Clear();
        SetParagraphProps(new ParagraphProps());
    }
    /// <summary>
    /// Replaces the current paragraph in the same way as BeginTable, without closing tables or
    /// touching the character format.
    /// </summary>
    void ApplyParagraphs(bool applyFormat)
    {
        IsInLevelGroup = false; isFirstSection = false; isBreakPending = false;
        // The format is cloned before the swap because the new paragraph starts with its own
        // format; when applyFormat is false this copy is imported back, so the old paragraph
        // formatting survives.
        ParagraphFormat savedFormat = (ParagraphFormat)GetCurrentParagraph().Format.CloneFormat();
        if (GetCurrentParagraph().Items.Count <= 0)
        {
            SetCurrentParagraph(new Paragraph(this.document)); DisableWidowControl(GetCurrentParagraph().Format);
        }
        else
        {
            ParagraphItemCollection items = new ParagraphItemCollection(document);
            GetCurrentParagraph().Items.MoveItemsTo(items);
            SetCurrentParagraph(new Paragraph(this.document));
            DisableWidowControl(GetCurrentParagraph().Format);
            foreach (DocumentObject item in items)
            {
                AddItem(item);
            }
        }
        if (applyFormat)
        {
            ApplyParagraphFormat(currentParagraph.Format);
        }
        else
        {
            currentParagraph.Format.ImportFormat(savedFormat);
        }
        isCellPending = false; isRowPending = false; isTableStarted = false; isParagraphOpen = false; pendingItemCount = 0;
    }
    /// <summary>
    /// Only the first call copies ListContext into columnPrototype, so every section created
    /// afterwards starts from that first page and column state.
    /// </summary>
    void StartSection()
    {
        if (!isColumnLayout)
        {
            isColumnLayout = true;
            columnPrototype = new ColumnFormatState();
            CopyColumnState(ListContext, columnPrototype);
        }
        // Inside columns, footnotes or tables no new section is started.
        if (hasColumns || inFootnoteGroup || isInTable)
        {
            return;
        }
        // When CurrentKeyword2 differs from this literal, the current section is reused: its
        // columns are cleared and its break becomes a new page, and sectionCount is not increased.
        if (CurrentKeyword2 != "")
        {
            SetCurrentColumn(null);
            GetCurrentSection().Columns.InnerList.Clear();
            GetCurrentSection().BreakCode = SectionBreakType.NewPage;
            return;
        }
        sectionCount = sectionCount + 1;
        currentSection = new Section(this.document);
        currentSection.PageSetup.EqualColumnWidth = true;
        currentBody = currentSection.Body;
        ListContext = new ColumnFormatState();
        // isColumnLayout was already set at the top of this method, so the new ListContext is
        // always seeded from the prototype here.
        if (isColumnLayout)
        {
            CopyColumnState(columnPrototype, ListContext);
        }
        SetCurrentColumn(null);
    }
    /// <summary>
    /// Must run before ApplyCellWidth and CommitRows, which pop from both stacks. The column index
    /// starts at -1 so the first cell boundary increments it to 0.
    /// </summary>
    void InitializeCellFormats()
    {
        isInTable = true;
        CurrentCellIndex = -1;
        CurrentColumnIndex = -1;
        SetCurrentCellFormat(new CellFormat());
        CellFormatStack.Clear();
        RowFormatStack.Clear();
        CellFormats = new Dictionary<int, CellFormat>();
        CellFormatStack.Push(CellFormats);
        isCellClosed = false;
        SetCurrentRowFormat(new RowFormat());
        GetCurrentRowFormat().LayoutType = LayoutType.Fixed;
        GetCurrentRowFormat().Paddings.Left = 0f;
        GetCurrentRowFormat().Paddings.Right = 0f;
        RowFormatStack.Push(GetCurrentRowFormat());
    }
    /// <summary>
    /// Backups of both stacks are taken before popping. Building a Stack from ToArray reverses the
    /// order once, and restoring at the end reverses it again, so the next row sees the same stack
    /// contents.
    /// </summary>
    void CommitRows()
    {
        isInTable = false;
        int cellIndex = 0;
        this.CellFormatBackupStack = new Stack<Dictionary<int, CellFormat>>(this.CellFormatStack.ToArray());
        RowFormatBackupStack = new Stack<RowFormat>(RowFormatStack.ToArray());
        CellFormats = CellFormatStack.Pop();
        // Formats are matched to the last row's cells by enumeration position through cellIndex,
        // not by dictionary key. The row must therefore have at least as many cells as there are
        // entries.
        foreach (KeyValuePair<int, CellFormat> key in CellFormats)
        {
            if (this.currentTable != null)
            {
                ApplyCellFormat(this.currentTable.LastRow.Cells[cellIndex], key.Value);
            }
            cellIndex++;
        }
        if (RowFormatStack.Count > 0)
        {
            SetCurrentRowFormat(RowFormatStack.Pop());
        }
        if (this.currentTable != null)
        {
            ApplyRowFormat(currentTable.LastRow, GetCurrentRowFormat());
            ApplyCharacterFormat(currentTable.LastRow.CharacterFormat, this.CurrentFormat);
        }
        // The next row starts with fixed layout, but its default paddings are not reset to zero
        // the way InitializeCellFormats sets them.
        SetCurrentRowFormat(new RowFormat());
        GetCurrentRowFormat().LayoutType = LayoutType.Fixed;
        CurrentColumnIndex = -1;
        currentRow = null;
        CellFormatStack = new Stack<Dictionary<int, CellFormat>>(this.CellFormatBackupStack.ToArray());
        RowFormatStack = new Stack<RowFormat>(RowFormatBackupStack.ToArray());
    }
    /// <summary>
    /// value is the right boundary of a cell, and the width is its distance from the previous
    /// boundary, or from gridOffset for the first cell. Example: with gridOffset 100 and boundaries
    /// 1500 then 3000, ParseWidth gets "1400" and then "1500". Convert.ToInt32 throws if value is
    /// not numeric.
    /// </summary>
    void ApplyCellWidth(string keyword, string text, string value)
    {
        previousGridPosition = currentGridPosition;
        currentGridPosition = System.Convert.ToInt32(value);
        this.CurrentColumnIndex = this.CurrentColumnIndex + 1;
        CellFormats = CellFormatStack.Pop();
        // When isCellClosed is set the width is left unchanged, but the format is still stored
        // under the next index.
        if (!isCellClosed)
        {
            if (CellFormats.Count > 0)
            {
                CellFormat cellFormat = GetCurrentCellFormat();
                cellFormat.CellWidth = this.ParseWidth((this.currentGridPosition - this.previousGridPosition).ToString());
            }
            else
            {
                CellFormat firstCellFormat = GetCurrentCellFormat();
                firstCellFormat.CellWidth = this.ParseWidth((this.currentGridPosition - this.gridOffset).ToString());
            }
        }
        // If an index is already present, the first format stored for it is kept and the new one
        // is dropped.
        if (!CellFormats.ContainsKey(CurrentColumnIndex))
        {
            CellFormats.Add(CurrentColumnIndex, GetCurrentCellFormat());
        }
        CellFormatStack.Push(CellFormats);
        SetCurrentCellFormat(new CellFormat());
        isCellPending = false;
        isParagraphOpen = false;
        isTableStarted = false;
        isRowPending = false; isCellClosed = false;
    }
    /// <summary>
    /// Characters 1 and 2 of token are read as the hex code, so a token shorter than three
    /// characters throws. Anything from position 3 on is appended unchanged to the decoded text.
    /// </summary>
    private string DecodeEscapedText(string token)
    {
        int value = 0;
        string result = "";
        int length = token.Length;
        string hex = token.Substring(1, 2);
        result = ResolveControlWord(hex);
        if (token.StartsWith("") && hex.ToLower() != "")
        {
            value = int.Parse(hex, NumberStyles.HexNumber);
            ByteBuffer.Add((byte)value);
            // A byte from 0x80 to 0xFE that is alone in the buffer, in a bare three-character
            // token, may be the lead byte of a two-byte character. If the next token's hex value
            // is below 0xFF, null is returned and the byte stays buffered so the pair is decoded
            // together on the next call.
            if (value >= 0x80 && value < 0xFF && this.ByteBuffer.Count == 1 && length == 3 && PeekNextToken().StartsWith(""))
            {
                int next = int.Parse(this.PeekNextToken().Substring(2, 2), NumberStyles.HexNumber);
                if (next < 0xFF)
                {
                    return null;
                }
            }
            result = DecodeBytes(ByteBuffer);
            // The buffer is cleared only after a successful decode, so a byte deferred by the
            // early return is still there on the next call.
            ByteBuffer.Clear();
        }
        else if (CurrentKeyword2.StartsWith(""))
        {
            char d = (Char)Convert.ToInt32(this.charCodeText);
            result = d.ToString();
        }
        if (length > 3)
        {
            result += token.Substring(3, length - 3);
        }
        return result;
    }
    /// <summary>
    /// Runs byteDecoder with flush set to true, appending the characters it yields until it reports
    /// completion. An empty list gives an empty string.
    /// </summary>
    string DecodeBytes(List<byte> bytes)
    {
        StringBuilder bdr = new StringBuilder();
        long size = bytes.Count;
        if (size > 0)
        {
            byte[] arrCotent = bytes.ToArray();
            char[] buffChars = new char[size];
            int position = 0;
            bool isComplate = false;
            while (!isComplate && position < arrCotent.Length)
            {
                int bytesUsed;
                int charsUzed;
                this.byteDecoder.Convert(arrCotent, position, arrCotent.Length - position, buffChars, 0, buffChars.Length, true, out bytesUsed, out charsUzed, out isComplate);
                bdr.Append(buffChars, 0, charsUzed);
                position += charsUzed;
            }
        }
        return bdr.ToString();
    }
    string ResolveControlWord(string hexCode)
    {
        if (hexCode != null)
        {
            // The lookup table is built lazily on the first call and stored on AlignmentLookup, so
            // later calls share it.
            if (AlignmentLookup.HexCodeIndex == null)
            {
                AlignmentLookup.HexCodeIndex = new Dictionary<string, int>(26)
                {
                    {"",0},
                    {"",1},
                    {"",2},
                    {"",3},
                    {"",4},
                    {"",5},
                    {"",6},
                    {"",7},
                    {"",8},
                    {"",9},
                    {"",10},
                    {"",11},
                    {"",12},
                    {"",13},
                    {"",14},
                    {"",15},
                    {"",16},
                    {"",17},
                    {"",18},
                    {"",19},
                    {"",20},
                    {"",21},
                    {"",22},
                    {"",23},
                    {"",24},
                    {"",25},
                };
            }
            int index;
            // Null input and codes that are not in the table both return null, which leaves the
            // caller's result null.
            if (AlignmentLookup.HexCodeIndex.TryGetValue(hexCode, out index))
            {
                switch (index)
                {
                    case 0:
                        return "";
                    case 1:
                        return "";
                    case 2:
                        return "";
                    case 3:
                        return "";
                    case 4:
                        return "";
                    case 5:
                        return "";
                    case 6:
                        return "";
                    case 7:
                        return "";
                    case 8:
                        return "";
                    case 9:
                        return "";
                    case 10:
                        return "";
                    case 11:
                        return "";
                    case 12:
                        return "";
                    case 13:
                        return "";
                    case 14:
                        return "";
                    case 15:
                        return "";
                    case 16:
                        return "";
                    case 17:
                        return "";
                    case 18:
                        return "";
                    case 19:
                        return "";
                    case 20:
                        return "";
                    case 21:
                        return "";
                    case 22:
                        return "";
                    case 23:
                        return "";
                    case 24:
                        return "";
                    case 25:
                        return "";
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Copies only the listed character properties. Any other property on target keeps its value.
    /// </summary>
    void CopyTextFormat(CharacterProperties source, CharacterProperties target)
    {
        target.Highlight = source.Highlight;
        target.BidiState = source.BidiState;
        target.BoldState = source.BoldState;
        target.ScaleValue = source.ScaleValue;
        target.IsComplexScript = source.IsComplexScript;
        target.HasPendingFlagB = source.HasPendingFlagB;
        target.TextColor = source.TextColor;
        target.FontName = source.FontName;
        target.FontSize = source.FontSize;
        target.ItalicState = source.ItalicState;
        target.LeftIndent = source.LeftIndent;
        target.SpacingValue = source.SpacingValue;
        target.HasPendingFlagA = source.HasPendingFlagA;
        target.FirstLineIndent = source.FirstLineIndent;
        target.StrikeoutState = source.StrikeoutState;
        target.Style = source.Style;
        target.Alignment = source.Alignment;
        target.RightIndent = source.RightIndent;
        target.SpacingAfter = source.SpacingAfter;
        target.NoUnderlineState = source.NoUnderlineState;
        target.Underline = source.Underline;
        target.Shadow = source.Shadow;
        target.Hidden = source.Hidden;
    }
    void ApplyParagraphFormat(ParagraphFormat format)
    {
        // Widow control is turned off after the clear, so the result has it disabled whatever
        // ClearFormatting leaves behind.
        format.ClearFormatting();
        DisableWidowControl(format);
    }
    void DisableWidowControl(ParagraphFormat format)
    {
        format.IsWidowControl = false;
    }
    /// <summary>
    /// Margins are copied through their getter and setter methods, and the other page setup values
    /// are assigned directly. StartSection uses this both to save and to restore section layout.
    /// </summary>
    void CopyColumnState(ColumnFormatState source, ColumnFormatState target)
    {
        target.SetLeftMargin(source.GetLeftMargin());
        target.GutterWidth = source.GutterWidth;
        target.IsFirstPage = source.IsFirstPage;
        target.IsCoverPage = source.IsCoverPage;
        target.FooterDistance = source.FooterDistance;
        target.HeaderDistance = source.HeaderDistance;
        target.IsTitlePage = source.IsTitlePage;
        target.SetTopMargin(source.GetTopMargin());
        target.Orientation = source.Orientation;
        target.PageSize = source.PageSize;
        target.SetBottomMargin(source.GetBottomMargin());
        target.SetRightMargin(source.GetRightMargin());
        target.Alignment = source.Alignment;
    }
}

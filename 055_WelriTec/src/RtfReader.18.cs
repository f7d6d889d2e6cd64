/*
 * Part of an RTF reader that maps lookup keys to one fixed string, copies character formatting,
 * applies page setup, and builds nested tables while reading. The table methods share state:
 * currentTable, currentRow, CurrentCell, currentBody, isPendingTable, plus TableStack for parent
 * tables and BodyStack for the body outside the outermost table. AdvanceTableState derives a
 * TableState from isInitial, itemCounter and lastItemIndex, makes sure a row and cell exist, then
 * descends through EnterTableLevel or unwinds through CloseTablesAbove. ApplyPageSetup copies
 * values from OutputContext into the current section's PageSetup.
 */
using df;
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Interface;

partial class RtfReader : IDisposable
{
    /// <summary>
    /// Returns null for a null key or a key not in the map; any key that is found yields the same
    /// decoded string.
    /// </summary>
    private string MapKeyToValue(string key)
    {
        string value = null;
        if (key == null)
            return value;
        // The map is built on the first call and stored on CONST_RTF, so later calls reuse it
        // instead of rebuilding it.
        if (CONST_RTF.FontRemap == null)
        {
            // The capacity of 26 matches the 26 entries added below; Dictionary.Add throws on a
            // duplicate key, so every decoded key must be distinct.
            Dictionary<string, int> htFontRemap = new Dictionary<string, int>(26);
            htFontRemap.Add(ColumnCollection.b("兦", 7), 0);
            htFontRemap.Add(ColumnCollection.b("処", 7), 1);
            htFontRemap.Add(ColumnCollection.b("刦", 7), 2);
            htFontRemap.Add(ColumnCollection.b("勦", 7), 3);
            htFontRemap.Add(ColumnCollection.b("匦", 7), 4);
            htFontRemap.Add(ColumnCollection.b("南", 7), 5);
            htFontRemap.Add(ColumnCollection.b("半", 7), 6);
            htFontRemap.Add(ColumnCollection.b("卧", 7), 7);
            htFontRemap.Add(ColumnCollection.b("似", 7), 8);
            htFontRemap.Add(ColumnCollection.b("吧", 7), 9);
            htFontRemap.Add(ColumnCollection.b("呦", 7), 10);
            htFontRemap.Add(ColumnCollection.b("唧", 7), 11);
            htFontRemap.Add(ColumnCollection.b("呋", 7), 12);
            htFontRemap.Add(ColumnCollection.b("咍", 7), 13);
            htFontRemap.Add(ColumnCollection.b("咦", 7), 14);
            htFontRemap.Add(ColumnCollection.b("呯", 7), 15);
            htFontRemap.Add(ColumnCollection.b("咼", 7), 16);
            htFontRemap.Add(ColumnCollection.b("咹", 7), 17);
            htFontRemap.Add(ColumnCollection.b("启", 7), 18);
            htFontRemap.Add(ColumnCollection.b("呸", 7), 19);
            htFontRemap.Add(ColumnCollection.b("呺", 7), 20);
            htFontRemap.Add(ColumnCollection.b("吸", 7), 21);
            htFontRemap.Add(ColumnCollection.b("呼", 7), 22);
            htFontRemap.Add(ColumnCollection.b("呪", 7), 23);
            htFontRemap.Add(ColumnCollection.b("啵", 7), 24);
            htFontRemap.Add(ColumnCollection.b("是", 7), 25);

            CONST_RTF.FontRemap = htFontRemap;
        }
        int index;
        // A key missing from the map leaves value null, and null is returned.
        if (!CONST_RTF.FontRemap.TryGetValue(key, out index))
            return value;
        // Indexes 0 through 25 all share one branch, so the index only confirms that the key was
        // found and does not select between results.
        switch (index)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
                value = ColumnCollection.b("哜嘻志啱", 7);
                break;
        }
        return value;
    }

    /// <summary>
    /// Copies each listed formatting property from source onto target; if either argument is null,
    /// nothing is changed.
    /// </summary>
    private void CopyFormatState(CharacterFormatSource source, CharacterFormatSource target)
    {
        if (source == null || target == null)
            return;
        target.Bold = source.Bold;
        target.Italic = source.Italic;
        target.Underline = source.Underline;
        target.Strikeout = source.Strikeout;
        target.DoubleStrike = source.DoubleStrike;
        target.FontSize = source.FontSize;
        target.FontName = source.FontName;
        target.TextColor = source.TextColor;
        target.HighlightColor = source.HighlightColor;
        target.Superscript = source.Superscript;
        target.Subscript = source.Subscript;
        target.Hidden = source.Hidden;
        target.AllCaps = source.AllCaps;
        target.SmallCaps = source.SmallCaps;
        target.CharacterSpacing = source.CharacterSpacing;
        target.Scaling = source.Scaling;
        target.Position = source.Position;
        target.Kerning = source.Kerning;
        target.LanguageId = source.LanguageId;
        target.StyleName = source.StyleName;
        target.Shadow = source.Shadow;
        target.Outline = source.Outline;
        target.Emboss = source.Emboss;
        target.Engrave = source.Engrave;
        target.RightToLeft = source.RightToLeft;
        target.BidiFont = source.BidiFont;
        target.Shading = source.Shading;
        target.Border = source.Border;
        target.UnderlineStyle = source.UnderlineStyle;
    }

    /// <summary>
    /// DisableWidowControl runs after ClearFormatting, so widow control ends up false whatever
    /// value clearing leaves.
    /// </summary>
    private void ResetParagraphFormat(ParagraphFormat format)
    {
        format.ClearFormatting();
        DisableWidowControl(format);
    }

    private void DisableWidowControl(ParagraphFormat format)
    {
        format.IsWidowControl = false;
    }

    private void AdvanceTableState()
    {
        // When isInitial is set, a counter of 0 is raised to 1 before TableState is built, so the
        // state never sees a zero count in that case.
        if (isInitial && itemCounter == 0)
            itemCounter = 1;
        TableState state = new TableState(isInitial, itemCounter, lastItemIndex);
        // This is the body to return to after the outermost table closes; with no current body, it
        // is the current section's body.
        Body ownerBody = currentBody != null ? currentBody : GetCurrentSection().Body;
        // A row and a cell are prepared only while inside a table and not leaving one.
        if (state.IsInTable && state.Action != PrepareTableState.LeaveTable)
        {
            // With no open row, a table is created if needed, then a new row with a single cell,
            // and that cell becomes the body that receives content.
            if (currentRow == null)
            {
                if (currentTable == null)
                {
                    currentTable = new Table((IDocument)document);
                    // The preferred width is set only for Percentage or Twip width types; other
                    // types leave the table's default width.
                    if (GetTableFormat().TableWidthType == WidthType.Percentage || GetTableFormat().TableWidthType == WidthType.Twip)
                    {
                        (currentTable as Table).PreferredWidth = new PreferredWidth(GetTableFormat().TableWidthType, (short)GetTableFormat().TableWidth);
                    }
                }
                currentRow = new TableRow(document);
                currentTable.Rows.Add(currentRow);
                CurrentCell = currentRow.AddCell(false);
                currentBody = CurrentCell;
            }
            else if (isPendingTable)
            {
                // A pending table adds another cell to the last row instead of starting a new row.
                if (currentTable != null)
                    CurrentCell = currentTable.LastRow.AddCell();
                currentBody = CurrentCell;
            }
        }
        // The pending flag is cleared whatever action follows, so a pending cell is added at most
        // once.
        isPendingTable = false;
        switch (state.Action)
        {
            case PrepareTableState.EnterTable:
                // BodyStack is pushed only when entering from level 0, so it holds the body
                // outside the outermost table, which CloseTablesAbove(0) pops later.
                if (state.PreviousLevel == 0)
                    BodyStack.Push(ownerBody);
                // For example, entering level 2 from 0 with an empty TableStack pushes the table
                // built above and starts an inner table whose first cell becomes currentBody.
                EnterTableLevel(state.Level);
                break;
            case PrepareTableState.LeaveTable:
                CloseTablesAbove(state.Level);
                break;
        }
    }

    /// <summary>
    /// Follows the same steps as AdvanceTableState but passes flag into TableState, and a table
    /// created here gets no preferred width.
    /// </summary>
    private void AdvanceTableStateWithFlag(bool flag)
    {
        if (isInitial && itemCounter == 0)
            itemCounter = 1;
        TableState state = new TableState(isInitial, itemCounter, lastItemIndex, flag);
        Body ownerBody = currentBody != null ? currentBody : GetCurrentSection().Body;
        if (state.IsInTable && state.Action != PrepareTableState.LeaveTable)
        {
            if (currentRow == null)
            {
                if (currentTable == null)
                    currentTable = new Table((IDocument)document);
                currentRow = new TableRow(document);
                currentTable.Rows.Add(currentRow);
                CurrentCell = currentRow.AddCell(false);
                currentBody = CurrentCell;
            }
            else if (isPendingTable)
            {
                if (currentTable != null)
                    CurrentCell = currentTable.LastRow.AddCell();
                currentBody = CurrentCell;
            }
        }
        isPendingTable = false;
        switch (state.Action)
        {
            case PrepareTableState.EnterTable:
                if (state.PreviousLevel == 0)
                    BodyStack.Push(ownerBody);
                EnterTableLevel(state.Level);
                break;
            case PrepareTableState.LeaveTable:
                CloseTablesAbove(state.Level);
                break;
        }
    }

    /// <summary>
    /// Pops TableStack down to level entries; for a nonzero level, one more pop yields the parent
    /// table, which receives the finished nested table in its last cell.
    /// </summary>
    private void CloseTablesAbove(int level)
    {
        // For example, with two stacked tables and level 1, this loop pops one and the Pop below
        // takes the other as the parent.
        while (TableStack.Count > level)
            TableStack.Pop();

        if (level != 0)
        {
            Table nestedTable = currentTable as Table;
            currentTable = TableStack.Pop();
            currentRow = currentTable.LastRow;
            currentBody = currentTable.LastCell;
            currentBody.Items.Add(nestedTable);
            // The nested table is completed after it has been added to the parent cell.
            if (nestedTable != null)
                nestedTable.Complete();
            return;
        }

        // When the outermost table closes, the body saved on entry is restored and the finished
        // table is appended to it.
        currentBody = BodyStack.Pop();
        if (currentTable != null)
        {
            currentBody.Items.Add(currentTable);
            (currentTable as Table).Complete();
        }
        currentTable = null;
        currentRow = null;
        // This line is reached only when level is 0, so lastItemIndex is reset to 0.
        lastItemIndex = level;
    }

    /// <summary>
    /// Each pass pushes the current table, if any, as a parent and starts a new table with one row
    /// and one cell, until TableStack holds level - 1 tables; if the stack is already deep enough,
    /// nothing happens.
    /// </summary>
    private void EnterTableLevel(int level)
    {
        // For example, level 3 with an empty stack and a current table makes two passes, which
        // leaves two parents stacked and a fresh innermost table.
        while (TableStack.Count < level - 1)
        {
            if (currentTable != null)
                TableStack.Push(currentTable as Table);
            currentTable = new Table((IDocument)document);
            if (GetTableFormat().TableWidthType == WidthType.Percentage || GetTableFormat().TableWidthType == WidthType.Twip)
            {
                (currentTable as Table).PreferredWidth = new PreferredWidth(GetTableFormat().TableWidthType, (short)GetTableFormat().TableWidth);
            }
            currentBody = currentTable.AddRow(false, false).AddCell(false);
        }
    }

    /// <summary>
    /// Scans StyleAliases for an exact key match; only the first match is applied, and no match
    /// leaves listFormat untouched.
    /// </summary>
    private void ApplyListStyle(string styleKey, string param, string value, ListFormat listFormat)
    {
        string styleName = null;
        foreach (KeyValuePair<string, string> entry in StyleAliases)
        {
            if (entry.Key == styleKey)
            {
                styleName = entry.Value;
                listFormat.ApplyStyle(styleName);
                // The list level restarts at 0 whenever a style is applied.
                listFormat.ListLevelNumber = 0;
                // An override style name is set only when an entry for the same key exists.
                if (GetListOverrideStyles().ContainsKey(styleKey))
                    listFormat.LFOStyleName = GetListOverrideStyles()[styleKey];
                break;
            }
        }
    }

    private void ApplyPageSetup()
    {
        // Each margin is copied only when it has a value and is non-negative; a missing or
        // negative margin keeps the section's existing value.
        if (OutputContext.GetBottomMargin().HasValue && OutputContext.GetBottomMargin().Value >= 0)
        {
            WelriTec.Documents.MarginsF m = GetCurrentSection().PageSetup.Margins;
            m.Bottom = OutputContext.GetBottomMargin().Value;
        }
        if (OutputContext.GetLeftMargin().HasValue && OutputContext.GetLeftMargin().Value >= 0)
        {
            WelriTec.Documents.MarginsF m = GetCurrentSection().PageSetup.Margins;
            m.Left = OutputContext.GetLeftMargin().Value;
        }
        if (OutputContext.GetRightMargin().HasValue && OutputContext.GetRightMargin().Value >= 0)
        {
            WelriTec.Documents.MarginsF m = GetCurrentSection().PageSetup.Margins;
            m.Right = OutputContext.GetRightMargin().Value;
        }
        if (OutputContext.GetTopMargin().HasValue && OutputContext.GetTopMargin().Value >= 0)
        {
            WelriTec.Documents.MarginsF m = GetCurrentSection().PageSetup.Margins;
            m.Top = OutputContext.GetTopMargin().Value;
        }
        // The page size is replaced only when both dimensions are positive.
        if (OutputContext.PageSize.Width > 0 && OutputContext.PageSize.Height > 0)
        {
            GetCurrentSection().PageSetup.PageSize = OutputContext.PageSize;
        }
        // The header and footer distances, tab width and vertical alignment are copied
        // unconditionally.
        GetCurrentSection().PageSetup.HeaderDistance = OutputContext.HeaderDistance;
        GetCurrentSection().PageSetup.FooterDistance = OutputContext.FooterDistance;
        GetCurrentSection().PageSetup.DefaultTabWidth = OutputContext.DefaultTabWidth;
        GetCurrentSection().PageSetup.VerticalAlignment = OutputContext.VerticalAlignment;
        // The orientation is set only when it is Landscape and the width exceeds the height; for
        // example, 792 by 612 sets it, while 612 by 792 leaves it unchanged.
        if (OutputContext.Orientation == PageOrientation.Landscape && OutputContext.PageSize.Width > OutputContext.PageSize.Height)
        {
            GetCurrentSection().PageSetup.Orientation = OutputContext.Orientation;
        }
    }
}

/*
 * Copies character formatting between states, resets paragraph formats, keeps table nesting in
 * step while paragraphs are read, applies list styles, and moves column and page state into the
 * current section's page setup. PrepareParagraphTable builds a TableContext from inStyleSheet,
 * itemIndex and lastItemIndex. It makes sure a table, row and cell exist and points currentBody at
 * the cell, then hands EnterTable to OpenTableLevel and LeaveTable to CloseTableLevel. These share
 * currentTable, currentRow, currentCell, currentBody, tableStack, bodyStack and
 * pendingParagraphBreak. A level-0 close pops bodyStack, so it relies on an earlier entry from
 * level 0 having pushed the parent body.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Returns without change if either state is null; only the properties listed here are copied,
    /// and any other member of target keeps its own value.
    /// </summary>
    private void CopyCharFormatState(CharFormatState source, CharFormatState target)
    {
        if (source == null || target == null)
            return;

        target.BackColor = source.BackColor;
        target.SmallCaps = source.SmallCaps;
        target.HasShading = source.HasShading;
        target.HasKerning = source.HasKerning;
        target.Scaling = source.Scaling;
        target.Italic = source.Italic;
        target.Bold = source.Bold;
        target.ForeColor = source.ForeColor;
        target.Strikethrough = source.Strikethrough;
        target.FontName = source.FontName;
        target.FontSize = source.FontSize;
        target.HasSpacing = source.HasSpacing;
        target.LeftIndent = source.LeftIndent;
        target.Kerning = source.Kerning;
        target.Hidden = source.Hidden;
        target.SpacingBefore = source.SpacingBefore;
        target.HasHighlight = source.HasHighlight;
        target.StyleId = source.StyleId;
        target.Alignment = source.Alignment;
        target.RightIndent = source.RightIndent;
        target.SpacingAfter = source.SpacingAfter;
        target.HasPosition = source.HasPosition;
        target.Underline = source.Underline;
        target.Caps = source.Caps;
        target.Shadow = source.Shadow;
    }

    /// <summary>
    /// Widow control is cleared after ᜱ runs, so IsWidowControl ends false whatever ᜱ leaves it as.
    /// </summary>
    private void ResetParagraphFormat(ParagraphFormat format)
    {
        format.ᜱ();
        DisableWidowControl(format);
    }

    private void DisableWidowControl(ParagraphFormat format)
    {
        format.IsWidowControl = false;
    }

    private void PrepareParagraphTable()
    {
        // Inside a style sheet an itemIndex of 0 is raised to 1 before the context is built.
        if (inStyleSheet && itemIndex == 0)
            itemIndex = 1;

        TableContext context = new TableContext(inStyleSheet, itemIndex, lastItemIndex);
        // Captured before any switch into a cell; this is the body pushed on bodyStack when the
        // outermost table opens.
        Body parentBody = currentBody != null ? currentBody : GetCurrentSection().Body;

        if (context.InTable && context.State != TableStateHelper.PrepareTableState.LeaveTable)
        {
            // With a row open, a pending break adds a cell to the table's last row; if there is no
            // table, currentBody falls back to the existing currentCell.
            if (currentRow != null)
            {
                if (pendingParagraphBreak)
                {
                    if (currentTable != null)
                        currentCell = currentTable.LastRow.AddCell();
                    currentBody = currentCell;
                }
            }
            else
            {
                if (currentTable == null)
                {
                    currentTable = new Table(document);
                    // Only Percentage and Twip width types set a preferred width on the new table;
                    // other types leave it unset.
                    if (GetTableFormat().TableWidthType == WidthType.Percentage
                        || GetTableFormat().TableWidthType == WidthType.Twip)
                    {
                        (currentTable as Table).PreferredWidth = new PreferredWidth(GetTableFormat().TableWidthType, (short)GetTableFormat().TableWidth);
                    }
                }
                currentRow = currentTable.AddRow(false, false);
                currentCell = currentRow.AddCell(false);
                currentBody = currentCell;
            }
        }

        // Cleared after the cell step, so one break opens at most one new cell.
        if (pendingParagraphBreak)
            pendingParagraphBreak = false;

        switch (context.State)
        {
            case TableStateHelper.PrepareTableState.EnterTable:
                // The parent body is saved only when entering from level 0, so nested tables leave
                // bodyStack unchanged and only the outermost close restores it.
                if (context.PreviousLevel == 0)
                    bodyStack.Push(parentBody);
                OpenTableLevel(context.NestingLevel);
                break;
            case TableStateHelper.PrepareTableState.LeaveTable:
                CloseTableLevel(context.NestingLevel);
                break;
        }
    }

    private void PrepareParagraphTable(bool contextFlag)
    {
        if (inStyleSheet && itemIndex == 0)
            itemIndex = 1;

        // Same steps as the overload above, except contextFlag goes into TableContext and a newly
        // created table gets no preferred width.
        TableContext context = new TableContext(inStyleSheet, itemIndex, lastItemIndex, contextFlag);
        Body parentBody = currentBody != null ? currentBody : GetCurrentSection().Body;

        if (context.InTable && context.State != TableStateHelper.PrepareTableState.LeaveTable)
        {
            if (currentRow != null)
            {
                if (pendingParagraphBreak)
                {
                    if (currentTable != null)
                        currentCell = currentTable.LastRow.AddCell();
                    currentBody = currentCell;
                }
            }
            else
            {
                if (currentTable == null)
                    currentTable = new Table(document);
                currentRow = currentTable.AddRow(false, false);
                currentCell = currentRow.AddCell(false);
                currentBody = currentCell;
            }
        }

        if (pendingParagraphBreak)
            pendingParagraphBreak = false;

        switch (context.State)
        {
            case TableStateHelper.PrepareTableState.EnterTable:
                if (context.PreviousLevel == 0)
                    bodyStack.Push(parentBody);
                OpenTableLevel(context.NestingLevel);
                break;
            case TableStateHelper.PrepareTableState.LeaveTable:
                CloseTableLevel(context.NestingLevel);
                break;
        }
    }

    private void CloseTableLevel(int level)
    {
        // Trims tableStack to level entries. For example, with three entries and level 1, two are
        // popped here, and the single remaining entry is popped below as the parent.
        while (tableStack.Count > level)
            tableStack.Pop();

        if (level != 0)
        {
            // The table being closed is kept so that it can be appended to the parent's last cell
            // once the parent becomes current again.
            Table nestedTable = currentTable as Table;
            currentTable = tableStack.Pop();
            currentRow = currentTable.LastRow;
            currentBody = currentTable.LastCell;
            currentBody.Items.Add(nestedTable);
            if (nestedTable != null)
                nestedTable.ᜎ();
            return;
        }

        // Level 0 ends the outermost table: the body saved on entry is restored and the finished
        // table is appended to it.
        currentBody = bodyStack.Pop();
        if (currentTable != null)
        {
            currentBody.Items.Add(currentTable);
            (currentTable as Table).ᜎ();
        }
        currentTable = null;
        currentRow = null;
        // Only reached when level is 0, so lastItemIndex becomes 0.
        lastItemIndex = level;
    }

    private void OpenTableLevel(int level)
    {
        // Keeps creating tables until tableStack holds level - 1 entries, with currentBody set to
        // the first cell of the newest table. For level 3 with an empty stack and a current table,
        // two tables are created and the stack ends at 2; level 1 runs no iterations. When
        // currentTable is null, the first pass pushes nothing, so one more table is created.
        while (tableStack.Count < level - 1)
        {
            if (currentTable != null)
                tableStack.Push(currentTable as Table);

            currentTable = new Table(document);
            if (GetTableFormat().TableWidthType == WidthType.Percentage
                || GetTableFormat().TableWidthType == WidthType.Twip)
            {
                (currentTable as Table).PreferredWidth = new PreferredWidth(GetTableFormat().TableWidthType, (short)GetTableFormat().TableWidth);
            }
            currentBody = currentTable.AddRow(false, false).AddCell(false);
        }
    }

    private void ApplyListStyle(string listId, string secondaryKey, string tertiaryKey, ListFormat listFormat)
    {
        string styleName = null;
        // Linear search for listId that stops at the first match; with no match, listFormat is
        // left untouched.
        foreach (KeyValuePair<string, string> entry in listStyleMap)
        {
            if (entry.Key == listId)
            {
                styleName = entry.Value;
                // The matched style is applied and the level is reset to 0; an LFO style name is
                // also set when an override exists for the same id.
                listFormat.ApplyStyle(styleName);
                listFormat.ListLevelNumber = 0;
                if (GetListOverrideStyles().ContainsKey(listId))
                    listFormat.LFOStyleName = GetListOverrideStyles()[listId];
                break;
            }
        }
    }

    private void ApplyPageSetup()
    {
        // Each margin is copied only when it has a value of zero or more; a missing or negative
        // value keeps the section's current margin.
        if (currentColumnState.GetBottomMargin().HasValue && currentColumnState.GetBottomMargin().Value >= 0f)
        {
            MarginsF margins = GetCurrentSection().PageSetup.Margins;
            margins.Bottom = currentColumnState.GetBottomMargin().Value;
        }

        if (currentColumnState.GetLeftMargin().HasValue && currentColumnState.GetLeftMargin().Value >= 0f)
        {
            MarginsF margins = GetCurrentSection().PageSetup.Margins;
            margins.Left = currentColumnState.GetLeftMargin().Value;
        }

        if (currentColumnState.GetRightMargin().HasValue && currentColumnState.GetRightMargin().Value >= 0f)
        {
            MarginsF margins = GetCurrentSection().PageSetup.Margins;
            margins.Right = currentColumnState.GetRightMargin().Value;
        }

        if (currentColumnState.GetTopMargin().HasValue && currentColumnState.GetTopMargin().Value >= 0f)
        {
            MarginsF margins = GetCurrentSection().PageSetup.Margins;
            margins.Top = currentColumnState.GetTopMargin().Value;
        }

        // The page size is taken only when both dimensions are positive.
        if (currentColumnState.PageSize.Width > 0f && currentColumnState.PageSize.Height > 0f)
            GetCurrentSection().PageSetup.PageSize = currentColumnState.PageSize;

        // These four values are copied without any check, and DefaultTabWidth comes from
        // GutterWidth.
        GetCurrentSection().PageSetup.HeaderDistance = currentColumnState.HeaderDistance;
        GetCurrentSection().PageSetup.FooterDistance = currentColumnState.FooterDistance;
        GetCurrentSection().PageSetup.DefaultTabWidth = currentColumnState.GutterWidth;
        GetCurrentSection().PageSetup.VerticalAlignment = currentColumnState.VerticalAlignment;

        // Landscape is set only when the width is greater than the height. A size of 842 by 595
        // sets it, while 595 by 842 leaves the section's orientation as it was.
        if (currentColumnState.Orientation == PageOrientation.Landscape
            && currentColumnState.PageSize.Width > currentColumnState.PageSize.Height)
        {
            GetCurrentSection().PageSetup.Orientation = currentColumnState.Orientation;
        }
    }
}

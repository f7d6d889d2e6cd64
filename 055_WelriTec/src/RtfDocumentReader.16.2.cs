/*
 * Builds the reader's table tree as table content arrives and applies list styles and section page
 * setup. BuildTable and BeginTable create the current table, row and cell on demand and point
 * currentBody at that cell. Entering a nesting level goes through EnsureTable, which pushes
 * enclosing tables on TableStack. Leaving goes through PopTablesTo, which attaches finished tables
 * to their parent cell or to the body saved on BodyStack. Entering from level 0 must push that
 * body before EnsureTable runs, because PopTablesTo(0) pops it back.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Collections;

internal partial class RtfDocumentReader
    : IDisposable
{
    /// <summary>
    /// Reads the table state from TableContext, creates any missing table, row or cell, then enters
    /// or leaves a nesting level. Unlike BeginTable, it copies a Twip or Percentage preferred width
    /// from the table format onto a newly created table.
    /// </summary>
    private void BuildTable()
    {
        // A nested table never reaches TableContext with a zero row flag.
        if (IsNestedTable && RowFlag == 0)
            RowFlag = 1;

        TableContext context = new TableContext(IsNestedTable, RowFlag, NestingLevel);
        // Captured before any cell is created, so it still refers to the body outside the table
        // when it is pushed for EnterTable.
        Body body = currentBody != null ? currentBody : GetCurrentSection().Body;

        if (context.IsInTable && context.State != TableParser.PrepareTableState.LeaveTable)
        {
            // With no open row, the first row and cell are created, and later content goes into
            // that cell through currentBody.
            if (CurrentRow == null)
            {
                if (currentTable == null)
                {
                    currentTable = new Table(document);
                    if (GetTableFormat().TableWidthType == WidthType.Twip)
                        ((Table)currentTable).PreferredWidth = new PreferredWidth(GetTableFormat().TableWidthType,
                            (short)GetTableFormat().TableWidth);
                    else if (GetTableFormat().TableWidthType == WidthType.Percentage)
                        ((Table)currentTable).PreferredWidth = new PreferredWidth(GetTableFormat().TableWidthType,
                            (short)GetTableFormat().TableWidth);
                }

                CurrentRow = currentTable.AddRow(false, false);
                CurrentCell = CurrentRow.AddCell(false);
                currentBody = CurrentCell;
            }
            else if (IsCellPending)
            {
                // If there is no current table, CurrentCell keeps its old value, but currentBody
                // is still pointed at it.
                if (currentTable != null)
                    CurrentCell = currentTable.LastRow.AddCell();
                currentBody = CurrentCell;
            }
        }

        // Cleared on every call, so a pending cell is added at most once.
        IsCellPending = false;

        switch (context.State)
        {
            case TableParser.PrepareTableState.EnterTable:
                // Only entering from outside all tables saves the body, so BodyStack gains one
                // entry per top-level table.
                if (context.PreviousLevel == 0)
                    BodyStack.Push(body);
                EnsureTable(context.TargetLevel);
                break;
            case TableParser.PrepareTableState.LeaveTable:
                PopTablesTo(context.TargetLevel);
                break;
        }
    }

    /// <summary>
    /// Follows the same steps as BuildTable, but passes isRowEnd to TableContext and sets no
    /// preferred width.
    /// </summary>
    private void BeginTable(bool isRowEnd)
    {
        if (IsNestedTable && RowFlag == 0)
            RowFlag = 1;

        TableContext context = new TableContext(IsNestedTable, RowFlag, NestingLevel, isRowEnd);
        Body body = currentBody != null ? currentBody : GetCurrentSection().Body;

        if (context.IsInTable && context.State != TableParser.PrepareTableState.LeaveTable)
        {
            if (CurrentRow == null)
            {
                if (currentTable == null)
                    currentTable = new Table(document);

                CurrentRow = currentTable.AddRow(false, false);
                CurrentCell = CurrentRow.AddCell(false);
                currentBody = CurrentCell;
            }
            else if (IsCellPending)
            {
                if (currentTable != null)
                    CurrentCell = currentTable.LastRow.AddCell();
                currentBody = CurrentCell;
            }
        }

        IsCellPending = false;

        switch (context.State)
        {
            case TableParser.PrepareTableState.EnterTable:
                if (context.PreviousLevel == 0)
                    BodyStack.Push(body);
                EnsureTable(context.TargetLevel);
                break;
            case TableParser.PrepareTableState.LeaveTable:
                PopTablesTo(context.TargetLevel);
                break;
        }
    }

    /// <summary>
    /// Unwinds TableStack to the given level and attaches the finished table. At level 0 it goes to
    /// the body saved on BodyStack. At a deeper level it goes to the parent table's last cell, and
    /// the parent becomes current again.
    /// </summary>
    private void PopTablesTo(int level)
    {
        // Trims the stack to the target depth before the parent is popped. For example, level 1
        // with three stacked tables pops two here and one more below.
        while (TableStack.Count > level)
            TableStack.Pop();

        if (level == 0)
        {
            currentBody = BodyStack.Pop();
            if (currentTable != null)
            {
                currentBody.Items.Add(currentTable);
                ((Table)currentTable).Complete();
            }

            currentTable = null;
            CurrentRow = null;
            NestingLevel = level;
        }
        else
        {
            // The inner table is kept before currentTable is replaced, so it can be added to the
            // parent's last cell.
            Table table = currentTable as Table;
            currentTable = TableStack.Pop();
            CurrentRow = currentTable.LastRow;
            currentBody = currentTable.LastCell;
            currentBody.Items.Add(table);
            if (table != null)
                table.Complete();
        }
    }

    /// <summary>
    /// Creates tables until TableStack holds level - 1 enclosing tables, with currentTable as the
    /// innermost. New tables are not added to a parent here; PopTablesTo does that later.
    /// </summary>
    private void EnsureTable(int level)
    {
        // Example: level 3 with an empty stack and a current table pushes twice, which gives two
        // stacked tables plus a new current one. If currentTable is null, the first pass pushes
        // nothing.
        while (TableStack.Count < level - 1)
        {
            if (currentTable != null)
                TableStack.Push(currentTable as Table);

            currentTable = new Table(document);
            if (GetTableFormat().TableWidthType == WidthType.Twip)
                ((Table)currentTable).PreferredWidth = new PreferredWidth(GetTableFormat().TableWidthType,
                    (short)GetTableFormat().TableWidth);
            else if (GetTableFormat().TableWidthType == WidthType.Percentage)
                ((Table)currentTable).PreferredWidth = new PreferredWidth(GetTableFormat().TableWidthType,
                    (short)GetTableFormat().TableWidth);

            // Each new table starts with one row and one cell, and that cell becomes the target
            // for following content.
            currentBody = currentTable.AddRow(false, false).AddCell(false);
        }
    }

    /// <summary>
    /// Finds the first alias whose key equals name and applies its value as the style at list level
    /// 0. If no alias matches, listFormat is left as it was.
    /// </summary>
    private void ApplyListStyle(string name, string value, string parameter, ListFormat listFormat)
    {
        string styleName = null;
        foreach (KeyValuePair<string, string> alias in StyleAliases)
        {
            if (alias.Key == name)
            {
                styleName = alias.Value;
                listFormat.ApplyStyle(styleName);
                listFormat.ListLevelNumber = 0;
                // The override lookup is keyed by the alias name, not by the resolved style name.
                if (GetListOverrideStyles().ContainsKey(name))
                    listFormat.LFOStyleName = GetListOverrideStyles()[name];
                break;
            }
        }
    }

    /// <summary>
    /// Copies the collected section settings into the current section's PageSetup.
    /// </summary>
    private void ApplyPageSetup()
    {
        float? margin = FieldContext.GetMarginRight();
        // A missing or negative margin leaves the section's existing margin in place.
        if (margin != null && margin.Value >= 0)
            GetCurrentSection().PageSetup.Margins.Bottom = margin.Value;

        margin = FieldContext.GetMarginTop();
        if (margin != null && margin.Value >= 0)
            GetCurrentSection().PageSetup.Margins.Left = margin.Value;

        margin = FieldContext.GetMarginBottom();
        if (margin != null && margin.Value >= 0)
            GetCurrentSection().PageSetup.Margins.Right = margin.Value;

        margin = FieldContext.GetMarginLeft();
        if (margin != null && margin.Value >= 0)
            GetCurrentSection().PageSetup.Margins.Top = margin.Value;

        // The page size is replaced only when both dimensions are positive.
        if (FieldContext.PageSize.Width > 0f && FieldContext.PageSize.Height > 0f)
            GetCurrentSection().PageSetup.PageSize = FieldContext.PageSize;

        GetCurrentSection().PageSetup.HeaderDistance = FieldContext.HeaderDistance;
        GetCurrentSection().PageSetup.FooterDistance = FieldContext.FooterDistance;
        GetCurrentSection().PageSetup.DefaultTabWidth = FieldContext.GutterWidth;
        GetCurrentSection().PageSetup.VerticalAlignment = FieldContext.Alignment;

        // Landscape is applied only when the width exceeds the height: 842x595 sets it, but
        // 595x842 does not. Other orientations are never assigned here.
        if (FieldContext.Orientation == PageOrientation.Landscape)
        {
            if (FieldContext.PageSize.Width > FieldContext.PageSize.Height)
                GetCurrentSection().PageSetup.Orientation = FieldContext.Orientation;
        }
    }
}

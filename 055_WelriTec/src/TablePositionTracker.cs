/*
 * Keeps table, row and cell nesting consistent while document content is read, issuing the
 * matching Start and End calls on an ITableBuilder. The positions list works as a stack with one
 * entry per open table, recording whether the innermost table sits between rows, inside a row or
 * inside a cell, and level counts the open tables. SyncPosition takes a cursor and opens or closes
 * tables toward its nesting depth, while ApplyCellFormat ends cells and rows at their end markers.
 */
using System;
using System.Collections;

internal class TablePositionTracker
{
    private readonly ITableBuilder builder;

    private int level;

    private readonly ArrayList positions = new ArrayList();

    internal TablePositionTracker(ITableBuilder tableBuilder)
    {
        builder = tableBuilder;
    }

    internal WelriTec.Documents.ElementPostion CurrentPosition
    {
        get
        {
            // With no open table the position is None; the setter needs at least one entry,
            // because it overwrites the top of the stack.
            if (positions.Count <= 0)
            {
                return WelriTec.Documents.ElementPostion.None;
            }

            return (WelriTec.Documents.ElementPostion)positions[positions.Count - 1];
        }
        set
        {
            positions[positions.Count - 1] = value;
        }
    }

    internal void SyncPosition(TableCursor cursor)
    {
        // A deeper cursor opens every missing level in one call, but a shallower one closes at
        // most one table per call.
        if (cursor.Level > level)
        {
            this.OpenTables(cursor);
            return;
        }

        if (cursor.Level < level)
        {
            this.CloseTable(cursor);
            return;
        }

        if (cursor.Level <= 0)
        {
            return;
        }

        if (!cursor.IsRowEnd())
        {
            this.EnsureInCell();
        }
    }

    internal void ApplyCellFormat(TableCursor cursor, WelriTec.Formatting.RowFormat rowFormat, System.Char character)
    {
        if (cursor.IsRowEnd())
        {
            this.EndRow(rowFormat);
            return;
        }

        // Character code 7 ends a cell even when the cursor does not report a cell end.
        if (character == 7 || cursor.IsCellEnd)
        {
            this.EndCell();
        }
    }

    private void OpenTables(TableCursor cursor)
    {
        // The enclosing table is first put into a cell so the nested table starts inside it.
        // Example: going from level 0 to cursor level 2 sends StartTable, StartRow, StartCell
        // twice.
        if (level > 0)
        {
            this.EnsureInCell();
        }

        while (level < cursor.Level)
        {
            builder.StartTable();
            this.Push(WelriTec.Documents.ElementPostion.InTable);
            this.EnsureInCell();
            level++;
        }
    }

    private void CloseTable(TableCursor cursor)
    {
        // A table with an open cell or row is not closed; instead the cursor's level is set back
        // to the current level, and an open row first gets a new cell.
        if (this.CurrentPosition == WelriTec.Documents.ElementPostion.InCell)
        {
            cursor.Level = level;
            return;
        }

        if (this.CurrentPosition == WelriTec.Documents.ElementPostion.InRow)
        {
            this.EnsureInCell();
            cursor.Level = level;
            return;
        }

        if (this.CurrentPosition != WelriTec.Documents.ElementPostion.InTable)
        {
            throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 13));
        }

        builder.EndTable();
        this.Pop();
        level--;
    }

    private void EndRow(WelriTec.Formatting.RowFormat rowFormat)
    {
        if (this.CurrentPosition == WelriTec.Documents.ElementPostion.InCell)
        {
            this.EndCell();
        }

        if (this.CurrentPosition != WelriTec.Documents.ElementPostion.InTable)
        {
            builder.EndRow(rowFormat);
            this.CurrentPosition = WelriTec.Documents.ElementPostion.InTable;
        }
    }

    private void EndCell()
    {
        // None means no table is open, so there is no cell to end; any position other than InCell
        // is a state error.
        if (this.CurrentPosition == WelriTec.Documents.ElementPostion.None)
        {
            return;
        }

        if (this.CurrentPosition != WelriTec.Documents.ElementPostion.InCell)
        {
            throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 16));
        }

        builder.EndCell();
        this.CurrentPosition = WelriTec.Documents.ElementPostion.InRow;
    }

    private void EnsureInCell()
    {
        // The two checks run in sequence, so InTable moves through InRow to InCell in a single
        // call, while InCell is left unchanged.
        if (this.CurrentPosition == WelriTec.Documents.ElementPostion.InTable)
        {
            builder.StartRow();
            this.CurrentPosition = WelriTec.Documents.ElementPostion.InRow;
        }

        if (this.CurrentPosition == WelriTec.Documents.ElementPostion.InRow)
        {
            builder.StartCell();
            this.CurrentPosition = WelriTec.Documents.ElementPostion.InCell;
        }
    }

    private void Push(WelriTec.Documents.ElementPostion position)
    {
        positions.Add(position);
    }

    private void Pop()
    {
        positions.RemoveAt(positions.Count - 1);
    }
}

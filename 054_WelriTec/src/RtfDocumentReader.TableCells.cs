/*
 * Turns RTF tokens into document objects: cell boundaries become cell widths, hex-escaped bytes
 * become text, and table cells open and close as nesting changes. SetCellBoundary keeps the
 * per-row dictionary of cell formats on top of cellFormatStack and starts a fresh CellFormat for
 * the next cell. StartCellContent and OpenTableCell pick the body that incoming content goes into,
 * creating rows and cells as needed. They then hand nesting changes to EnsureTableNesting, which
 * pushes tables onto tableStack, or to PopTableStack, which pops them and attaches each finished
 * table to its parent cell or body. Both call paths share the fields currentTable, currentRow,
 * currentCell and currentBody.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Formatting;

#endregion

#region Class

internal partial class RtfDocumentReader : IDisposable
{
    #region 字段和属性

    /// <summary>
    /// Parallel to EntityValues: ResolveEntity returns the value at the same index as the matching
    /// name, so both arrays must stay the same length and order.
    /// </summary>
    private static readonly string[] EntityNames = new string[]
    {
        "", "", "", "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "", "", "", ""
    };

    private static readonly string[] EntityValues = new string[]
    {
        "", "", "", "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "", "", "", ""
    };

    #endregion

    private void SetCellBoundary(string text, string name, string value)
    {
        //解释表行格式
        previousCellEdge = cellEdge;
        // The value is the cell's right edge in twips; a non-numeric value makes Convert throw and
        // leaves the earlier edge in previousCellEdge.
        cellEdge = Convert.ToInt32(value);
        CurrentCellFormat().Cellx = (short)cellEdge;
        columnIndex++;
        // The dictionary of this row's cell formats, keyed by column index, is taken off the stack
        // and pushed back further down, so the stack's top always holds the current row.
        cellFormats = cellFormatStack.Pop();
        if (!needsReset)
        {
            // With no cells recorded yet, the width is measured from the row's base edge; later
            // cells use the previous edge. For example, edges 1440 then 2880 with base 0 give
            // widths 1440 and 1440 twips.
            if (cellFormats.Count <= 0)
            {
                CellFormat format = CurrentCellFormat();
                int width = cellEdge - baseCellEdge;
                format.CellWidth = ParseTwipsToPoints(width.ToString());
            }
            else
            {
                CellFormat format = CurrentCellFormat();
                int width = cellEdge - previousCellEdge;
                format.CellWidth = ParseTwipsToPoints(width.ToString());
            }
        }
        // Only the first format seen for a column index is kept; a repeated index leaves the
        // earlier entry in place.
        if (!cellFormats.ContainsKey(columnIndex))
        {
            cellFormats.Add(columnIndex, CurrentCellFormat());
        }
        cellFormatStack.Push(cellFormats);
        // The format just finished now belongs to the dictionary, so a new one with zero padding
        // is pushed to collect the next cell's properties.
        PushCellFormat(new CellFormat());
        CurrentCellFormat().Paddings.All = 0f;
        //重置变量
        hasTopBorder = false;
        hasRightBorder = false;
        hasLeftBorder = false;
        hasBottomBorder = false;
        needsReset = false;
    }

    private string DecodeTextToken(string text)
    {
        int code = 0;
        string result = "";
        int length = text.Length;
        // Assumes the token is at least three characters long, e.g. \'b0, where characters 1 and 2
        // are taken as the hex pair.
        string hex = text.Substring(1, 2);
        result = ResolveEntity(hex);
        //文 本  解  释
        if (text.StartsWith(@"\'") && hex.ToLower() != "")
        {
            code = int.Parse(hex, System.Globalization.NumberStyles.HexNumber);
            byteBuffer.Add((byte)code);
            // A lead byte from 128 to 254 that arrives alone and is followed by another \' token
            // is held in byteBuffer, and null is returned. The next call then decodes both bytes
            // together as one double-byte character.
            if (code >= 128 && code < 255 && byteBuffer.Count == 1 && length == 3
                && PeekNextToken().StartsWith(@"\'"))
            {
                int nextCode = int.Parse(PeekNextToken().Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                if (nextCode < 255)
                {
                    return null;
                }
            }
            // The buffer is decoded and emptied, so it never carries bytes past a completed
            // character.
            result = DecodeBytes(byteBuffer);
            byteBuffer.Clear();
        }
        else if (currentName.StartsWith(""))
        {
            char symbol = (char)Convert.ToInt32(charCodeText);
            result = symbol.ToString();
        }
        // Any literal text after the escape, such as "abc" in \'b0abc, is appended after the
        // decoded character.
        if (length > 3)
        {
            result += text.Substring(3, length - 3);
        }
        return result;
    }

    private string DecodeBytes(List<byte> bytes)
    {
        StringBuilder builder = new StringBuilder();
        int count = bytes.Count;
        if (count > 0)
        {
            byte[] data = bytes.ToArray();
            char[] chars = new char[count];
            int offset = 0;
            bool completed = false;
            while (!completed && offset < data.Length)
            {
                int bytesUsed;
                int charsUsed;
                // Passing true for flush makes the decoder emit whatever it holds at the end of
                // the given bytes instead of keeping partial state for a later call.
                activeDecoder.Convert(data, offset, data.Length - offset, chars, 0, chars.Length, true, out bytesUsed, out charsUsed, out completed);
                builder.Append(chars, 0, charsUsed);
                offset += charsUsed;
            }
        }
        return builder.ToString();
    }

    private string ResolveEntity(string name)
    {
        string result = null;
        if (name != null)
        {
            // Array.IndexOf gives the first match, so a duplicate name maps to the value of its
            // earliest occurrence; no match returns null.
            int index = Array.IndexOf(EntityNames, name);
            if (index >= 0)
            {
                result = EntityValues[index];
            }
        }
        return result;
    }

    private void CopyFormat(BreakFormatSource source, BreakFormatSource target)
    {
        // If either side is null, nothing is copied and no exception is raised; otherwise each
        // field is copied one by one.
        if (source == null || target == null)
        {
            return;
        }
        target.wiv = source.wiv;
        target.wiw = source.wiw;
        target.wix = source.wix;
        target.wiy = source.wiy;
        target.wjj = source.wjj;
        target.win = source.win;
        target.wji = source.wji;
        target.wim = source.wim;
        target.wil = source.wil;
        target.wit = source.wit;
        target.wiu = source.wiu;
        target.wiz = source.wiz;
        target.wja = source.wja;
        target.wio = source.wio;
        target.wir = source.wir;
        target.wis = source.wis;
        target.wje = source.wje;
        target.wjb = source.wjb;
        target.wik = source.wik;
        target.wjg = source.wjg;
        target.wiq = source.wiq;
        target.wjd = source.wjd;
        target.wjc = source.wjc;
        target.wjf = source.wjf;
        target.wjh = source.wjh;
        target.wip = source.wip;
        target.wjk = source.wjk;
        target.wjl = source.wjl;
        target.wjm = source.wjm;
    }

    private void FormatParagraph(ParagraphFormat format)
    {
        // Clearing resets the format, and widow control is then switched off explicitly
        // afterwards.
        format.ClearFormatting();
        ResetParagraphFormat(format);
    }

    private void ResetParagraphFormat(ParagraphFormat format)
    {
        format.IsWidowControl = false;
    }

    private void StartCellContent()
    {
        // Inside a field, an itemIndex2 of 0 is raised to 1 before it feeds the table state, and
        // the change persists in the field.
        if (isInField && itemIndex2 == 0)
        {
            itemIndex2 = 1;
        }
        TableStateTransition state = new TableStateTransition(isInField, itemIndex2, nestingLevel);
        Body body;
        if (currentBody != null)
        {
            body = currentBody;
        }
        else
        {
            body = GetCurrentSection().Body;
        }

        if (state.InTable && state.State != DocumentWriterBase.PrepareTableState.LeaveTable)
        {
            if (currentRow != null)
            {
                // Content goes into the row's last cell unless a new cell is pending, in which
                // case a cell is added to the table's last row.
                if (currentRow.Cells.Count > 0 && !isCellPending)
                {
                    currentBody = currentRow.Cells.LastItem as TableCell;
                }
                else if (isCellPending)
                {
                    if (currentTable != null)
                    {
                        currentCell = currentTable.LastRow.AddCell();
                    }
                    currentBody = currentCell;
                }
            }
            else if (currentTable != null)
            {
                currentRow = new TableRow(document);
                currentTable.Rows.Add(currentRow);
                currentCell = currentRow.AddCell(false);
                currentBody = currentCell;
            }
        }

        if (isCellPending)
        {
            isCellPending = false;
        }

        switch (state.State)
        {
            case DocumentWriterBase.PrepareTableState.EnterTable:
                // The outer body is saved only when entering a top-level table from a body that is
                // not itself a cell; PopTableStack restores it at level 0.
                if (state.TargetPosition == 0 && !(body is TableCell))
                {
                    bodyStack.Push(body);
                }
                EnsureTableNesting(state.CurrentPosition);
                break;
            case DocumentWriterBase.PrepareTableState.LeaveTable:
                PopTableStack(state.CurrentPosition);
                break;
        }
    }

    /// <summary>
    /// Works like StartCellContent, with three differences: the flag is passed on to
    /// TableStateTransition, a missing table is created here, and the body is pushed on entering a
    /// top-level table even when it is a cell.
    /// </summary>
    private void OpenTableCell(bool flag)
    {
        if (isInField && itemIndex2 == 0)
        {
            itemIndex2 = 1;
        }
        TableStateTransition state = new TableStateTransition(isInField, itemIndex2, nestingLevel, flag);
        Body body;
        if (currentBody != null)
        {
            body = currentBody;
        }
        else
        {
            body = GetCurrentSection().Body;
        }

        if (state.InTable && state.State != DocumentWriterBase.PrepareTableState.LeaveTable)
        {
            if (currentRow != null)
            {
                if (isCellPending)
                {
                    if (currentTable != null)
                    {
                        currentCell = currentTable.LastRow.AddCell();
                    }
                    currentBody = currentCell;
                }
            }
            else
            {
                if (currentTable == null)
                {
                    currentTable = new Table(document);
                }
                currentRow = new TableRow(document);
                currentTable.Rows.Add(currentRow);
                currentCell = currentRow.AddCell(false);
                currentBody = currentCell;
            }
        }

        if (isCellPending)
        {
            isCellPending = false;
        }

        switch (state.State)
        {
            case DocumentWriterBase.PrepareTableState.EnterTable:
                if (state.TargetPosition == 0)
                {
                    bodyStack.Push(body);
                }
                EnsureTableNesting(state.CurrentPosition);
                break;
            case DocumentWriterBase.PrepareTableState.LeaveTable:
                PopTableStack(state.CurrentPosition);
                break;
        }
    }

    private void PopTableStack(int level)
    {
        Table parentTable = null;
        // The parent is popped only for a nested level. At level 0 nothing is taken from
        // tableStack.
        if (tableStack.Count > 0 && level > 0)
        {
            parentTable = tableStack.Pop();
        }

        if (level != 0)
        {
            Table table = currentTable as Table;
            currentTable = parentTable;
            if (currentTable != null)
            {
                currentRow = currentTable.LastRow;
                currentBody = currentTable.LastCell;
            }
            else
            {
                currentRow = null;
                currentBody = currentSection.Body;
            }
            // The finished inner table is added to the parent's last cell, or to the section body
            // when no parent exists, and then completed. This branch returns without changing
            // nestingLevel.
            currentBody.Items.Add(table);
            if (table != null)
            {
                table.CompleteTable();
            }
            return;
        }

        if (bodyStack.Count > 0)
        {
            currentBody = bodyStack.Pop();
        }
        else
        {
            currentBody = currentSection.Body;
        }

        if (currentTable != null)
        {
            if (currentTable.FirstRow != null)
            {
                // At top level, the first row's format is imported into the table format before
                // the table is added and completed.
                currentTable.TableFormat.ImportContainer(currentTable.FirstRow.RowFormat);
            }
            currentBody.Items.Add(currentTable);
            (currentTable as Table).CompleteTable();
        }
        currentTable = null;
        currentRow = null;
        nestingLevel = level;
    }

    private void EnsureTableNesting(int level)
    {
        // Runs at least once and pushes any current table before replacing it. For level 3 with an
        // empty stack and no table, it builds three tables and stops once the stack holds two,
        // with the innermost one current.
        do
        {
            if (currentTable != null)
            {
                tableStack.Push(currentTable as Table);
            }
            currentTable = new Table(document);
            currentRow = currentTable.AddRow(false, false);
            currentBody = currentRow.AddCell(false);
        }
        while (tableStack.Count < level - 1);
    }

    private void ApplyListStyle(string param1, string param2, string param3, ListFormat listFormat)
    {
        string parma = null;
        // Only the first entry whose key equals param1 is used. If none matches, listFormat is
        // left unchanged.
        foreach (KeyValuePair<string, string> listOverride in listStyleNames)
        {
            if (listOverride.Key == param1)
            {
                parma = listOverride.Value;

                listFormat.ApplyStyle(parma);
                listFormat.ListLevelNumber = 0;

                // The override style name is set only when the override map also has param1; the
                // list level is always reset to 0 first.
                if (GetListOverrideStyleNames().ContainsKey(param1))
                {
                    listFormat.LFOStyleName = GetListOverrideStyleNames()[param1];
                }
                break;
            }
        }
    }
}

#endregion

/*
 * Emit attaches a child cell to its parent only when Options is the default PrintOrientation.
 * ParseSegment parses an address from a record's text, maps pivot to a sheet index, and evaluates
 * that sheet's cell.
 */
using System;
using System.Linq;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
    internal void Emit(Cell child, Cell parent)
    {
        if (Options == default(PrintOrientation))
        {
            parent.AttachChild(child);
        }
    }

    private object ParseSegment(CellRecord record, DocumentNode node, Cell cell, int pivot)
    {
        int srcRow, c;
        // Every failure path returns ErrorValue2.Ref instead of throwing, and nothing is parsed
        // unless the context is pending.
        if (!Context.IsPending)
        {
            return ErrorValue2.Ref;
        }
        string value = record.Text();
        value = value.Replace(RecordTableEnumerator.b("", 19), "");
        if (!FormulaHelper.TryParseCellAddress(value, out srcRow, out c))
        {
            return ErrorValue2.Ref;
        }
        Context.Sheets().rgr().kmb(pivot);
        int sheet = Context.Sheets().rgr().kma(pivot);
        if (sheet >= Context.Sheets().Count)
        {
            return ErrorValue2.Ref;
        }
        if (sheet < 0)
        {
            return ErrorValue2.Ref;
        }
        if (cell.IsDirty())
        {
            byte[] style = cell.RawData();
            int row = BitConverter.ToUInt16(style, 3);
            int column = style[5];
            // Relative parts shift: for text "A1" with no '$', both checks pass, so a cell now at
            // row 10 whose raw data holds row 7 reads three rows lower.
            if (record.Text().IndexOf('$') != 0)
            {
                srcRow += cell.Row() - row;
            }
            if (record.Text().LastIndexOf('$') != 0)
            {
                c += cell.Column() - column;
            }
        }
        return EvaluateCellValue(node, Context.Sheets().rgm(sheet), cell, srcRow, c);
    }
}

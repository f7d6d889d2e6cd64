// Written from its callers: the workers the dispatch of FormulaEvaluator7.Evaluate names for cases 160 and 163
// (EvaluateFirstOperand, EvaluateOperands: IPMT), ported from the twin bodies FormulaPaser.Functions.ffluf.cs
// (EvaluateFirstArgument, EvaluateNumericSeries), and the INDIRECT worker EvaluateNode2(node, cell, isA1) that
// FormulaEvaluator7.EvaluateArrayFunction (EvaluateLogicalArgument, case 159) calls, ported from the twin FormulaEvaluator3.ResolveValue
// (ResolveValue(.., bool)); all with the names of FormulaEvaluator7's members (ResolveValue, ResolveCellReference,
// ResolveRangeValue, BuildValueGridWithFlag, EvaluateExpression, cachedResults); EvaluateNode2 landed by .
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator7
{
    private object EvaluateFirstOperand(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = ResolveValue(argument, cell);
        return FormulaHelper.ToFlooredNumber(value, Context.Document().IsDate1904());
    }

    private object EvaluateOperands(DocumentNode node, Cell cell)
    {
        int nodeCount = node.Children().Count;
        object value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
        if (!(value is double))
            return value;
        double rate = (double)value;

        value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
        if (!(value is double))
            return value;
        double period = (double)value;

        value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
        if (!(value is double))
            return value;
        double periods = (double)value;

        if (period < 1d || period > periods)
            return ErrorValue2.Num;

        value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[3], cell), Context.Document().IsDate1904());
        if (!(value is double))
            return value;
        double presentValue = (double)value;

        double futureValue = 0d;
        double paymentType = 0d;
        if (nodeCount > 4)
        {
            value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[4], cell), Context.Document().IsDate1904());
            if (!(value is double))
                return value;
            futureValue = (double)value;

            if (nodeCount > 5)
            {
                value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[5], cell), Context.Document().IsDate1904());
                if (!(value is double))
                    return value;
                paymentType = (double)value;
            }
        }

        if (paymentType < 0d)
            return ErrorValue2.Num;

        return FinancialFunctions.InterestPayment(rate, period, periods, presentValue, futureValue, paymentType);
    }

    private object EvaluateNode2(DocumentNode node, Cell cell, bool isA1)
    {
        int stringKey = 5;
        string functionName;
        bool isArray = cell != null && cell.IsArray();
        object value = this.ResolveValue((DocumentNode)node.Children()[0], cell);
        if (value is ErrorValue2)
        {
            return value;
        }
        if (!(value is string))
        {
            return ErrorValue2.Ref;
        }
        string text = ((string)value).Trim();
        if (!isA1)
        {
            if (text.IndexOf('R') == -1 && text.IndexOf('C') == -1)
            {
                return ErrorValue2.Ref;
            }
            text = StringSplitter.ConvertR1C1ToA1(text, cell.Row(), cell.Column());
        }

        if (text.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
        {
            string[] parts = text.Split('!');
            if (parts[0] == null || parts[0] == "")
            {
                return ErrorValue2.Ref;
            }
            if (parts.Length != 2)
            {
                return ErrorValue2.Ref;
            }
            string sheetName = parts[0];
            if (sheetName[0] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
            }
            int sheetIndex = this.Context.Sheets().IndexOfSheet(sheetName);
            if (sheetIndex == -1)
            {
                return ErrorValue2.Ref;
            }
            Worksheet2 sheet = this.Context.Sheets().rgm(sheetIndex);
            parts[1] = parts[1].ToUpper();

            if (parts[1].IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
            {
                string[] ends = parts[1].Split(':');
                bool startFlag1 = false;
                bool startFlag2 = false;
                bool startNoColumn = false;
                bool startNoRow = false;
                bool endFlag1 = false;
                bool endFlag2 = false;
                bool endNoColumn = false;
                bool endNoRow = false;
                int firstRow, firstColumn, lastRow, lastColumn;
                bool startValid = CellFormulaEncoder.TryParseCellReference(ends[0], out firstRow, out firstColumn, true, ref startFlag1, ref startFlag2, ref startNoColumn, ref startNoRow);
                bool endValid = CellFormulaEncoder.TryParseCellReference(ends[1], out lastRow, out lastColumn, true, ref endFlag1, ref endFlag2, ref endNoColumn, ref endNoRow);
                if (!startValid || !endValid)
                {
                    return ErrorValue2.Ref;
                }
                if (startNoColumn != endNoColumn || startNoRow != endNoRow)
                {
                    return ErrorValue2.Ref;
                }
                if (endNoColumn)
                {
                    lastColumn = 255;
                }
                if (endNoRow)
                {
                    lastRow = 65535;
                }
                if (lastRow > sheet.Context().GetOffset(0))
                {
                    lastRow = sheet.Context().GetOffset(0);
                }
                if (node.Parent() != null && (functionName = node.Parent().Name()) != null
                    && (functionName == RecordTableEnumerator.b("", stringKey)
                        || functionName == RecordTableEnumerator.b("", stringKey)
                        || functionName == RecordTableEnumerator.b("", stringKey)
                        || functionName == RecordTableEnumerator.b("", stringKey)))
                {
                    CellAnchor anchor = new CellAnchor();
                    anchor.Range.FirstX = firstRow;
                    anchor.Range.LastX = lastRow;
                    anchor.Range.FirstY = firstColumn;
                    anchor.Range.LastY = lastColumn;
                    anchor.SheetIndex = sheet.RowCount();
                    return anchor;
                }
                return this.BuildValueGridWithFlag(node, sheet, cell, (int)(ushort)firstRow, (int)(ushort)lastRow, (int)(byte)firstColumn, (int)(byte)lastColumn, true);
            }
            else if (ObveRoc.pfc(parts[1]))
            {
                int row, column;
                FormatDetector.ParseCellAddress(parts[1].Replace(RecordTableEnumerator.b("", stringKey), ""), out row, out column);
                if (node.Parent() != null && (functionName = node.Parent().Name()) != null)
                {
                    if (functionName == RecordTableEnumerator.b("", stringKey) || functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        CellAnchor anchor = new CellAnchor();
                        anchor.Range.FirstX = row;
                        anchor.Range.LastX = row;
                        anchor.Range.FirstY = column;
                        anchor.Range.LastY = column;
                        anchor.SheetIndex = sheet.RowCount();
                        return anchor;
                    }
                    if (functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        return row + 1d;
                    }
                    if (functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        return column + 1d;
                    }
                    if (functionName == RecordTableEnumerator.b("", stringKey) || functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        return 1d;
                    }
                }
                return this.ResolveCellReference(null, sheet, cell, row, column);
            }
            else
            {
                int[] found = this.Context.Sheets().rft().ouo(sheetIndex, parts[1], false, false);
                int nameIndex = found[1];
                if (nameIndex == -1)
                {
                    return ErrorValue2.Ref;
                }
                CellRecord record = this.Context.Sheets().rft().ouq(nameIndex);
                if (!record.IsValid())
                {
                    return ErrorValue2.Ref;
                }
                int[] bounds = record.GetBounds(0, 0, false);
                int referenceIndex = bounds[0];
                int firstRow = bounds[1];
                int firstColumn = bounds[2];
                int lastRow = bounds[3];
                int lastColumn = bounds[4];
                int bookIndex = this.Context.Sheets().rgr().kmb(referenceIndex);
                int targetSheet = this.Context.Sheets().rgr().kma(referenceIndex);
                if (node.Parent() != null && (functionName = node.Parent().Name()) != null)
                {
                    if (functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        CellAnchor anchor = new CellAnchor();
                        anchor.Range.FirstX = firstRow;
                        anchor.Range.LastX = lastRow;
                        anchor.Range.FirstY = firstColumn;
                        anchor.Range.LastY = lastColumn;
                        anchor.SheetIndex = targetSheet;
                        return anchor;
                    }
                    if (functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        return firstRow + 1d;
                    }
                    if (functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        return firstColumn + 1d;
                    }
                    if (functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        return (double)lastRow - (double)firstRow + 1d;
                    }
                    if (functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        return (double)lastColumn - (double)firstColumn + 1d;
                    }
                }
                if (firstRow == lastRow && firstColumn == lastColumn)
                {
                    if (bookIndex != this.Context.Sheets().rgu())
                    {
                        return RangeEvaluator.ExtractCellValue(this.Context.Sheets(), bookIndex, targetSheet, firstRow, firstColumn);
                    }
                    return this.ResolveCellReference(node, this.Context.Sheets().rgm(targetSheet), cell, firstRow, firstColumn);
                }
                if (bookIndex != this.Context.Sheets().rgu())
                {
                    return RangeEvaluator.EvaluateReference(node, bookIndex, this.Context.Sheets(), targetSheet, firstRow, firstColumn, lastRow, lastColumn, this.cachedResults, null);
                }
                return this.EvaluateExpression(node, this.Context.Sheets().rgm(targetSheet), cell, (int)(ushort)firstRow, (int)(ushort)lastRow, (int)(byte)firstColumn, (int)(byte)lastColumn, isArray, true);
            }
        }

        if (ObveRoc.pfc(text))
        {
            int row, column;
            FormatDetector.ParseCellAddress(text.Replace(RecordTableEnumerator.b("", stringKey), ""), out row, out column);
            if (node.Parent() != null && (functionName = node.Parent().Name()) != null)
            {
                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    CellAnchor anchor = new CellAnchor();
                    anchor.Range.FirstX = row;
                    anchor.Range.LastX = row;
                    anchor.Range.FirstY = column;
                    anchor.Range.LastY = column;
                    anchor.SheetIndex = cell.Context().aect().RowCount();
                    return anchor;
                }
                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return row + 1d;
                }
                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return column + 1d;
                }
            }
            return this.ResolveCellReference(null, cell.Context().aect(), cell, row, column);
        }

        if (text.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
        {
            string[] ends = text.Split(':');
            bool startFlag1 = false;
            bool startFlag2 = false;
            bool startNoColumn = false;
            bool startNoRow = false;
            bool endFlag1 = false;
            bool endFlag2 = false;
            bool endNoColumn = false;
            bool endNoRow = false;
            int firstRow, firstColumn, lastRow, lastColumn;
            bool startValid = CellFormulaEncoder.TryParseCellReference(ends[0], out firstRow, out firstColumn, true, ref startFlag1, ref startFlag2, ref startNoColumn, ref startNoRow);
            bool endValid = CellFormulaEncoder.TryParseCellReference(ends[1], out lastRow, out lastColumn, true, ref endFlag1, ref endFlag2, ref endNoColumn, ref endNoRow);
            if (!startValid || !endValid)
            {
                return ErrorValue2.Ref;
            }
            if (startNoColumn != endNoColumn || startNoRow != endNoRow)
            {
                return ErrorValue2.Ref;
            }
            if (endNoColumn)
            {
                lastColumn = 255;
            }
            if (endNoRow)
            {
                lastRow = 65535;
            }
            if (lastRow > cell.Context().aect().Context().GetOffset(0))
            {
                lastRow = cell.Context().aect().Context().GetOffset(0);
            }
            if (node.Parent() != null && (functionName = node.Parent().Name()) != null)
            {
                if (functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey))
                {
                    CellAnchor anchor = new CellAnchor();
                    anchor.Range.FirstX = firstRow;
                    anchor.Range.LastX = lastRow;
                    anchor.Range.FirstY = firstColumn;
                    anchor.Range.LastY = lastColumn;
                    anchor.SheetIndex = cell.Context().aect().RowCount();
                    return anchor;
                }
                if (functionName == RecordTableEnumerator.b("", stringKey) || functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return this.ResolveRangeValue(node, cell.Context().aect(), cell, (int)(ushort)firstRow, (int)(ushort)lastRow, (int)(byte)firstColumn, (int)(byte)lastColumn);
                }
            }
            return this.BuildValueGridWithFlag(node, cell.Context().aect(), cell, (int)(ushort)firstRow, (int)(ushort)lastRow, (int)(byte)firstColumn, (int)(byte)lastColumn, true);
        }

        CellRange6 range = this.Context.Sheets().FindNamedRange(text);
        if (range == null)
        {
            return ErrorValue2.Ref;
        }
        bool useFirstCell = false;
        if (!isArray)
        {
            if (node.Parent() == null || node.Parent().Name() == null)
            {
                useFirstCell = true;
            }
            else
            {
                functionName = node.Parent().Name();
                if (LookupTables.KeyIndex == null)
                {
                    LookupTables.KeyIndex = new Dictionary<string, int>(11)
                    {
                        { RecordTableEnumerator.b("", stringKey), 0 },
                        { RecordTableEnumerator.b("", stringKey), 1 },
                        { RecordTableEnumerator.b("", stringKey), 2 },
                        { RecordTableEnumerator.b("", stringKey), 3 },
                        { RecordTableEnumerator.b("", stringKey), 4 },
                        { RecordTableEnumerator.b("", stringKey), 5 },
                        { RecordTableEnumerator.b("", stringKey), 6 },
                        { RecordTableEnumerator.b("", stringKey), 7 },
                        { RecordTableEnumerator.b("", stringKey), 8 },
                        { RecordTableEnumerator.b("", stringKey), 9 },
                        { RecordTableEnumerator.b("", stringKey), 10 }
                    };
                }
                int functionIndex;
                if (!LookupTables.KeyIndex.TryGetValue(functionName, out functionIndex))
                {
                    useFirstCell = ReferenceMatcher.MatchesNode(node, true);
                }
                else
                {
                    switch (functionIndex)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            break;
                        case 4:
                        case 5:
                            return new CellAnchor { Range = range.Bounds, SheetIndex = range.SheetData().RowCount() };
                        case 6:
                            if (node.Parent().Children()[0] != node)
                            {
                                useFirstCell = true;
                                break;
                            }
                            return new CellAnchor { Range = range.Bounds, SheetIndex = range.SheetData().RowCount() };
                        case 7:
                            return (double)(range.FirstColumn + 1);
                        case 8:
                            return (double)(range.FirstRow + 1);
                        case 9:
                            return (double)range.Width();
                        case 10:
                            return (double)range.Height();
                        default:
                            useFirstCell = ReferenceMatcher.MatchesNode(node, true);
                            break;
                    }
                }
            }
        }
        if (!useFirstCell)
        {
            return this.ResolveRangeValue(node, range.SheetData(), cell, range.FirstColumn, range.FirstColumn + range.Width() - 1, range.FirstRow, range.FirstRow + range.Height() - 1);
        }
        Cell firstCell = range.CellAt(0, 0);
        return this.ResolveCellReference(null, firstCell.Context().aect(), cell, firstCell.Row(), firstCell.Column());
    }
}

/*
 * Evaluates two spreadsheet functions for the formula evaluator: one shifts and optionally resizes
 * a cell reference, the other computes a logical OR. EvaluateOffset resolves its first argument to
 * a CellAnchor and moves the edges of its RangeBounds by the row and column arguments. It then
 * applies any height and width, checks the edges against sheet limits, and either returns the
 * anchor with the new range or reads the cell or range values, depending on the parent node.
 * EvaluateOr resolves each argument through ResolveValue and folds booleans, numbers and arrays
 * into one result. Both throw CriteriaException on a bad argument count and return ErrorValue2
 * values for bad argument content.
 */
using System;

internal partial class FormulaEvaluator7
{
    /// <summary>
    /// Shifts a reference by a number of rows and columns and optionally resizes it
    /// </summary>
    private object EvaluateOffset(DocumentNode node, Cell cell)
    {
        // Three to five arguments are accepted: reference, rows, columns, then optional height and
        // width. Any other count, or a missing child list, throws instead of returning an error
        // value.
        if (node.Children() == null || node.Children().Count < 3 || node.Children().Count > 5)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + cell.Address());
        }
        DocumentNode referenceNode = (DocumentNode)node.Children()[0];
        object reference = ResolveValue(referenceNode, cell);
        // An error from the reference argument is returned unchanged before the row and column
        // arguments are resolved.
        if (reference is ErrorValue2)
        {
            return reference;
        }
        node.Name("");
        // Rows and columns are both resolved before the reference type is checked, so they are
        // evaluated even when the reference is not a CellAnchor.
        DocumentNode rowsNode = (DocumentNode)node.Children()[1];
        object rows = ResolveValue(rowsNode, cell);
        DocumentNode columnsNode = (DocumentNode)node.Children()[2];
        object columns = ResolveValue(columnsNode, cell);
        // A reference that is not an anchor yields null, not an error value.
        if (!(reference is CellAnchor))
        {
            node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            return null;
        }
        CellAnchor anchor = (CellAnchor)reference;
        RangeBounds refPtg = anchor.Range;

        // A null rows argument leaves the offset at zero. The int cast truncates toward zero, so
        // 2.9 gives 2 and -1.5 gives -1. Dates become a serial number through
        // FormatDetector.ToSerialDate, and text must pass IsNumericLiteral before it is parsed.
        // Booleans and all other types fall to the default branch and give ErrorValue2.Value.
        int rowOffset = 0;
        if (rows != null)
        {
            if (rows is ErrorValue2)
            {
                node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                return rows;
            }
            switch (Type.GetTypeCode(rows.GetType()))
            {
                case TypeCode.Double:
                    rowOffset = (int)ValueConverter.ToDouble(rows);
                    break;
                case TypeCode.DateTime:
                    rowOffset = (int)FormatDetector.ToSerialDate((DateTime)rows, Context.Document().xip());
                    break;
                case TypeCode.String:
                {
                    string rowText = (string)rows;
                    if (!SpreadsheetUtilities.IsNumericLiteral(rowText))
                    {
                        node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                        return ErrorValue2.Value;
                    }
                    // This catches text that passes the numeric check but that double.Parse, which
                    // reads with the current culture, still rejects.
                    try
                    {
                        rowOffset = (int)double.Parse(rowText);
                    }
                    catch
                    {
                        node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                        return ErrorValue2.Value;
                    }
                    break;
                }
                default:
                    node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                    return ErrorValue2.Value;
            }
        }

        // Columns are converted the same way as rows, except that text is screened with
        // IsNumericCandidate.
        int columnOffset = 0;
        if (columns != null)
        {
            if (columns is ErrorValue2)
            {
                node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                return columns;
            }
            switch (Type.GetTypeCode(columns.GetType()))
            {
                case TypeCode.Double:
                    columnOffset = (int)ValueConverter.ToDouble(columns);
                    break;
                case TypeCode.DateTime:
                    columnOffset = (int)FormatDetector.ToSerialDate((DateTime)columns, Context.Document().xip());
                    break;
                case TypeCode.String:
                {
                    string columnText = (string)columns;
                    if (!SpreadsheetUtilities.IsNumericCandidate(columnText))
                    {
                        node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                        return ErrorValue2.Value;
                    }
                    try
                    {
                        columnOffset = (int)double.Parse(columnText);
                    }
                    catch
                    {
                        node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                        return ErrorValue2.Value;
                    }
                    break;
                }
                default:
                    node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                    return ErrorValue2.Value;
            }
        }

        // FirstX and LastX hold rows and FirstY and LastY hold columns, so each offset moves both
        // edges of its axis. For example, rows 2..4 with a row offset of 3 become rows 5..7.
        refPtg.FirstX += rowOffset;
        refPtg.LastX += rowOffset;
        refPtg.LastY += columnOffset;
        refPtg.FirstY += columnOffset;

        // A height node that has a payload marker is skipped, and the shifted height is kept.
        if (node.Children().Count > 3)
        {
            DocumentNode heightNode = (DocumentNode)node.Children()[3];
            if (!heightNode.HasPayloadMarker())
            {
                // A result that is not a double, including an error value, is returned as it is.
                object height = FormulaHelper.ParseNumericText(ResolveValue(heightNode, cell), Context.Document().xip());
                if (!(height is double))
                {
                    node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                    return height;
                }
                int heightValue = (int)ValueConverter.ToDouble(height);
                // Zero height gives ErrorValue2.Ref. A positive height sets the bottom edge from
                // the top, so FirstX 5 with height 3 gives LastX 7. A negative height moves the
                // top edge up instead, so FirstX 5 with height -3 gives FirstX 3 and LastX keeps
                // its shifted value.
                if (heightValue == 0)
                {
                    node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                    return ErrorValue2.Ref;
                }
                if (heightValue > 0)
                {
                    refPtg.LastX = refPtg.FirstX + heightValue - 1;
                }
                else
                {
                    refPtg.FirstX += heightValue + 1;
                }
            }
        }

        // Width works like height on the column edges; for example, FirstY 2 with width -2 gives
        // FirstY 1.
        if (node.Children().Count > 4)
        {
            DocumentNode widthNode = (DocumentNode)node.Children()[4];
            if (!widthNode.HasPayloadMarker())
            {
                object width = FormulaHelper.ParseNumericText(ResolveValue(widthNode, cell), Context.Document().xip());
                if (!(width is double))
                {
                    node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                    return width;
                }
                int widthValue = (int)ValueConverter.ToDouble(width);
                if (widthValue == 0)
                {
                    node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                    return ErrorValue2.Ref;
                }
                if (widthValue > 0)
                {
                    refPtg.LastY = refPtg.FirstY + widthValue - 1;
                }
                else
                {
                    refPtg.FirstY += widthValue + 1;
                }
            }
        }

        // The limits are checked only after every shift and resize, against zero-based ranges of
        // 0..16383 for columns and 0..1048575 for rows. Any edge outside them gives
        // ErrorValue2.Ref.
        if (refPtg.FirstY < 0 || refPtg.FirstY > 16383 || refPtg.LastY < 0 || refPtg.LastY > 16383 || refPtg.FirstX < 0 || refPtg.FirstX > 1048575 || refPtg.LastX < 0 || refPtg.LastX > 1048575)
        {
            node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            return ErrorValue2.Ref;
        }
        // Edges are ordered so that the first edge is never greater than the last before the range
        // is returned or read.
        if (refPtg.FirstX > refPtg.LastX)
        {
            int swap = refPtg.FirstX;
            refPtg.FirstX = refPtg.LastX;
            refPtg.LastX = swap;
        }
        if (refPtg.FirstY > refPtg.LastY)
        {
            int swap = refPtg.FirstY;
            refPtg.FirstY = refPtg.LastY;
            refPtg.LastY = swap;
        }

        // The result stays a reference, meaning the anchor with the new range, in three cases.
        // These are a node with no parent evaluated with no cell, a function parent whose name
        // matches one of the listed names, and a non-function parent whose payload starts with 17.
        // Every other case reads values below.
        if (node.Parent() == null)
        {
            if (cell == null)
            {
                anchor.Range = refPtg;
                return anchor;
            }
        }
        else if (node.Parent().Kind() == OperandKind2.Function)
        {
            string parentName = node.Parent().Name();
            if (parentName != null)
            {
                if (parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
                    || parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
                    || parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
                    || parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
                    || parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                {
                    anchor.Range = refPtg;
                    return anchor;
                }
                // One more function name keeps the reference, but only when that parent has
                // exactly three arguments and this node is the third.
                if (parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
                    && node.Parent().Children().Count == 3
                    && node.Parent().Children()[2] == node)
                {
                    anchor.Range = refPtg;
                    return anchor;
                }
            }
        }
        else if (node.Parent().Payload() != null && node.Parent().Payload()[0] == 17)
        {
            anchor.Range = refPtg;
            return anchor;
        }

        // A single-cell result is read with ResolveCellReference at FirstX, FirstY. A larger range
        // goes to ResolveRangeValue with all four edges. Both use the sheet found by the anchor's
        // SheetIndex.
        if (refPtg.FirstX == refPtg.LastX && refPtg.FirstY == refPtg.LastY)
        {
            // A single cell is still returned as a reference when the parent's payload starts with
            // 17 and this node's own payload is non-empty.
            if (node.Parent() != null && node.Parent().Payload() != null && node.Payload().Length > 0 && node.Parent().Payload()[0] == 17)
            {
                node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                anchor.Range = refPtg;
                return anchor;
            }
            object cellValue = ResolveCellReference(node, Context.Sheets().rgm(anchor.SheetIndex), cell, refPtg.FirstX, refPtg.FirstY);
            node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            return cellValue;
        }
        object rangeValue = ResolveRangeValue(node, Context.Sheets().rgm(anchor.SheetIndex), cell, refPtg.FirstX, refPtg.LastX, refPtg.FirstY, refPtg.LastY);
        node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        return rangeValue;
    }

    /// <summary>
    /// Returns true when any argument evaluates to true
    /// </summary>
    private object EvaluateOr(DocumentNode node, Cell cell)
    {
        // One to 255 arguments are accepted; any other count throws.
        if (node.Children() == null || node.Children().Count == 0 || node.Children().Count > 255)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.Address());
        }
        // The flag stays true until a boolean or a number is tested. If it is still true at the
        // end, ErrorValue2.Value is returned, so arguments that are all null, or arrays with no
        // booleans, give a value error.
        bool flag = true;
        for (int index = 0; index < node.Children().Count; index++)
        {
            DocumentNode argumentNode = (DocumentNode)node.Children()[index];
            object argument = ResolveValue(argumentNode, cell);
            // Null arguments are skipped, and the first error value met is returned.
            if (argument == null)
            {
                continue;
            }
            if (argument is ErrorValue2)
            {
                return argument;
            }
            TypeCode typeCode = Type.GetTypeCode(argument.GetType());
            if (typeCode == TypeCode.Boolean)
            {
                // After a true boolean the remaining arguments are still resolved, and an error
                // among them is returned instead of true.
                if ((bool)argument)
                {
                    for (int rest = index + 1; rest < node.Children().Count; rest++)
                    {
                        DocumentNode restNode = (DocumentNode)node.Children()[rest];
                        object restValue = ResolveValue(restNode, cell);
                        if (restValue is ErrorValue2)
                        {
                            return restValue;
                        }
                    }
                    return true;
                }
                flag = false;
            }
            else if (typeCode == TypeCode.Double)
            {
                // Any non-zero number, even the smallest subnormal, counts as true and returns at
                // once without resolving later arguments. Zero only marks that a value was tested.
                double number = (double)argument;
                if (Math.Abs(number) >= double.Epsilon)
                {
                    return true;
                }
                flag = false;
            }
            else if (typeCode == TypeCode.String)
            {
                // A text argument given directly is a value error.
                return ErrorValue2.Value;
            }
            else if (argument is Array)
            {
                // Arrays are searched at most one nested level deep, and only boolean elements
                // count. Numbers, text and errors inside arrays are ignored, so an array holding
                // only 0 and 1 gives ErrorValue2.Value.
                Array items = (Array)argument;
                for (int i = 0; i < items.Length; i++)
                {
                    object item = items.GetValue(i);
                    if (item == null)
                    {
                        continue;
                    }
                    if (item is Array)
                    {
                        Array innerItems = (Array)item;
                        for (int j = 0; j < innerItems.Length; j++)
                        {
                            object innerItem = innerItems.GetValue(j);
                            if (innerItem is bool)
                            {
                                if ((bool)innerItem)
                                {
                                    return true;
                                }
                                flag = false;
                            }
                        }
                    }
                    else if (item is bool)
                    {
                        if ((bool)item)
                        {
                            return true;
                        }
                        flag = false;
                    }
                }
            }
        }
        if (flag)
        {
            return ErrorValue2.Value;
        }
        // This is reached only when every tested value was false or zero.
        return false;
    }
}

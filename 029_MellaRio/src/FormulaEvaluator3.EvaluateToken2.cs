/*
 * Evaluates two spreadsheet formula functions for FormulaEvaluator3: one moves and resizes a cell
 * reference by row and column offsets, the other ORs its arguments together. Both evaluate each
 * child node with EvaluateToken against the source cell, pass an ErrorValue2 argument back as
 * their result, and throw CriteriaException when the argument count is out of range. The reference
 * function either returns the CellAnchor with its new range, for parents that want a reference, or
 * reads the values under the new bounds through ReadRangeValues or EvaluateCellValue.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Takes 3 to 5 children: reference, row offset, column offset, then optional height and width.
    /// X coordinates are rows and Y are columns, as the row offset moves FirstX/LastX and the
    /// column offset moves FirstY/LastY.
    /// </summary>
    private object EvaluateToken2(DocumentNode node, Cell srcElement)
    {
        if ((node.Children() == null) || (node.Children().Count < 3) || (node.Children().Count > 5))
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, spr4076.rzg(1) + srcElement.Context().aect().jvp() + spr4076.rzg(1) + srcElement.Address());
        }
        object reference = EvaluateToken((DocumentNode) node.Children()[0], srcElement);
        if (reference is ErrorValue2)
        {
            return reference;
        }
        // The node name is reset before the offsets are evaluated, and most exits below set it
        // again through RecordTableEnumerator.b.
        node.Name("");
        object rowOffset = EvaluateToken((DocumentNode) node.Children()[1], srcElement);
        if (rowOffset is ErrorValue2)
        {
            return rowOffset;
        }
        object colOffset = EvaluateToken((DocumentNode) node.Children()[2], srcElement);
        // A reference that is not a CellAnchor gives null rather than an error value; the column
        // offset's error check comes later, so it does not apply on this path.
        if (!(reference is CellAnchor))
        {
            node.Name(RecordTableEnumerator.b("", 15));
            return null;
        }
        CellAnchor anchor = (CellAnchor) reference;
        RangeBounds bounds = anchor.Range;
        int rownum = 0;
        int colnum = 0;
        if (rowOffset != null)
        {
            // Each offset becomes an int by truncation toward zero (2.9 gives 2, -2.9 gives -2). A
            // DateTime is turned into its serial date number using the document's xip() value, and
            // text must pass the numeric check and parse as a double. Any other type yields
            // ErrorValue2.Value.
            switch (Type.GetTypeCode(rowOffset.GetType()))
            {
                case TypeCode.Double:
                    rownum = (int) ValueConverter.ToDouble(rowOffset);
                    break;

                case TypeCode.DateTime:
                    rownum = (int) FormatDetector.ToSerialDate((DateTime) rowOffset, this.Context.Document().xip());
                    break;

                case TypeCode.String:
                {
                    string str = (string) rowOffset;
                    if (!SpreadsheetUtilities.IsNumericLiteral(str))
                    {
                        node.Name(RecordTableEnumerator.b("", 15));
                        return ErrorValue2.Value;
                    }
                    try
                    {
                        rownum = (int) double.Parse(str);
                    }
                    catch
                    {
                        node.Name(RecordTableEnumerator.b("", 15));
                        return ErrorValue2.Value;
                    }
                    break;
                }

                default:
                    node.Name(RecordTableEnumerator.b("", 15));
                    return ErrorValue2.Value;
            }
        }
        if (colOffset != null)
        {
            // Unlike the row offset, an error in the column offset is returned only from this
            // point.
            if (colOffset is ErrorValue2)
            {
                node.Name(RecordTableEnumerator.b("", 15));
                return colOffset;
            }
            switch (Type.GetTypeCode(colOffset.GetType()))
            {
                case TypeCode.Double:
                    colnum = (int) ValueConverter.ToDouble(colOffset);
                    break;

                case TypeCode.DateTime:
                    colnum = (int) FormatDetector.ToSerialDate((DateTime) colOffset, this.Context.Document().xip());
                    break;

                case TypeCode.String:
                {
                    string text = (string) colOffset;
                    // Column text is screened with IsNumericCandidate, not the IsNumericLiteral
                    // check used for row text.
                    if (!SpreadsheetUtilities.IsNumericCandidate(text))
                    {
                        node.Name(RecordTableEnumerator.b("", 15));
                        return ErrorValue2.Value;
                    }
                    try
                    {
                        colnum = (int) double.Parse(text);
                    }
                    catch
                    {
                        node.Name(RecordTableEnumerator.b("", 15));
                        return ErrorValue2.Value;
                    }
                    break;
                }

                default:
                    node.Name(RecordTableEnumerator.b("", 15));
                    return ErrorValue2.Value;
            }
        }
        // The whole range keeps its size while it moves: FirstX 4, LastX 6 and a row offset of 2
        // give rows 6 to 8.
        bounds.FirstX = bounds.FirstX + rownum;
        bounds.LastX = bounds.LastX + rownum;
        bounds.LastY = bounds.LastY + colnum;
        bounds.FirstY = bounds.FirstY + colnum;
        if (node.Children().Count > 3)
        {
            // Height re-anchors the row span at the shifted top edge. With FirstX 6, a height of 3
            // gives LastX 8, while -3 moves FirstX up to 4 and keeps LastX. A height of zero is a
            // reference error, and a parsed value that is not a double is returned as it is.
            object height = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode) node.Children()[3], srcElement), this.Context.Document().xip());
            if (!(height is double))
            {
                node.Name(RecordTableEnumerator.b("", 15));
                return height;
            }
            int rows = (int) ValueConverter.ToDouble(height);
            if (rows == 0)
            {
                node.Name(RecordTableEnumerator.b("", 15));
                return ErrorValue2.Reference;
            }
            if (rows > 0)
            {
                bounds.LastX = (bounds.FirstX + rows) - 1;
            }
            else
            {
                bounds.FirstX = bounds.FirstX + (rows + 1);
            }
        }
        if (node.Children().Count > 4)
        {
            // Width treats columns the way height treats rows: a positive value sets LastY from
            // FirstY, a negative one moves FirstY left by its size minus one, and zero gives
            // ErrorValue2.Reference.
            object width = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode) node.Children()[4], srcElement), this.Context.Document().xip());
            if (!(width is double))
            {
                node.Name(RecordTableEnumerator.b("", 15));
                return width;
            }
            int cols = (int) ValueConverter.ToDouble(width);
            if (cols == 0)
            {
                node.Name(RecordTableEnumerator.b("", 15));
                return ErrorValue2.Reference;
            }
            if (cols > 0)
            {
                bounds.LastY = (bounds.FirstY + cols) - 1;
            }
            else
            {
                bounds.FirstY = bounds.FirstY + (cols + 1);
            }
        }
        // Columns must lie in 0 to 255 and rows in 0 to 65535, otherwise the result is a reference
        // error. This check runs before the swaps, so it covers both ends whatever their order.
        if ((bounds.FirstY < 0) || (bounds.FirstY > 255) || (bounds.LastY < 0) || (bounds.LastY > 255)
            || (bounds.FirstX < 0) || (bounds.FirstX > 65535) || (bounds.LastX < 0) || (bounds.LastX > 65535))
        {
            node.Name(RecordTableEnumerator.b("", 15));
            return ErrorValue2.Reference;
        }
        // The swaps leave First no greater than Last on each axis before the range is returned or
        // read.
        if (bounds.FirstX > bounds.LastX)
        {
            int firstRow = bounds.FirstX;
            bounds.FirstX = bounds.LastX;
            bounds.LastX = firstRow;
        }
        if (bounds.FirstY > bounds.LastY)
        {
            int firstColumn = bounds.FirstY;
            bounds.FirstY = bounds.LastY;
            bounds.LastY = firstColumn;
        }
        // The moved reference itself is returned when there is no parent and no source cell, when
        // the parent is a function whose name matches one of the names below, or when the parent's
        // payload starts with 17. Every other case falls through to read values.
        if (node.Parent() == null)
        {
            if (srcElement == null)
            {
                anchor.Range = bounds;
                return anchor;
            }
        }
        else if (node.Parent().Kind() == OperandKind2.Function)
        {
            string functionName = node.Parent().Name();
            if ((functionName != null)
                && ((functionName == RecordTableEnumerator.b("", 15))
                    || (functionName == RecordTableEnumerator.b("", 15))
                    || (functionName == RecordTableEnumerator.b("", 15))
                    || (functionName == RecordTableEnumerator.b("", 15))))
            {
                anchor.Range = bounds;
                return anchor;
            }
        }
        else if ((node.Parent().Payload() != null) && (node.Parent().Payload()[0] == 17))
        {
            anchor.Range = bounds;
            return anchor;
        }
        // A range of more than one cell is read as values from the sheet that Sheets().rgm gives
        // for the anchor's SheetIndex.
        object result;
        if ((bounds.FirstX != bounds.LastX) || (bounds.FirstY != bounds.LastY))
        {
            result = ReadRangeValues(node, this.Context.Sheets().rgm(anchor.SheetIndex), srcElement, bounds.FirstX, bounds.LastX, bounds.FirstY, bounds.LastY);
            node.Name(RecordTableEnumerator.b("", 15));
            return result;
        }
        // For a single cell this payload test is checked again, now with a length guard. The
        // earlier else-if chain skips it when the parent is a function whose name did not match.
        if ((node.Parent() != null) && (node.Parent().Payload() != null) && (node.Parent().Payload().Length > 0) && (node.Parent().Payload()[0] == 17))
        {
            node.Name(RecordTableEnumerator.b("", 15));
            anchor.Range = bounds;
            return anchor;
        }
        // Any other single cell gives that cell's evaluated value.
        result = EvaluateCellValue(node, this.Context.Sheets().rgm(anchor.SheetIndex), srcElement, bounds.FirstX, bounds.FirstY);
        node.Name(RecordTableEnumerator.b("", 15));
        return result;
    }

    /// <summary>
    /// ORs 1 to 30 arguments. It returns true at the first true boolean or nonzero number, and
    /// false when at least one boolean or number was seen and none was true. It returns
    /// ErrorValue2.Value when none was seen.
    /// </summary>
    private object HasTrueValue(DocumentNode node, Cell srcElement)
    {
        if ((node.Children() == null) || (node.Children().Count == 0) || (node.Children().Count > 30))
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, spr4076.rzg(1) + srcElement.Context().aect().jvp() + spr4076.rzg(1) + srcElement.Address());
        }
        // The flag stays true until an argument supplies a boolean or a number, so it tells
        // whether anything counted.
        bool flag = true;
        for (int index = 0; index < node.Children().Count; index++)
        {
            object obj2 = EvaluateToken((DocumentNode) node.Children()[index], srcElement);
            if (obj2 == null)
            {
                continue;
            }
            // Arguments are taken in order, so an error returns at once unless an earlier argument
            // was already true.
            if (obj2 is ErrorValue2)
            {
                return obj2;
            }
            switch (Type.GetTypeCode(obj2.GetType()))
            {
                case TypeCode.Boolean:
                    if ((bool) obj2)
                    {
                        return true;
                    }
                    flag = false;
                    break;

                case TypeCode.Double:
                    // double.Epsilon is the smallest positive double, so any nonzero number counts
                    // as true. NaN fails the comparison and counts as false.
                    if (Math.Abs((double) obj2) >= double.Epsilon)
                    {
                        return true;
                    }
                    flag = false;
                    break;

                // A text argument given directly ends the evaluation with a value error, even if
                // later arguments are true.
                case TypeCode.String:
                    return ErrorValue2.Value;

                default:
                {
                    // Array arguments are scanned one level deep, and only their boolean elements
                    // count; numbers, text and errors inside arrays are ignored. Other non-array
                    // types are skipped.
                    Array array3 = obj2 as Array;
                    if (array3 == null)
                    {
                        break;
                    }
                    for (int num = 0; num < array3.Length; num++)
                    {
                        object obj3 = array3.GetValue(num);
                        if (obj3 == null)
                        {
                            continue;
                        }
                        Array array2 = obj3 as Array;
                        if (array2 != null)
                        {
                            for (int num2 = 0; num2 < array2.Length; num2++)
                            {
                                object obj4 = array2.GetValue(num2);
                                if (obj4 is bool)
                                {
                                    if ((bool) obj4)
                                    {
                                        return true;
                                    }
                                    flag = false;
                                }
                            }
                        }
                        else if (obj3 is bool)
                        {
                            if ((bool) obj3)
                            {
                                return true;
                            }
                            flag = false;
                        }
                    }
                    break;
                }
            }
        }
        // When every argument was null or ignored, for example only arrays with no booleans, the
        // result is a value error rather than false.
        if (flag)
        {
            return ErrorValue2.Value;
        }
        return false;
    }
}

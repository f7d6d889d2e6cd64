internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Evaluates a node with three to five children: a reference, a row offset, a column offset,
    /// and an optional height and width. Returns a CellAnchor with a shifted range, a grid from
    /// BuildResultGrid, a single-cell result from the other EvaluateReference overload, or an
    /// ErrorValue3.
    /// </summary>
    private object EvaluateReference(SpreadsheetNode node, EvaluationContext2 context)
    {
        object referenceValue, rowsValue, columnsValue;
        CellAnchor reference;
        CellRange5 range;
        int rowOffset = 0, columnOffset = 0;
        string rowsText, columnsText;
        object heightValue;
        int height;
        object widthValue;
        int width;
        string parentName;
        SpreadsheetNode referenceNode, rowsNode, columnsNode, heightNode, widthNode, parent;
        int swapRow, swapColumn;
        object result;
        // Fewer than three or more than five children is a structural fault, so it throws rather
        // than returning an ErrorValue3.
        if (node.Children() == null || node.Children().Count < 3 || node.Children().Count > 5)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2) + context.GetCellName());
        }
        referenceNode = (SpreadsheetNode) node.Children()[0];
        // Children are evaluated in order through ahxo. An error in the reference or rows argument
        // is returned before any later argument is evaluated.
        referenceValue = ahxo(referenceNode, context);
        if (referenceValue is ErrorValue3)
        {
            return referenceValue;
        }
        node.Label("");
        rowsNode = (SpreadsheetNode) node.Children()[1];
        rowsValue = ahxo(rowsNode, context);
        if (rowsValue is ErrorValue3)
        {
            return rowsValue;
        }
        columnsNode = (SpreadsheetNode) node.Children()[2];
        columnsValue = ahxo(columnsNode, context);
        // Only a CellAnchor can be shifted. Any other non-error reference value makes the method
        // return null, after the column argument has already been evaluated.
        if (!(referenceValue is CellAnchor))
        {
            node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
            return null;
        }
        reference = (CellAnchor) referenceValue;
        range = reference.Range;
        // A null offset argument leaves its offset at 0. A double or DateTime becomes an int
        // through its converter. Any other type gives the Value error.
        if (rowsValue != null)
        {
            switch (System.Type.GetTypeCode(rowsValue.GetType()))
            {
                case System.TypeCode.Double:
                    rowOffset = (int) NumberConverter.aown(rowsValue);
                    break;
                case System.TypeCode.DateTime:
                    rowOffset = (int) DateConverter.anfe((System.DateTime) rowsValue, Context2.ahgo().abzi());
                    break;
                case System.TypeCode.String:
                    rowsText = (string) rowsValue;
                    if (!NameValidator.adjx(rowsText))
                    {
                        node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
                        return ErrorValue3.Value;
                    }
                    try
                    {
                        // The string has first passed NameValidator.adjx. The int cast truncates
                        // toward zero, so "3.9" gives 3 and "-3.9" gives -3. A parse failure
                        // becomes the Value error instead of an exception.
                        rowOffset = (int) double.Parse(rowsText);
                    }
                    catch
                    {
                        node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
                        return ErrorValue3.Value;
                    }
                    break;
                default:
                    node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
                    return ErrorValue3.Value;
            }
        }
        if (columnsValue != null)
        {
            // An error in the column argument is caught only here, after the row offset has been
            // converted.
            if (columnsValue is ErrorValue3)
            {
                node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
                return columnsValue;
            }
            switch (System.Type.GetTypeCode(columnsValue.GetType()))
            {
                case System.TypeCode.Double:
                    columnOffset = (int) NumberConverter.aown(columnsValue);
                    break;
                case System.TypeCode.DateTime:
                    columnOffset = (int) DateConverter.anfe((System.DateTime) columnsValue, Context2.ahgo().abzi());
                    break;
                case System.TypeCode.String:
                    columnsText = (string) columnsValue;
                    if (!NameValidator.adjy(columnsText))
                    {
                        node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
                        return ErrorValue3.Value;
                    }
                    try
                    {
                        columnOffset = (int) double.Parse(columnsText);
                    }
                    catch
                    {
                        node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
                        return ErrorValue3.Value;
                    }
                    break;
                default:
                    node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
                    return ErrorValue3.Value;
            }
        }
        // afra and lastColumn both move by the row offset, and afrc and afrd both move by the
        // column offset. The later bounds check treats the first pair as rows and the second pair
        // as columns.
        range.afra = range.afra + rowOffset;
        range.lastColumn = range.lastColumn + rowOffset;
        range.afrd = range.afrd + columnOffset;
        range.afrc = range.afrc + columnOffset;
        if (node.Children().Count > 3)
        {
            heightNode = (SpreadsheetNode) node.Children()[3];
            // The height is converted with ValueConverter.lhl. Anything that is not a double,
            // including an error, is returned as the result.
            heightValue = ValueConverter.lhl(ahxo(heightNode, context), Context2.ahgo().abzi());
            if (!(heightValue is double))
            {
                node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
                return heightValue;
            }
            height = (int) NumberConverter.aown(heightValue);
            // A height of zero has no span and gives the Ref error.
            if (height == 0)
            {
                node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
                return ErrorValue3.Ref;
            }
            // A positive height h sets lastColumn to afra + h - 1: afra 4 with h 3 gives 4..6. A
            // negative height moves afra to afra + h + 1 and keeps lastColumn: 4..4 with h -3
            // becomes 2..4. Either way the span covers |h| rows.
            if (height > 0)
            {
                range.lastColumn = range.afra + height - 1;
            }
            else
            {
                range.afra = range.afra + (height + 1);
            }
        }
        if (node.Children().Count > 4)
        {
            widthNode = (SpreadsheetNode) node.Children()[4];
            widthValue = ValueConverter.lhl(ahxo(widthNode, context), Context2.ahgo().abzi());
            if (!(widthValue is double))
            {
                node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
                return widthValue;
            }
            // Width follows the height rules on afrc and afrd. A positive w sets afrd to afrc + w
            // - 1, a negative w moves afrc back by |w| - 1, and zero gives the Ref error.
            width = (int) NumberConverter.aown(widthValue);
            if (width == 0)
            {
                node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
                return ErrorValue3.Ref;
            }
            if (width > 0)
            {
                range.afrd = range.afrc + width - 1;
            }
            else
            {
                range.afrc = range.afrc + (width + 1);
            }
        }
        // Bounds are checked before the swap below, so a negative height that pushes afra below 0
        // fails here. Columns must fall within 0..255 and rows within 0..65535.
        if (range.afrc < 0 || range.afrc > 255
            || range.afrd < 0 || range.afrd > 255
            || range.afra < 0 || range.afra > 65535
            || range.lastColumn < 0 || range.lastColumn > 65535)
        {
            node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
            return ErrorValue3.Ref;
        }
        // Swapping puts each pair back in ascending order. This matters because the range may have
        // been built with afra above lastColumn or afrc above afrd.
        if (range.afra > range.lastColumn)
        {
            swapRow = range.afra;
            range.afra = range.lastColumn;
            range.lastColumn = swapRow;
        }
        if (range.afrc > range.afrd)
        {
            swapColumn = range.afrc;
            range.afrc = range.afrd;
            range.afrd = swapColumn;
        }
        parent = node.Parent();
        // When there is no parent and no context, the adjusted reference itself is returned. With
        // a context, evaluation falls through to the value lookup below.
        if (parent == null)
        {
            if (context == null)
            {
                reference.Range = range;
                return reference;
            }
        }
        else if (parent.NodeKind() == NodeKind3.Function)
        {
            parentName = parent.Label();
            // Under a function whose label matches one of these four names, the reference is
            // returned unevaluated so that function receives a range, not values.
            if (parentName != null
                && (parentName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2)
                    || parentName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2)
                    || parentName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2)
                    || parentName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2)))
            {
                reference.Range = range;
                return reference;
            }
        }
        else if (parent.Payload() != null && parent.Payload()[0] == 17)
        {
            reference.Range = range;
            return reference;
        }
        // A range that spans more than one cell is expanded into a grid from the worksheet at
        // reference.SheetIndex.
        if (range.afra != range.lastColumn || range.afrc != range.afrd)
        {
            result = BuildResultGrid(node, Context2.ahgx().few(reference.SheetIndex), context, range.afra, range.lastColumn, range.afrc, range.afrd);
            node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
            return result;
        }
        if (node.Parent() != null && node.Parent().Payload() != null && node.Payload().Length > 0 && node.Parent().Payload()[0] == 17)
        {
            node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
            reference.Range = range;
            return reference;
        }
        // A single cell is looked up by row afra and column afrc. Since afra has already been
        // bounded to 0..65535, the ushort cast keeps its value.
        result = EvaluateReference(node, Context2.ahgx().few(reference.SheetIndex), context, (int)(ushort) range.afra, range.afrc);
        node.Label(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
        return result;
    }
    /// <summary>
    /// Combines one to thirty arguments with logical OR. It returns true on the first truthy value,
    /// false if at least one logical value was seen, and the Value error otherwise.
    /// </summary>
    private object EvaluateCondition3(SpreadsheetNode node, EvaluationContext2 context)
    {
        bool noLogicalValue;
        int index;
        object value;
        System.Array values;
        int itemIndex;
        object item;
        System.Array innerValues;
        int innerIndex;
        object innerItem;
        System.TypeCode typeCode;
        SpreadsheetNode child;
        // More than thirty arguments, or none, throws instead of producing an error value.
        if (node.Children() == null || node.Children().Count == 0 || node.Children().Count > 30)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1) + context.GetCellName());
        }
        noLogicalValue = true;
        // Arguments are evaluated left to right and evaluation stops early. In (TRUE, error) the
        // result is true, while in (error, TRUE) the error is returned and the second argument is
        // never evaluated.
        for (index = 0; index < node.Children().Count; index++)
        {
            child = (SpreadsheetNode) node.Children()[index];
            value = ahxo(child, context);
            // A null argument counts neither as true nor as false, so on its own it cannot prevent
            // the Value error at the end.
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue3)
            {
                return value;
            }
            typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.Boolean)
            {
                if ((bool) value)
                {
                    return true;
                }
                noLogicalValue = false;
            }
            else if (typeCode == System.TypeCode.Double)
            {
                // double.Epsilon is the smallest positive double, so any nonzero magnitude counts
                // as true. Zero, and NaN (which fails the comparison), only mark that a logical
                // value was seen.
                if (System.Math.Abs((double) value) >= double.Epsilon)
                {
                    return true;
                }
                noLogicalValue = false;
            }
            else if (typeCode == System.TypeCode.String)
            {
                // A direct string argument is always the Value error, even when a later argument
                // would be true.
                return ErrorValue3.Value;
            }
            else if (value is System.Array)
            {
                values = (System.Array) value;
                for (itemIndex = 0; itemIndex < values.Length; itemIndex++)
                {
                    item = values.GetValue(itemIndex);
                    if (item == null)
                    {
                        continue;
                    }
                    if (item is System.Array)
                    {
                        innerValues = (System.Array) item;
                        for (innerIndex = 0; innerIndex < innerValues.Length; innerIndex++)
                        {
                            innerItem = innerValues.GetValue(innerIndex);
                            if (innerItem is bool)
                            {
                                if ((bool) innerItem)
                                {
                                    return true;
                                }
                                noLogicalValue = false;
                            }
                        }
                    }
                    else if (item is bool)
                    {
                        if ((bool) item)
                        {
                            return true;
                        }
                        noLogicalValue = false;
                    }
                }
            }
        }
        // An argument list such as (0, FALSE) gives false. If every argument is null, or an array
        // holding no bools, the result is the Value error.
        if (noLogicalValue)
        {
            return ErrorValue3.Value;
        }
        return false;
    }
}

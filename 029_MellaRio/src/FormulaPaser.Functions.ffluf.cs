/*
 * Implements a group of spreadsheet function evaluators as part of a partial evaluator class. Each
 * method takes a function node and the cell being computed, and evaluates the node's child
 * arguments through EvaluateToken. It then turns the result into a number, boolean, error value or
 * array. Error values from arguments are mostly returned as the result rather than thrown. Numeric
 * and date conversions take the document's 1904-date-system flag, so serial dates match the
 * workbook. EvaluateTypeName keeps a lazily built name table in a shared static that later calls
 * reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator3
{
    private object EvaluateFirstArgument(DocumentNode node, Cell cell)
    {
        // The first child is read without checking the child count, so the node must carry at
        // least one argument.
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        // The 1904 flag goes along so date values become serial numbers in the document's own
        // system before flooring.
        return FormulaHelper.ToFlooredNumber(value, Context.Document().IsDate1904());
    }

    private object EvaluateNumericSeries(DocumentNode node, Cell cell)
    {
        // The first four arguments are indexed without a check, and nodeCount only decides whether
        // the optional fifth and sixth exist.
        int nodeCount = node.Children().Count;
        // Each argument goes through ParseNumericText, and any non-double result is returned at
        // once, so the first failing argument from left to right wins.
        object value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
        if (!(value is double))
            return value;
        double rate = (double)value;

        value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
        if (!(value is double))
            return value;
        double period = (double)value;

        value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
        if (!(value is double))
            return value;
        double periods = (double)value;

        // period must lie in 1..periods inclusive; for example period 0, or period 13 with periods
        // 12, gives Num. This runs before the fourth argument is evaluated, so an error there is
        // not reported in that case.
        if (period < 1d || period > periods)
            return ErrorValue2.Num;

        value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[3], cell), Context.Document().IsDate1904());
        if (!(value is double))
            return value;
        double presentValue = (double)value;

        // Both default to zero when omitted, and a sixth argument is only read when a fifth is
        // present.
        double futureValue = 0d;
        double paymentType = 0d;
        if (nodeCount > 4)
        {
            value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[4], cell), Context.Document().IsDate1904());
            if (!(value is double))
                return value;
            futureValue = (double)value;

            if (nodeCount > 5)
            {
                value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[5], cell), Context.Document().IsDate1904());
                if (!(value is double))
                    return value;
                paymentType = (double)value;
            }
        }

        // Only negative values are rejected; any non-negative payment type is passed on unchanged.
        if (paymentType < 0d)
            return ErrorValue2.Num;

        return FinancialFunctions.InterestPayment(rate, period, periods, presentValue, futureValue, paymentType);
    }

    /// <summary>
    /// An array argument is treated as rows of arrays, whose first element is the leading value and
    /// whose remaining elements form the series handed to the root finder. A scalar argument only
    /// selects which error value to return.
    /// </summary>
    private object EvaluateArrayArgument(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        if (value is Array)
        {
            Array rows = (Array)value;
            object item = rows.GetValue(0);
            if (!(item is Array))
                return ErrorValue2.Num;

            // The leading value must parse as a number, otherwise that parse result, such as an
            // error, is the answer.
            object firstItem = FormulaHelper.ParseNumericText(((Array)item).GetValue(0), Context.Document().IsDate1904());
            if (!(firstItem is double))
                return firstItem;
            double first = (double)firstItem;

            ArrayList values = new ArrayList();
            // With more than one row, the first element of each later row is used as a column.
            // With a single row, the remaining columns of that row are used.
            if (rows.Length > 1)
            {
                for (int rowIndex = 1; rowIndex < rows.Length; rowIndex++)
                {
                    item = rows.GetValue(rowIndex);
                    // In the column layout, non-array rows and null cells are skipped and error
                    // cells end the call. Other types such as text or booleans are dropped
                    // silently because the switch keeps only Double and DateTime.
                    if (!(item is Array))
                        continue;
                    object element = ((Array)item).GetValue(0);
                    if (element == null)
                        continue;
                    if (element is ErrorValue2)
                        return element;
                    switch (Type.GetTypeCode(element.GetType()))
                    {
                        case TypeCode.Double:
                            values.Add(element);
                            break;
                        case TypeCode.DateTime:
                            // DateTime cells become serial numbers using the document's date
                            // system.
                            values.Add(FormatDetector.ToSerialDate((DateTime)element, Context.Document().IsDate1904()));
                            break;
                    }
                }
            }
            else
            {
                Array columns = (Array)rows.GetValue(0);
                for (int columnIndex = 1; columnIndex < columns.Length; columnIndex++)
                {
                    object element = columns.GetValue(columnIndex);
                    if (element == null)
                        continue;
                    // In the row layout, unlike the column layout, a value that does not parse to
                    // a double is returned as the result instead of being skipped.
                    element = FormulaHelper.ParseNumericText(element, Context.Document().IsDate1904());
                    if (!(element is double))
                        return element;
                    values.Add(element);
                }
            }

            // At least one value besides the leading one is required.
            if (values.Count < 1)
                return ErrorValue2.Num;

            double[] series = (double[])values.ToArray(typeof(double));
            // The guess defaults to 0.1, and a second argument that is not a double is ignored,
            // keeping 0.1.
            double guess = 0.1;
            if (node.Children().Count > 1)
            {
                value = EvaluateToken((DocumentNode)node.Children()[1], cell);
                if (value is double)
                    guess = (double)value;
            }
            PolynomialRootFinder rootFinder = new PolynomialRootFinder();
            // Example: rows {{-100},{60},{60}} give first = -100 and series [60, 60], so
            // FindRate(-100, [60, 60], 0.1) is called.
            return rootFinder.FindRate(first, series, guess);
        }

        if (value is ErrorValue2)
            return value;
        if (!(value is double))
            return ErrorValue2.Value;
        if (node.Children().Count <= 1)
            return ErrorValue2.Num;

        value = EvaluateToken((DocumentNode)node.Children()[1], cell);
        if (!(value is double))
        {
            if (value is ErrorValue2)
                return value;
            return ErrorValue2.Value;
        }
        if ((double)value + 1d <= double.Epsilon)
            return ErrorValue2.Value;
        return ErrorValue2.Num;
    }

    private object IsArrayOfArrays(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        // An error argument is not passed through; IsErrorValue's result for it is returned
        // instead.
        if (value is ErrorValue2)
            return FormulaUtility2.IsErrorValue((ErrorValue2)value);
        // Only jagged object[][] values are cloned; any other array or scalar gives false.
        if (value is object[][])
            return FormulaUtility2.CloneArrayReplacingNulls((object[][])value);
        return false;
    }

    private object SelectByIndex(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        if (value is ErrorValue2)
        {
            // For the seven listed codes the second argument is evaluated and returned. Any other
            // value, including an unlisted error member, is returned as is, and the second
            // argument is then never evaluated.
            switch ((ErrorValue2)value)
            {
                case ErrorValue2.Null:
                case ErrorValue2.NotAvailable:
                case ErrorValue2.Div0:
                case ErrorValue2.Name:
                case ErrorValue2.Num:
                case ErrorValue2.Ref:
                case ErrorValue2.Value:
                    argument = (DocumentNode)node.Children()[1];
                    return EvaluateToken(argument, cell);
            }
        }
        return value;
    }

    private object IsNumericOrBlank(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        // Any array gives true without its elements being inspected.
        if (value is Array)
            return true;
        if (value is ErrorValue2)
        {
            // NotAvailable is not in this list, so it gives false, as do all non-error scalars.
            switch ((ErrorValue2)value)
            {
                case ErrorValue2.Null:
                case ErrorValue2.Div0:
                case ErrorValue2.Name:
                case ErrorValue2.Num:
                case ErrorValue2.Ref:
                case ErrorValue2.Value:
                    return true;
            }
        }
        return false;
    }

    private object IsErrorCodeTwo(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        // Only NotAvailable gives true; every other error and non-error value gives false.
        if (value is ErrorValue2)
            return (ErrorValue2)value == ErrorValue2.NotAvailable;
        return false;
    }

    private object IsNumericValue(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        if (value == null)
            return false;
        // Arrays are handed to NonNullMask, whose result is returned in place of a single boolean.
        if (value is Array)
            return JaggedArrayMath.NonNullMask(value);
        // Only Double and DateTime count, so strings, including numeric text, and booleans give
        // false.
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Double:
            case TypeCode.DateTime:
                return true;
        }
        return false;
    }

    private object CountOrOne(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        // Only the first payload byte is examined, and the payload is assumed non-empty. The
        // argument is evaluated only for code 17.
        byte tokenCode = argument.Payload()[0];
        if (tokenCode == 17)
            return EvaluateToken(argument, cell);
        // This returns a boxed int child count, for example 3 for three children, while the
        // fallback returns the double 1.
        if (tokenCode == 21)
            return argument.Children().Count;
        return 1d;
    }

    private object EvaluateTypeName(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        // The function node's own name selects the operation; a null or unknown name yields null.
        string cmpToken = node.Name();
        if (cmpToken == null)
            return null;

        // The table is built on the first call and stored in the shared static so later calls skip
        // the construction.
        if (LookupTables.LookupTable081 == null)
        {
            Dictionary<string, int> cmpTokenType = new Dictionary<string, int>(8);
            cmpTokenType.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("re", 11), 0);
            cmpTokenType.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("em", 11), 1);
            cmpTokenType.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("rup", 11), 2);
            cmpTokenType.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ri", 11), 3);
            cmpTokenType.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ny", 11), 4);
            cmpTokenType.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("se", 11), 5);
            cmpTokenType.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("tp", 11), 6);
            cmpTokenType.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("reg", 11), 7);
            LookupTables.LookupTable081 = cmpTokenType;
        }

        int type;
        if (!LookupTables.LookupTable081.TryGetValue(cmpToken, out type))
            return null;

        switch (type)
        {
            case 0:
                {
                    // Errors pass through, a missing value gives false, and otherwise the result
                    // tells whether the value is a boolean.
                    if (value is ErrorValue2) return value;
                    if (value == null) return false;
                    return value is bool;
                }
            case 1:
                return ValueConverter3.BuildInverseMask(value);
            case 2:
                return ValueConverter3.BuildBooleanMask(value);
            case 3:
                // Conversions that may meet dates get the date-system flag; the mask and mapping
                // helpers do not.
                return ValueConverter3.IsEven(value, Context.Document().IsDate1904());
            case 4:
                return ValueConverter3.IsOdd(value, Context.Document().IsDate1904());
            case 5:
                return ValueConverter3.MapEnumToNumber(value);
            case 6:
                return ValueConverter3.ConvertToDouble(value, Context.Document().IsDate1904());
            case 7:
                return ValueConverter3.GetStorageSize(value);
        }
        return null;
    }

    private object IsReferenceArgument(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        // With no payload the decision rests on the evaluated value's type and the argument's
        // name. A null value gives false and a RangeBounds gives true.
        if (argument.Payload() == null || argument.Payload().Length == 0)
        {
            object branchValue = EvaluateToken(argument, cell);
            if (branchValue == null)
                return false;
            if (branchValue is string)
                return argument.Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 4);
            if (branchValue is RangeBounds)
                return true;
            return argument.Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 4);
        }

        // The listed codes decide the answer from the payload alone, without evaluating the
        // argument.
        byte tokenCode = argument.Payload()[0];
        switch (tokenCode)
        {
            case 36:
            case 37:
            case 44:
            case 45:
            case 58:
            case 59:
            case 68:
            case 69:
            case 76:
            case 77:
            case 90:
            case 91:
            case 100:
            case 101:
            case 108:
            case 109:
            case 122:
            case 123:
                return true;
            case 22:
            case 23:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 64:
            case 96:
                return false;
            case 35:
            case 67:
            case 99:
                {
                    // With no defined names the answer is false. Otherwise a 16-bit name index is
                    // read from payload bytes 1–2 and the record at index minus one is checked for
                    // bounds; for example index 1 reads the record at position 0.
                    if (Context.Sheets().DefinedNames().Count == 0)
                        return false;
                    ushort nameIndex = BitConverter.ToUInt16(argument.Payload(), 1);
                    CellRecord record = Context.Sheets().DefinedNames().GetAt(nameIndex - 1);
                    return record.GetBounds(0, 0, false) != null;
                }
        }

        // Any other code falls back to evaluating the argument and checking for a RangeBounds
        // result.
        object value = EvaluateToken(argument, cell);
        return value is RangeBounds;
    }

    private object IsBlank(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        // Only null counts as blank; an empty string or zero gives false.
        if (value == null)
            return true;
        return false;
    }
}

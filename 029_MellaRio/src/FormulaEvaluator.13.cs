using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    private object EvaluateMax(FormulaNode2 formula, Cell3 cell)
    {
        // A call must carry between 1 and 255 arguments. Otherwise a RecordException with
        // WrongArgumentCount is thrown, and its message joins the workbook's jsx() value and the
        // cell address.
        if (formula.pdj() == null || formula.pdj().Count == 0 || formula.pdj().Count > 0xff)
        {
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 3) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 3) + cell.Address());
        }

        double result = 0d;
        // isFirst stays true until a value is counted. The first counted value replaces result
        // outright, so the starting 0 never beats all-negative inputs: -4 and -9 give -4, not 0.
        bool isFirst = true;
        double number = 0d;

        for (int index = 0; index < formula.pdj().Count; index++)
        {
            FormulaNode2 argument = (FormulaNode2)formula.pdj()[index];
            object value = Evaluate(argument, cell);

            if (value == null)
                continue;

            // The first error from any argument ends the evaluation and is returned unchanged,
            // even if later arguments would be valid.
            if (value is ErrorValue2)
                return value;

            // Null rows and any item that is not a double are skipped, so text or booleans inside
            // an array never count.
            if (value is Array)
            {
                Array rows = (Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    Array row = (Array)rows.GetValue(rowIndex);
                    if (row == null)
                        continue;
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object item = row.GetValue(columnIndex);
                        if (item == null || !(item is double))
                            continue;

                        number = (double)item;
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number > result)
                        {
                            result = number;
                        }
                    }
                }
                continue;
            }

            // Non-array values are dispatched on their runtime TypeCode. Booleans are handled
            // first because their rule depends on the argument's tokens, not only on the value.
            TypeCode typeCode = Type.GetTypeCode(value.GetType());

            // A boolean counts only when the argument's pdh() token list exists and its first byte
            // passes IsLogicalToken. Otherwise it is ignored like a null.
            if (typeCode == TypeCode.Boolean)
            {
                if (argument.pdh() == null)
                    continue;
                if (!IsLogicalToken(argument.pdh()[0]))
                    continue;

                // true raises result to 1 if result is below 1 or nothing was counted yet. false
                // only lifts a negative result to 0. When false is the first value, result already
                // holds its starting 0, which becomes the answer. Examples: -3 then false gives 0,
                // and 5 then true stays 5.
                if ((bool)value)
                {
                    if (result < 1d || isFirst)
                        result = 1d;
                }
                else if (result < 0d)
                {
                    result = 0d;
                }
                isFirst = false;
                continue;
            }

            switch (typeCode)
            {
                case TypeCode.Double:
                    number = (double)value;
                    break;
                case TypeCode.DateTime:
                    // A DateTime takes part as the double that DateConverter.asia yields for it
                    // with the book model's xga() value.
                    number = (double)DateConverter.asia((DateTime)value, Context.BookModel().xga());
                    break;
                case TypeCode.String:
                    // A string makes the whole call return ErrorValue2.Value only when the
                    // argument's first token byte is 0x17. Any other string is skipped.
                    if (argument.pdh() != null && argument.pdh()[0] == 0x17)
                        return ErrorValue2.Value;
                    continue;
                // Every other type, such as an integer code or an object, is skipped without
                // affecting result or isFirst.
                default:
                    continue;
            }

            if (isFirst)
            {
                result = number;
                isFirst = false;
            }
            else if (number > result)
            {
                result = number;
            }
        }

        // No counted value yields 0. This covers all-null arguments, arguments skipped by type,
        // and empty arrays.
        if (isFirst)
            return 0d;
        return result;
    }

    /// <summary>
    /// Mirrors EvaluateMax with every comparison reversed, so it keeps the smallest counted value.
    /// Validation, skipping, error and empty-input rules are identical.
    /// </summary>
    private object EvaluateMin(FormulaNode2 formula, Cell3 cell)
    {
        if (formula.pdj() == null || formula.pdj().Count == 0 || formula.pdj().Count > 0xff)
        {
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 18) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 18) + cell.Address());
        }

        double result = 0d;
        bool isFirst = true;
        double number = 0d;

        for (int index = 0; index < formula.pdj().Count; index++)
        {
            FormulaNode2 argument = (FormulaNode2)formula.pdj()[index];
            object value = Evaluate(argument, cell);

            if (value == null)
                continue;

            if (value is ErrorValue2)
                return value;

            if (value is Array)
            {
                Array rows = (Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    Array row = (Array)rows.GetValue(rowIndex);
                    if (row == null)
                        continue;
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object item = row.GetValue(columnIndex);
                        if (item == null || !(item is double))
                            continue;

                        number = (double)item;
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number < result)
                        {
                            result = number;
                        }
                    }
                }
                continue;
            }

            TypeCode typeCode = Type.GetTypeCode(value.GetType());

            if (typeCode == TypeCode.Boolean)
            {
                if (argument.pdh() == null)
                    continue;
                if (!IsLogicalToken(argument.pdh()[0]))
                    continue;

                // true lowers result to 1 if result is above 1 or this is the first value. false
                // lowers a positive result to 0. Examples: 7 then true gives 1, and -2 then false
                // stays -2.
                if ((bool)value)
                {
                    if (result > 1d || isFirst)
                        result = 1d;
                }
                else if (result > 0d)
                {
                    result = 0d;
                }
                isFirst = false;
                continue;
            }

            switch (typeCode)
            {
                case TypeCode.Double:
                    number = (double)value;
                    break;
                case TypeCode.DateTime:
                    number = (double)DateConverter.asia((DateTime)value, Context.BookModel().xga());
                    break;
                // The same token test as in EvaluateMax decides whether a string is an error or
                // simply ignored.
                case TypeCode.String:
                    if (argument.pdh() != null && argument.pdh()[0] == 0x17)
                        return ErrorValue2.Value;
                    continue;
                default:
                    continue;
            }

            if (isFirst)
            {
                result = number;
                isFirst = false;
            }
            else if (number < result)
            {
                result = number;
            }
        }

        if (isFirst)
            return 0d;
        return result;
    }

    private object EvaluateConverted(FormulaNode2 formula, Cell3 cell)
    {
        if (formula.pdj() == null || formula.pdj().Count == 0 || formula.pdj().Count > 0xff)
        {
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 15) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 15) + cell.Address());
        }

        double result = 0d;
        bool isFirst = true;
        double number = 0d;

        for (int index = 0; index < formula.pdj().Count; index++)
        {
            FormulaNode2 argument = (FormulaNode2)formula.pdj()[index];
            object value = Evaluate(argument, cell);

            if (value == null)
                continue;

            if (value is ErrorValue2)
                return value;

            if (value is Array)
            {
                Array rows = (Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    Array row = (Array)rows.GetValue(rowIndex);
                    if (row == null)
                        continue;
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object item = row.GetValue(columnIndex);
                        // Unlike EvaluateMax, array items are never skipped for their type. Each
                        // one goes through the converter, so a single item it rejects makes the
                        // whole call return that error.
                        item = CellValueHelpers.ToDoubleValue(item, Context.BookModel().xga());
                        if (item is ErrorValue2)
                            return item;

                        number = (double)item;
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number > result)
                        {
                            result = number;
                        }
                    }
                }
                continue;
            }

            value = CellValueHelpers.ToDoubleValue(value, Context.BookModel().xga());
            if (value is ErrorValue2)
                return value;

            number = (double)value;
            if (isFirst)
            {
                result = number;
                isFirst = false;
            }
            else if (number > result)
            {
                result = number;
            }
        }

        if (isFirst)
            return 0d;
        return result;
    }

    /// <summary>
    /// Smallest-value counterpart of EvaluateConverted, with the same conversion, error and
    /// empty-input rules and &lt; in place of &gt;.
    /// </summary>
    private object EvaluateConvertedMin(FormulaNode2 formula, Cell3 cell)
    {
        if (formula.pdj() == null || formula.pdj().Count == 0 || formula.pdj().Count > 0xff)
        {
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 19) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 19) + cell.Address());
        }

        double result = 0d;
        bool isFirst = true;
        double number = 0d;

        for (int index = 0; index < formula.pdj().Count; index++)
        {
            FormulaNode2 argument = (FormulaNode2)formula.pdj()[index];
            object value = Evaluate(argument, cell);

            if (value == null)
                continue;

            if (value is ErrorValue2)
                return value;

            if (value is Array)
            {
                Array rows = (Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    Array row = (Array)rows.GetValue(rowIndex);
                    if (row == null)
                        continue;
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object item = row.GetValue(columnIndex);
                        // As in EvaluateConverted, a conversion error on any array item aborts the
                        // whole call instead of being skipped.
                        item = CellValueHelpers.ToDoubleValue(item, Context.BookModel().xga());
                        if (item is ErrorValue2)
                            return item;

                        number = (double)item;
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number < result)
                        {
                            result = number;
                        }
                    }
                }
                continue;
            }

            value = CellValueHelpers.ToDoubleValue(value, Context.BookModel().xga());
            if (value is ErrorValue2)
                return value;

            number = (double)value;
            if (isFirst)
            {
                result = number;
                isFirst = false;
            }
            else if (number < result)
            {
                result = number;
            }
        }

        // Only null arguments or empty arrays can leave isFirst set here, because every other
        // value is either converted and counted or returned as an error.
        if (isFirst)
            return 0d;
        return result;
    }

    /// <summary>
    /// Decides which leading token bytes let a boolean argument count in EvaluateMax and
    /// EvaluateMin. The nine listed byte values return true and every other byte returns false.
    /// </summary>
    private static bool IsLogicalToken(byte token)
    {
        switch (token)
        {
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 29:
            case 33:
            case 34:
                return true;
            default:
                return false;
        }
    }
}

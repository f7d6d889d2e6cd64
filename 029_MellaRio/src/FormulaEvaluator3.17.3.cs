/*
 * Spreadsheet functions for modulus, rounding to a multiple, text length and left, right and
 * middle substrings, each evaluated from a formula parse node. Every method first checks how many
 * children its node has and throws FormulaException3 carrying the sheet and cell name on a
 * mismatch, then gets each argument's value from ahxo with the same context. Numeric arguments go
 * through ValueConverter.lhl with the Context2.ahgo().abzi() setting, and text arguments through
 * ValueConverter.lhn. An error value met along the way is mostly returned as the function result
 * rather than thrown. The isByteVersion flag hands the text work to StringFunctions helpers
 * instead of plain character counting.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// The result takes the divisor's sign, not the dividend's. For example, -7 and 3 give 2, and 7
    /// and -3 give -2.
    /// </summary>
    private object EvaluateMod(SpreadsheetNode node, EvaluationContext2 context)
    {
        if (node.Children() == null || node.Children().Count != 2)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, ExcelStyle.CellsColor.b("", 10) + context.GetCell().GetWorksheet().GetName() + ExcelStyle.CellsColor.b("", 10) + context.GetCellName());
        }

        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
        object dividendValue = ahxo(argument, context);
        argument = (SpreadsheetNode)node.Children()[1];
        object divisorValue = ahxo(argument, context);

        // The divisor is checked before the dividend, so two empty arguments give the division
        // error rather than 0.
        if (divisorValue == null)
        {
            return ErrorValue3.DivisionByZero;
        }
        if (dividendValue == null)
        {
            return 0.0;
        }

        // After conversion, any value that is not a double is returned unchanged. The dividend is
        // checked first, so its problem wins when both arguments fail.
        dividendValue = ValueConverter.lhl(dividendValue, Context2.ahgo().abzi());
        divisorValue = ValueConverter.lhl(divisorValue, Context2.ahgo().abzi());
        if (!(dividendValue is double))
        {
            return dividendValue;
        }
        if (!(divisorValue is double))
        {
            return divisorValue;
        }

        double dividend = (double)dividendValue;
        double divisor = (double)divisorValue;
        // No positive double is smaller than double.Epsilon, so this test only catches a divisor
        // of exactly zero, including negative zero.
        if (Math.Abs(divisor) < double.Epsilon)
        {
            return ErrorValue3.DivisionByZero;
        }
        if (Math.Abs(dividend) < double.Epsilon)
        {
            return 0.0;
        }

        // The C# remainder keeps the dividend's sign. When the signs differ, adding the divisor
        // moves the result onto the divisor's side: -7 % 3 = -1, and -1 + 3 = 2.
        double result = dividend % divisor;
        if (result != 0.0 && Math.Sign(dividend) != Math.Sign(divisor))
        {
            result += divisor;
        }
        return result;
    }

    /// <summary>
    /// Rounds the first argument to the nearest multiple of the second. Both arguments must share a
    /// sign unless one of them is zero.
    /// </summary>
    private object EvaluateMRound(SpreadsheetNode node, EvaluationContext2 context)
    {
        if (node.Children() == null || node.Children().Count != 2)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, ExcelStyle.CellsColor.b("GNHJKGQOVRPrS|\fqo{", 18) + context.GetCell().GetWorksheet().GetName() + ExcelStyle.CellsColor.b("GNHJKGQOVRPrS|\fqo{", 18) + context.GetCellName());
        }

        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
        object numberValue = ahxo(argument, context);
        numberValue = ValueConverter.lhl(numberValue, Context2.ahgo().abzi());
        // Error values are returned before the later casts to double.
        if (numberValue is ErrorValue3)
        {
            return numberValue;
        }

        argument = (SpreadsheetNode)node.Children()[1];
        object multipleValue = ValueConverter.lhl(ahxo(argument, context), Context2.ahgo().abzi());
        if (multipleValue is ErrorValue3)
        {
            return multipleValue;
        }

        double number = (double)numberValue;
        double multiple = (double)multipleValue;
        // A zero number or a zero multiple gives 0 before the sign test, so MROUND(-5, 0) returns
        // 0 rather than an error.
        if (number == 0.0)
        {
            return 0.0;
        }
        if (multiple == 0.0)
        {
            return 0.0;
        }
        if (number * multiple < 0.0)
        {
            return ErrorValue3.Number;
        }

        // Both values share a sign here, so the quotient is positive, and the int cast truncates
        // the quotient plus 0.5, which rounds halves upward. For example, 7 and 3 give 2.83, which
        // becomes 2 and then 6. Likewise 7.5 and 3 give 3.0, which becomes 9, and -7 and -3 give
        // -6.
        int count = (int)(number / multiple + 0.5);
        return multiple * count;
    }

    private object EvaluateWithHelper(SpreadsheetNode node, EvaluationContext2 context)
    {
        // A new FormulaHelper is built on each call from this evaluator and Context2, and the
        // whole node is handed to it.
        FormulaHelper helper = new FormulaHelper(this, Context2);
        return helper.aflj(node, context);
    }

    /// <summary>
    /// Returns the length of the argument's text: the character count, or the StringFunctions.afmw
    /// count when isByteVersion is set. An empty argument gives 0.
    /// </summary>
    private object EvaluateArrayValues(SpreadsheetNode node, EvaluationContext2 context, bool isByteVersion)
    {
        if (node.Children() == null || node.Children().Count != 1)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, ExcelStyle.CellsColor.b("惛揫", 18) + context.GetCell().GetWorksheet().GetName() + ExcelStyle.CellsColor.b("惛揫", 18) + context.GetCellName());
        }

        object value = ahxo((SpreadsheetNode)node.Children()[0], context);
        if (value == null)
        {
            return 0.0;
        }
        if (value is ErrorValue3)
        {
            return value;
        }

        // An array argument produces a jagged array of the same shape holding one length per cell,
        // with empty cells counted as 0.
        if (value is Array)
        {
            Array rows = (Array)value;
            object[][] lengths = new object[rows.Length][];
            for (int row = 0; row < rows.Length; row++)
            {
                Array cells = (Array)rows.GetValue(row);
                // A null row is skipped, which leaves a null entry at that position in the result.
                if (cells == null)
                {
                    continue;
                }

                lengths[row] = new object[cells.Length];
                for (int column = 0; column < cells.Length; column++)
                {
                    object cell = cells.GetValue(column);
                    if (cell == null)
                    {
                        lengths[row][column] = 0.0;
                    }
                    else if (isByteVersion)
                    {
                        lengths[row][column] = (double)StringFunctions.afmw(cell.ToString());
                    }
                    else
                    {
                        lengths[row][column] = (double)cell.ToString().Length;
                    }
                }
            }
            return lengths;
        }

        // A DateTime is first passed through DateConverter.anfe, so its length is that of the
        // converted value's string.
        if (value is DateTime)
        {
            value = DateConverter.anfe((DateTime)value, Context2.ahgo().abzi());
        }

        string text = value.ToString();
        if (isByteVersion)
        {
            return (double)StringFunctions.afmw(text);
        }
        return (double)text.Length;
    }

    /// <summary>
    /// LEFT-style extraction. With one argument it returns the first character. With two arguments
    /// it returns the first count characters, or the whole text when count reaches its length.
    /// </summary>
    private object EvaluateLeft(SpreadsheetNode node, EvaluationContext2 context, bool isByteVersion)
    {
        if (node.Children() == null || (node.Children().Count != 1 && node.Children().Count != 2))
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, ExcelStyle.CellsColor.b("", 4) + context.GetCell().GetWorksheet().GetName() + ExcelStyle.CellsColor.b("", 4) + context.GetCellName());
        }

        int argumentCount = node.Children().Count;
        if (argumentCount == 1)
        {
            object value = ahxo((SpreadsheetNode)node.Children()[0], context);
            value = ValueConverter.lhn(value);
            if (value is ErrorValue3)
            {
                return value;
            }

            string singleText = value.ToString();
            // The byte path replaces the one-character rule entirely.
            if (isByteVersion)
            {
                return StringFunctions.afmx(singleText);
            }
            if (singleText.Length <= 0)
            {
                return "";
            }
            return singleText.Substring(0, 1);
        }

        object source = ahxo((SpreadsheetNode)node.Children()[0], context);
        source = ValueConverter.lhn(source);
        if (source is ErrorValue3)
        {
            return source;
        }

        object lengthValue = ahxo((SpreadsheetNode)node.Children()[1], context);
        lengthValue = ValueConverter.lhl(lengthValue, Context2.ahgo().abzi());
        if (lengthValue is ErrorValue3)
        {
            return lengthValue;
        }

        string text = source.ToString();
        // The byte path below gets the count before the negative check, so StringFunctions.afmx
        // decides how negative counts behave there.
        int count = (int)NumberConverter.aown(lengthValue);
        if (isByteVersion)
        {
            return StringFunctions.afmx(text, count);
        }
        // A negative count gives the value error. For example, "abcdef" with 3 gives "abc", and
        // with 10 gives the whole string.
        if (count < 0)
        {
            return ErrorValue3.Value;
        }
        if (count >= text.Length)
        {
            return text;
        }
        return text.Substring(0, count);
    }

    /// <summary>
    /// Mirror of EvaluateLeft that takes characters from the end of the text. With one argument it
    /// returns the last character.
    /// </summary>
    private object EvaluateRight(SpreadsheetNode node, EvaluationContext2 context, bool isByteVersion)
    {
        if (node.Children() == null || (node.Children().Count != 1 && node.Children().Count != 2))
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, ExcelStyle.CellsColor.b("", 1) + context.GetCell().GetWorksheet().GetName() + ExcelStyle.CellsColor.b("", 1) + context.GetCellName());
        }

        int argumentCount = node.Children().Count;
        if (argumentCount == 1)
        {
            object value = ahxo((SpreadsheetNode)node.Children()[0], context);
            value = ValueConverter.lhn(value);
            if (value is ErrorValue3)
            {
                return value;
            }

            string singleText = value.ToString();
            if (isByteVersion)
            {
                return StringFunctions.afmv(singleText);
            }
            if (singleText.Length <= 0)
            {
                return "";
            }
            return singleText.Substring(singleText.Length - 1, 1);
        }

        object source = ahxo((SpreadsheetNode)node.Children()[0], context);
        source = ValueConverter.lhn(source);
        if (source is ErrorValue3)
        {
            return source;
        }

        string text = (string)source;
        object lengthValue = ahxo((SpreadsheetNode)node.Children()[1], context);
        lengthValue = ValueConverter.lhl(lengthValue, Context2.ahgo().abzi());
        if (lengthValue is ErrorValue3)
        {
            return lengthValue;
        }

        // As in EvaluateLeft, the byte path receives the count unchecked.
        int count = (int)NumberConverter.aown(lengthValue);
        if (isByteVersion)
        {
            return StringFunctions.afmv(text, count);
        }
        if (count < 0)
        {
            return ErrorValue3.Value;
        }
        if (count >= text.Length)
        {
            return text;
        }
        // The substring starts count characters before the end. For example, "abcdef" with 2 gives
        // Substring(4, 2), which is "ef".
        return text.Substring(text.Length - count, count);
    }

    /// <summary>
    /// MID-style extraction with a 1-based start position and a character count.
    /// </summary>
    private object EvaluateMid(SpreadsheetNode node, EvaluationContext2 context, bool isByteVersion)
    {
        if (node.Children() == null || node.Children().Count != 3)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, ExcelStyle.CellsColor.b("鄉酑", 18) + context.GetCell().GetWorksheet().GetName() + ExcelStyle.CellsColor.b("鄉酑", 18) + context.GetCellName());
        }

        object source = ahxo((SpreadsheetNode)node.Children()[0], context);
        object startValue = ahxo((SpreadsheetNode)node.Children()[1], context);
        object lengthValue = ahxo((SpreadsheetNode)node.Children()[2], context);

        // Empty start or length arguments are rejected before the source is looked at, and an
        // empty source gives an empty string.
        if (startValue == null || lengthValue == null)
        {
            return ErrorValue3.Value;
        }
        if (source == null)
        {
            return "";
        }
        if (source is ErrorValue3)
        {
            return source;
        }

        string text;
        // Boolean sources are turned into text through ExcelStyle.CellsColor.b rather than
        // bool.ToString.
        if (Type.GetTypeCode(source.GetType()) == TypeCode.Boolean)
        {
            text = (bool)source ? ExcelStyle.CellsColor.b("", 18) : ExcelStyle.CellsColor.b("", 18);
        }
        else if (source is Array)
        {
            Array values = (Array)source;
            // Only an array of one row holding one cell is accepted, and that single cell's value
            // becomes the text.
            if (values.Length > 1)
            {
                return ErrorValue3.Value;
            }
            values = (Array)values.GetValue(0);
            if (values.Length > 1)
            {
                return ErrorValue3.Value;
            }

            object first = values.GetValue(0);
            if (first == null)
            {
                return "";
            }
            if (first is bool)
            {
                text = (bool)first ? ExcelStyle.CellsColor.b("", 18) : ExcelStyle.CellsColor.b("", 18);
            }
            else
            {
                text = first.ToString();
            }
        }
        else
        {
            text = source.ToString();
        }

        startValue = ValueConverter.lhl(startValue, Context2.ahgo().abzi());
        if (!(startValue is double))
        {
            return startValue;
        }
        // The start value is converted and checked before the length, so a bad start wins over a
        // bad length. The start is turned into a 0-based index, and any start below 1 gives the
        // value error.
        int startIndex = (int)NumberConverter.aown(startValue) - 1;
        if (startIndex < 0)
        {
            return ErrorValue3.Value;
        }

        lengthValue = ValueConverter.lhl(lengthValue, Context2.ahgo().abzi());
        if (!(lengthValue is double))
        {
            return lengthValue;
        }
        int count = (int)NumberConverter.aown(lengthValue);

        if (isByteVersion)
        {
            // The byte helper takes the 1-based start again, hence startIndex + 1.
            return StringFunctions.afmv(text, startIndex + 1, count);
        }
        if (count < 0)
        {
            return ErrorValue3.Value;
        }
        // A start past the end gives an empty string, and a length that overruns the text is cut
        // back. For example, "abcdef" with 3 and 2 gives "cd", with 5 and 10 gives "ef", and with
        // 7 and 1 gives "".
        if (startIndex >= text.Length)
        {
            return "";
        }
        if (count + startIndex > text.Length)
        {
            return text.Substring(startIndex);
        }
        return text.Substring(startIndex, count);
    }
}

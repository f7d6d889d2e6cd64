/*
 * Evaluates a set of spreadsheet math and trigonometry functions for the formula evaluator: a
 * ceiling to a multiple, an all-arguments-true test, an average, and six trigonometric and
 * hyperbolic functions. Each method takes a function node and an evaluation context, evaluates its
 * child nodes through ahxo, and passes scalar results through ValueConverter.lhl with a setting
 * read from Context2 before doing any arithmetic. An ErrorValue3 found in an argument becomes the
 * function's result rather than being thrown. A wrong number of children throws FormulaException3,
 * whose message carries the worksheet and cell name. The average reads and resets the shared
 * cursor field, so its count depends on that field's value each time an argument is added.
 */
using System;

/// <summary>
/// Formula Calculator
/// </summary>
internal partial class FormulaEvaluator3
{
    #region Difinition

    #region Math_Trig

    /// <summary>
    /// Rounds the first argument up to a multiple of the second. Each argument is evaluated,
    /// converted and checked for an error before it is unboxed as a double, and a null argument
    /// ends the call with 0. For example, 4.3 and 0.5 give Ceiling(8.6) = 9, and the result is 4.5.
    /// </summary>
    private object EvaluateCeiling( SpreadsheetNode node, EvaluationContext2 context )
    {
        object lValue = null;
        object lValue2 = null;
        double lValue3 = 0.0;
        double lValue4 = 0.0;

        if (node.Children().Count == 2)
        {
            lValue = ahxo(( SpreadsheetNode )node.Children()[0], context);
            if (lValue == null)
                return 0d;

            lValue = ValueConverter.lhl(lValue, Context2.ahgo().abzi());

            if (lValue is ErrorValue3)
                return lValue;
            lValue4 = (double)lValue;

            lValue2 = ahxo(( SpreadsheetNode )node.Children()[1], context);
            if (lValue2 == null)
                return 0d;

            lValue2 = ValueConverter.lhl(lValue2, Context2.ahgo().abzi());

            if (lValue2 is ErrorValue3)
                return lValue2;
            lValue3 = (double)lValue2;
            // If either value is zero, this block is skipped and the method falls through to
            // return 0.
            if (lValue4 != 0 && lValue3 != 0)
            {
                double aMulValue = Math.Ceiling(lValue4 / lValue3);
                // A negative quotient means the signs differ. For example, -4.3 and 0.5 give
                // Ceiling(-8.6) = -8, which returns the Number error. A quotient between -1 and 0
                // rounds up to -0.0, which is not below zero, so it passes this check.
                if (aMulValue < 0)
                {
                    return ErrorValue3.Number;
                }
                return aMulValue * lValue3;
            }
        }
        else
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16) + context.GetCellName());
        return 0d;
    }
    /// <summary>
    /// Returns true only if every counted argument is nonzero or true. It accepts 1 to 30
    /// arguments, and it returns the Value error when no argument is counted at all.
    /// </summary>
    private object EvaluateArrayValues( SpreadsheetNode node, EvaluationContext2 context )
    {
        int lInt32_ = 0;
        object lValue = null;
        bool lBoolean_ = true;
        int lInt32_2 = 0;
        SpreadsheetNode expression = null;

        if (node.Children().Count == 0 || node.Children().Count > 30)
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17) + context.GetCellName());

        for (lInt32_2 = 0; lInt32_2 < node.Children().Count; lInt32_2++)
        {
            expression = ( SpreadsheetNode )node.Children()[lInt32_2];
            lValue = ahxo(expression, context);

            // A null value whose node starts with token 22 makes the result false and is counted.
            // Any other null argument is skipped without being counted.
            if (lValue == null)
            {
                if (expression.Payload()[0] == 22)
                {
                    lBoolean_ = false;
                    ++lInt32_;
                }
                continue;
            }
            // Errors are checked before the false shortcut, so an error argument is still returned
            // after the result has turned false.
            if (lValue is ErrorValue3)
                return lValue;
            // Once the result is false, later scalar or array arguments are only counted, and
            // their contents (including errors inside arrays) are not examined.
            if (!lBoolean_)
            {
                ++lInt32_;
                continue;
            }

            switch (Type.GetTypeCode(lValue.GetType()))
            {
                case TypeCode.Boolean:
                    if (!(bool)lValue)
                        lBoolean_ = false;
                    ++lInt32_;
                    continue;

                case TypeCode.Int32:
                    if ((int)lValue == 0)
                        lBoolean_ = false;
                    ++lInt32_;
                    continue;

                case TypeCode.Double:
                    if ((double)lValue == 0.0)
                        lBoolean_ = false;
                    ++lInt32_;
                    continue;

                // A date is counted but never changes the result.
                case TypeCode.DateTime:
                    ++lInt32_;
                    continue;

                // Text is skipped without counting when the node's first token is 34 or
                // ValueConverter.lhk accepts that token. Any other text returns the Value error.
                // For example, an argument list made only of skipped text yields the Value error
                // at the end.
                case TypeCode.String:
                    if (expression.Payload()[0] == 34 || ValueConverter.lhk(expression.Payload()[0]))
                        continue;
                    return ErrorValue3.Value;
            }

            // An array argument is read as rows of inner arrays, and null rows and null cells are
            // skipped. Only boolean, int and double cells take part, and the argument counts once
            // if at least one such cell was read. Errors are returned as they are met.
            if (lValue is System.Array)
            {
                System.Array array1 = (System.Array)lValue;
                bool lBoolean_2 = false;
                for (int index2 = 0; index2 < array1.Length; ++index2)
                {
                    System.Array array2 = (System.Array)array1.GetValue(index2);
                    if (array2 == null)
                        continue;
                    for (int index3 = 0; index3 < array2.Length; ++index3)
                    {
                        object lValue3 = array2.GetValue(index3);
                        if (lValue3 == null)
                            continue;
                        if (lValue3 is ErrorValue3)
                            return lValue3;
                        // After a cell turns the result false, the remaining cells are skipped,
                        // but lBoolean_2 is already set, so the array still counts.
                        if (!lBoolean_)
                            continue;
                        switch (Type.GetTypeCode(lValue3.GetType()))
                        {
                            case TypeCode.Boolean:
                                if (!(bool)lValue3)
                                    lBoolean_ = false;
                                lBoolean_2 = true;
                                break;

                            case TypeCode.Int32:
                                if ((int)lValue3 == 0)
                                    lBoolean_ = false;
                                lBoolean_2 = true;
                                break;

                            case TypeCode.Double:
                                if ((double)lValue3 == 0.0)
                                    lBoolean_ = false;
                                lBoolean_2 = true;
                                break;
                        }
                    }
                }
                if (lBoolean_2)
                    ++lInt32_;
            }
        }
        if (lInt32_ != 0)
            return lBoolean_;
        return ErrorValue3.Value;
    }
    /// <summary>
    /// Sums the numeric values of all children and divides by how many were counted. Null results
    /// are skipped. If nothing is counted, it returns DivisionByZero instead of dividing, and with
    /// no children at all it throws.
    /// </summary>
    private object EvaluateAverage( SpreadsheetNode node, EvaluationContext2 context )
    {
        double lDouble_ = 0.0;
        bool lBoolean_ = true;
        int lInt32_ = 0;
        int lInt32_2 = 0;
        SpreadsheetNode exlist = null;
        System.Array array1 = null;
        int index = 0;
        System.Array array2 = null;
        int index2 = 0;
        object lValue = null;
        object lItem = null;
        TypeCode lTypeCode_ = TypeCode.Empty;
        if (node.Children().Count != 0)
        {
            lDouble_ = 0.0;
            lInt32_ = 0;
            lInt32_2 = 0;
            while (lInt32_2 < node.Children().Count)
            {
                exlist = ( SpreadsheetNode )node.Children()[lInt32_2];
                lValue = ahxo(exlist, context);
                ++lInt32_2;

                // This continue also skips the cursor reset below, so cursor keeps its value for
                // the next argument.
                if (lValue == null)
                    continue;

                // Array cells add to the sum only when they are double or DateTime, with a date
                // first converted through DateConverter.anfe. Boolean, int and text cells are
                // silently ignored. For example, the value 2 and an array holding 4.0 and "x" give
                // 6 / 2 = 3.
                if (lValue is System.Array)
                {
                    array1 = (System.Array)lValue;
                    for (index = 0; index < array1.Length; ++index)
                    {
                        array2 = (System.Array)array1.GetValue(index);
                        for (index2 = 0; index2 < array2.Length; ++index2)
                        {
                            lItem = array2.GetValue(index2);
                            if (lItem == null)
                                continue;
                            if (lItem is ErrorValue3)
                                return lItem;
                            lTypeCode_ = Type.GetTypeCode(lItem.GetType());
                            switch (lTypeCode_)
                            {
                                case TypeCode.Double:
                                    lDouble_ += (double)lItem;
                                    ++lInt32_;
                                    break;

                                case TypeCode.DateTime:
                                    lDouble_ += DateConverter.anfe((DateTime)lItem, Context2.ahgo().abzi());
                                    ++lInt32_;
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    if (lValue is ErrorValue3)
                        return lValue;
                    lBoolean_ = true;
                    // The third argument to lhl is false when the child's first payload byte is
                    // 11, 23, 29, 33 or 34, and true otherwise or when there is no payload.
                    if (exlist.Payload() != null)
                    {
                        byte lToken = exlist.Payload()[0];
                        if (lToken == 11 || lToken == 23 || lToken == 29 || lToken == 33 || lToken == 34)
                            lBoolean_ = false;
                    }
                    lValue = ValueConverter.lhl(Context2, lValue, lBoolean_);
                    if (lValue is ErrorValue3)
                        return lValue;
                    lDouble_ += (double)lValue;
                    // A scalar adds cursor + 1 to the count, which is 1 whenever cursor is 0, and
                    // cursor is then reset before the next argument.
                    lInt32_ += cursor + 1;
                }
                cursor = 0;
            }
            if (lInt32_ != 0)
            {
                lDouble_ /= lInt32_;
                // Cursor is cleared again before returning, so the next caller starts from zero.
                cursor = 0;
                return lDouble_;
            }
            return ErrorValue3.DivisionByZero;
        }
        throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17) + context.GetCellName());
    }
    /// <summary>
    /// Returns the cosine of the single argument, read in radians by Math.Cos. Any converted value
    /// that is not a double, such as an error, is returned unchanged.
    /// </summary>
    private object EvaluateCos( SpreadsheetNode node, EvaluationContext2 context )
    {
        object lValue = null;
        SpreadsheetNode expression;
        if (node.Children().Count == 1)
        {
            expression = ( SpreadsheetNode )node.Children()[0];
            lValue = ValueConverter.lhl(ahxo(expression, context), Context2.ahgo().abzi());
            if (!(lValue is double))
                return lValue;
            return Math.Cos((double)lValue);
        }
        throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17) + context.GetCellName());
    }
    /// <summary>
    /// Works the same way as the cosine, but with Math.Sin. Any result that is not a double is
    /// passed through, and any child count other than one throws.
    /// </summary>
    private object EvaluateSin( SpreadsheetNode node, EvaluationContext2 context )
    {
        object lValue = null;
        SpreadsheetNode expression;
        if (node.Children().Count == 1)
        {
            expression = ( SpreadsheetNode )node.Children()[0];
            lValue = ValueConverter.lhl(ahxo(expression, context), Context2.ahgo().abzi());
            if (!(lValue is double))
                return lValue;
            return Math.Sin((double)lValue);
        }
        throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12) + context.GetCellName());
    }
    /// <summary>
    /// Returns the arccosine in radians, from 0 to pi. Inputs outside [-1, 1] return the Number
    /// error; for example, 1.5 gives that error, while -1 gives pi.
    /// </summary>
    private object EvaluateAcos( SpreadsheetNode node, EvaluationContext2 context )
    {
        double lAngle = 0.0;
        object lValue = null;
        SpreadsheetNode expression;
        if (node.Children().Count == 1)
        {
            expression = ( SpreadsheetNode )node.Children()[0];
            lValue = ValueConverter.lhl(ahxo(expression, context), Context2.ahgo().abzi());
            if (!(lValue is double))
                return lValue;
            lAngle = (double)lValue;
            if (Math.Abs(lAngle) > 1)
                return ErrorValue3.Number;
            return Math.Acos(lAngle);
        }
        else
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12) + context.GetCellName());
    }
    /// <summary>
    /// Returns the arcsine in radians, from -pi/2 to pi/2. The two separate bounds checks reject
    /// any value above 1 or below -1 with the Number error.
    /// </summary>
    private object EvaluateAsin( SpreadsheetNode node, EvaluationContext2 context )
    {
        object lValue = null;
        double lAngle = 0.0;
        SpreadsheetNode expression = null;
        if (node.Children().Count == 1)
        {
            expression = ( SpreadsheetNode )node.Children()[0];
            lValue = ValueConverter.lhl(ahxo(expression, context), Context2.ahgo().abzi());
            if (!(lValue is double))
                return lValue;
            lAngle = (double)lValue;
            if (lAngle > 1)
                return ErrorValue3.Number;
            if (lAngle < -1)
                return ErrorValue3.Number;
            return Math.Asin((double)lValue);
        }
        else
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6) + context.GetCellName());
    }
    /// <summary>
    /// Returns the hyperbolic sine when the converted argument is a double. Otherwise, the
    /// converted value reaches the final return unchanged.
    /// </summary>
    private object EvaluateSinh( SpreadsheetNode node, EvaluationContext2 context )
    {
        object lValue = null;
        SpreadsheetNode expression = null;

        if (node.Children().Count == 1)
        {
            expression = ( SpreadsheetNode )node.Children()[0];
            lValue = ValueConverter.lhl(ahxo(expression, context), Context2.ahgo().abzi());
            if (lValue is double)
                return Math.Sinh((double)lValue);
        }
        else
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18) + context.GetCellName());
        return  lValue;
    }
    /// <summary>
    /// Returns the hyperbolic cosine of a double argument, and returns any other converted value as
    /// is. Any child count other than one throws.
    /// </summary>
    private object EvaluateCosh( SpreadsheetNode node, EvaluationContext2 context )
    {
        object lValue = null;
        SpreadsheetNode expression;

        if (node.Children().Count == 1)
        {
            expression = ( SpreadsheetNode )node.Children()[0];
            lValue = ValueConverter.lhl(ahxo(expression, context), Context2.ahgo().abzi());
            if (lValue is double)
                return Math.Cosh((double)lValue);
            else
            {
                return lValue;
            }
        }
        throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9) + context.GetCellName());
    }

    #endregion Math_Trig
    #endregion
}

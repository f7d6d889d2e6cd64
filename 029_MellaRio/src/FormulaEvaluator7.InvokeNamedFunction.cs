/*
 * Evaluates several spreadsheet formula functions by resolving each child node of f against the
 * current cell, coercing the results to numbers or strings, and passing them to math, financial or
 * engineering helpers. In the methods with an argument loop, an ErrorValue2 from resolving or
 * coercing an argument is returned at once, so the first failing argument wins and later ones are
 * not evaluated. Most null argument values are replaced by defaults before the call. Where one
 * method serves more than one function, f.Name() picks the target, and a null or unmatched name
 * yields null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator7
{
    /// <summary>
    /// Flattens every argument through CollectValuesWithFlags, which receives the four option flags
    /// and the workbook's 1904 date setting, then dispatches on the function name to a statistic
    /// over the whole list. Arguments are gathered before the name is checked, so an argument error
    /// is returned even when the name would not match.
    /// </summary>
    private object InvokeNamedFunction(DocumentNode f, Cell cell, bool option1, bool option2, bool option3, bool option4)
    {
        object value = null;
        ArrayList values = new ArrayList();
        for (int i = 0; i < f.Children().Count; i++)
        {
            value = ResolveValue((DocumentNode)f.Children()[i], cell);
            // CollectValuesWithFlags appends to values and returns a result that is only checked
            // for ErrorValue2 here; the unboxing cast below requires each collected entry to be a
            // boxed double.
            value = FormulaHelper.CollectValuesWithFlags(values, value, cell, option1, option2, option3, option4, Context.Document().IsDate1904(), false);
            if (value is ErrorValue2)
            {
                return value;
            }
        }
        double[] array = new double[values.Count];
        for (int num = 0; num < values.Count; num++)
        {
            array[num] = (double)values[num];
        }
        string name = f.Name();
        if (name == null)
        {
            return null;
        }
        // The name-to-index table is built on the first call and stored in the shared
        // LookupTables.LookupTable060 field, so later calls only do the TryGetValue lookup.
        if (LookupTables.LookupTable060 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(13);
            table.Add(RecordTableEnumerator.b("", 10), 0);
            table.Add(RecordTableEnumerator.b("", 10), 1);
            table.Add(RecordTableEnumerator.b("", 10), 2);
            table.Add(RecordTableEnumerator.b("", 10), 3);
            table.Add(RecordTableEnumerator.b("", 10), 4);
            table.Add(RecordTableEnumerator.b("", 10), 5);
            table.Add(RecordTableEnumerator.b("", 10), 6);
            table.Add(RecordTableEnumerator.b("", 10), 7);
            table.Add(RecordTableEnumerator.b("", 10), 8);
            table.Add(RecordTableEnumerator.b("", 10), 9);
            table.Add(RecordTableEnumerator.b("", 10), 10);
            table.Add(RecordTableEnumerator.b("", 10), 11);
            table.Add(RecordTableEnumerator.b("", 10), 12);
            LookupTables.LookupTable060 = table;
        }
        int index;
        if (!LookupTables.LookupTable060.TryGetValue(name, out index))
        {
            return null;
        }
        // Indices 9 and 10 both give SampleVariance, and 11 and 12 both give PopulationVariance,
        // so the thirteen keys lead to eleven distinct computations.
        switch (index)
        {
            case 0:
                return DistributionMath.AverageDeviation(array);
            case 1:
                return DistributionMath.SumSquaredDeviations(array);
            case 2:
                return DistributionMath.HarmonicMean(array);
            case 3:
                return DistributionMath.Kurtosis(array);
            case 4:
                {
                    // The int cast truncates toward zero, so a value of 2.9 contributes 2 to
                    // MultinomialCoefficient.
                    int[] counts = new int[array.Length];
                    for (int num2 = 0; num2 < counts.Length; num2++)
                    {
                        counts[num2] = (int)array[num2];
                    }
                    return MathFunctions2.MultinomialCoefficient(counts);
                }
            case 5:
                return DistributionMath.Skewness(array);
            case 6:
                return DistributionMath.SampleStandardDeviation(array);
            case 7:
                return DistributionMath.PopulationStandardDeviation(array);
            case 8:
                return MathFunctions2.SumOfSquares(array);
            case 9:
            case 10:
                return DistributionMath.SampleVariance(array);
            case 11:
            case 12:
                return DistributionMath.PopulationVariance(array);
        }
        return null;
    }
    /// <summary>
    /// Reads the first five children as numbers, with null counting as 0, then an optional sixth
    /// argument as the factor (default 2.0) and an optional seventh as a flag (default false), and
    /// passes all seven to VariableDecliningBalance. At least five children are required because
    /// they are indexed directly.
    /// </summary>
    private object EvaluateFiveValueCall(DocumentNode f, Cell cell)
    {
        object value = null;
        object number = null;
        double factor = 2.0;
        object optional = null;
        bool flag = false;
        double[] array = new double[5];
        int num = 0;
        for (num = 0; num < 5; num++)
        {
            value = ResolveValue((DocumentNode)f.Children()[num], cell);
            if (value == null)
            {
                array[num] = 0.0;
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            number = FormulaHelper.CoerceToNumber(Context, value, false);
            if (number is ErrorValue2)
            {
                return number;
            }
            array[num] = (double)number;
        }
        if (f.Children().Count > 5)
        {
            // The sixth argument goes through EvaluateOptionalArgument rather than CoerceToNumber;
            // a non-error result is unboxed as a double.
            optional = EvaluateOptionalArgument((DocumentNode)f.Children()[5], cell);
            if (optional is ErrorValue2)
            {
                return optional;
            }
            factor = (double)optional;
        }
        if (f.Children().Count > 6)
        {
            object switchValue = ResolveValue((DocumentNode)f.Children()[6], cell);
            // ToBooleanValue receives the 1904 date setting; once the result is not an error it is
            // unboxed as bool.
            switchValue = FormulaHelper.ToBooleanValue(switchValue, Context.Document().IsDate1904());
            if (switchValue is ErrorValue2)
            {
                return switchValue;
            }
            flag = (bool)switchValue;
        }
        return FinancialFunctions.VariableDecliningBalance(array[0], array[1], array[2], array[3], array[4], factor, flag);
    }
    /// <summary>
    /// Coerces every child to a number and passes the first five to FixedDecliningBalance. A null
    /// argument becomes 0, except the fifth, which becomes 12.0.
    /// </summary>
    private object EvaluateFourValueCall(DocumentNode f, Cell cell)
    {
        object value = null;
        object number = null;
        double[] array = new double[f.Children().Count];
        for (int i = 0; i < f.Children().Count; i++)
        {
            value = ResolveValue((DocumentNode)f.Children()[i], cell);
            if (value == null)
            {
                array[i] = 0.0;
                if (i == 4)
                {
                    array[i] = 12.0;
                }
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            number = FormulaHelper.CoerceToNumber(Context, value, false);
            if (number is ErrorValue2)
            {
                return number;
            }
            array[i] = (double)number;
        }
        double num = array[0];
        double num2 = array[1];
        double num3 = array[2];
        double num4 = array[3];
        // The fifth value defaults to 12.0 when absent as well as when null: with four arguments
        // array.Length is 4, so num5 stays 12.0; with five and the fifth resolving to 7, num5 is
        // 7. Values after the fifth are coerced but not used.
        double num5 = 12.0;
        if (array.Length > 4)
        {
            num5 = array[4];
        }
        return FinancialFunctions.FixedDecliningBalance(num, num2, num3, num4, num5);
    }
    /// <summary>
    /// Coerces the first two children to numbers (null as 0) and passes them to MakeComplex
    /// together with a string operand, which is the RecordTableEnumerator.b result unless a
    /// non-null third argument supplies its ToString() text.
    /// </summary>
    private object EvaluateTextCall(DocumentNode f, Cell cell)
    {
        object value = null;
        object number = null;
        object obj2 = null;
        double[] array = new double[2];
        int i = 0;
        for (i = 0; i < 2; i++)
        {
            value = ResolveValue((DocumentNode)f.Children()[i], cell);
            if (value == null)
            {
                array[i] = 0.0;
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            number = FormulaHelper.CoerceToNumber(Context, value, false);
            if (number is ErrorValue2)
            {
                return number;
            }
            array[i] = (double)number;
        }
        string operator_ = RecordTableEnumerator.b("", 1);
        if (f.Children().Count <= 2)
        {
            return EngineeringFunctions.MakeComplex(array[0], array[1], operator_);
        }
        // An absent or null third argument keeps the default operand, so all three return paths
        // reach the same MakeComplex call.
        obj2 = ResolveValue((DocumentNode)f.Children()[2], cell);
        if (obj2 == null)
        {
            return EngineeringFunctions.MakeComplex(array[0], array[1], operator_);
        }
        if (obj2 is ErrorValue2)
        {
            return obj2;
        }
        operator_ = obj2.ToString();
        return EngineeringFunctions.MakeComplex(array[0], array[1], operator_);
    }
    /// <summary>
    /// Takes three children: the first coerced to a number, the second and third as their
    /// ToString() text, and passes them to ConvertUnits.
    /// </summary>
    private object EvaluateTwoArgTextCall(DocumentNode f, Cell cell)
    {
        object value = null;
        double num = 0.0;
        string text = null;
        string text2 = null;
        value = ResolveValue((DocumentNode)f.Children()[0], cell);
        // The resolved value goes straight into CoerceToNumber without its own error check; only
        // the coerced result is tested.
        value = FormulaHelper.CoerceToNumber(Context, value, false);
        if (value is ErrorValue2)
        {
            return value;
        }
        num = (double)value;
        value = ResolveValue((DocumentNode)f.Children()[1], cell);
        if (value is ErrorValue2)
        {
            return value;
        }
        text = value.ToString();
        value = ResolveValue((DocumentNode)f.Children()[2], cell);
        if (value is ErrorValue2)
        {
            return value;
        }
        text2 = value.ToString();
        return EngineeringFunctions.ConvertUnits(num, text, text2);
    }
    /// <summary>
    /// Coerces every child to a number and, depending on f.Name(), calls OddFirstPeriodPrice or
    /// DiscountedPrice, converting the leading values to dates through ToDateTimeValue with the
    /// 1904 setting.
    /// </summary>
    private object EvaluateOptionalArgsCall(DocumentNode f, Cell cell)
    {
        object value = null;
        object number = null;
        string text = null;
        string text2 = null;
        double[] array = new double[f.Children().Count];
        for (int i = 0; i < f.Children().Count; i++)
        {
            value = ResolveValue((DocumentNode)f.Children()[i], cell);
            if (value == null)
            {
                array[i] = 0.0;
                text = f.Name();
                if (text == null)
                {
                    continue;
                }
                // A null argument normally becomes 0; for this name a null fifth argument becomes
                // 1000.0 instead.
                if (text == RecordTableEnumerator.b("", 4))
                {
                    if (i == 4)
                    {
                        array[i] = 1000.0;
                    }
                }
                else if (text == RecordTableEnumerator.b("", 4))
                {
                    if (i == 3)
                    {
                        array[i] = 1000.0;
                    }
                }
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            number = FormulaHelper.CoerceToNumber(Context, value, false);
            if (number is ErrorValue2)
            {
                return number;
            }
            array[i] = (double)number;
        }
        text2 = f.Name();
        if (text2 == null)
        {
            return null;
        }
        if (text2 == RecordTableEnumerator.b("", 4))
        {
            // This branch reads array[5] directly, so it needs at least six arguments; the seventh
            // defaults to 0, and the int casts truncate the sixth and seventh values.
            return FinancialFunctions.OddFirstPeriodPrice(FormatDetector.ToDateTimeValue(array[0], Context.Document().IsDate1904()), FormatDetector.ToDateTimeValue(array[1], Context.Document().IsDate1904()), FormatDetector.ToDateTimeValue(array[2], Context.Document().IsDate1904()), array[3], array[4], (int)array[5], (int)((array.Length > 6) ? array[6] : 0.0));
        }
        if (text2 == RecordTableEnumerator.b("", 4))
        {
            // Missing fourth and fifth arguments default to 1000.0 and 0, so three arguments give
            // DiscountedPrice(date, date, array[2], 1000.0, 0).
            return FinancialFunctions.DiscountedPrice(FormatDetector.ToDateTimeValue(array[0], Context.Document().IsDate1904()), FormatDetector.ToDateTimeValue(array[1], Context.Document().IsDate1904()), array[2], (array.Length > 3) ? array[3] : 1000.0, (array.Length > 4) ? ((int)array[4]) : 0);
        }
        return null;
    }
    /// <summary>
    /// Flattens at most maxArgs children into one list, skipping null values, then passes the
    /// entries as a string array to a complex-number product or sum chosen by name.
    /// </summary>
    private object EvaluateStringListCall(DocumentNode f, Cell cell, int maxArgs)
    {
        object value = null;
        string[] array = null;
        ArrayList list = new ArrayList();
        int i;
        for (i = 0; i < maxArgs && i < f.Children().Count; i++)
        {
            value = ResolveValue((DocumentNode)f.Children()[i], cell);
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            FormulaHelper.FlattenInto(list, value);
        }
        array = new string[list.Count];
        for (i = 0; i < array.Length; i++)
        {
            // The cast requires FlattenInto to have added only strings or nulls; any other entry
            // type would make it throw.
            array[i] = (string)list[i];
        }
        string name = f.Name();
        if (name == null)
        {
            return null;
        }
        if (name == RecordTableEnumerator.b("", 14))
        {
            return EngineeringFunctions.ProductComplexNumbers(array);
        }
        if (name == RecordTableEnumerator.b("", 14))
        {
            return EngineeringFunctions.SumComplexNumbers(array);
        }
        return null;
    }
    /// <summary>
    /// Returns the first argument when it is a string or an error, and an empty string for null or
    /// any other type, so a number or boolean becomes empty text.
    /// </summary>
    private object EvaluateTextOrEmpty(DocumentNode f, Cell cell)
    {
        object value = ResolveValue((DocumentNode)f.Children()[0], cell);
        if (value == null)
        {
            return "";
        }
        if (value is ErrorValue2)
        {
            return value;
        }
        if (value is string)
        {
            return value;
        }
        return "";
    }
}

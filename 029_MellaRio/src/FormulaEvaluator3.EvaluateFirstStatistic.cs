/*
 * Evaluates several spreadsheet functions from parsed formula nodes against the cell being
 * computed. Each method first checks the node's argument count and throws a wrong-argument-count
 * CriteriaException naming the sheet and cell address. It then evaluates the child nodes through
 * EvaluateToken. The numeric methods coerce each argument with ParseNumericText, using the
 * document's 1904-date setting, and hand the doubles to MathFunctions. EvaluateOperator passes raw
 * operand values to ApproximateMath, or to JaggedArrayMath for arrays, and the last two methods do
 * their text work inline.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
    private object EvaluateFirstStatistic(DocumentNode exp, Cell workbook)
    {
        // Both the null check and the exact count of two are needed before the children are
        // indexed. The exception message joins decoded fragments with the worksheet name and the
        // cell address.
        if (exp.Children() == null || exp.Children().Count != 2) {
            throw new CriteriaException(StatusCode.WrongArgumentCount, RecordTableEnumerator.Decode("", 10) + workbook.Context().Worksheet().Name() + RecordTableEnumerator.Decode("", 10) + workbook.Address());
        }
        // Arguments are coerced in order, left to right. If the first does not become a double,
        // that value, typically an error, is returned unchanged and the second argument is never
        // evaluated.
        object obj2 = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)(exp.Children()[0]), workbook), Context.Document().Use1904Dates());
        if (!(obj2 is double)) {
            return obj2;
        }
        double d2 = (double)obj2;
        object obj1 = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)(exp.Children()[1]), workbook), Context.Document().Use1904Dates());
        if (!(obj1 is double)) {
            return obj1;
        }
        double d3 = (double)obj1;
        // Only reached when both arguments parsed to doubles.
        return MathFunctions.EvaluatePairSimple(d2, d3);
    }

    private object EvaluateSecondStatistic(DocumentNode exp, Cell workbook)
    {
        if (exp.Children() == null || exp.Children().Count != 2)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, RecordTableEnumerator.Decode("", 18) + workbook.Context().Worksheet().Name() + RecordTableEnumerator.Decode("", 18) + workbook.Address());
        }
        // Same pattern as the first method: the first non-double argument short-circuits and is
        // returned as the result.
        object obj2 = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)(exp.Children()[0]), workbook), Context.Document().Use1904Dates());
        if (!(obj2 is double))
        {
            return obj2;
        }
        double d2 = (double)obj2;
        object obj1 = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)(exp.Children()[1]), workbook), Context.Document().Use1904Dates());
        if (!(obj1 is double))
        {
            return obj1;
        }
        double d3 = (double)obj1;
        return MathFunctions.EvaluateBounded(d2, d3);
    }

    private object EvaluateThirdStatistic(DocumentNode exp, Cell workbook)
    {
        if (exp.Children() == null || exp.Children().Count != 2)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, RecordTableEnumerator.Decode("", 14) + workbook.Context().Worksheet().Name() + RecordTableEnumerator.Decode("", 14) + workbook.Address());
        }
        // Same pattern: a non-double result of the first argument is returned before the second
        // argument is evaluated.
        object obj2 = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)(exp.Children()[0]), workbook), Context.Document().Use1904Dates());
        if (!(obj2 is double))
        {
            return obj2;
        }
        double d2 = (double)obj2;
        object obj1 = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)(exp.Children()[1]), workbook), Context.Document().Use1904Dates());
        if (!(obj1 is double))
        {
            return obj1;
        }
        double d3 = (double)obj1;
        return MathFunctions.EvaluateDoublePair(d2, d3);
    }

    private object EvaluateFourthStatistic(DocumentNode exp, Cell workbook)
    {
        // This function takes exactly three arguments, so two or four both throw here.
        if (exp.Children() == null || exp.Children().Count != 3)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, RecordTableEnumerator.Decode("", 11) + workbook.Context().Worksheet().Name() + RecordTableEnumerator.Decode("", 11) + workbook.Address());
        }
        object obj3 = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)(exp.Children()[0]), workbook), Context.Document().Use1904Dates());
        if (!(obj3 is double))
        {
            return obj3;
        }
        double d3 = (double)obj3;
        object obj1 = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)(exp.Children()[1]), workbook), Context.Document().Use1904Dates());
        if (!(obj1 is double))
        {
            return obj1;
        }
        double d4 = (double)obj1;
        // The third argument is only evaluated after the first two have produced doubles.
        object obj2 = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)(exp.Children()[2]), workbook), Context.Document().Use1904Dates());
        if (!(obj2 is double))
        {
            return obj2;
        }
        double d5 = (double)obj2;
        return MathFunctions.EvaluateTripleFlag(d3, d4, d5);
    }

    private object EvaluateFifthStatistic(DocumentNode exp, Cell workbook)
    {
        if (exp.Children() == null || exp.Children().Count != 3)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, RecordTableEnumerator.Decode("", 16) + workbook.Context().Worksheet().Name() + RecordTableEnumerator.Decode("", 16) + workbook.Address());
        }
        // Same three-argument pattern as the previous method; only the final MathFunctions call
        // differs.
        object obj3 = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)(exp.Children()[0]), workbook), Context.Document().Use1904Dates());
        if (!(obj3 is double))
        {
            return obj3;
        }
        double d3 = (double)obj3;
        object obj1 = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)(exp.Children()[1]), workbook), Context.Document().Use1904Dates());
        if (!(obj1 is double))
        {
            return obj1;
        }
        double d4 = (double)obj1;
        object obj2 = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)(exp.Children()[2]), workbook), Context.Document().Use1904Dates());
        if (!(obj2 is double))
        {
            return obj2;
        }
        double d5 = (double)obj2;
        return MathFunctions.EvaluateTripleNoFlag(d3, d4, d5);
    }

    private object EvaluateOperator(DocumentNode exp, Cell workbook, int type)
    {
        if (exp.Children() == null || exp.Children().Count != 2)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, RecordTableEnumerator.Decode("", 13) + workbook.Context().Worksheet().Name() + RecordTableEnumerator.Decode("", 13) + workbook.Address());
        }
        // Both operands are evaluated before any type check and are passed on without numeric
        // coercion.
        DocumentNode left = (DocumentNode)(exp.Children()[0]);
        object a = EvaluateToken(left, workbook);
        DocumentNode right = (DocumentNode)(exp.Children()[1]);
        object b = EvaluateToken(right, workbook);

        // Only the left operand is tested for a jagged array. When it is one, the whole operation,
        // including the type code, goes to JaggedArrayMath, whatever the right operand is.
        if (a is object[][])
        {
            return JaggedArrayMath.ApplyOperatorJagged((object[][])a, b, Context, type);
        }
        // The type code picks the ApproximateMath routine: -1, 0 and 1 are handled, and any other
        // code falls through and returns null.
        if (type == -1)
        {
            return ApproximateMath.RoundToSignificantDigits(a, b, Context);
        }
        else if (type == 0)
        {
            return ApproximateMath.RaiseToInteger(a, b, Context);
        }
        else if (type == 1)
        {
            return ApproximateMath.RoundToSignificantDigitsSafe(a, b, Context);
        }
        return null;
    }

    private object EvaluateProperCase(DocumentNode exp, Cell workbook)
    {
        if (exp.Children() == null || exp.Children().Count != 1)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, RecordTableEnumerator.Decode("", 10) + workbook.Context().Worksheet().Name() + RecordTableEnumerator.Decode("", 10) + workbook.Address());
        }
        DocumentNode left = (DocumentNode)(exp.Children()[0]);
        object a = EvaluateToken(left, workbook);
        // The argument is converted to text first; an error from the conversion is the result.
        object values = FormulaHelper.ToStringValue(a);
        if (values is ErrorValue2)
        {
            return values;
        }
        string s = (string)values;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Tracks whether the previous character was an ASCII letter. Only A–Z and a–z count, so
        // digits, spaces, punctuation and non-ASCII letters all start a new word. For example,
        // "hELLO wORLD-x2y" becomes "Hello World-X2Y", and "2nd" becomes "2Nd".
        bool preTheCharactorIsWordChar = false;
        for (int i = 0; i < s.Length; i++)
        {
            char item = s[i];
            if (item <= 'Z' && item >= 'A')
            {
                if (preTheCharactorIsWordChar)
                {
                    // Adding or subtracting 32 switches case within the ASCII letter ranges.
                    sb.Append((char)(item + 32));
                }
                else
                {
                    sb.Append(item);
                }
                preTheCharactorIsWordChar = true;
            }
            else if (item <= 'z' && item >= 'a')
            {
                if (preTheCharactorIsWordChar)
                {
                    sb.Append(item);
                }
                else
                {
                    sb.Append((char)(item - 32));
                }
                preTheCharactorIsWordChar = true;
            }
            else
            {
                sb.Append(item);
                preTheCharactorIsWordChar = false;
            }
        }
        return (sb.ToString());
    }

    /// <summary>
    /// Repeats the text of the first argument the number of times given by the second, for example
    /// ("ab", 3) gives "ababab".
    /// </summary>
    private object EvaluateConcatenate(DocumentNode exp, Cell workbook)
    {
        if (exp.Children() == null || exp.Children().Count != 2)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, RecordTableEnumerator.Decode("", 4) + workbook.Context().Worksheet().Name() + RecordTableEnumerator.Decode("", 4) + workbook.Address());
        }
        DocumentNode left = (DocumentNode)(exp.Children()[0]);
        object a = EvaluateToken(left, workbook);
        a = FormulaHelper.ToStringValue(a);
        if (a is ErrorValue2)
        {
            return a;
        }

        DocumentNode right = (DocumentNode)(exp.Children()[1]);
        // The second argument is evaluated before the null checks below, so it is evaluated even
        // when the first argument converted to null.
        object b = EvaluateToken(right, workbook);
        if (a == null)
        {
            return null;
        }
        if (b == null)
        {
            return null;
        }
        b = FormulaHelper.ParseNumericText(b, Context.Document().Use1904Dates());
        if (b is ErrorValue2)
        {
            return b;
        }

        // The cast truncates toward zero, so 2.9 repeats twice and -0.5 becomes 0. Because the
        // zero test comes first, a value like -0.5 yields an empty string rather than an error.
        int count = (int)(ValueConverter.ToDouble(b));
        if (count == 0)
        {
            return "";
        }
        if (count < 0)
        {
            return ErrorValue2.Value;
        }
        // The product is taken as a long so a large count cannot overflow int. The result may hold
        // at most 32767 characters: "abc" with count 10922 gives 32766 and passes, while 10923
        // gives 32769 and returns the value error.
        if ((long)((string)a).Length * count > 32767)
        {
            return ErrorValue2.Value;
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < count; i++)
        {
            sb.Append((string)a);
        }
        return sb.ToString();
    }
}

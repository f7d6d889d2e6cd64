internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Returns value truncated down to a whole multiple of step, computed as (int)(value / step) *
    /// step; for example 7.9 and 2 give 3.95, which truncates to 3, for a result of 6. Results are
    /// always a boxed double or an ErrorValue2, and a wrong argument count throws instead of
    /// returning an error.
    /// </summary>
    private object EvaluateModulo(DocumentNode node, Cell cell)
    {
        // The CriteriaException carries the sheet name and cell address so the failing formula can
        // be located.
        if (node.Children().Count != 2)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "" + cell.Context().Sheet().Name() + "" + cell.Address());
        }
        DocumentNode numberNode = (DocumentNode)node.Children()[0];
        object number = EvaluateToken(numberNode, cell);
        // An empty first argument yields 0 at once, and the divisor is then never evaluated.
        if (number == null)
        {
            return 0d;
        }
        // The cast further down relies on ParseNumericText giving back either an ErrorValue2 or a
        // boxed double, so a non-error result must be a double here.
        number = FormulaHelper.ParseNumericText(number, Context.Document().IsDate1904());
        if (number is ErrorValue2)
        {
            return number;
        }
        // A zero number returns 0 before the divisor is evaluated, so an error or zero in the
        // divisor is not reported in this case.
        if ((double)number == 0d)
        {
            return number;
        }
        DocumentNode divisorNode = (DocumentNode)node.Children()[1];
        object divisor = EvaluateToken(divisorNode, cell);
        // An empty divisor counts as zero and produces the divide-by-zero error rather than a
        // number.
        if (divisor == null)
        {
            return ErrorValue2.DivideByZero;
        }
        divisor = FormulaHelper.ParseNumericText(divisor, Context.Document().IsDate1904());
        if (divisor is ErrorValue2)
        {
            return divisor;
        }
        double value = (double)number;
        double step = (double)divisor;
        if (step == 0d)
        {
            return ErrorValue2.DivideByZero;
        }
        // Operands of opposite sign give the Number error; together with the zero checks above,
        // only same-sign pairs reach the division, so the quotient is positive, as in -7 and -2
        // giving 3.5, truncated to 3, result -6.
        if (value * step < 0d)
        {
            return ErrorValue2.Number;
        }
        return (int)(value / step) * step;
    }

    /// <summary>
    /// Needs three to five arguments, converts each to a number in order and hands them to
    /// FinancialFunctions.FutureValue, with the fourth defaulting to 0 and the fifth to 0.
    /// Arguments are evaluated left to right, and the first one that is not a double is returned
    /// unchanged, so later arguments are not evaluated after an error.
    /// </summary>
    private object EvaluateFiveArguments(DocumentNode node, Cell cell)
    {
        int count = node.Children().Count;
        if (node.Children() == null || count < 3 || count > 5)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "" + cell.Context().Sheet().Name() + "" + cell.Address());
        }
        object first = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;
        object second = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
        if (!(second is double))
        {
            return second;
        }
        double secondValue = (double)second;
        double thirdValue = 0d;
        object third = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double)third;
        double fourthValue = 0d;
        if (count > 3)
        {
            object fourth = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[3], cell), Context.Document().IsDate1904());
            if (!(fourth is double))
            {
                return fourth;
            }
            fourthValue = (double)fourth;
        }
        // The fifth argument is reduced to a 0 or 1 switch, so any nonzero value such as 2 or -0.5
        // is passed on as 1.
        double type = 0d;
        if (count > 4)
        {
            object fifth = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[4], cell), Context.Document().IsDate1904());
            if (!(fifth is double))
            {
                return fifth;
            }
            type = (double)fifth;
            if (type != 0d)
            {
                type = 1d;
            }
        }
        return FinancialFunctions.FutureValue(firstValue, secondValue, thirdValue, fourthValue, type);
    }

    /// <summary>
    /// Needs three or four arguments; the first three must convert to doubles and an optional
    /// fourth becomes a boolean that is true for any nonzero value and false when omitted, and all
    /// four go to MathFunctions.EvaluateQuadFlag. As in the other evaluators, the first non-double
    /// value stops evaluation and is returned as the result.
    /// </summary>
    private object EvaluateConditional(DocumentNode node, Cell cell)
    {
        int count = node.Children().Count;
        if (node.Children() == null || count < 3 || count > 4)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "" + cell.Context().Sheet().Name() + "" + cell.Address());
        }
        object first = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;
        object second = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
        if (!(second is double))
        {
            return second;
        }
        double secondValue = (double)second;
        double thirdValue = 0d;
        object third = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double)third;
        bool flag = false;
        if (count > 3)
        {
            object fourth = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[3], cell), Context.Document().IsDate1904());
            if (!(fourth is double))
            {
                return fourth;
            }
            // Only an exact 0 gives false; 0.0001 and negative numbers both give true.
            flag = !((double)fourth == 0d);
        }
        return MathFunctions.EvaluateQuadFlag(firstValue, secondValue, thirdValue, flag);
    }

    /// <summary>
    /// Takes exactly three arguments, converts each to a double in order and passes them to
    /// MathFunctions.EvaluateTriple; a non-double value from any argument is returned as it is, and
    /// later arguments are skipped.
    /// </summary>
    private object EvaluateThreeArguments(DocumentNode node, Cell cell)
    {
        if (node.Children() == null || node.Children().Count != 3)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "" + cell.Context().Sheet().Name() + "" + cell.Address());
        }
        object first = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;
        object second = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
        if (!(second is double))
        {
            return second;
        }
        double secondValue = (double)second;
        double thirdValue = 0d;
        object third = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double)third;
        return MathFunctions.EvaluateTriple(firstValue, secondValue, thirdValue);
    }

    /// <summary>
    /// Takes exactly four arguments, converts all of them to doubles in a loop, then passes the
    /// first two truncated to int, the third as a double and the fourth as a nonzero test to
    /// MathFunctions.EvaluateIntPair.
    /// </summary>
    private object EvaluateArrayFunction(DocumentNode node, Cell cell)
    {
        if (node.Children() == null)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "" + cell.Context().Sheet().Name() + "" + cell.Address());
        }
        int count = node.Children().Count;
        if (count != 4)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "" + cell.Context().Sheet().Name() + "" + cell.Address());
        }
        // The array is sized from count, which the check above has fixed at 4, so the indexes 0 to
        // 3 used after the loop are always filled.
        double[] values = new double[count];
        for (int index = 0; index < count; index++)
        {
            object value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[index], cell), Context.Document().IsDate1904());
            // The loop stops at the first argument that does not convert to a double and returns
            // that value, so arguments after it are never evaluated.
            if (!(value is double))
            {
                return value;
            }
            values[index] = (double)value;
        }
        // The int casts truncate toward zero, so 2.9 becomes 2 and -2.9 becomes -2 before
        // EvaluateIntPair sees them.
        return MathFunctions.EvaluateIntPair((int)values[0], (int)values[1], values[2], !(values[3] == 0d));
    }

    /// <summary>
    /// Takes exactly three arguments, converts them in a loop with the same early return on a
    /// non-double value, and calls MathFunctions.EvaluatePairFlag with the third turned into a
    /// boolean that is true when nonzero.
    /// </summary>
    private object EvaluateArrayWithFlag(DocumentNode node, Cell cell)
    {
        if (node.Children() == null)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "" + cell.Context().Sheet().Name() + "" + cell.Address());
        }
        int count = node.Children().Count;
        if (count != 3)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "" + cell.Context().Sheet().Name() + "" + cell.Address());
        }
        double[] values = new double[count];
        for (int index = 0; index < count; index++)
        {
            object value = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[index], cell), Context.Document().IsDate1904());
            if (!(value is double))
            {
                return value;
            }
            values[index] = (double)value;
        }
        return MathFunctions.EvaluatePairFlag(values[0], values[1], !(values[2] == 0d));
    }

    /// <summary>
    /// Needs three to five arguments and passes five doubles to MathFunctions.ClampedEvaluation,
    /// with the fourth defaulting to 0 and the fifth to 1 when they are omitted.
    /// </summary>
    private object EvaluateVariadicFive(DocumentNode node, Cell cell)
    {
        int count = node.Children().Count;
        if (node.Children() == null || count < 3 || count > 5)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "" + cell.Context().Sheet().Name() + "" + cell.Address());
        }
        object first = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;
        object second = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
        if (!(second is double))
        {
            return second;
        }
        double secondValue = (double)second;
        double thirdValue = 0d;
        object third = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double)third;
        double fourthValue = 0d;
        if (count > 3)
        {
            object fourth = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[3], cell), Context.Document().IsDate1904());
            if (!(fourth is double))
            {
                return fourth;
            }
            fourthValue = (double)fourth;
        }
        // The fifth value defaults to 1, unlike the 0 default of the fourth, so a three-argument
        // call passes 0 and 1 for the missing pair.
        double fifthValue = 1d;
        if (count > 4)
        {
            object fifth = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[4], cell), Context.Document().IsDate1904());
            if (!(fifth is double))
            {
                return fifth;
            }
            fifthValue = (double)fifth;
        }
        return MathFunctions.ClampedEvaluation(firstValue, secondValue, thirdValue, fourthValue, fifthValue);
    }

    /// <summary>
    /// Same argument handling as EvaluateVariadicFive, three to five numeric arguments with the
    /// fourth defaulting to 0 and the fifth to 1, but the values go to
    /// MathFunctions.EvaluateQuintuple.
    /// </summary>
    private object EvaluateFixedFive(DocumentNode node, Cell cell)
    {
        int count = node.Children().Count;
        if (node.Children() == null || count < 3 || count > 5)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "" + cell.Context().Sheet().Name() + "" + cell.Address());
        }
        object first = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;
        object second = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
        if (!(second is double))
        {
            return second;
        }
        double secondValue = (double)second;
        double thirdValue = 0d;
        object third = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double)third;
        double fourthValue = 0d;
        if (count > 3)
        {
            object fourth = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[3], cell), Context.Document().IsDate1904());
            if (!(fourth is double))
            {
                return fourth;
            }
            fourthValue = (double)fourth;
        }
        // A supplied fifth argument is passed on unchanged, with no reduction to 0 or 1 as in
        // EvaluateFiveArguments.
        double fifthValue = 1d;
        if (count > 4)
        {
            object fifth = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[4], cell), Context.Document().IsDate1904());
            if (!(fifth is double))
            {
                return fifth;
            }
            fifthValue = (double)fifth;
        }
        return MathFunctions.EvaluateQuintuple(firstValue, secondValue, thirdValue, fourthValue, fifthValue);
    }

    /// <summary>
    /// Takes exactly three arguments, converts each to a double and calls
    /// MathFunctions.EvaluateMixedCount with the third truncated to an int, so 4.7 is passed as 4.
    /// </summary>
    private object EvaluateThreeWithTruncation(DocumentNode node, Cell cell)
    {
        int count = node.Children().Count;
        if (node.Children() == null || count != 3)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "" + cell.Context().Sheet().Name() + "" + cell.Address());
        }
        object first = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;
        double secondValue = 0d;
        object second = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
        if (!(second is double))
        {
            return second;
        }
        secondValue = (double)second;
        double thirdValue = 0d;
        // The third argument is evaluated only after the first two have converted to doubles;
        // otherwise their non-double value is returned and this token is never evaluated.
        object third = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double)third;
        return MathFunctions.EvaluateMixedCount(firstValue, secondValue, (int)thirdValue);
    }
}

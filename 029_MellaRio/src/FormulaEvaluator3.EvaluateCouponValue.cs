/*
 * Evaluates several spreadsheet function calls from a parse node. Each method evaluates the node's
 * child tokens with EvaluateToken, turns the results into numbers, strings or booleans through
 * FormulaHelper, and passes them to a statistics, financial or engineering routine. An ErrorValue2
 * from any operand is returned at once and ends the evaluation. Null operands are usually replaced
 * by 0 or a per-function default, or skipped. Where one method serves several functions,
 * node.Name() picks the routine, and an unmatched name yields null.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator3
{
    //==============================================================================

    /// <summary>
    /// Calculate a call expression.
    /// </summary>
    object EvaluateFunction(DocumentNode node,
        Cell cell,
        bool relative,
        bool stopOnError,
        bool empty,
        bool group)
    {
        object vx;

        // Compute operands
        ArrayList alOperands = new ArrayList();
        // Each child is evaluated in order, and CollectValuesWithFlags appends its numeric values
        // to alOperands under the given flags and the document's 1904 date setting.
        for (int i = 0; i < node.Children().Count; i++)
        {
            vx = EvaluateToken((DocumentNode)(node.Children()[i]), cell);

            vx = FormulaHelper.CollectValuesWithFlags(alOperands, vx, cell, relative, stopOnError, empty, group, Context.Document().IsDate1904(), false);

            // A null result from the collector means there is nothing to stop on, while an
            // ErrorValue2 aborts the whole call with that error.
            if (vx == null)
            {
                continue;
            }
            else if (vx is ErrorValue2)
                return vx;
        }

        // Convert ArrayList -> double[]
        double[] value = new double[alOperands.Count];
        for (int i = 0; i < alOperands.Count; i++)
        {
            // The unboxing cast requires every collected item to be a boxed double.
            value[i] = (double)alOperands[i];
        }

        int[] valueInt = null;

        // Variance and Variance2 share the sample routine, and both population names share the
        // population routine.
        switch (node.Name())
        {
            case FunctionNames.AverageDeviation:
                return DistributionMath.AverageDeviation(value);
            case FunctionNames.SumSquaredDeviations:
                return DistributionMath.SumSquaredDeviations(value);
            case FunctionNames.HarmonicMean:
                return DistributionMath.HarmonicMean(value);
            case FunctionNames.Kurtosis:
                return DistributionMath.Kurtosis(value);
            case FunctionNames.Multinomial:
                valueInt = new int[value.Length];
                for (int i = 0; i < value.Length; i++)
                {
                    // The cast truncates toward zero, so an operand of 2.9 is passed as 2.
                    valueInt[i] = (int)value[i];
                }
                return MathFunctions2.MultinomialCoefficient(valueInt);
            case FunctionNames.Skewness:
                return DistributionMath.Skewness(value);
            case FunctionNames.StandardDeviation:
                return DistributionMath.SampleStandardDeviation(value);
            case FunctionNames.StandardDeviationPopulation:
                return DistributionMath.PopulationStandardDeviation(value);
            case FunctionNames.SumOfSquares:
                return MathFunctions2.SumOfSquares(value);
            case FunctionNames.Variance:
            case FunctionNames.Variance2:
                return DistributionMath.SampleVariance(value);
            case FunctionNames.VariancePopulation:
            case FunctionNames.VariancePopulation2:
                return DistributionMath.PopulationVariance(value);
            default:
                break;
        }

        // bad call
        return null;
    }

    /// <summary>
    /// Reads five required numeric operands, an optional sixth factor and an optional seventh
    /// boolean, then passes them all to VariableDecliningBalance. Children 0 to 4 are indexed
    /// directly, so the node must have at least five children. A blank operand counts as 0, the
    /// factor defaults to 2 and the boolean defaults to false.
    /// </summary>
    private object EvaluateCouponValue(DocumentNode node, Cell cell)
    {
        object vx1;
        object vx2;
        double[] ad;
        double factor;

        // operands 0..4
        ad = new double[5];
        for (int i = 0; i < 5; i++)
        {
            vx1 = EvaluateToken((DocumentNode)(node.Children()[i]), cell);
            if (vx1 == null)
            {
                ad[i] = 0.0;
                continue;
            }
            if (vx1 is ErrorValue2)
                return vx1;

            // The coerced value is returned as an error or else unboxed as a double, so
            // CoerceToNumber must yield one of the two.
            vx2 = FormulaHelper.CoerceToNumber(Context, vx1, false);
            if (vx2 is ErrorValue2)
                return vx2;

            ad[i] = (double)vx2;
        }

        // operand5	(option)
        factor = 2;
        if (node.Children().Count > 5)
        {
            // The factor is evaluated through EvaluateStartDate rather than EvaluateToken, and any
            // non-error result is unboxed as a double.
            vx1 = EvaluateStartDate((DocumentNode)(node.Children()[5]), cell);
            if (vx1 is ErrorValue2)
                return vx1;

            factor = (double)vx1;
        }

        // operand6	(option)
        bool fTrueFalse;
        if (node.Children().Count > 6)
        {
            vx1 = EvaluateToken((DocumentNode)(node.Children()[6]), cell);
            // ToBooleanValue receives the 1904 date setting along with the value, and a failed
            // conversion comes back as an ErrorValue2.
            vx1 = FormulaHelper.ToBooleanValue(vx1, Context.Document().IsDate1904());
            if (vx1 is ErrorValue2)
                return vx1;

            fTrueFalse = (bool)(vx1);
        }
        else
            fTrueFalse = false;

        return FinancialFunctions.VariableDecliningBalance(ad[0], ad[1], ad[2], ad[3], ad[4], factor, fTrueFalse);
    }

    /// <summary>
    /// Coerces every child to a number for FixedDecliningBalance, with 12 as the default fifth
    /// argument.
    /// </summary>
    private object EvaluateSpreadValue(DocumentNode node, Cell cell)
    {
        object vx;
        object vn;
        double[] ad;


        ad = new double[node.Children().Count];
        for (int i = 0; i < node.Children().Count; i++)
        {
            vx = EvaluateToken((DocumentNode)(node.Children()[i]), cell);
            if (vx == null)
            {
                ad[i] = 0.0;
                // A blank fifth operand becomes 12 instead of 0, matching the default used when
                // the operand is absent.
                if (i == 4)
                    ad[i] = 12;
                continue;
            }
            if (vx is ErrorValue2)
                return vx;

            vn = FormulaHelper.CoerceToNumber(Context, vx, false);
            if (vn is ErrorValue2)
                return vn;

            ad[i] = (double)vn;
        }

        // With four arguments, ad.Length is 4, so the fifth value passed is 12. With five, ad[4]
        // is used, which may itself be 12 from a blank.
        return FinancialFunctions.FixedDecliningBalance(ad[0], ad[1], ad[2], ad[3], ad.Length > 4 ? ad[4] : 12);
    }

    /// <summary>
    /// Builds a complex number from two numeric parts, blanks counting as 0, and an optional third
    /// operand used as the suffix text.
    /// </summary>
    private object EvaluateLabelledValue(DocumentNode node, Cell cell)
    {
        object vx;
        object vn;
        string vo;
        double[] ad;

        ad = new double[2];

        // real, imaginary
        for (int i = 0; i < 2; i++)
        {
            vx = EvaluateToken((DocumentNode)(node.Children()[i]), cell);
            if (vx == null)
            {
                ad[i] = 0.0;
                continue;
            }
            if (vx is ErrorValue2)
                return vx;

            vn = FormulaHelper.CoerceToNumber(Context, vx, false);
            if (vn is ErrorValue2)
                return vn;

            ad[i] = (double)vn;
        }

        vo = FunctionNames.DefaultComplexSuffix;
        if (node.Children().Count > 2)
        {
            vx = EvaluateToken((DocumentNode)(node.Children()[2]), cell);
            // A blank third operand keeps DefaultComplexSuffix, and any other value is used
            // through ToString.
            if (vx != null)
            {
                if (vx is ErrorValue2)
                    return vx;

                vo = vx.ToString();
            }
        }

        return EngineeringFunctions.MakeComplex(ad[0], ad[1], vo);
    }

    /// <summary>
    /// Converts a number between two units. The first operand is coerced to a number, and the
    /// second and third are used through ToString after the error check.
    /// </summary>
    private object EvaluateTextValue2(DocumentNode node, Cell cell)
    {
        double d1;
        string s;
        string s2;
        object vx;

        // number, from unit, to unit
        vx = EvaluateToken((DocumentNode)(node.Children()[0]), cell);
        vx = FormulaHelper.CoerceToNumber(Context, vx, false);
        if (vx is ErrorValue2)
            return vx;
        d1 = (double)vx;

        vx = EvaluateToken((DocumentNode)(node.Children()[1]), cell);
        if (vx is ErrorValue2)
            return vx;
        s = (vx.ToString());

        vx = EvaluateToken((DocumentNode)(node.Children()[2]), cell);
        if (vx is ErrorValue2)
            return vx;
        s2 = vx.ToString();

        return EngineeringFunctions.ConvertUnits(d1, s, s2);
    }

    /// <summary>
    /// Coerces all children to numbers and dispatches on node.Name(). For two names, a blank
    /// operand at a set position becomes 1000 instead of 0.
    /// </summary>
    private object EvaluateRateFunction(DocumentNode node, Cell cell)
    {
        object vx;
        object vn;
        double[] ad;

        ad = new double[node.Children().Count];
        for (int i = 0; i < node.Children().Count; i++)
        {
            vx = EvaluateToken((DocumentNode)(node.Children()[i]), cell);
            if (vx == null)
            {
                ad[i] = 0.0;
                switch (node.Name())
                {
                    // For this name, a blank fifth operand (index 4) becomes 1000.
                    case FunctionNames.RedemptionAtFifthArgument:
                        if (i == 4)
                            ad[i] = 1000;
                        break;
                    // For this name, a blank fourth operand (index 3) becomes 1000.
                    case FunctionNames.RedemptionAtFourthArgument:
                        if (i == 3)
                            ad[i] = 1000;
                        break;
                }
                continue;
            }
            if (vx is ErrorValue2)
                return vx;

            vn = FormulaHelper.CoerceToNumber(Context, vx, false);
            if (vn is ErrorValue2)
                return vn;

            ad[i] = (double)vn;
        }

        switch (node.Name())
        {
            case FunctionNames.OddFirstPeriodPrice:
                // The first three operands are date serials converted with the 1904 setting. The
                // sixth is truncated to an int, and a missing seventh is passed as 0.
                return FinancialFunctions.OddFirstPeriodPrice(FormatDetector.ToDateTimeValue(ad[0], Context.Document().IsDate1904()), FormatDetector.ToDateTimeValue(ad[1], Context.Document().IsDate1904()), FormatDetector.ToDateTimeValue(ad[2], Context.Document().IsDate1904()), ad[3], ad[4], (int)(ad[5]), (int)(ad.Length > 6 ? ad[6] : 0));
            case FunctionNames.DiscountedPrice:
                // Two dates and ad[2] are required. A missing fourth operand becomes 1000 and a
                // missing fifth becomes 0, so a blank and an absent fourth operand give the same
                // value.
                return FinancialFunctions.DiscountedPrice(FormatDetector.ToDateTimeValue(ad[0], Context.Document().IsDate1904()), FormatDetector.ToDateTimeValue(ad[1], Context.Document().IsDate1904()), ad[2], ad.Length > 3 ? ad[3] : 1000, ad.Length > 4 ? ((int)ad[4]) : 0);
            default:
                break;
        }
        return null;
    }

    /// <summary>
    /// Reads at most maxCount children, skips blanks and flattens each value into one list, whose
    /// items are then cast to string. For example, with maxCount 3 and five children, only the
    /// first three are read.
    /// </summary>
    private object EvaluateStringList(DocumentNode node, Cell cell, int maxCount)
    {
        object vx;
        ArrayList arFormulas;
        string[] sr;

        arFormulas = new ArrayList();
        for (int i = 0; i < maxCount && i < node.Children().Count; i++)
        {
            vx = EvaluateToken((DocumentNode)(node.Children()[i]), cell);
            if (vx == null)
                continue;
            if (vx is ErrorValue2)
                return vx;

            FormulaHelper.FlattenInto(arFormulas, vx);
        }

        sr = new string[arFormulas.Count];
        for (int i = 0; i < arFormulas.Count; i++)
        {
            // The cast requires every flattened item to be a string or null.
            sr[i] = (string)(arFormulas[i]);
        }

        switch (node.Name())
        {
            case FunctionNames.ComplexProduct:
                return EngineeringFunctions.ProductComplexNumbers(sr);
            case FunctionNames.ComplexSum:
                return EngineeringFunctions.SumComplexNumbers(sr);
        }

        return null;
    }

    /// <summary>
    /// Returns the first child's value only when it is a string, passes an error through, and
    /// returns an empty string for a blank or any other type. For example, a number 5 yields "".
    /// </summary>
    private object EvaluateTextOrValue(DocumentNode node, Cell cell)
    {
        object vx;

        {
            vx = EvaluateToken((DocumentNode)(node.Children()[0]), cell);
            if (vx is ErrorValue2)
                return vx;
        }

        if (vx == null)
        {
            return "";
        }
        else if ((vx is string))
        {
            return vx;
        }
        else
        {
            return "";
        }
    }



}

internal partial class FormulaEvaluator3 {
    /// <summary>
    /// Evaluates the first argCount children as arguments, passing each through
    /// FormulaHelper.ApplyElementwise with the document's xip() value. The first ErrorValue2 is
    /// returned at once, before the function name is read. The name then selects a case through
    /// LookupTable076, and a null name gives null. Most cases cast args entries straight to
    /// double[], so they expect argument evaluation to have produced arrays.
    /// </summary>
    private object EvaluateFunction2(DocumentNode node, Cell cell, int argCount) {
        object[] args = new object[argCount];

        for (int index = 0; index < argCount; index++) {
            DocumentNode argNode = (DocumentNode)node.Children()[index];
            object value = EvaluateToken(argNode, cell);
            value = FormulaHelper.ApplyElementwise(value, cell, Context.Document().xip(), true);
            if (value is ErrorValue2) {
                return value;
            }
            args[index] = value;
        }

        string name = node.Name();
        if (name == null) {
            return null;
        }

        // The table is built on the first call only and kept in LookupTables, so later calls reuse
        // it; each index it yields picks one case of the switch below.
        if (LookupTables.LookupTable076 == null) {
            System.Collections.Generic.Dictionary<string, int> @as = new System.Collections.Generic.Dictionary<string, int>(11);
            @as.Add("", 0);
            @as.Add("pow", 1);
            @as.Add("mod", 2);
            @as.Add("abs", 3);
            @as.Add("int", 4);
            @as.Add("round", 5);
            @as.Add("min", 6);
            @as.Add("max", 7);
            @as.Add("average", 8);
            @as.Add("median", 9);
            @as.Add("", 10);
            LookupTables.LookupTable076 = @as;
        }

        int functionIndex;
        // A name not in the table gives null, not an error value, so the caller sees no result
        // rather than an error.
        if (!LookupTables.LookupTable076.TryGetValue(name, out functionIndex)) {
            return null;
        }

        switch (functionIndex) {
        case 0:
            return DistributionMath.Covariance((double[])args[0], (double[])args[1]);
        case 1:
            return DistributionMath.RegressionIntercept((double[])args[0], (double[])args[1]);
        // This case ignores args[1] and args[2] and evaluates children 1 and 2 again through
        // EvaluateStartDate, returning the first error from either; args[0] supplies the value
        // series.
        case 2: {
            object financeRate = EvaluateStartDate((DocumentNode)node.Children()[1], cell);
            if (financeRate is ErrorValue2) {
                return financeRate;
            }
            object reinvestRate = EvaluateStartDate((DocumentNode)node.Children()[2], cell);
            if (reinvestRate is ErrorValue2) {
                return reinvestRate;
            }
            return FinancialFunctions.ModifiedInternalRate((double[])args[0], (double)financeRate, (double)reinvestRate);
        }
        case 3: {
            object first = EvaluateStartDate((DocumentNode)node.Children()[1], cell);
            if (first is ErrorValue2) {
                return first;
            }
            // With exactly two children the plain Quantile is used; a third child is evaluated
            // only then and switches to InterpolatedQuantile with it as the extra parameter.
            if (node.Children().Count < 3) {
                return DistributionMath.Quantile((double[])args[0], (double)first);
            }
            object second = EvaluateStartDate((DocumentNode)node.Children()[2], cell);
            if (second is ErrorValue2) {
                return second;
            }
            return DistributionMath.InterpolatedQuantile((double[])args[0], (double)first, (double)second);
        }
        case 4:
            return DistributionMath.RegressionSlope((double[])args[0], (double[])args[1]);
        case 5:
            return DistributionMath.RegressionStandardError((double[])args[0], (double[])args[1]);
        // The paired-series cases 6 to 8 require equal lengths, so series of 3 and 4 values return
        // NotAvailable before any sum is computed.
        case 6:
            if (((double[])args[0]).Length != ((double[])args[1]).Length) {
                return ErrorValue2.NotAvailable;
            }
            return MathFunctions2.SumOfSquareDifferences((double[])args[0], (double[])args[1]);
        case 7:
            if (((double[])args[0]).Length != ((double[])args[1]).Length) {
                return ErrorValue2.NotAvailable;
            }
            return MathFunctions2.SumOfSquaredMagnitudes((double[])args[0], (double[])args[1]);
        case 8:
            if (((double[])args[0]).Length != ((double[])args[1]).Length) {
                return ErrorValue2.NotAvailable;
            }
            return MathFunctions2.SumSquaredDistance((double[])args[0], (double[])args[1]);
        case 9: {
            object percent = EvaluateStartDate((DocumentNode)node.Children()[1], cell);
            if (percent is ErrorValue2) {
                return percent;
            }
            return DistributionMath.SampleQuantile((double[])args[0], (double)percent);
        }
        // Two children give the t-test p-value from the mean alone; a third child, read as sigma,
        // switches to the z-test p-value.
        case 10: {
            object mean = EvaluateStartDate((DocumentNode)node.Children()[1], cell);
            if (mean is ErrorValue2) {
                return mean;
            }
            if (node.Children().Count < 3) {
                return DistributionMath.OneSampleTTestPValue((double[])args[0], (double)mean);
            }
            object sigma = EvaluateStartDate((DocumentNode)node.Children()[2], cell);
            if (sigma is ErrorValue2) {
                return sigma;
            }
            return DistributionMath.OneSampleZTestPValue((double[])args[0], (double)mean, (double)sigma);
        }
        }
        return null;
    }
    /// <summary>
    /// Computes declining-balance depreciation from four required children (cost, salvage, life,
    /// period) and an optional fifth child giving the factor. All four are evaluated before any
    /// check, so each child is evaluated even when an earlier one yields an error.
    /// </summary>
    private object EvaluateMultiArgument(DocumentNode node, Cell cell) {
        DocumentNode costNode = (DocumentNode)node.Children()[0];
        DocumentNode salvageNode = (DocumentNode)node.Children()[1];
        DocumentNode lifeNode = (DocumentNode)node.Children()[2];
        DocumentNode periodNode = (DocumentNode)node.Children()[3];
        object cost = EvaluateToken(costNode, cell);
        object salvage = EvaluateToken(salvageNode, cell);
        object life = EvaluateToken(lifeNode, cell);
        object period = EvaluateToken(periodNode, cell);
        // Blank cost, salvage and period count as 0, but a blank life returns Num, because life is
        // a divisor for the depreciation rate.
        if (cost == null) {
            cost = 0d;
        }
        if (salvage == null) {
            salvage = 0d;
        }
        if (life == null) {
            return ErrorValue2.Num;
        }
        if (period == null) {
            period = 0d;
        }
        // Conversion runs in argument order, so when several arguments fail, the error returned is
        // the one from the earliest argument.
        cost = FormulaHelper.ParseNumericText(cost, Context.Document().xip());
        if (cost is ErrorValue2) {
            return cost;
        }
        salvage = FormulaHelper.ParseNumericText(salvage, Context.Document().xip());
        if (salvage is ErrorValue2) {
            return salvage;
        }
        life = FormulaHelper.ParseNumericText(life, Context.Document().xip());
        if (life is ErrorValue2) {
            return life;
        }
        period = FormulaHelper.ParseNumericText(period, Context.Document().xip());
        if (period is ErrorValue2) {
            return period;
        }
        // These casts rely on ParseNumericText returning a double for any non-error, non-null
        // input; the blanks were already replaced by 0d above.
        double costValue = (double)cost;
        double salvageValue = (double)salvage;
        double lifeValue = (double)life;
        // A life that parses to 0 is rejected here as well, matching the blank case.
        if (lifeValue == 0d) {
            return ErrorValue2.Num;
        }
        double periodValue = (double)period;
        // With only four children the factor stays 2, e.g. cost 1000, salvage 100, life 5, period
        // 1 reaches DoubleDecliningBalance with factor 2.
        double factor = 2d;
        if (node.Children().Count > 4) {
            DocumentNode factorNode = (DocumentNode)node.Children()[4];
            object factorValue = EvaluateToken(factorNode, cell);
            factorValue = FormulaHelper.ParseNumericText(factorValue, Context.Document().xip());
            // A fifth child that is present but blank sets the factor to 0, not to the default 2.
            if (factorValue == null) {
                factor = 0d;
            } else {
                if (factorValue is ErrorValue2) {
                    return factorValue;
                }
                factor = (double)factorValue;
            }
        }
        return FinancialFunctions.DoubleDecliningBalance(costValue, salvageValue, lifeValue, periodValue, factor);
    }
    /// <summary>
    /// Evaluates an operand node in one of two forms. When the payload's first element is 3, both
    /// children are evaluated by their OperandKind2 and summed through ApproximateMath.AddValues.
    /// Otherwise only the first child is evaluated, and an unrecognised kind gives null.
    /// </summary>
    private object EvaluateOperand(DocumentNode node, Cell cell) {
        if (node.Payload()[0] == 3) {
            DocumentNode left = (DocumentNode)node.Children()[0];
            DocumentNode right = (DocumentNode)node.Children()[1];
            object leftValue;
            object rightValue;
            OperandKind2 leftKind = left.Kind();
            switch (leftKind) {
            case OperandKind2.CellValue:
                leftValue = ReadCellValue(left, cell);
                break;
            case OperandKind2.Reference:
                leftValue = EvaluateReference(left, cell);
                break;
            case OperandKind2.Expression:
                leftValue = Evaluate(left, cell);
                break;
            // A child of any other kind contributes null to the sum and is not treated as an error
            // here.
            default:
                leftValue = null;
                break;
            }
            OperandKind2 rightKind = right.Kind();
            switch (rightKind) {
            case OperandKind2.CellValue:
                rightValue = ReadCellValue(right, cell);
                break;
            case OperandKind2.Reference:
                rightValue = EvaluateReference(right, cell);
                break;
            case OperandKind2.Expression:
                rightValue = Evaluate(right, cell);
                break;
            default:
                rightValue = null;
                break;
            }
            // When the cell's context reports IsAutoFit, a string operand counts as 0, so "abc"
            // plus 5 adds 0 and 5; with a null cell this step is skipped and strings reach
            // AddValues unchanged.
            if (cell != null && cell.Context().aect().IsAutoFit()) {
                if (leftValue != null && leftValue is string) {
                    leftValue = 0d;
                }
                if (rightValue != null && rightValue is string) {
                    rightValue = 0d;
                }
            }
            return ApproximateMath.AddValues(Context, leftValue, rightValue, true);
        }

        DocumentNode operand = (DocumentNode)node.Children()[0];
        switch (operand.Kind()) {
        // Only a direct cell value is converted through ParseNumericText, so numeric text read
        // from a cell becomes a number; reference and expression results are returned as
        // evaluated.
        case OperandKind2.CellValue: {
            object value = ReadCellValue(operand, cell);
            value = FormulaHelper.ParseNumericText(value, Context.Document().xip());
            return value;
        }
        case OperandKind2.Reference:
            return EvaluateReference(operand, cell);
        case OperandKind2.Expression:
            return Evaluate(operand, cell);
        }
        return null;
    }
}

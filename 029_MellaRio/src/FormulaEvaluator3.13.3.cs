internal partial class FormulaEvaluator3 {
    /// <summary>
    /// Returns the first argument rounded toward zero to a whole multiple of the second. It checks
    /// the inputs in a fixed order: a null first value gives 0, a zero first value is returned as
    /// is, a missing or zero second value gives ErrorValue3.Div0, and opposite signs give
    /// ErrorValue3.Num.
    /// </summary>
    private object EvaluateModulo(SpreadsheetNode node, EvaluationContext2 context) {
        // Exactly two arguments are accepted. Any other count throws a FormulaException3 whose
        // message joins the sheet name and cell name of the cell being evaluated.
        if (node.Children().Count != 2) {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 3) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 3) + context.GetCellName());
        }
        SpreadsheetNode firstNode = (SpreadsheetNode)node.Children()[0];
        object first = ahxo(firstNode, context);
        // When the first argument evaluates to null, the result is 0 and the second argument is
        // never evaluated.
        if (first == null) {
            return 0d;
        }
        // After conversion through ValueConverter.lhl, the value is either an ErrorValue3, which
        // is passed straight back, or a double, which the cast below relies on.
        first = ValueConverter.lhl(first, Context2.ahgo().abzi());
        if (first is ErrorValue3) {
            return first;
        }
        // A zero first value is returned before the second argument is read, so a zero first
        // argument yields 0 even when the second is zero or empty.
        if ((double)first == 0d) {
            return first;
        }
        SpreadsheetNode secondNode = (SpreadsheetNode)node.Children()[1];
        object second = ahxo(secondNode, context);
        // An empty second argument counts as a zero divisor and gives Div0, not 0.
        if (second == null) {
            return ErrorValue3.Div0;
        }
        second = ValueConverter.lhl(second, Context2.ahgo().abzi());
        if (second is ErrorValue3) {
            return second;
        }
        double number = (double)first;
        double significance = (double)second;
        if (significance == 0d) {
            return ErrorValue3.Div0;
        }
        // A negative product means the signs differ. For example, 5 and -2 give -10, which returns
        // Num. A zero product cannot reach this line because both zero cases were handled above.
        if (number * significance < 0d) {
            return ErrorValue3.Num;
        }
        // The int cast truncates the quotient toward zero before it is scaled back. For example,
        // 7.5 and 2 give 3.75, then 3, then 6; -7.5 and -2 give 3.75, then 3, then -6.
        return (int)(number / significance) * significance;
    }
    /// <summary>
    /// Collects up to five numeric arguments, evaluated strictly in order, and hands them to
    /// DayCountCalculator.atsa. Missing fourth and fifth arguments default to 0.
    /// </summary>
    private object EvaluateWeightedFive(SpreadsheetNode node, EvaluationContext2 context) {
        int count = node.Children().Count;
        if (node.Children() == null || count < 2 || count > 5) {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10) + context.GetCellName());
        }
        // Each argument goes through ahxo and then ValueConverter.lhl. A result that is not a
        // double, such as an error value, is returned unchanged, and the later arguments are never
        // evaluated.
        object firstValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (!(firstValue is double)) {
            return firstValue;
        }
        double first = (double)firstValue;
        object secondValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[1], context), Context2.ahgo().abzi());
        if (!(secondValue is double)) {
            return secondValue;
        }
        double second = (double)secondValue;
        double third = 0d;
        object thirdValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[2], context), Context2.ahgo().abzi());
        if (!(thirdValue is double)) {
            return thirdValue;
        }
        third = (double)thirdValue;
        double fourth = 0d;
        // With only three arguments, the fourth stays 0.
        if (count > 3) {
            object fourthValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[3], context), Context2.ahgo().abzi());
            if (!(fourthValue is double)) {
                return fourthValue;
            }
            fourth = (double)fourthValue;
        }
        double fifth = 0d;
        if (count > 4) {
            object fifthValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[4], context), Context2.ahgo().abzi());
            if (!(fifthValue is double)) {
                return fifthValue;
            }
            fifth = (double)fifthValue;
            // Any nonzero fifth argument is reduced to exactly 1, so 2.5 and -1 both become 1. An
            // absent fifth argument stays 0.
            if (fifth != 0d) {
                fifth = 1d;
            }
        }
        // The five values are passed in argument order, with the normalised fifth value last.
        return DayCountCalculator.atsa(first, second, third, fourth, fifth);
    }
    /// <summary>
    /// Takes three numbers and an optional fourth argument read as a flag, then calls the
    /// four-parameter DistributionFunctions.amyq overload that ends in a bool.
    /// </summary>
    private object EvaluateBooleanFour(SpreadsheetNode node, EvaluationContext2 context) {
        int count = node.Children().Count;
        if (node.Children() == null || count < 3 || count > 4) {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10) + context.GetCellName());
        }
        object firstValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (!(firstValue is double)) {
            return firstValue;
        }
        double first = (double)firstValue;
        object secondValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[1], context), Context2.ahgo().abzi());
        if (!(secondValue is double)) {
            return secondValue;
        }
        double second = (double)secondValue;
        double third = 0d;
        object thirdValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[2], context), Context2.ahgo().abzi());
        if (!(thirdValue is double)) {
            return thirdValue;
        }
        third = (double)thirdValue;
        // Without a fourth argument the flag is false. When present, any nonzero number, including
        // negatives and fractions such as 0.1, makes it true.
        bool flag = false;
        if (count > 3) {
            object flagValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[3], context), Context2.ahgo().abzi());
            if (!(flagValue is double)) {
                return flagValue;
            }
            flag = (double)flagValue != 0d;
        }
        return DistributionFunctions.amyq(first, second, third, flag);
    }
    /// <summary>
    /// Requires exactly three arguments, converts each to a double in order, and returns
    /// DistributionFunctions.amys of them. The first argument that does not convert is returned as
    /// the result.
    /// </summary>
    private object EvaluateThreeValues(SpreadsheetNode node, EvaluationContext2 context) {
        if (node.Children() == null || node.Children().Count != 3) {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18) + context.GetCellName());
        }
        object firstValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (!(firstValue is double)) {
            return firstValue;
        }
        double first = (double)firstValue;
        object secondValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[1], context), Context2.ahgo().abzi());
        if (!(secondValue is double)) {
            return secondValue;
        }
        double second = (double)secondValue;
        double third = 0d;
        object thirdValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[2], context), Context2.ahgo().abzi());
        if (!(thirdValue is double)) {
            return thirdValue;
        }
        third = (double)thirdValue;
        return DistributionFunctions.amys(first, second, third);
    }
    /// <summary>
    /// Takes exactly four arguments. A null child list and a wrong count throw the same
    /// FormulaException3.
    /// </summary>
    private object EvaluateArrayFour(SpreadsheetNode node, EvaluationContext2 context) {
        if (node.Children() == null) {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13) + context.GetCellName());
        }
        int count = node.Children().Count;
        if (count != 4) {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13) + context.GetCellName());
        }
        double[] values = new double[count];
        // Arguments are converted left to right into the array. The loop stops at the first value
        // that is not a double and returns that value.
        for (int index = 0; index < count; index++) {
            object value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[index], context), Context2.ahgo().abzi());
            if (!(value is double)) {
                return value;
            }
            values[index] = (double)value;
        }
        // The first two values are truncated to int, so 3.9 becomes 3 and -2.7 becomes -2. This
        // selects the amyq overload taking two ints, a double and a bool, and a nonzero fourth
        // value becomes true.
        return DistributionFunctions.amyq((int)values[0], (int)values[1], values[2], !(values[3] == 0d));
    }
    /// <summary>
    /// Takes exactly three arguments, converts them in order, and calls the amyq overload taking
    /// two doubles and a bool.
    /// </summary>
    private object EvaluateArrayThree(SpreadsheetNode node, EvaluationContext2 context) {
        if (node.Children() == null) {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15) + context.GetCellName());
        }
        int count = node.Children().Count;
        if (count != 3) {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15) + context.GetCellName());
        }
        double[] values = new double[count];
        for (int index = 0; index < count; index++) {
            object value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[index], context), Context2.ahgo().abzi());
            if (!(value is double)) {
                return value;
            }
            values[index] = (double)value;
        }
        // Only the third value is read as a flag, and any nonzero value is true. The first two are
        // passed through without truncation, unlike the four-argument variant above.
        return DistributionFunctions.amyq(values[0], values[1], !(values[2] == 0d));
    }
    /// <summary>
    /// Accepts three to five numeric arguments and calls DistributionFunctions.amyr. The first
    /// three are converted first, then the two optional ones only when present.
    /// </summary>
    private object EvaluateFiveValues(SpreadsheetNode node, EvaluationContext2 context) {
        int count = node.Children().Count;
        if (node.Children() == null || count < 3 || count > 5) {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5) + context.GetCellName());
        }
        object firstValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (!(firstValue is double)) {
            return firstValue;
        }
        double first = (double)firstValue;
        object secondValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[1], context), Context2.ahgo().abzi());
        if (!(secondValue is double)) {
            return secondValue;
        }
        double second = (double)secondValue;
        double third = 0d;
        object thirdValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[2], context), Context2.ahgo().abzi());
        if (!(thirdValue is double)) {
            return thirdValue;
        }
        third = (double)thirdValue;
        // An absent fourth argument is passed as 0.
        double fourth = 0d;
        if (count > 3) {
            object fourthValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[3], context), Context2.ahgo().abzi());
            if (!(fourthValue is double)) {
                return fourthValue;
            }
            fourth = (double)fourthValue;
        }
        // The fifth argument defaults to 1 rather than 0 and, unlike the day-count variant, is
        // passed through without being normalised.
        double fifth = 1d;
        if (count > 4) {
            object fifthValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[4], context), Context2.ahgo().abzi());
            if (!(fifthValue is double)) {
                return fifthValue;
            }
            fifth = (double)fifthValue;
        }
        return DistributionFunctions.amyr(first, second, third, fourth, fifth);
    }
    /// <summary>
    /// Handles arguments exactly as the amyr variant above does: three to five values, with the
    /// fourth defaulting to 0 and the fifth to 1. The result comes from the five-double amyq
    /// overload instead.
    /// </summary>
    private object EvaluateFiveValuesBoolean(SpreadsheetNode node, EvaluationContext2 context) {
        int count = node.Children().Count;
        if (node.Children() == null || count < 3 || count > 5) {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0) + context.GetCellName());
        }
        object firstValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (!(firstValue is double)) {
            return firstValue;
        }
        double first = (double)firstValue;
        object secondValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[1], context), Context2.ahgo().abzi());
        if (!(secondValue is double)) {
            return secondValue;
        }
        double second = (double)secondValue;
        double third = 0d;
        object thirdValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[2], context), Context2.ahgo().abzi());
        if (!(thirdValue is double)) {
            return thirdValue;
        }
        third = (double)thirdValue;
        double fourth = 0d;
        if (count > 3) {
            object fourthValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[3], context), Context2.ahgo().abzi());
            if (!(fourthValue is double)) {
                return fourthValue;
            }
            fourth = (double)fourthValue;
        }
        double fifth = 1d;
        if (count > 4) {
            object fifthValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[4], context), Context2.ahgo().abzi());
            if (!(fifthValue is double)) {
                return fifthValue;
            }
            fifth = (double)fifthValue;
        }
        // The fifth value is not reduced to 0 or 1 here, so a supplied 3 reaches amyq as 3.
        return DistributionFunctions.amyq(first, second, third, fourth, fifth);
    }
    /// <summary>
    /// Requires exactly three arguments, converts each in order, and returns the first one that is
    /// not a double, if any. Otherwise it calls the amyq overload whose last parameter is an int.
    /// </summary>
    private object EvaluateThreeValuesBoolean(SpreadsheetNode node, EvaluationContext2 context) {
        int count = node.Children().Count;
        if (node.Children() == null || count != 3) {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10) + context.GetCellName());
        }
        object firstValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (!(firstValue is double)) {
            return firstValue;
        }
        double first = (double)firstValue;
        double second = 0d;
        object secondValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[1], context), Context2.ahgo().abzi());
        if (!(secondValue is double)) {
            return secondValue;
        }
        second = (double)secondValue;
        double third = 0d;
        object thirdValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[2], context), Context2.ahgo().abzi());
        if (!(thirdValue is double)) {
            return thirdValue;
        }
        third = (double)thirdValue;
        // The third value is truncated toward zero by the int cast, so 4.8 becomes 4 and -1.5
        // becomes -1. The first two values keep their fractions.
        return DistributionFunctions.amyq(first, second, (int)third);
    }
}

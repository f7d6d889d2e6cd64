internal partial class FormulaEvaluator3 {
    /// <summary>
    /// Evaluates a named function node. Every child is evaluated to a number in order, and the
    /// node's label is looked up in a static name table to get an integer index. The switch on that
    /// index passes the numbers to a helper in DayCountCalculator, FunctionLibrary,
    /// NumericFunctions2 or StatisticalDistributions, or computes the result inline. The result is
    /// boxed: most cases give a double, rejected inputs give an ErrorValue3, and null means a label
    /// that is null or not in the table.
    /// </summary>
    private object EvaluateFunction2(SpreadsheetNode node, EvaluationContext2 context) {
        // The same key value goes to every CellsColor.b call while the name table is filled, so
        // changing it changes every key the lookup sees.
        int stringKey = 17;
        // There is one slot per child. Each case reads args at fixed positions, so a node needs at
        // least as many children as the case it lands on indexes. Optional trailing arguments are
        // detected by comparing against args.Length.
        double[] args = new double[node.Children().Count];
        for (int index = 0; index < node.Children().Count; index++) {
            // Children are evaluated left to right, so errors are found in argument order.
            object value = EvaluateOptionalNumber((SpreadsheetNode)node.Children()[index], context);
            // The first error ends the call at once. Later children are not evaluated and the
            // function itself never runs, so an error in any argument comes back unchanged. For
            // example, an error in the second of five children is returned before the third is
            // touched.
            if (value is ErrorValue3) {
                return value;
            }
            // Any non-error result is unboxed straight to double, so EvaluateOptionalNumber must
            // return a boxed double here. A boxed value of another type would throw an
            // InvalidCastException rather than yield an error value.
            args[index] = (double)value;
        }
        // Arguments are evaluated before the label is checked. An unknown or null name therefore
        // still evaluates all children, and can return an argument error instead of null.
        string name = node.Label();
        if (name == null) {
            return null;
        }
        // The table lives in a static field and is built only while that field is null. The build
        // normally runs once, and every later call reuses the table.
        if (ColorIndexTable.azys == null) {
            // Capacity 74 matches the 74 entries added below, indices 0 through 73, so the
            // dictionary does not resize while filling. It uses the default string comparer, so
            // lookups are ordinal and case-sensitive and a label must match a key exactly.
            System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(74);
            // Each key comes from CellsColor.b, and each value is the case number of the switch
            // below. Dictionary.Add throws on a duplicate key, so every key must be distinct. A
            // new function needs a new entry with the next index plus a matching case.
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 0);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 1);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 2);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 3);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 4);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 5);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 6);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 7);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 8);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 9);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 10);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 11);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 12);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 13);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 14);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 15);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 16);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 17);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 18);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 19);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 20);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 21);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 22);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 23);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 24);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 25);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 26);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 27);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 28);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 29);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 30);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 31);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 32);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 33);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 34);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 35);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 36);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 37);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 38);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 39);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 40);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 41);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 42);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 43);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 44);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 45);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 46);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 47);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 48);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 49);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 50);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 51);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 52);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 53);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 54);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 55);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 56);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 57);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 58);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 59);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 60);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 61);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 62);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 63);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 64);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 65);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 66);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 67);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 68);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 69);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 70);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 71);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 72);
            table.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 73);
            // The field is assigned only after every entry is added, so no caller can see a
            // half-filled table through it.
            ColorIndexTable.azys = table;
        }
        int functionIndex;
        // A name that is not in the table gives null, the same result as a null label.
        if (!ColorIndexTable.azys.TryGetValue(name, out functionIndex)) {
            return null;
        }
        // Each case number is the value paired with one key in the table, and the two must stay in
        // step. Reordering the Add calls without reordering the cases would send names to other
        // functions.
        switch (functionIndex) {
        case 0:
            // Arguments in date positions are passed through DateConverter.anfe together with
            // AppHost.ahgo().abzi() before the call, while the others stay doubles. The seventh
            // argument is optional: it is truncated to int and defaults to 0 when the node has
            // only six children.
            return DayCountCalculator.ModifiedDurationFromPrice(args[0], DateConverter.anfe(args[1], AppHost.ahgo().abzi()), DateConverter.anfe(args[2], AppHost.ahgo().abzi()), args[3], args[4], args[5], args.Length > 6 ? (int)args[6] : 0);
        case 1:
            return DayCountCalculator.YieldFromPriceSchedule(args[0], DateConverter.anfe(args[1], AppHost.ahgo().abzi()), DateConverter.anfe(args[2], AppHost.ahgo().abzi()), args[3], args[4], args[5], args.Length > 6 ? (int)args[6] : 0);
        case 2:
            // Integer parameters come from a C# cast, which truncates toward zero, so 2.9 becomes
            // 2 and -1.5 becomes -1.
            return FunctionLibrary.tna(args[0], (int)args[1]);
        case 3:
            return FunctionLibrary.tnk(args[0], (int)args[1]);
        case 4:
            return FunctionLibrary.tnc(args[0], (int)args[1]);
        case 5:
            return FunctionLibrary.tnm(args[0], (int)args[1]);
        case 6:
            // The (long) cast also truncates toward zero, so 12.8 reaches the helper as 12.
            return FunctionLibrary.tnj((long)args[0]);
        case 7:
            // This and the following paired cases choose an overload by argument count. With one
            // child the one-parameter form runs. With two or more, the second value is truncated
            // to int and the two-parameter form runs, and children after the second are not read.
            if (args.Length <= 1) {
                return FunctionLibrary.tnl((long)args[0]);
            }
            return FunctionLibrary.tnm((long)args[0], (int)args[1]);
        case 8:
            if (args.Length <= 1) {
                return FunctionLibrary.tnk((long)args[0]);
            }
            return FunctionLibrary.tnl((long)args[0], (int)args[1]);
        case 9:
            if (args.Length <= 1) {
                return FunctionLibrary.tnm((long)args[0]);
            }
            return FunctionLibrary.tnn((long)args[0], (int)args[1]);
        case 10:
            if (args.Length <= 1) {
                return FunctionLibrary.tna((long)args[0]);
            }
            return FunctionLibrary.tno((long)args[0], (int)args[1]);
        case 11:
            if (args.Length <= 1) {
                return FunctionLibrary.tnn((long)args[0]);
            }
            return FunctionLibrary.tna((long)args[0], (int)args[1]);
        case 12:
            return NumericFunctions2.BinomialCoefficient(args[0], args[1]);
        case 13:
            return StatisticalDistributions.ConfidenceHalfWidth(args[0], args[1], (int)args[2]);
        case 14:
            // Cases 14 through 19 share one shape: two converted dates, a truncated int, and an
            // optional fourth int that defaults to 0.
            return DayCountCalculator.atsa(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 15:
            return DayCountCalculator.atsc(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 16:
            return DayCountCalculator.atse(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 17:
            return DayCountCalculator.atsd(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 18:
            return DayCountCalculator.atsb(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 19:
            return DayCountCalculator.atrx(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 20:
            // The inputs are checked before the call. The first three must be strictly positive,
            // the fourth and fifth at least 1, and the fourth no larger than the fifth. For
            // example, args[3] = 5 with args[4] = 3 returns ErrorValue3.Num without calling
            // DayCountCalculator.atsd.
            if (args[0] <= 0d || args[1] <= 0d || args[2] <= 0d) {
                return ErrorValue3.Num;
            }
            if (args[3] < 1d || args[4] < 1d) {
                return ErrorValue3.Num;
            }
            if (args[3] > args[4]) {
                return ErrorValue3.Num;
            }
            // This atsd overload takes six plain doubles, while other cases reach atsd overloads
            // with converted dates and ints. The overload is chosen by argument types.
            return DayCountCalculator.atsd(args[0], args[1], args[2], args[3], args[4], args[5]);
        case 21:
            // Unlike the previous case, this passes all six values on with no range checks,
            // leaving any checking to the callee.
            return DayCountCalculator.atsb(args[0], args[1], args[2], args[3], args[4], args[5]);
        case 22:
            return StatisticalDistributions.BinomialCdf((int)args[0], args[1], args[2]);
        case 23:
            // Converts radians to degrees: an input of 3.141592653589793 gives 180, and 1 gives
            // about 57.2958.
            return args[0] * 180d / 3.141592653589793;
        case 24:
            if (args.Length <= 1) {
                return FunctionLibrary.tnn(args[0]);
            }
            return FunctionLibrary.tno(args[0], args[1]);
        case 25:
            return DayCountCalculator.SolveForLoanRate(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 26:
            return DayCountCalculator.PercentageOfPar(args[0], args[1]);
        case 27:
            return DayCountCalculator.ConvertDecimalToPercent(args[0], args[1]);
        case 28:
            // Here args[2] and args[3] stay doubles, and only the fifth and optional sixth values
            // are truncated to int.
            return DayCountCalculator.atsd(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), args[2], args[3], (int)args[4], args.Length > 5 ? (int)args[5] : 0);
        case 29:
            return NumericFunctions2.ExtendedDoubleFactorial(args[0]);
        case 30:
            return DayCountCalculator.CompoundFutureValue(args[0], (int)args[1]);
        case 31:
            if (args.Length <= 1) {
                return FunctionLibrary.tno(args[0]);
            }
            return FunctionLibrary.tmz(args[0], args[1]);
        case 32:
            return FunctionLibrary.tnc(args[0]);
        case 33:
            if (args[0] < 0d) {
                return ErrorValue3.Num;
            }
            // The negative check runs on the double before truncation, so -0.5 is rejected. An
            // input of 4.7 passes and reaches Factorial as 4.
            return NumericFunctions2.Factorial((int)args[0]);
        case 34:
            if (args[0] < 0d) {
                return ErrorValue3.Num;
            }
            // The order is the same as the case above: reject below zero first, then truncate, so
            // 6.9 reaches DoubleFactorial as 6.
            return NumericFunctions2.DoubleFactorial((int)args[0]);
        case 35:
            return StatisticalDistributions.FisherZ(args[0]);
        case 36:
            return StatisticalDistributions.FisherZInverse(args[0]);
        case 37:
            return StatisticalDistributions.LogGamma(args[0]);
        case 38:
            if (args.Length <= 1) {
                return FunctionLibrary.tna(args[0]);
            }
            return FunctionLibrary.tnc(args[0], args[1]);
        case 39:
            return StatisticalDistributions.HypergeometricProbability(args[0], args[1], args[2], args[3]);
        case 40:
            return DayCountCalculator.NetPresentValue(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 41:
            return DayCountCalculator.ComputeResidualPremium(args[0], args[1], args[2], args[3]);
        case 42:
            // A negative value, or a negative base when one is given, yields ErrorValue3.Num
            // before Math.Log runs.
            if (args[0] < 0d) {
                return ErrorValue3.Num;
            }
            if (args.Length >= 2 && args[1] < 0d) {
                return ErrorValue3.Num;
            }
            // With one child the base defaults to 10, so a value of 1000 gives 3. With two
            // children the second is the base, so 8 and 2 give 3.
            if (args.Length < 2) {
                return System.Math.Log(args[0], 10d);
            }
            return System.Math.Log(args[0], args[1]);
        case 43:
            return StatisticalDistributions.LogNormalQuantile(args[0], args[1], args[2]);
        case 44:
            return StatisticalDistributions.LogNormalCdf(args[0], args[1], args[2]);
        case 45:
            return DayCountCalculator.atsb(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), args[2], args[3], (int)args[4], args.Length > 5 ? (int)args[5] : 0);
        case 46:
            return StatisticalDistributions.NegativeBinomialProbability(args[0], args[1], args[2]);
        case 47:
            return DayCountCalculator.CompoundPeriodicRate(args[0], (int)args[1]);
        case 48:
            if (args.Length <= 1) {
                return FunctionLibrary.tno((long)args[0]);
            }
            return FunctionLibrary.tnc((long)args[0], (int)args[1]);
        case 49:
            return FunctionLibrary.tnc((long)args[0]);
        case 50:
            if (args.Length <= 1) {
                return FunctionLibrary.tmz((long)args[0]);
            }
            return FunctionLibrary.tmz((long)args[0], (int)args[1]);
        case 51:
            return NumericFunctions2.GammaFunction(args[0]);
        case 52:
            // Four leading arguments are converted as dates here. They are followed by two
            // doubles, two required ints and an optional ninth int that defaults to 0.
            return DayCountCalculator.ComputeIrrSchedule(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), DateConverter.anfe(args[2], AppHost.ahgo().abzi()), DateConverter.anfe(args[3], AppHost.ahgo().abzi()), args[4], args[5], (int)args[6], (int)args[7], args.Length > 8 ? (int)args[8] : 0);
        case 53:
            return DayCountCalculator.SolveIrr(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), DateConverter.anfe(args[2], AppHost.ahgo().abzi()), DateConverter.anfe(args[3], AppHost.ahgo().abzi()), args[4], args[5], (int)args[6], (int)args[7], args.Length > 8 ? (int)args[8] : 0);
        case 54:
            return DayCountCalculator.atsd(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), DateConverter.anfe(args[2], AppHost.ahgo().abzi()), args[3], args[4], (int)args[5], (int)args[6], args.Length > 7 ? (int)args[7] : 0);
        case 55:
            return DayCountCalculator.atsb(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), DateConverter.anfe(args[2], AppHost.ahgo().abzi()), args[3], args[4], (int)args[5], (int)args[6], args.Length > 7 ? (int)args[7] : 0);
        case 56:
            return StatisticalDistributions.Combination(args[0], args[1]);
        case 57:
            return DayCountCalculator.atsb(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), args[2], args[3], (int)args[4], (int)args[5], args.Length > 6 ? (int)args[6] : 0);
        case 58:
            return DayCountCalculator.atsc(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 59:
            return DayCountCalculator.AccruedInterestValue(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), DateConverter.anfe(args[2], AppHost.ahgo().abzi()), args[3], args[4], args.Length > 5 ? (int)args[5] : 0);
        case 60:
            // Divides and truncates toward zero, so 7 and 2 give 3, and -7 and 2 give -3. Unlike
            // most cases, the boxed result is an int, not a double.
            return (int)(args[0] / args[1]);
        case 61:
            // Converts degrees to radians: 180 gives 3.141592653589793, and 90 gives about 1.5708.
            return args[0] * 3.141592653589793 / 180d;
        case 62:
            // A new Random is created on each evaluation, so results are not repeatable across
            // calls.
            System.Random random = new System.Random();
            // The order check runs on the doubles before truncation, so 1.9 and 1.95 pass and both
            // truncate to 1.
            if (args[0] > args[1]) {
                return ErrorValue3.Num;
            }
            // Random.Next excludes its upper bound, so bounds 1 and 6 give a whole number from 1
            // to 5, and equal bounds return the lower bound. The result is boxed as a double.
            return (double)random.Next((int)args[0], (int)args[1]);
        case 63:
            return DayCountCalculator.YieldToMaturity(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 64:
            // The number is truncated before the range check, so 3999.7 becomes 3999 and is
            // accepted.
            int number = (int)args[0];
            // The second argument is optional; when it is absent, the form passed to
            // ToRomanNumeral is 0.
            int form = 0;
            if (args.Length > 1) {
                form = (int)args[1];
            }
            // Only 0 through 3999 are accepted; 4000 or -1 gives ErrorValue3.Value.
            if (number < 0 || number > 3999) {
                return ErrorValue3.Value;
            }
            return NumericFunctions2.ToRomanNumeral(number, form);
        case 65:
            if (args[0] < 0d) {
                return ErrorValue3.Value;
            }
            // Takes the square root of the input times pi: 1 gives about 1.7725 and 4 gives about
            // 3.5449. Negative input is rejected first with ErrorValue3.Value.
            return System.Math.Sqrt(args[0] * 3.141592653589793);
        case 66:
            return StatisticalDistributions.ZScore(args[0], args[1], args[2]);
        case 67:
            // This case and the next two take two converted dates and a double, with no optional
            // trailing argument.
            return DayCountCalculator.atrx(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), args[2]);
        case 68:
            return DayCountCalculator.atsd(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), args[2]);
        case 69:
            return DayCountCalculator.atsb(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), args[2]);
        case 70:
            // The fourth argument works as a flag: any nonzero value passes true, and exactly 0
            // passes false.
            return StatisticalDistributions.WeibullDistribution(args[0], args[1], args[2], args[3] != 0d);
        case 71:
            // Takes six required arguments and an optional seventh int that defaults to 0, with
            // only the first two converted as dates.
            return DayCountCalculator.RateAtPeriodSchedule(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), args[2], args[3], args[4], (int)args[5], args.Length > 6 ? (int)args[6] : 0);
        case 72:
            return DayCountCalculator.DiscountRateFromFlows(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 73:
            return DayCountCalculator.RealizedYield(DateConverter.anfe(args[0], AppHost.ahgo().abzi()), DateConverter.anfe(args[1], AppHost.ahgo().abzi()), DateConverter.anfe(args[2], AppHost.ahgo().abzi()), args[3], args[4], args.Length > 5 ? (int)args[5] : 0);
        }
        // Reached only for an index with no case, and gives null like an unknown name.
        return null;
    }
}

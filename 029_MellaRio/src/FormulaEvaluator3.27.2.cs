/*
 * Evaluates a function call in a formula. Each argument node is first turned into a number, then
 * the function name is mapped to an integer index through a static lookup table built on first
 * use. A switch on that index either passes the numbers to helper routines or computes the result
 * inline. An argument error stops the call at once, and null comes back when the node has no name
 * or the name is not in the table. Many branches first pass some arguments through
 * DateConverter.asia with the value of Context2.acyd().xga().
 */
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator3 {
    /// <summary>
    /// Returns a boxed number or bool, an ErrorValue2, or null, so callers must handle all of
    /// these. The same cell is passed to every argument evaluation. The result comes from the table
    /// index that the name maps to, not from the name text itself, so the meaning of each case is
    /// fixed by the table below.
    /// </summary>
    private object EvaluateFunction(FormulaNode2 node, Cell3 cell) {
        object value;
        Random random;
        int number, form;
        string name;
        int functionIndex;
        // One slot per child node, in child order. Every case reads its arguments by fixed
        // position from this array.
        double[] args = new double[node.pdj().Count];
        for (int index = 0; index < node.pdj().Count; index++) {
            // All arguments are evaluated before the name is even checked, so an unknown function
            // still evaluates every argument and can return an argument's error instead of null.
            value = EvaluateOptionalNumber((FormulaNode2)node.pdj()[index], cell);
            // The first error in left-to-right order wins, and later arguments are not evaluated.
            // For example, with arguments (1, error, 3), the third argument is never evaluated.
            if (value is ErrorValue2) {
                return value;
            }
            // Unboxing needs a boxed double here. Any other non-error value, including null,
            // throws instead of being converted.
            args[index] = (double)value;
        }
        // A node with no name gives null rather than an ErrorValue2, and by this point its
        // arguments have already been evaluated.
        if ((name = node.pdg()) == null) {
            return null;
        }
        // The table is static and shared, so only the first call that finds it null builds it.
        // After that, every call reuses the same dictionary.
        if (FunctionTable.azic == null) {
            // The capacity of 74 matches the entries added below, indexes 0 through 73. No
            // comparer is given, so lookups are ordinal and case-sensitive: "abs" would not match
            // "ABS".
            var t = new Dictionary<string, int>(74);
            t.Add("ABS", 0);
            t.Add("ACOS", 1);
            t.Add("ACOSH", 2);
            t.Add("ACOT", 3);
            t.Add("ACOTH", 4);
            t.Add("ACSC", 5);
            t.Add("ACSCH", 6);
            t.Add("AND", 7);
            t.Add("ASIN", 8);
            t.Add("ASINH", 9);
            t.Add("ATAN", 10);
            t.Add("ATAN2", 11);
            t.Add("ATANH", 12);
            t.Add("AVERAGE", 13);
            t.Add("AVERAGEA", 14);
            t.Add("AVERAGEIF", 15);
            t.Add("AVERAGEIFS", 16);
            t.Add("BETADIST", 17);
            t.Add("BETAINV", 18);
            t.Add("BINOMDIST", 19);
            t.Add("CEILING", 20);
            t.Add("CEILING.MATH", 21);
            t.Add("CEILING.PRECISE", 22);
            t.Add("CHAR", 23);
            t.Add("CHISQ.DIST", 24);
            t.Add("CHISQ.DIST.RT", 25);
            t.Add("CHOOSE", 26);
            t.Add("COLUMN", 27);
            t.Add("COLUMNS", 28);
            t.Add("COMBIN", 29);
            t.Add("COMBINA", 30);
            t.Add("CONCATENATE", 31);
            t.Add("CORREL", 32);
            t.Add("COS", 33);
            t.Add("COSH", 34);
            t.Add("COT", 35);
            t.Add("COTH", 36);
            t.Add("COUNT", 37);
            t.Add("COUNTA", 38);
            t.Add("COUNTBLANK", 39);
            t.Add("COUNTIF", 40);
            t.Add("COUNTIFS", 41);
            t.Add("CSC", 42);
            t.Add("CSCH", 43);
            t.Add("DATE", 44);
            t.Add("DAY", 45);
            t.Add("DAYS", 46);
            t.Add("DAYS360", 47);
            t.Add("DEGREES", 48);
            t.Add("EXP", 49);
            t.Add("EXPONDIST", 50);
            t.Add("FACT", 51);
            t.Add("FACTDOUBLE", 52);
            t.Add("FACTIFNEG", 53);
            t.Add("FDIST", 54);
            t.Add("FINV", 55);
            t.Add("FISHER", 56);
            t.Add("FISHERINV", 57);
            t.Add("FLOOR", 58);
            t.Add("FLOOR.MATH", 59);
            t.Add("FLOOR.PRECISE", 60);
            t.Add("FTEST", 61);
            t.Add("FV", 62);
            t.Add("GAMMADIST", 63);
            t.Add("GEOMEAN", 64);
            t.Add("GTE", 65);
            t.Add("HARMEAN", 66);
            t.Add("HOUR", 67);
            t.Add("HYPGEOMDIST", 68);
            t.Add("IF", 69);
            t.Add("IFERROR", 70);
            t.Add("IFNA", 71);
            t.Add("IFS", 72);
            t.Add("IMAGINARY", 73);
            // The table is published only after it is fully filled, so a caller never sees a
            // half-built dictionary through this field.
            FunctionTable.azic = t;
        }
        // An unknown name gives null, the same result as a missing name, so callers cannot tell
        // the two apart from the return value.
        if (!FunctionTable.azic.TryGetValue(name, out functionIndex)) {
            return null;
        }
        // Each case indexes args directly. If a call has fewer arguments than a case reads,
        // IndexOutOfRangeException is thrown, since the argument count is not checked first.
        switch (functionIndex) {
        case 0:
            // Optional trailing arguments follow the pattern "args.Length > n ? (int)args[n] : 0".
            // When the argument is left out, the value passed is 0, and when it is given it is
            // truncated toward zero, so 1.9 becomes 1.
            return FinancialFunctions.iid(args[0], DateConverter.asia(args[1], Context2.acyd().xga()), DateConverter.asia(args[2], Context2.acyd().xga()), args[3], args[4], args[5], args.Length > 6 ? (int)args[6] : 0);
        case 1:
            return FinancialFunctions.iib(args[0], DateConverter.asia(args[1], Context2.acyd().xga()), DateConverter.asia(args[2], Context2.acyd().xga()), args[3], args[4], args[5], args.Length > 6 ? (int)args[6] : 0);
        case 2:
            return EngineeringFunctions.BesselI(args[0], (int)args[1]);
        case 3:
            return EngineeringFunctions.BesselJ(args[0], (int)args[1]);
        case 4:
            return EngineeringFunctions.BesselK(args[0], (int)args[1]);
        case 5:
            return EngineeringFunctions.BesselY(args[0], (int)args[1]);
        case 6:
            // The cast to long drops any fraction, so 101.7 reaches the helper as 101.
            return EngineeringFunctions.BinaryToDecimal((long)args[0]);
        case 7:
            // The argument count picks the overload: two or more arguments use the WithPlaces
            // variant, with the second argument truncated to int, and a single argument uses the
            // plain variant.
            if (args.Length > 1) {
                return EngineeringFunctions.BinaryToHexWithPlaces((long)args[0], (int)args[1]);
            } else {
                return EngineeringFunctions.BinaryToHex((long)args[0]);
            }
        case 8:
            if (args.Length > 1) {
                return EngineeringFunctions.BinaryToOctalWithPlaces((long)args[0], (int)args[1]);
            } else {
                return EngineeringFunctions.BinaryToOctal((long)args[0]);
            }
        case 9:
            if (args.Length > 1) {
                return EngineeringFunctions.DecimalToBinaryWithPlaces((long)args[0], (int)args[1]);
            } else {
                return EngineeringFunctions.DecimalToBinary((long)args[0]);
            }
        case 10:
            if (args.Length > 1) {
                return EngineeringFunctions.DecimalToHexWithPlaces((long)args[0], (int)args[1]);
            } else {
                return EngineeringFunctions.DecimalToHex((long)args[0]);
            }
        case 11:
            if (args.Length > 1) {
                return EngineeringFunctions.DecimalToOctalWithPlaces((long)args[0], (int)args[1]);
            } else {
                return EngineeringFunctions.DecimalToOctal((long)args[0]);
            }
        case 12:
            return SpecialFunctions2.BinomialCoefficient(args[0], args[1]);
        case 13:
            return DistributionFunctions.ConfidenceMargin(args[0], args[1], (int)args[2]);
        case 14:
            return FinancialFunctions.iia(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 15:
            return FinancialFunctions.iic(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 16:
            return FinancialFunctions.iie(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 17:
            return FinancialFunctions.iid(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 18:
            return FinancialFunctions.iib(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 19:
            return FinancialFunctions.ihx(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 20:
            // The first three arguments must all be strictly positive; zero is rejected as well as
            // negatives. Both of the next two must be at least 1, and the fourth cannot exceed the
            // fifth. For example, (3, 5) passes and (5, 3) returns the Num error.
            if (args[0] <= 0 || args[1] <= 0 || args[2] <= 0) {
                return ErrorValue2.Num;
            }
            if (args[3] < 1 || args[4] < 1 || args[3] > args[4]) {
                return ErrorValue2.Num;
            }
            return FinancialFunctions.iid(args[0], args[1], args[2], args[3], args[4], args[5]);
        case 21:
            return FinancialFunctions.iib(args[0], args[1], args[2], args[3], args[4], args[5]);
        case 22:
            return DistributionFunctions.BinomialCdf((int)args[0], args[1], args[2]);
        case 23:
            // Converts radians to degrees: Math.PI becomes 180 and 1 becomes about 57.2958.
            return args[0] * 180 / Math.PI;
        case 24:
            // One argument goes to IsZero. Two or more go to NumbersEqual, and any arguments after
            // the second are ignored.
            if (args.Length > 1) {
                return EngineeringFunctions.NumbersEqual(args[0], args[1]);
            } else {
                return EngineeringFunctions.IsZero(args[0]);
            }
        case 25:
            return FinancialFunctions.ihx(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 26:
            return FinancialFunctions.iid(args[0], args[1]);
        case 27:
            return FinancialFunctions.iib(args[0], args[1]);
        case 28:
            return FinancialFunctions.iid(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), args[2], args[3], (int)args[4], args.Length > 5 ? (int)args[5] : 0);
        case 29:
            return SpecialFunctions2.GammaFloor(args[0]);
        case 30:
            return FinancialFunctions.iid(args[0], (int)args[1]);
        case 31:
            if (args.Length > 1) {
                return EngineeringFunctions.ErfBetween(args[0], args[1]);
            } else {
                return EngineeringFunctions.Erf(args[0]);
            }
        case 32:
            return EngineeringFunctions.Erfc(args[0]);
        case 33:
            // A negative value is rejected before the int cast. A fraction is then truncated, so
            // 4.7 reaches the helper as 4, while -0.5 fails this check.
            if (args[0] < 0) {
                return ErrorValue2.Num;
            }
            return SpecialFunctions2.Factorial((int)args[0]);
        case 34:
            if (args[0] < 0) {
                return ErrorValue2.Num;
            }
            return SpecialFunctions2.DoubleFactorial((int)args[0]);
        case 35:
            return DistributionFunctions.FisherZTransform(args[0]);
        case 36:
            return DistributionFunctions.FisherZInverse(args[0]);
        case 37:
            return DistributionFunctions.LogGamma(args[0]);
        case 38:
            // As in case 24, the argument count chooses between the two-argument and one-argument
            // helpers.
            if (args.Length > 1) {
                return EngineeringFunctions.IsAtLeast(args[0], args[1]);
            } else {
                return EngineeringFunctions.IsNonNegative(args[0]);
            }
        case 39:
            return DistributionFunctions.HypergeometricPmf(args[0], args[1], args[2], args[3]);
        case 40:
            return FinancialFunctions.iid(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 41:
            return FinancialFunctions.iib(args[0], args[1], args[2], args[3]);
        case 42:
            if (args[0] < 0) {
                return ErrorValue2.Num;
            }
            // With one argument, the base defaults to 10, so 100 gives 2. Zero is not rejected
            // here, and Math.Log(0, 10) returns negative infinity.
            if (args.Length < 2) {
                return Math.Log(args[0], 10);
            }
            // Only a negative base is rejected. With two arguments, 8 and 2 give 3, and a base of
            // 1 makes Math.Log return NaN.
            if (args[1] < 0) {
                return ErrorValue2.Num;
            }
            return Math.Log(args[0], args[1]);
        case 43:
            return DistributionFunctions.LogNormalQuantile(args[0], args[1], args[2]);
        case 44:
            return DistributionFunctions.LogNormalCdf(args[0], args[1], args[2]);
        case 45:
            return FinancialFunctions.iib(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), args[2], args[3], (int)args[4], args.Length > 5 ? (int)args[5] : 0);
        case 46:
            return DistributionFunctions.NegativeBinomialCdf(args[0], args[1], args[2]);
        case 47:
            return FinancialFunctions.iib(args[0], (int)args[1]);
        case 48:
            if (args.Length > 1) {
                return EngineeringFunctions.OctalToBinaryWithPlaces((long)args[0], (int)args[1]);
            } else {
                return EngineeringFunctions.OctalToBinary((long)args[0]);
            }
        case 49:
            return EngineeringFunctions.OctalToDecimal((long)args[0]);
        case 50:
            if (args.Length > 1) {
                return EngineeringFunctions.OctalToHexWithPlaces((long)args[0], (int)args[1]);
            } else {
                return EngineeringFunctions.OctalToHex((long)args[0]);
            }
        case 51:
            return SpecialFunctions2.GammaCeiling(args[0]);
        case 52:
            return FinancialFunctions.iib(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), DateConverter.asia(args[2], Context2.acyd().xga()), DateConverter.asia(args[3], Context2.acyd().xga()), args[4], args[5], (int)args[6], (int)args[7], args.Length > 8 ? (int)args[8] : 0);
        case 53:
            return FinancialFunctions.iid(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), DateConverter.asia(args[2], Context2.acyd().xga()), DateConverter.asia(args[3], Context2.acyd().xga()), args[4], args[5], (int)args[6], (int)args[7], args.Length > 8 ? (int)args[8] : 0);
        case 54:
            return FinancialFunctions.iid(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), DateConverter.asia(args[2], Context2.acyd().xga()), args[3], args[4], (int)args[5], (int)args[6], args.Length > 7 ? (int)args[7] : 0);
        case 55:
            return FinancialFunctions.iib(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), DateConverter.asia(args[2], Context2.acyd().xga()), args[3], args[4], (int)args[5], (int)args[6], args.Length > 7 ? (int)args[7] : 0);
        case 56:
            return DistributionFunctions.BinomialCoefficientChecked(args[0], args[1]);
        case 57:
            return FinancialFunctions.iib(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), args[2], args[3], (int)args[4], (int)args[5], args.Length > 6 ? (int)args[6] : 0);
        case 58:
            return FinancialFunctions.iic(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 59:
            return FinancialFunctions.iid(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), DateConverter.asia(args[2], Context2.acyd().xga()), args[3], args[4], args.Length > 5 ? (int)args[5] : 0);
        case 60:
            // Integer quotient truncated toward zero: 7 and 2 give 3, and -7 and 2 give -3. The
            // result is boxed as int, not double.
            return (int)(args[0] / args[1]);
        case 61:
            // Converts degrees to radians: 180 becomes Math.PI and 90 becomes about 1.5708.
            return args[0] * Math.PI / 180;
        case 62:
            // A new Random is made on each evaluation, so the result can change every time the
            // formula is evaluated.
            random = new Random();
            // The check lets through only cases where the first argument does not exceed the
            // second, so Random.Next never sees min greater than max. Next excludes its upper
            // bound: 1 and 10 give 1 through 9, and equal bounds return that bound.
            if (!(args[0] > args[1])) {
                return (double)random.Next((int)args[0], (int)args[1]);
            }
            return ErrorValue2.Num;
        case 63:
            return FinancialFunctions.iib(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 64:
            // The number is truncated before the range check, so 3999.9 becomes 3999 and passes.
            // The form defaults to 0 when there is no second argument.
            number = (int)args[0];
            form = 0;
            if (args.Length > 1) {
                form = (int)args[1];
            }
            // Inclusive range 0 to 3999. A value outside it returns the Value error rather than
            // the Num error used elsewhere.
            if (number < 0 || number > 3999) {
                return ErrorValue2.Value;
            }
            return SpecialFunctions2.ToRomanNumeral(number, form);
        case 65:
            // A negative input returns the Value error. Otherwise the result is the square root of
            // x times π, so 1 gives about 1.7725 and 0 gives 0.
            if (args[0] < 0) {
                return ErrorValue2.Value;
            }
            return Math.Sqrt(args[0] * Math.PI);
        case 66:
            return DistributionFunctions.StandardScore(args[0], args[1], args[2]);
        case 67:
            return FinancialFunctions.ihx(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), args[2]);
        case 68:
            return FinancialFunctions.iid(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), args[2]);
        case 69:
            return FinancialFunctions.iib(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), args[2]);
        case 70:
            // The fourth argument acts as a flag: any nonzero value, including 0.5 or -1, is
            // passed as true.
            return DistributionFunctions.WeibullDistribution(args[0], args[1], args[2], args[3] != 0);
        case 71:
            return FinancialFunctions.iib(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), args[2], args[3], args[4], (int)args[5], args.Length > 6 ? (int)args[6] : 0);
        case 72:
            return FinancialFunctions.iie(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 73:
            return FinancialFunctions.iib(DateConverter.asia(args[0], Context2.acyd().xga()), DateConverter.asia(args[1], Context2.acyd().xga()), DateConverter.asia(args[2], Context2.acyd().xga()), args[3], args[4], args.Length > 5 ? (int)args[5] : 0);
        }
        // Every index the table can produce has a case above, so this line only satisfies the
        // compiler, which cannot see that the switch returns on all paths.
        return null;
    }
}

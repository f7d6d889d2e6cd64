/*
 * Evaluates a function-call node whose arguments must all be numeric. Each child is evaluated to a
 * double in order, and an error value from any child is returned at once. The node's name is then
 * mapped to an index through a shared dictionary, built on first use, and a switch on that index
 * either calls a static helper or computes the result inline. A null or unmatched name yields
 * null. Date parameters go through AsDate, and short argument lists leave trailing integer options
 * at 0.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Returns the function's result boxed as object, an ErrorValue2 for rejected input or a
    /// failing argument, or null when the name cannot be resolved. Argument count is not checked
    /// here: a case that reads past the end of args throws IndexOutOfRangeException.
    /// </summary>
    private object EvaluateFunction3(DocumentNode node, Cell cell)
    {
        // One slot per child node. A call with no children gives an empty array, which the cases
        // that read args[0] cannot handle.
        double[] args = new double[node.Children().Count];
        for (int index = 0; index < node.Children().Count; index++)
        {
            // Children are evaluated left to right. The first ErrorValue2 is returned unchanged,
            // and no later child is evaluated.
            object value = EvaluateStartDate((DocumentNode)node.Children()[index], cell);
            if (value is ErrorValue2)
            {
                return value;
            }
            // This is an unboxing cast, so the evaluated value must be a boxed double. Any other
            // boxed type, such as int or string, throws InvalidCastException here.
            args[index] = (double)value;
        }

        string name = node.Name();
        // The arguments are already evaluated at this point, so their errors take priority over a
        // missing name.
        if (name == null)
        {
            return null;
        }

        // Builds the name-to-index table once and stores it in a shared static field. Later calls
        // on any evaluator reuse it.
        if (LookupTables.LookupTable086 == null)
        {
            // The capacity of 74 matches the 74 entries added below. Their values 0 to 73 line up
            // one-for-one with the switch cases.
            Dictionary<string, int> table = new Dictionary<string, int>(74);
            table.Add(RecordTableEnumerator.b("", 16), 0);
            table.Add(RecordTableEnumerator.b("", 16), 1);
            table.Add(RecordTableEnumerator.b("", 16), 2);
            table.Add(RecordTableEnumerator.b("", 16), 3);
            table.Add(RecordTableEnumerator.b("", 16), 4);
            table.Add(RecordTableEnumerator.b("", 16), 5);
            table.Add(RecordTableEnumerator.b("", 16), 6);
            table.Add(RecordTableEnumerator.b("", 16), 7);
            table.Add(RecordTableEnumerator.b("", 16), 8);
            table.Add(RecordTableEnumerator.b("", 16), 9);
            table.Add(RecordTableEnumerator.b("", 16), 10);
            table.Add(RecordTableEnumerator.b("", 16), 11);
            table.Add(RecordTableEnumerator.b("", 16), 12);
            table.Add(RecordTableEnumerator.b("", 16), 13);
            table.Add(RecordTableEnumerator.b("", 16), 14);
            table.Add(RecordTableEnumerator.b("", 16), 15);
            table.Add(RecordTableEnumerator.b("", 16), 16);
            table.Add(RecordTableEnumerator.b("", 16), 17);
            table.Add(RecordTableEnumerator.b("", 16), 18);
            table.Add(RecordTableEnumerator.b("", 16), 19);
            table.Add(RecordTableEnumerator.b("", 16), 20);
            table.Add(RecordTableEnumerator.b("", 16), 21);
            table.Add(RecordTableEnumerator.b("", 16), 22);
            table.Add(RecordTableEnumerator.b("", 16), 23);
            table.Add(RecordTableEnumerator.b("", 16), 24);
            table.Add(RecordTableEnumerator.b("", 16), 25);
            table.Add(RecordTableEnumerator.b("", 16), 26);
            table.Add(RecordTableEnumerator.b("", 16), 27);
            table.Add(RecordTableEnumerator.b("", 16), 28);
            table.Add(RecordTableEnumerator.b("", 16), 29);
            table.Add(RecordTableEnumerator.b("", 16), 30);
            table.Add(RecordTableEnumerator.b("", 16), 31);
            table.Add(RecordTableEnumerator.b("", 16), 32);
            table.Add(RecordTableEnumerator.b("", 16), 33);
            table.Add(RecordTableEnumerator.b("", 16), 34);
            table.Add(RecordTableEnumerator.b("", 16), 35);
            table.Add(RecordTableEnumerator.b("", 16), 36);
            table.Add(RecordTableEnumerator.b("", 16), 37);
            table.Add(RecordTableEnumerator.b("", 16), 38);
            table.Add(RecordTableEnumerator.b("", 16), 39);
            table.Add(RecordTableEnumerator.b("", 16), 40);
            table.Add(RecordTableEnumerator.b("", 16), 41);
            table.Add(RecordTableEnumerator.b("", 16), 42);
            table.Add(RecordTableEnumerator.b("", 16), 43);
            table.Add(RecordTableEnumerator.b("", 16), 44);
            table.Add(RecordTableEnumerator.b("", 16), 45);
            table.Add(RecordTableEnumerator.b("", 16), 46);
            table.Add(RecordTableEnumerator.b("", 16), 47);
            table.Add(RecordTableEnumerator.b("", 16), 48);
            table.Add(RecordTableEnumerator.b("", 16), 49);
            table.Add(RecordTableEnumerator.b("", 16), 50);
            table.Add(RecordTableEnumerator.b("", 16), 51);
            table.Add(RecordTableEnumerator.b("", 16), 52);
            table.Add(RecordTableEnumerator.b("", 16), 53);
            table.Add(RecordTableEnumerator.b("", 16), 54);
            table.Add(RecordTableEnumerator.b("", 16), 55);
            table.Add(RecordTableEnumerator.b("", 16), 56);
            table.Add(RecordTableEnumerator.b("", 16), 57);
            table.Add(RecordTableEnumerator.b("", 16), 58);
            table.Add(RecordTableEnumerator.b("", 16), 59);
            table.Add(RecordTableEnumerator.b("", 16), 60);
            table.Add(RecordTableEnumerator.b("", 16), 61);
            table.Add(RecordTableEnumerator.b("", 16), 62);
            table.Add(RecordTableEnumerator.b("", 16), 63);
            table.Add(RecordTableEnumerator.b("", 16), 64);
            table.Add(RecordTableEnumerator.b("", 16), 65);
            table.Add(RecordTableEnumerator.b("", 16), 66);
            table.Add(RecordTableEnumerator.b("", 16), 67);
            table.Add(RecordTableEnumerator.b("", 16), 68);
            table.Add(RecordTableEnumerator.b("", 16), 69);
            table.Add(RecordTableEnumerator.b("", 16), 70);
            table.Add(RecordTableEnumerator.b("", 16), 71);
            table.Add(RecordTableEnumerator.b("", 16), 72);
            table.Add(RecordTableEnumerator.b("", 16), 73);
            // Assigned only after all entries are added, so the field never holds a partly filled
            // table.
            LookupTables.LookupTable086 = table;
        }

        int functionIndex;
        // A name missing from the table gives null, the same result as a null name.
        if (!LookupTables.LookupTable086.TryGetValue(name, out functionIndex))
        {
            return null;
        }

        // Integer options are truncated toward zero by the (int) and (long) casts, so 2.9 becomes
        // 2 and -2.9 becomes -2.
        switch (functionIndex)
        {
            case 0:
                // Optional trailing parameters follow one pattern throughout: if the argument is
                // present it is truncated to int, otherwise 0 is passed.
                return FinancialFunctions.OddLastPeriodPrice(args[0], AsDate(args[1]), AsDate(args[2]), args[3], args[4], args[5], args.Length > 6 ? (int)args[6] : 0);
            case 1:
                return FinancialFunctions.LinearAmortization(args[0], AsDate(args[1]), AsDate(args[2]), args[3], args[4], args[5], args.Length > 6 ? (int)args[6] : 0);
            case 2:
                // The second argument is truncated to int before the call, so an order of 1.5 is
                // passed as 1.
                return EngineeringFunctions.BesselI(args[0], (int)args[1]);
            case 3:
                return EngineeringFunctions.BesselJ(args[0], (int)args[1]);
            case 4:
                return EngineeringFunctions.BesselK(args[0], (int)args[1]);
            case 5:
                return EngineeringFunctions.BesselY(args[0], (int)args[1]);
            case 6:
                // The value is truncated to long, so 101.9 is passed as 101.
                return EngineeringFunctions.BinaryToDecimal((long)args[0]);
            case 7:
                // With a second argument the WithPlaces variant receives it as an int. With one
                // argument the plain conversion is used. Cases 8 to 11, 48 and 50 follow the same
                // rule.
                if (args.Length > 1)
                {
                    return EngineeringFunctions.BinaryToHexWithPlaces((long)args[0], (int)args[1]);
                }
                return EngineeringFunctions.BinaryToHex((long)args[0]);
            case 8:
                if (args.Length > 1)
                {
                    return EngineeringFunctions.BinaryToOctalWithPlaces((long)args[0], (int)args[1]);
                }
                return EngineeringFunctions.BinaryToOctal((long)args[0]);
            case 9:
                if (args.Length > 1)
                {
                    return EngineeringFunctions.DecimalToBinaryWithPlaces((long)args[0], (int)args[1]);
                }
                return EngineeringFunctions.DecimalToBinary((long)args[0]);
            case 10:
                if (args.Length > 1)
                {
                    return EngineeringFunctions.DecimalToHexWithPlaces((long)args[0], (int)args[1]);
                }
                return EngineeringFunctions.DecimalToHex((long)args[0]);
            case 11:
                if (args.Length > 1)
                {
                    return EngineeringFunctions.DecimalToOctalWithPlaces((long)args[0], (int)args[1]);
                }
                return EngineeringFunctions.DecimalToOctal((long)args[0]);
            case 12:
                return MathFunctions2.BinomialCoefficient(args[0], args[1]);
            case 13:
                return DistributionMath.ConfidenceInterval(args[0], args[1], (int)args[2]);
            case 14:
                // Cases 14 to 19 share one signature: two dates, an int third argument, and an
                // optional fourth that defaults to 0.
                return FinancialFunctions.CouponDaysBeforeSettlement(AsDate(args[0]), AsDate(args[1]), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
            case 15:
                return FinancialFunctions.CouponDays(AsDate(args[0]), AsDate(args[1]), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
            case 16:
                return FinancialFunctions.CouponDaysToNextCoupon(AsDate(args[0]), AsDate(args[1]), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
            case 17:
                return FinancialFunctions.GetNextCouponDate(AsDate(args[0]), AsDate(args[1]), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
            case 18:
                return FinancialFunctions.CouponCount(AsDate(args[0]), AsDate(args[1]), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
            case 19:
                return FinancialFunctions.GetPreviousCouponDate(AsDate(args[0]), AsDate(args[1]), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
            case 20:
                // The first three arguments must be strictly positive. For example, a third
                // argument of 0 returns Num before CumulativeInterest is called.
                if (args[0] <= 0d || args[1] <= 0d || args[2] <= 0d)
                {
                    return ErrorValue2.Num;
                }
                // The fourth and fifth arguments must each be at least 1, and the fourth may not
                // exceed the fifth. For example, 3 and 2 give Num, while 1 and 12 pass. Case 21
                // performs none of these checks.
                if (args[3] < 1d || args[4] < 1d || args[3] > args[4])
                {
                    return ErrorValue2.Num;
                }
                return FinancialFunctions.CumulativeInterest(args[0], args[1], args[2], args[3], args[4], args[5]);
            case 21:
                return FinancialFunctions.CumulativePrincipal(args[0], args[1], args[2], args[3], args[4], args[5]);
            case 22:
                return DistributionMath.BinomialCriterion((int)args[0], args[1], args[2]);
            case 23:
                // Converts radians to degrees inline. For example, Math.PI becomes 180 and 1
                // becomes about 57.2958.
                return args[0] * 180d / Math.PI;
            case 24:
                if (args.Length > 1)
                {
                    // Two arguments are passed to TestEqual. A single argument goes to IsNonZero
                    // instead. Case 38 splits the same way between TestGreaterOrEqual and
                    // IsNonNegative.
                    return EngineeringFunctions.TestEqual(args[0], args[1]);
                }
                return EngineeringFunctions.IsNonZero(args[0]);
            case 25:
                return FinancialFunctions.DiscountRate(AsDate(args[0]), AsDate(args[1]), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
            case 26:
                return FinancialFunctions.DollarDecimal(args[0], args[1]);
            case 27:
                return FinancialFunctions.DollarFraction(args[0], args[1]);
            case 28:
                return FinancialFunctions.OddFirstYield(AsDate(args[0]), AsDate(args[1]), args[2], args[3], (int)args[4], args.Length > 5 ? (int)args[5] : 0);
            case 29:
                return MathFunctions2.GammaFunction(args[0]);
            case 30:
                return FinancialFunctions.EffectiveRate(args[0], (int)args[1]);
            case 31:
                if (args.Length > 1)
                {
                    return EngineeringFunctions.ErfInterval(args[0], args[1]);
                }
                return EngineeringFunctions.Erf(args[0]);
            case 32:
                return EngineeringFunctions.Erfc(args[0]);
            case 33:
                // The sign is checked on the double before truncation, so -0.5 returns Num.
                // Positive fractions are truncated, so 4.7 is passed as 4.
                if (args[0] < 0d)
                {
                    return ErrorValue2.Num;
                }
                return MathFunctions2.Factorial((int)args[0]);
            case 34:
                if (args[0] < 0d)
                {
                    return ErrorValue2.Num;
                }
                return MathFunctions2.DoubleFactorial((int)args[0]);
            case 35:
                return DistributionMath.FisherZ(args[0]);
            case 36:
                return DistributionMath.Tanh(args[0]);
            case 37:
                return DistributionMath.LogGammaOrError(args[0]);
            case 38:
                if (args.Length > 1)
                {
                    return EngineeringFunctions.TestGreaterOrEqual(args[0], args[1]);
                }
                return EngineeringFunctions.IsNonNegative(args[0]);
            case 39:
                return DistributionMath.HypergeometricProbability(args[0], args[1], args[2], args[3]);
            case 40:
                return FinancialFunctions.InterestRate(AsDate(args[0]), AsDate(args[1]), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
            case 41:
                return FinancialFunctions.StraightLineInterest(args[0], args[1], args[2], args[3]);
            case 42:
                // Negative values are rejected for the number and, when present, for the base.
                // Zero passes this check and reaches Math.Log.
                if (args[0] < 0d || (args.Length >= 2 && args[1] < 0d))
                {
                    return ErrorValue2.Num;
                }
                // With one argument the base defaults to 10. For example, 1000 gives 3, and 8 with
                // base 2 also gives 3.
                if (args.Length < 2)
                {
                    return Math.Log(args[0], 10d);
                }
                return Math.Log(args[0], args[1]);
            case 43:
                return DistributionMath.AtanhInverse(args[0], args[1], args[2]);
            case 44:
                return DistributionMath.LogNormalCdf(args[0], args[1], args[2]);
            case 45:
                return FinancialFunctions.OddLastYield(AsDate(args[0]), AsDate(args[1]), args[2], args[3], (int)args[4], args.Length > 5 ? (int)args[5] : 0);
            case 46:
                return DistributionMath.BetaBinomialTerms(args[0], args[1], args[2]);
            case 47:
                return FinancialFunctions.NominalRate(args[0], (int)args[1]);
            case 48:
                if (args.Length > 1)
                {
                    return EngineeringFunctions.OctalToBinaryWithPlaces((long)args[0], (int)args[1]);
                }
                return EngineeringFunctions.OctalToBinary((long)args[0]);
            case 49:
                return EngineeringFunctions.OctalToDecimal((long)args[0]);
            case 50:
                if (args.Length > 1)
                {
                    return EngineeringFunctions.OctalToHexWithPlaces((long)args[0], (int)args[1]);
                }
                return EngineeringFunctions.OctalToHex((long)args[0]);
            case 51:
                return MathFunctions2.ReflectedGamma(args[0]);
            case 52:
                return FinancialFunctions.OddFirstCouponPrice(AsDate(args[0]), AsDate(args[1]), AsDate(args[2]), AsDate(args[3]), args[4], args[5], (int)args[6], (int)args[7], args.Length > 8 ? (int)args[8] : 0);
            case 53:
                return FinancialFunctions.OddFirstCouponYield(AsDate(args[0]), AsDate(args[1]), AsDate(args[2]), AsDate(args[3]), args[4], args[5], (int)args[6], (int)args[7], args.Length > 8 ? (int)args[8] : 0);
            case 54:
                return FinancialFunctions.OddLastCouponPrice(AsDate(args[0]), AsDate(args[1]), AsDate(args[2]), args[3], args[4], (int)args[5], (int)args[6], args.Length > 7 ? (int)args[7] : 0);
            case 55:
                return FinancialFunctions.OddLastCouponYield(AsDate(args[0]), AsDate(args[1]), AsDate(args[2]), args[3], args[4], (int)args[5], (int)args[6], args.Length > 7 ? (int)args[7] : 0);
            case 56:
                return DistributionMath.CompareAndCompute(args[0], args[1]);
            case 57:
                return FinancialFunctions.BondPrice(AsDate(args[0]), AsDate(args[1]), args[2], args[3], (int)args[4], (int)args[5], args.Length > 6 ? (int)args[6] : 0);
            case 58:
                return FinancialFunctions.DiscountSecurityPrice(AsDate(args[0]), AsDate(args[1]), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
            case 59:
                return FinancialFunctions.PriceAtMaturity(AsDate(args[0]), AsDate(args[1]), AsDate(args[2]), args[3], args[4], args.Length > 5 ? (int)args[5] : 0);
            case 60:
                // Divides as doubles, then truncates toward zero: 7 and 2 give 3, and -7 and 2
                // give -3. The result is boxed as an int, not a double.
                return (int)(args[0] / args[1]);
            case 61:
                // Converts degrees to radians inline. For example, 180 gives Math.PI and 90 gives
                // about 1.5708.
                return args[0] * Math.PI / 180d;
            case 62:
                // A new unseeded Random is created on every evaluation, so the result can differ
                // each time the cell is recalculated.
                Random random = new Random();
                // The bound check runs on the doubles before truncation. Random.Next throws when
                // its minimum exceeds its maximum, and this check returns Num before that can
                // happen.
                if (args[0] > args[1])
                {
                    return ErrorValue2.Num;
                }
                // Random.Next excludes its upper bound, so bounds of 1 and 10 give a whole number
                // from 1 to 9. Equal bounds return the lower bound. The int is then boxed as a
                // double.
                return (double)random.Next((int)args[0], (int)args[1]);
            case 63:
                return FinancialFunctions.AmountReceived(AsDate(args[0]), AsDate(args[1]), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
            case 64:
                // Truncated to int before the range check, so 3999.9 becomes 3999 and is accepted.
                int number = (int)args[0];
                int form = 0;
                if (args.Length > 1)
                {
                    form = (int)args[1];
                }
                // Only 0 to 3999 inclusive reach IntToRoman. Anything outside returns
                // InvalidArgument, not Num.
                if (number < 0 || number > 3999)
                {
                    return ErrorValue2.InvalidArgument;
                }
                return MathFunctions2.IntToRoman(number, form);
            case 65:
                if (args[0] < 0d)
                {
                    return ErrorValue2.InvalidArgument;
                }
                // Computes the square root of the argument times pi. For example, 1 gives about
                // 1.7725 and 4 gives about 3.5449.
                return Math.Sqrt(args[0] * Math.PI);
            case 66:
                return DistributionMath.StandardizeValue(args[0], args[1], args[2]);
            case 67:
                return FinancialFunctions.TreasuryBillEquivalentYield(AsDate(args[0]), AsDate(args[1]), args[2]);
            case 68:
                return FinancialFunctions.TreasuryBillPrice(AsDate(args[0]), AsDate(args[1]), args[2]);
            case 69:
                return FinancialFunctions.TreasuryBillYield(AsDate(args[0]), AsDate(args[1]), args[2]);
            case 70:
                // The fourth argument is passed as a boolean: any nonzero value becomes true, and
                // 0 becomes false.
                return DistributionMath.WeibullFunction(args[0], args[1], args[2], args[3] != 0d);
            case 71:
                return FinancialFunctions.BondYield(AsDate(args[0]), AsDate(args[1]), args[2], args[3], args[4], (int)args[5], args.Length > 6 ? (int)args[6] : 0);
            case 72:
                return FinancialFunctions.DiscountYield(AsDate(args[0]), AsDate(args[1]), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
            case 73:
                return FinancialFunctions.YieldAtMaturity(AsDate(args[0]), AsDate(args[1]), AsDate(args[2]), args[3], args[4], args.Length > 5 ? (int)args[5] : 0);
        }
        // Reached only when the index has no matching case above. The result is null, as for an
        // unknown name.
        return null;
    }

    /// <summary>
    /// Converts a numeric date serial into a DateTime for the date-taking helpers. Every case that
    /// passes a date goes through here.
    /// </summary>
    private DateTime AsDate(double serial)
    {
        // The conversion depends on the value from Context.adat().xip(), so the same serial can
        // give a different DateTime under a different context.
        return FormatDetector.ToDateTimeValue(serial, Context.adat().xip());
    }
}

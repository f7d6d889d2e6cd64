/*
 * Evaluates a function node of a formula by first evaluating every child node as an argument,
 * collecting the results into a double array, and then dispatching on the node's name to a numeric
 * routine. The name is mapped to a case number through a string-to-int dictionary held in
 * LookupTables, which is built on the first call and reused afterwards, so all calls share that
 * one table. Arguments are positional: each case reads fixed slots of the array, passes some slots
 * through FormatDetector.ToDateTimeValue, truncates others to int or long, and treats missing
 * trailing slots as zero. An error from any argument, a null name or an unknown name ends
 * evaluation before any routine runs.
 */
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator7
{
    /// <summary>
    /// Returns a boxed double or int from the chosen routine, an ErrorValue2 when an argument fails
    /// or a range check rejects input, or null when the node has no name or the name is not in the
    /// table. The cell is passed only to argument evaluation, so no case below reads it directly.
    /// </summary>
    private object EvaluateFunction(DocumentNode node, Cell cell)
    {
        // The array is sized from the child count, so its Length equals the number of arguments
        // actually written in the formula; later cases compare Length against a slot index to
        // detect omitted optional arguments.
        double[] array = new double[node.Children().Count];
        int index = 0;
        while (index < node.Children().Count)
        {
            // Children are evaluated left to right before the name is looked at, so even an
            // unknown function has all its arguments evaluated first.
            object obj = EvaluateOptionalArgument((DocumentNode)node.Children()[index], cell);
            // The first error stops the loop and is returned unchanged, so later arguments are
            // never evaluated and the leftmost failing argument decides the error. For example,
            // with three arguments where the second and third would both fail, the loop stops at
            // the second and never evaluates the third.
            if (obj is ErrorValue2)
            {
                return obj;
            }
            // Any non-error result is unboxed straight to double, so EvaluateOptionalArgument must
            // hand back a boxed double in every other case; a boxed int or string here throws
            // InvalidCastException instead of producing an error value.
            array[index] = (double)obj;
            index++;
        }
        string name;
        // A null name yields null rather than an error value, and this check runs only after all
        // arguments have been evaluated.
        if ((name = node.Name()) == null)
        {
            return null;
        }
        // The table lives in a static field and is created on the first call that reaches this
        // point, so every later call, from any evaluator instance, reuses the same dictionary.
        if (LookupTables.LookupTable062 == null)
        {
            // Holds 76 name keys mapped to case numbers 0 through 75, each number used once, and
            // the initial capacity matches that count. The dictionary uses the default string
            // comparer, which is ordinal and case sensitive, so a name must match a key character
            // for character.
            LookupTables.LookupTable062 = new Dictionary<string, int>(76)
            {
                {
                    "te123456",
                    0
                },
                {
                    "te123594",
                    1
                },
                {
                    "te123629",
                    2
                },
                {
                    "te123664",
                    3
                },
                {
                    "te123721",
                    4
                },
                {
                    "te123758",
                    5
                },
                {
                    "te123763",
                    6
                },
                {
                    "te123788",
                    7
                },
                {
                    "te123791",
                    8
                },
                {
                    "te123794",
                    9
                },
                {
                    "te123835",
                    10
                },
                {
                    "te123775",
                    11
                },
                {
                    "te123716",
                    12
                },
                {
                    "te123850",
                    13
                },
                {
                    "te123639",
                    14
                },
                {
                    "te123773",
                    15
                },
                {
                    "te123636",
                    16
                },
                {
                    "te123984",
                    17
                },
                {
                    "te123732",
                    18
                },
                {
                    "te123956",
                    19
                },
                {
                    "te123978",
                    20
                },
                {
                    "te123780",
                    21
                },
                {
                    "te123781",
                    22
                },
                {
                    "te123819",
                    23
                },
                {
                    "te123823",
                    24
                },
                {
                    "te123858",
                    25
                },
                {
                    "te123963",
                    26
                },
                {
                    "te124004",
                    27
                },
                {
                    "te123817",
                    28
                },
                {
                    "te123784",
                    29
                },
                {
                    "te123974",
                    30
                },
                {
                    "te123916",
                    31
                },
                {
                    "te123737",
                    32
                },
                {
                    "te123992",
                    33
                },
                {
                    "te123670",
                    34
                },
                {
                    "te123970",
                    35
                },
                {
                    "te123631",
                    36
                },
                {
                    "te123634",
                    37
                },
                {
                    "te123720",
                    38
                },
                {
                    "te123879",
                    39
                },
                {
                    "te123897",
                    40
                },
                {
                    "te124031",
                    41
                },
                {
                    "te123539",
                    42
                },
                {
                    "te123540",
                    43
                },
                {
                    "te123541",
                    44
                },
                {
                    "te123542",
                    45
                },
                {
                    "te123543",
                    46
                },
                {
                    "te123544",
                    47
                },
                {
                    "te123902",
                    48
                },
                {
                    "te123577",
                    49
                },
                {
                    "te123552",
                    50
                },
                {
                    "te123553",
                    51
                },
                {
                    "te123554",
                    52
                },
                {
                    "te123555",
                    53
                },
                {
                    "te123556",
                    54
                },
                {
                    "te123557",
                    55
                },
                {
                    "te123558",
                    56
                },
                {
                    "te123559",
                    57
                },
                {
                    "te123560",
                    58
                },
                {
                    "te123561",
                    59
                },
                {
                    "te123562",
                    60
                },
                {
                    "te123563",
                    61
                },
                {
                    "te123564",
                    62
                },
                {
                    "te123565",
                    63
                },
                {
                    "te123566",
                    64
                },
                {
                    "te123567",
                    65
                },
                {
                    "te123568",
                    66
                },
                {
                    "te123569",
                    67
                },
                {
                    "te123570",
                    68
                },
                {
                    "te123571",
                    69
                },
                {
                    "te123572",
                    70
                },
                {
                    "te123573",
                    71
                },
                {
                    "te123524",
                    72
                },
                {
                    "te124038",
                    73
                },
                {
                    "te123537",
                    74
                },
                {
                    "te123538",
                    75
                }
            };
        }
        int value;
        // A name missing from the table returns null, the same result as a null name, so a caller
        // cannot tell the two apart from the return value alone.
        if (!LookupTables.LookupTable062.TryGetValue(name, out value))
        {
            return null;
        }
        // Every case indexes its required slots without checking array.Length, so the node must
        // carry at least that many children or the access throws IndexOutOfRangeException; only
        // optional trailing slots are guarded by a Length test.
        switch (value)
        {
            case 0:
                // Slots 1 and 2 are passed through ToDateTimeValue with the value from
                // Context.adat().xip(); slot 6 is optional and becomes 0 when only six arguments
                // are given, and otherwise is truncated toward zero, so 1.9 becomes 1.
                return FinancialFunctions.OddLastPeriodPrice(array[0], FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[2], Context.adat().xip()), array[3], array[4], array[5], (int)((array.Length <= 6) ? 0.0 : array[6]));
            case 1:
                return FinancialFunctions.LinearAmortization(array[0], FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[2], Context.adat().xip()), array[3], array[4], array[5], (int)((array.Length <= 6) ? 0.0 : array[6]));
            case 2:
                // The second argument is truncated to int before the call, so 2.7 is passed as 2
                // and -0.5 as 0.
                return EngineeringFunctions.BesselI(array[0], (int)array[1]);
            case 3:
                return EngineeringFunctions.BesselJ(array[0], (int)array[1]);
            case 4:
                return EngineeringFunctions.BesselK(array[0], (int)array[1]);
            case 5:
                return EngineeringFunctions.BesselY(array[0], (int)array[1]);
            case 6:
                // The number is cast to long, dropping any fraction, so 101.9 reaches the routine
                // as 101.
                return EngineeringFunctions.BinaryToDecimal((long)array[0]);
            case 7:
                // With one argument the plain conversion runs; with two or more, slot 1 is
                // truncated to int and passed as the places count, and any further arguments are
                // ignored.
                if (array.Length <= 1)
                {
                    return EngineeringFunctions.BinaryToHex((long)array[0]);
                }
                return EngineeringFunctions.BinaryToHexWithPlaces((long)array[0], (int)array[1]);
            case 8:
                if (array.Length <= 1)
                {
                    return EngineeringFunctions.BinaryToOctal((long)array[0]);
                }
                return EngineeringFunctions.BinaryToOctalWithPlaces((long)array[0], (int)array[1]);
            case 9:
                if (array.Length <= 1)
                {
                    return EngineeringFunctions.DecimalToBinary((long)array[0]);
                }
                return EngineeringFunctions.DecimalToBinaryWithPlaces((long)array[0], (int)array[1]);
            case 10:
                if (array.Length <= 1)
                {
                    return EngineeringFunctions.DecimalToHex((long)array[0]);
                }
                return EngineeringFunctions.DecimalToHexWithPlaces((long)array[0], (int)array[1]);
            // Follows the same one-or-two argument split as the conversions above, with the source
            // value truncated to long in both branches.
            case 11:
                if (array.Length <= 1)
                {
                    return EngineeringFunctions.DecimalToOctal((long)array[0]);
                }
                return EngineeringFunctions.DecimalToOctalWithPlaces((long)array[0], (int)array[1]);
            case 12:
                return MathFunctions2.BinomialCoefficient(array[0], array[1]);
            case 13:
                // The third argument is truncated to int, so 10.8 is passed as 10.
                return DistributionMath.ConfidenceInterval(array[0], array[1], (int)array[2]);
            case 14:
                // Cases 14 to 19 share one shape: two dates from slots 0 and 1, a required int
                // from slot 2, and an optional int in slot 3 that becomes 0 when the call has
                // exactly three arguments.
                return FinancialFunctions.CouponDaysBeforeSettlement(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), (int)array[2], (int)((array.Length <= 3) ? 0.0 : array[3]));
            case 15:
                return FinancialFunctions.CouponDays(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), (int)array[2], (int)((array.Length <= 3) ? 0.0 : array[3]));
            case 16:
                return FinancialFunctions.CouponDaysToNextCoupon(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), (int)array[2], (int)((array.Length <= 3) ? 0.0 : array[3]));
            case 17:
                return FinancialFunctions.GetNextCouponDate(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), (int)array[2], (int)((array.Length <= 3) ? 0.0 : array[3]));
            case 18:
                return FinancialFunctions.CouponCount(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), (int)array[2], (int)((array.Length <= 3) ? 0.0 : array[3]));
            case 19:
                return FinancialFunctions.GetPreviousCouponDate(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), (int)array[2], (int)((array.Length <= 3) ? 0.0 : array[3]));
            case 20:
                // Returns Num before calling the routine when any of the first three slots is zero
                // or negative, when slot 3 or slot 4 is below 1, or when slot 3 exceeds slot 4.
                // For example, 0.05, 12, 1000, 5, 3, 0 fails on the last test because 5 > 3, while
                // 0.05, 12, 1000, 1, 12, 0 passes every test.
                if (array[0] <= 0.0 || array[1] <= 0.0 || array[2] <= 0.0 || array[3] < 1.0 || array[4] < 1.0 || array[3] > array[4])
                {
                    return ErrorValue2.Num;
                }
                return FinancialFunctions.CumulativeInterest(array[0], array[1], array[2], array[3], array[4], array[5]);
            case 21:
                // No range checks run in this case, so all six slots go straight to the routine.
                return FinancialFunctions.CumulativePrincipal(array[0], array[1], array[2], array[3], array[4], array[5]);
            case 22:
                return DistributionMath.BinomialCriterion((int)array[0], array[1], array[2]);
            case 23:
                // Multiplies by 180 and then divides by pi, turning radians into degrees; an input
                // of 1 gives about 57.2958.
                return array[0] * 180.0 / 3.1415926535897931;
            case 24:
                if (array.Length <= 1)
                {
                    // One argument goes to IsNonZero, two go to TestEqual, and any further
                    // arguments are ignored.
                    return EngineeringFunctions.IsNonZero(array[0]);
                }
                return EngineeringFunctions.TestEqual(array[0], array[1]);
            case 25:
                // Dates come from slots 0 and 1; the optional slot 4 becomes 0 when only four
                // arguments are given.
                return FinancialFunctions.DiscountRate(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), array[2], array[3], (int)((array.Length <= 4) ? 0.0 : array[4]));
            case 26:
                return FinancialFunctions.DollarDecimal(array[0], array[1]);
            case 27:
                return FinancialFunctions.DollarFraction(array[0], array[1]);
            case 28:
                // Slot 4 is required and truncated to int, while slot 5 is optional and becomes 0
                // when absent.
                return FinancialFunctions.OddFirstYield(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), array[2], array[3], (int)array[4], (int)((array.Length <= 5) ? 0.0 : array[5]));
            case 29:
                return MathFunctions2.GammaFunction(array[0]);
            case 30:
                return FinancialFunctions.EffectiveRate(array[0], (int)array[1]);
            case 31:
                if (array.Length <= 1)
                {
                    // One argument calls Erf on that value alone; a second argument switches to
                    // ErfInterval over the two values.
                    return EngineeringFunctions.Erf(array[0]);
                }
                return EngineeringFunctions.ErfInterval(array[0], array[1]);
            case 32:
                return EngineeringFunctions.Erfc(array[0]);
            case 33:
                // The sign test runs on the untruncated value, so -0.5 is rejected with Num even
                // though truncation would have given 0; non-negative input is then truncated, so
                // 5.9 is treated as 5.
                if (array[0] < 0.0)
                {
                    return ErrorValue2.Num;
                }
                return MathFunctions2.Factorial((int)array[0]);
            case 34:
                if (array[0] < 0.0)
                {
                    return ErrorValue2.Num;
                }
                return MathFunctions2.DoubleFactorial((int)array[0]);
            case 35:
                return DistributionMath.FisherZ(array[0]);
            case 36:
                return DistributionMath.Tanh(array[0]);
            case 37:
                return DistributionMath.LogGammaOrError(array[0]);
            case 38:
                // Both values must be non-negative before they are truncated to int; for example
                // 12.7 and 18 reach the routine as 12 and 18, and only these two slots are read.
                if (array[0] < 0.0 || array[1] < 0.0)
                {
                    return ErrorValue2.Num;
                }
                return MathFunctions2.GreatestCommonDivisor((int)array[0], (int)array[1]);
            case 39:
                if (array.Length <= 1)
                {
                    return EngineeringFunctions.IsNonNegative(array[0]);
                }
                // One argument calls IsNonNegative and two call TestGreaterOrEqual, the same split
                // as the two-way test above.
                return EngineeringFunctions.TestGreaterOrEqual(array[0], array[1]);
            case 40:
                return DistributionMath.HypergeometricProbability(array[0], array[1], array[2], array[3]);
            case 41:
                return FinancialFunctions.InterestRate(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), array[2], array[3], (int)((array.Length <= 4) ? 0.0 : array[4]));
            case 42:
                return FinancialFunctions.StraightLineInterest(array[0], array[1], array[2], array[3]);
            case 43:
                // Applies the same non-negative guard and int truncation as the divisor case to
                // both inputs.
                if (array[0] < 0.0 || array[1] < 0.0)
                {
                    return ErrorValue2.Num;
                }
                return MathFunctions2.LeastCommonMultiple((int)array[0], (int)array[1]);
            case 44:
                // The value is tested first and the base only when one was supplied; zero passes
                // both tests and reaches Math.Log unchanged.
                if (array[0] < 0.0)
                {
                    return ErrorValue2.Num;
                }
                if (array.Length >= 2 && array[1] < 0.0)
                {
                    return ErrorValue2.Num;
                }
                if (array.Length < 2)
                {
                    // With a single argument the base is 10, so 100 gives approximately 2 and 0.01
                    // approximately -2.
                    return Math.Log(array[0], 10.0);
                }
                // The second argument serves as the base, so 8 and 2 give approximately 3.
                return Math.Log(array[0], array[1]);
            case 45:
                return DistributionMath.AtanhInverse(array[0], array[1], array[2]);
            case 46:
                return DistributionMath.LogNormalCdf(array[0], array[1], array[2]);
            case 47:
                // Same slot layout as the odd-first yield case: dates in slots 0 and 1, a required
                // int in slot 4 and an optional int in slot 5.
                return FinancialFunctions.OddLastYield(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), array[2], array[3], (int)array[4], (int)((array.Length <= 5) ? 0.0 : array[5]));
            case 48:
                return DistributionMath.BetaBinomialTerms(array[0], array[1], array[2]);
            case 49:
                // Slot 1 is truncated to int before the call, so 4.5 is passed as 4.
                return FinancialFunctions.NominalRate(array[0], (int)array[1]);
            case 50:
                if (array.Length <= 1)
                {
                    // Uses the same one-or-two argument split as the other base conversions, with
                    // the value cast to long.
                    return EngineeringFunctions.OctalToBinary((long)array[0]);
                }
                return EngineeringFunctions.OctalToBinaryWithPlaces((long)array[0], (int)array[1]);
            case 51:
                return EngineeringFunctions.OctalToDecimal((long)array[0]);
            case 52:
                if (array.Length <= 1)
                {
                    return EngineeringFunctions.OctalToHex((long)array[0]);
                }
                return EngineeringFunctions.OctalToHexWithPlaces((long)array[0], (int)array[1]);
            case 53:
                return MathFunctions2.ReflectedGamma(array[0]);
            case 54:
                // Four date slots, 0 through 3, are converted, slots 6 and 7 are required ints and
                // slot 8 is optional, so at least eight arguments are needed.
                return FinancialFunctions.OddFirstCouponPrice(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[2], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[3], Context.adat().xip()), array[4], array[5], (int)array[6], (int)array[7], (int)((array.Length <= 8) ? 0.0 : array[8]));
            case 55:
                return FinancialFunctions.OddFirstCouponYield(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[2], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[3], Context.adat().xip()), array[4], array[5], (int)array[6], (int)array[7], (int)((array.Length <= 8) ? 0.0 : array[8]));
            case 56:
                // Three date slots are converted, slots 5 and 6 are required ints and slot 7 is
                // optional, so at least seven arguments are needed.
                return FinancialFunctions.OddLastCouponPrice(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[2], Context.adat().xip()), array[3], array[4], (int)array[5], (int)array[6], (int)((array.Length <= 7) ? 0.0 : array[7]));
            case 57:
                return FinancialFunctions.OddLastCouponYield(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[2], Context.adat().xip()), array[3], array[4], (int)array[5], (int)array[6], (int)((array.Length <= 7) ? 0.0 : array[7]));
            case 58:
                return DistributionMath.CompareAndCompute(array[0], array[1]);
            case 59:
                // Slots 4 and 5 are both required and truncated to int; only slot 6 may be
                // omitted, becoming 0.
                return FinancialFunctions.BondPrice(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), array[2], array[3], (int)array[4], (int)array[5], (int)((array.Length <= 6) ? 0.0 : array[6]));
            case 60:
                return FinancialFunctions.DiscountSecurityPrice(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), array[2], array[3], (int)((array.Length <= 4) ? 0.0 : array[4]));
            case 61:
                return FinancialFunctions.PriceAtMaturity(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[2], Context.adat().xip()), array[3], array[4], (int)((array.Length <= 5) ? 0.0 : array[5]));
            case 62:
                // Divides the first argument by the second and truncates toward zero, returning a
                // boxed int rather than a double; 7 and 2 give 3, and -7 and 2 give -3.
                return (int)(array[0] / array[1]);
            case 63:
                return array[0] * 3.1415926535897931 / 180.0;
            case 64:
                // A lower bound above the upper bound returns Num, while equal bounds pass this
                // test; both bounds are truncated to int before RandomSource.Next, and its result
                // is boxed as a double.
                if (array[0] > array[1])
                {
                    return ErrorValue2.Num;
                }
                return (double)RandomSource.Next((int)array[0], (int)array[1]);
            case 65:
                return FinancialFunctions.AmountReceived(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), array[2], array[3], (int)((array.Length <= 4) ? 0.0 : array[4]));
            case 66:
                {
                    // The number is truncated to int before the range tests, so 3999.9 passes as
                    // 3999 while 4000 returns Value, and -1 also returns Value. The form defaults
                    // to 0 when only one argument is given.
                    int number = (int)array[0];
                    int form = (int)((array.Length <= 1) ? 0.0 : array[1]);
                    if (number < 0)
                    {
                        return ErrorValue2.Value;
                    }
                    if (number > 3999)
                    {
                        return ErrorValue2.Value;
                    }
                    return MathFunctions2.IntToRoman(number, form);
                }
            case 67:
                if (array[0] < 0.0)
                {
                    return ErrorValue2.Value;
                }
                return Math.Sqrt(array[0] * 3.1415926535897931);
            case 68:
                return DistributionMath.StandardizeValue(array[0], array[1], array[2]);
            case 69:
                // The three treasury bill cases take two dates from slots 0 and 1 and a plain
                // double from slot 2, with no optional slot.
                return FinancialFunctions.TreasuryBillEquivalentYield(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), array[2]);
            case 70:
                return FinancialFunctions.TreasuryBillPrice(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), array[2]);
            case 71:
                return FinancialFunctions.TreasuryBillYield(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), array[2]);
            case 72:
                // The fourth argument is read as a flag: any nonzero value, negative ones
                // included, becomes true, and only exactly 0 becomes false.
                return DistributionMath.WeibullFunction(array[0], array[1], array[2], array[3] != 0.0);
            case 73:
                // Slot 5 is required and truncated to int, while slot 6 is optional and becomes 0
                // when only six arguments are given.
                return FinancialFunctions.BondYield(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), array[2], array[3], array[4], (int)array[5], (int)((array.Length <= 6) ? 0.0 : array[6]));
            case 74:
                return FinancialFunctions.DiscountYield(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), array[2], array[3], (int)((array.Length <= 4) ? 0.0 : array[4]));
            case 75:
                // Three date slots are converted here, and the optional slot 5 becomes 0 when only
                // five arguments are given.
                return FinancialFunctions.YieldAtMaturity(FormatDetector.ToDateTimeValue(array[0], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[1], Context.adat().xip()), FormatDetector.ToDateTimeValue(array[2], Context.adat().xip()), array[3], array[4], (int)((array.Length <= 5) ? 0.0 : array[5]));
        }
        return null;
    }
}

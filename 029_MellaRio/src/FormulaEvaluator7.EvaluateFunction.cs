/*
 * Evaluates a function-call node whose name selects one of the EngineeringFunctions conversions or
 * complex-number operations. It first resolves the first A_2 children through ResolveValue into
 * strings, and stops at the first ErrorValue2 it meets. It then maps the node's name to a case
 * number through a dictionary held in LookupTables.LookupTable061, which is built on first use.
 * Each case passes the string arguments on, and the calls that take a numeric second operand
 * resolve that child again and coerce it to a number. A null name, an unknown name or an unmatched
 * case yields null.
 */
using System;

internal partial class FormulaEvaluator7
{
    private object EvaluateFunction(DocumentNode A_0, Cell A_1, int A_2)
    {
        // Holds one string per evaluated argument; A_2 must not exceed the node's child count,
        // since each index is read from Children().
        string[] arguments = new string[A_2];
        int index = 0;
        while (index < A_2)
        {
            object value = ResolveValue((DocumentNode)A_0.Children()[index], A_1);
            // An empty or missing operand becomes the empty string, so the called function sees ""
            // rather than null.
            if (value == null)
            {
                arguments[index] = "";
            }
            else
            {
                // An error in any argument is returned as the result at once, and the later
                // children are never resolved.
                if (value is ErrorValue2)
                {
                    return value;
                }
                arguments[index] = value.ToString();
            }
            index++;
        }

        string text = A_0.Name();
        if (text == null)
        {
            return null;
        }

        // The name-to-case table is built only while the shared field is null and is then reused
        // by every later call; its values 0 to 17 match the switch cases below.
        if (LookupTables.LookupTable061 == null)
        {
            System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(18);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 0);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 1);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 2);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 3);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 4);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 5);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 6);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 7);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 8);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 9);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 10);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 11);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 12);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 13);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 14);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 15);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 16);
            table.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 17);
            LookupTables.LookupTable061 = table;
        }

        int num;
        // Names absent from the table give null instead of throwing, so the caller decides how an
        // unknown function is reported.
        if (!LookupTables.LookupTable061.TryGetValue(text, out num))
        {
            return null;
        }

        switch (num)
        {
            case 0:
                {
                    // With a single child, the variant without a places count is used; only a
                    // second child switches to the WithPlaces call.
                    if (A_0.Children().Count <= 1)
                    {
                        return EngineeringFunctions.HexToBinary(arguments[0]);
                    }
                    // The second child is resolved again here because the arguments array holds
                    // only its string form, and a number is needed.
                    object places = ResolveValue((DocumentNode)A_0.Children()[1], A_1);
                    if (places == null)
                    {
                        // A blank places argument counts as zero.
                        places = 0d;
                    }
                    else
                    {
                        places = FormulaHelper.CoerceToNumber(Context, places, false);
                        if (places is ErrorValue2)
                        {
                            return places;
                        }
                    }
                    // The (int) cast truncates toward zero, so a places value of 3.9 becomes 3 and
                    // -2.5 becomes -2.
                    return EngineeringFunctions.HexToBinaryWithPlaces(arguments[0], (int)ValueConverter.ToDouble(places));
                }
            case 1:
                return EngineeringFunctions.HexToDecimal(arguments[0]);
            case 2:
                {
                    if (A_0.Children().Count <= 1)
                    {
                        return EngineeringFunctions.HexToOctal(arguments[0]);
                    }
                    object places = ResolveValue((DocumentNode)A_0.Children()[1], A_1);
                    if (places == null)
                    {
                        places = 0d;
                    }
                    else
                    {
                        places = FormulaHelper.CoerceToNumber(Context, places, false);
                        if (places is ErrorValue2)
                        {
                            return places;
                        }
                    }
                    return EngineeringFunctions.HexToOctalWithPlaces(arguments[0], (int)ValueConverter.ToDouble(places));
                }
            case 3:
                return EngineeringFunctions.ComplexImaginary(arguments[0]);
            case 4:
                return EngineeringFunctions.ComplexArgument(arguments[0]);
            case 5:
                return EngineeringFunctions.ComplexSquareRoot(arguments[0]);
            case 6:
                return EngineeringFunctions.ComplexCosine(arguments[0]);
            case 7:
                return EngineeringFunctions.ComplexNegate(arguments[0]);
            case 8:
                // Reads arguments[1], so this case relies on A_2 being at least 2.
                return EngineeringFunctions.ComplexQuotient(arguments[0], arguments[1]);
            case 9:
                return EngineeringFunctions.ComplexSine(arguments[0]);
            case 10:
                return EngineeringFunctions.ComplexExponential(arguments[0]);
            case 11:
                return EngineeringFunctions.ComplexLog10(arguments[0]);
            case 12:
                return EngineeringFunctions.ComplexNaturalLog(arguments[0]);
            case 13:
                {
                    // Unlike cases 0 and 2, there is no child-count check, so the node must have a
                    // second child or the index access throws.
                    object power = ResolveValue((DocumentNode)A_0.Children()[1], A_1);
                    if (power == null)
                    {
                        power = 0d;
                    }
                    else
                    {
                        power = FormulaHelper.CoerceToNumber(Context, power, false);
                        if (power is ErrorValue2)
                        {
                            return power;
                        }
                    }
                    // The direct (double) unbox relies on CoerceToNumber having returned a boxed
                    // double whenever it did not return an error.
                    return EngineeringFunctions.ComplexPower(arguments[0], (double)power);
                }
            case 14:
                return EngineeringFunctions.ComplexReciprocal(arguments[0]);
            case 15:
                return EngineeringFunctions.ComplexTangent(arguments[0]);
            case 16:
                return EngineeringFunctions.ComplexSquare(arguments[0]);
            case 17:
                // Like case 8, this needs a second evaluated argument in the arguments array.
                return EngineeringFunctions.ComplexDifference(arguments[0], arguments[1]);
        }

        return null;
    }
}

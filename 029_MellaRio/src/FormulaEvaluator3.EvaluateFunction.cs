/*
 * Evaluates a function node by looking up its name in a lazily built name-to-index table and
 * dispatching to an EngineeringFunctions method. EvaluateFunction first turns the first
 * argumentCount child nodes into strings, stopping at the first ErrorValue2. Only then does it
 * resolve the node name and switch on the index. The table lives in the shared
 * LookupTables.LookupTable085 field, so the first call builds it and later calls reuse it. Numeric
 * second arguments are evaluated again from the child node and coerced to numbers instead of being
 * read from the string array.
 */
using System.Collections.Generic;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Returns the function result, an ErrorValue2 from an argument or coercion, or null when the
    /// node has no name or its name is not in the table.
    /// </summary>
    private object EvaluateFunction(DocumentNode node, Cell cell, int argumentCount)
    {
        // Passed unchanged to every key-producing call while the table is built.
        int stringKey = 1;
        // The array is sized by argumentCount, so cases that read args[1] rely on the caller
        // passing at least two.
        string[] args = new string[argumentCount];
        for (int index = 0; index < argumentCount; index++)
        {
            object value = EvaluateToken((DocumentNode)node.Children()[index], cell);
            // A null argument, such as an empty cell, reaches the function as an empty string.
            if (value == null)
            {
                args[index] = "";
            }
            else if (value is ErrorValue2)
            {
                // The first error ends evaluation at once, so later arguments are never evaluated
                // and the name is never looked up.
                return value;
            }
            else
            {
                args[index] = value.ToString();
            }
        }

        string name = node.Name();
        if (name == null)
        {
            return null;
        }

        // The table is built only while the shared field is null, so this block runs once and maps
        // its 18 keys to indices 0 through 17, matching the switch cases.
        if (LookupTables.LookupTable085 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(18);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 8);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 9);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 10);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 11);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 12);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 13);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 14);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 15);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 16);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 17);
            LookupTables.LookupTable085 = table;
        }

        int functionIndex;
        // An unrecognised name yields null rather than an error value.
        if (!LookupTables.LookupTable085.TryGetValue(name, out functionIndex))
        {
            return null;
        }

        switch (functionIndex)
        {
            case 0:
            {
                // With one child there is no places argument, so the single-argument variant is
                // used.
                if (node.Children().Count <= 1)
                {
                    return EngineeringFunctions.HexToBinary(args[0]);
                }
                // The second child is evaluated again so it can be coerced to a number, and its
                // string form in args is ignored.
                object places = EvaluateToken((DocumentNode)node.Children()[1], cell);
                if (places == null)
                {
                    // An empty places argument counts as zero.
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
                // The int cast truncates toward zero, so places of 3.9 becomes 3 and -2.5 becomes
                // -2.
                return EngineeringFunctions.HexToBinaryWithPlaces(args[0], (int)ValueConverter.ToDouble(places));
            }
            case 1:
                return EngineeringFunctions.HexToDecimal(args[0]);
            case 2:
            {
                if (node.Children().Count <= 1)
                {
                    return EngineeringFunctions.HexToOctal(args[0]);
                }
                object places = EvaluateToken((DocumentNode)node.Children()[1], cell);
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
                return EngineeringFunctions.HexToOctalWithPlaces(args[0], (int)ValueConverter.ToDouble(places));
            }
            case 3:
                return EngineeringFunctions.ComplexImaginary(args[0]);
            case 4:
                return EngineeringFunctions.ComplexArgument(args[0]);
            case 5:
                return EngineeringFunctions.ComplexSquareRoot(args[0]);
            case 6:
                return EngineeringFunctions.ComplexCosine(args[0]);
            case 7:
                return EngineeringFunctions.ComplexNegate(args[0]);
            case 8:
                // This case reads args[1] and needs two arguments.
                return EngineeringFunctions.ComplexQuotient(args[0], args[1]);
            case 9:
                return EngineeringFunctions.ComplexSine(args[0]);
            case 10:
                return EngineeringFunctions.ComplexExponential(args[0]);
            case 11:
                return EngineeringFunctions.ComplexLog10(args[0]);
            case 12:
                return EngineeringFunctions.ComplexNaturalLog(args[0]);
            case 13:
            {
                // Unlike cases 0 and 2, this reads the second child without checking the child
                // count, so the node must have at least two children.
                object power = EvaluateToken((DocumentNode)node.Children()[1], cell);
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
                // The cast unboxes, so it succeeds only when the coerced value is a boxed double.
                return EngineeringFunctions.ComplexPower(args[0], (double)power);
            }
            case 14:
                return EngineeringFunctions.ComplexReciprocal(args[0]);
            case 15:
                return EngineeringFunctions.ComplexTangent(args[0]);
            case 16:
                return EngineeringFunctions.ComplexSquare(args[0]);
            case 17:
                // Like case 8, this reads args[1] and needs two arguments.
                return EngineeringFunctions.ComplexDifference(args[0], args[1]);
            default:
                // Reached only if the table holds an index outside 0 to 17.
                return null;
        }
    }
}

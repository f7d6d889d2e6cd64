internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Evaluates each argument of the node to a double, in order, and returns the first error it
    /// meets. The filled array is then passed to one of two interest calculations, chosen by the
    /// node name, so the array length equals the argument count.
    /// </summary>
    private object EvaluateNumericArguments(FormulaNode2 node, Cell3 cell)
    {
        object value, converted;
        string name;
        double[] values;
        int index;
        values = new double[node.Arguments().Count];
        index = 0;
        while (true)
        {
            if (index >= node.Arguments().Count)
                break;
            value = Evaluate((FormulaNode2)node.Arguments()[index], cell);
            // An empty argument counts as zero, except in two positions where it takes 1000
            // instead: the fifth argument under "sum" and the fourth under "fv". The same 1000 is
            // used below when the fourth "fv" argument is absent altogether.
            if (value == null)
            {
                values[index] = 0d;
                name = node.Name();
                if (name == "sum")
                {
                    if (index == 4)
                        values[index] = 1000d;
                }
                else if (name == "fv")
                {
                    if (index == 3)
                        values[index] = 1000d;
                }
            }
            else if (!(value is ErrorValue))
            {
                // Non-error values go through the shared cell conversion. A conversion error is
                // returned at once, so later arguments are never evaluated.
                converted = CellValueHelpers.ConvertCellValue(Context2, value, false);
                if (converted is ErrorValue)
                {
                    return converted;
                }

                // The unboxing cast expects the converted value to be a double.
                values[index] = (double)converted;
            }
            else
            {
                return value;
            }

            index++;
        }

        // The leading date arguments arrive as serial numbers and are turned into dates with the
        // workbook's 1900 or 1904 date system, so the same serial gives different dates in the two
        // systems.
        name = node.Name();
        if (name == "sum")
        {
            // Needs at least six arguments, and a missing seventh becomes 0. For example, with six
            // arguments values.Length is 6, so the last parameter gets (int)0d.
            return FinancialFunctions.AccruedInterest(DateConverter.FromSerial(values[0], Context2.BookModel().Uses1904Dates()), DateConverter.FromSerial(values[1], Context2.BookModel().Uses1904Dates()), DateConverter.FromSerial(values[2], Context2.BookModel().Uses1904Dates()), values[3], values[4], (int)values[5], (int)(values.Length > 6 ? values[6] : 0d));
        }

        if (name == "fv")
        {
            // Only the first three arguments are required. A missing fourth becomes 1000 and a
            // missing fifth becomes 0.
            return FinancialFunctions.AccruedInterestAtMaturity(DateConverter.FromSerial(values[0], Context2.BookModel().Uses1904Dates()), DateConverter.FromSerial(values[1], Context2.BookModel().Uses1904Dates()), values[2], values.Length > 3 ? values[3] : 1000d, values.Length > 4 ? (int)values[4] : 0);
        }

        // Any other name yields null rather than an error value.
        return null;
    }

    /// <summary>
    /// Evaluates up to count arguments, or fewer if the node has fewer, and flattens each non-empty
    /// result into a list of strings. The list then goes to a product or a sum of complex numbers,
    /// chosen by the node name.
    /// </summary>
    private object EvaluateStringArguments(FormulaNode2 node, Cell3 cell, int count)
    {
        object value;
        string[] texts;
        int position;
        string name;
        System.Collections.ArrayList collected;
        int index;
        collected = new System.Collections.ArrayList();
        index = 0;
        while (true)
        {
            if (index >= count || index >= node.Arguments().Count)
                break;
            value = Evaluate((FormulaNode2)node.Arguments()[index], cell);
            // Empty arguments add nothing to the list, so they are skipped rather than counted as
            // zero.
            if (value == null)
            {
            }
            else if (!(value is ErrorValue))
            {
                // One argument may add several strings, so the list length can differ from the
                // argument count.
                CellValueHelpers.CollectStringValues(collected, value);
            }
            else
            {
                return value;
            }

            index++;
        }

        // The cast to string assumes the helper adds only strings to the list.
        texts = new string[collected.Count];
        for (position = 0; position < texts.Length; position++)
        {
            texts[position] = (string)collected[position];
        }

        name = node.Name();
        if (name == "min")
        {
            return EngineeringFunctions.ProductComplexList(texts);
        }
        else if (name == "max")
        {
            return EngineeringFunctions.SumComplexList(texts);
        }

        // Names other than "min" and "max" return null.
        return null;
    }

    /// <summary>
    /// Returns the first argument when it is text or an error. An empty value and any other type,
    /// such as a number, both become the empty string.
    /// </summary>
    private object EvaluateFirstArgument(FormulaNode2 node, Cell3 cell)
    {
        object value = Evaluate((FormulaNode2)node.Arguments()[0], cell);
        if (value == null)
        {
            return "";
        }

        if (value is ErrorValue)
        {
            return value;
        }

        if (value is string)
            return value;
        else
            return "";
    }

    /// <summary>
    /// Turns the first count arguments into text and returns the first error it meets. It then
    /// looks up the node name in a shared table and dispatches to a complex-number or
    /// base-conversion routine. Cases that read texts[1] need count to be at least 2, and cases 0,
    /// 2 and 13 evaluate their second argument again on their own.
    /// </summary>
    private object EvaluateFunction(FormulaNode2 node, Cell3 cell, int count)
    {
        object value, places, power;
        string name;
        int functionIndex;
        string[] texts;
        int index;
        texts = new string[count];
        for (index = 0; index < count; index++)
        {
            value = Evaluate((FormulaNode2)node.Arguments()[index], cell);
            // Empty arguments become empty strings, while other values use ToString, so a double
            // such as 2.5 becomes its current-culture text.
            if (value == null)
            {
                texts[index] = "";
            }
            else if (!(value is ErrorValue))
            {
                texts[index] = value.ToString();
            }
            else
            {
                return value;
            }
        }

        // A node without a name ends evaluation with null before the table is touched.
        if ((name = node.Name()) == null)
        {
            return null;
        }

        // The name-to-index table is built once, on first use, and kept in a static field shared
        // by all later calls. A name not in it returns null.
        if (FunctionTable.Indexes == null)
        {
            FunctionTable.Indexes = new System.Collections.Generic.Dictionary<string, int>(18) {
                { "countif" , 0 },
                { "countifs", 1 },
                { "sumif"   , 2 },
                { "sumifs"  , 3 },
                { "averageif" , 4 },
                { "averageifs" , 5 },
                { "index"   , 6 },
                { "look_for", 7 },
                { "match"   , 8 },
                { "l_search", 9 },
                { "arrays_op_extremes", 10 },
                { "arrays_op_table"   , 11 },
                { "min_length"  , 12 },
                { "max_length"  , 13 },
                { "array_op_sum", 14 },
                { "array_op_max", 15 },
                { "array_op_array", 16 },
                { "query", 17 }
            };
        }

        if (!FunctionTable.Indexes.TryGetValue(name, out functionIndex))
        {
            return null;
        }

        switch (functionIndex)
        {
            case 0:
                // With a single argument the conversion runs without a places value.
                if (node.Arguments().Count <= 1)
                {
                    return EngineeringFunctions.HexToBinary(texts[0]);
                }

                // The places argument is evaluated a second time here rather than taken from
                // texts. An empty value becomes 0, and a conversion error is returned.
                places = Evaluate((FormulaNode2)node.Arguments()[1], cell);
                if (places == null)
                {
                    places = 0d;
                }
                else
                {
                    places = CellValueHelpers.ConvertCellValue(Context2, places, false);
                    if (places is ErrorValue)
                    {
                        return places;
                    }
                }

                // The int cast truncates places toward zero, so 3.9 becomes 3.
                return EngineeringFunctions.HexToBinaryWithPlaces(texts[0], (int)ValueConverter2.ToDouble(places));
            case 1:
                return EngineeringFunctions.HexToDecimal(texts[0]);
            case 2:
                if (node.Arguments().Count <= 1)
                {
                    return EngineeringFunctions.HexToOctal(texts[0]);
                }

                places = Evaluate((FormulaNode2)node.Arguments()[1], cell);
                if (places == null)
                {
                    places = 0d;
                }
                else
                {
                    places = CellValueHelpers.ConvertCellValue(Context2, places, false);
                    if (places is ErrorValue)
                    {
                        return places;
                    }
                }

                return EngineeringFunctions.HexToOctalWithPlaces(texts[0], (int)ValueConverter2.ToDouble(places));
            case 3:
                return EngineeringFunctions.ComplexArgument(texts[0]);
            case 4:
                return EngineeringFunctions.ComplexImaginary(texts[0]);
            case 5:
                return EngineeringFunctions.ComplexNorm(texts[0]);
            case 6:
                return EngineeringFunctions.ComplexSquareRoot(texts[0]);
            case 7:
                return EngineeringFunctions.ComplexTangent(texts[0]);
            case 8:
                // Two-operand cases read both texts[0] and texts[1].
                return EngineeringFunctions.DivideComplex(texts[0], texts[1]);
            case 9:
                return EngineeringFunctions.ComplexExponential(texts[0]);
            case 10:
                return EngineeringFunctions.ComplexConjugate(texts[0]);
            case 11:
                return EngineeringFunctions.ComplexLog10(texts[0]);
            case 12:
                return EngineeringFunctions.ComplexLog2(texts[0]);
            case 13:
                // This case reads a second argument without checking the count. An empty one
                // scales by 0.
                power = Evaluate((FormulaNode2)node.Arguments()[1], cell);
                if (power == null)
                {
                    power = 0d;
                }
                else
                {
                    power = CellValueHelpers.ConvertCellValue(Context2, power, false);
                    if (power is ErrorValue)
                    {
                        return power;
                    }
                }

                // The cast expects the converted value to be a double.
                return EngineeringFunctions.ScaleComplex(texts[0], (double)power);
            case 14:
                return EngineeringFunctions.ComplexReal(texts[0]);
            case 15:
                return EngineeringFunctions.ComplexSine(texts[0]);
            case 16:
                return EngineeringFunctions.ComplexCosine(texts[0]);
            case 17:
                return EngineeringFunctions.AddComplex(texts[0], texts[1]);
            // Every index from 0 to 17 has its own case, so names found in the table never reach
            // here.
            default:
                return null;
        }
    }
}

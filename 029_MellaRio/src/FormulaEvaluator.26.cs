/*
 * Evaluates formula nodes whose arguments are child nodes: each method evaluates children through
 * Evaluate against the same cell, returns the first ErrorValue it meets, and turns the other
 * results into doubles or strings. It then picks a FinancialFunctions or EngineeringFunctions call
 * by comparing the node's pdg() string with keys from RecordTableEnumerator.b, returning null when
 * pdg() is null or matches no key. EvaluateNamedFunction keeps its key-to-case map in the static
 * FunctionTable.azgb, which is built on first use and reused by later calls. EvaluateFirstArgument
 * passes through only strings and errors.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
internal partial class FormulaEvaluator
{
    /// <summary>
    /// Turns every child of A_0 into a double, then calls one of two FinancialFunctions methods
    /// chosen by pdg().
    /// </summary>
    private object EvaluateNumericArguments(FormulaNode2 A_0, Cell3 A_1)
    {
        // Holds one slot per child node, so argument positions match child positions.
        double[] numArray = new double[A_0.pdj().Count];
        for (int i = 0; i < A_0.pdj().Count; i++)
        {
            object obj2 = this.Evaluate((FormulaNode2) A_0.pdj()[i], A_1);
            if (obj2 == null)
            {
                // An empty argument becomes 0, except index 4 under the first key and index 3
                // under the second key, which become 1000.
                numArray[i] = 0.0;
                string str = A_0.pdg();
                if (str != null)
                {
                    if (str == RecordTableEnumerator.b("", 2))
                    {
                        if (i == 4)
                        {
                            numArray[i] = 1000.0;
                        }
                    }
                    else if (str == RecordTableEnumerator.b("", 2))
                    {
                        if (i == 3)
                        {
                            numArray[i] = 1000.0;
                        }
                    }
                }
                // Empty arguments skip conversion, so they can never produce an error.
                continue;
            }
            // Returning here stops evaluation, so later children are not evaluated.
            if (obj2 is ErrorValue)
            {
                return obj2;
            }
            // ConvertCellValue can return an ErrorValue for a non-error input, so its result is
            // checked before the cast to double.
            object p = CellValueHelpers.ConvertCellValue(this.Context, obj2, false);
            if (p is ErrorValue)
            {
                return p;
            }
            numArray[i] = (double) p;
        }
        string str2 = A_0.pdg();
        if (str2 != null)
        {
            if (str2 == RecordTableEnumerator.b("", 2))
            {
                // The first three values are serial numbers turned into dates with the workbook's
                // xga() setting. Indices 3 to 5 must exist or indexing throws. The seventh
                // argument is optional and becomes 0 when only six are given.
                return FinancialFunctions.iib(DateConverter.asia(numArray[0], this.Context.BookModel().xga()), DateConverter.asia(numArray[1], this.Context.BookModel().xga()), DateConverter.asia(numArray[2], this.Context.BookModel().xga()), numArray[3], numArray[4], (int) numArray[5], (int) ((numArray.Length > 6) ? numArray[6] : 0.0));
            }
            if (str2 == RecordTableEnumerator.b("", 2))
            {
                // With three arguments, say {d1, d2, 5}, the call receives 1000.0 and 0 in place
                // of the missing fourth and fifth.
                return FinancialFunctions.iia(DateConverter.asia(numArray[0], this.Context.BookModel().xga()), DateConverter.asia(numArray[1], this.Context.BookModel().xga()), numArray[2], (numArray.Length > 3) ? numArray[3] : 1000.0, (numArray.Length > 4) ? ((int) numArray[4]) : 0);
            }
        }
        return null;
    }

    /// <summary>
    /// Reads at most A_2 children, and never more than the node has; strings are gathered from each
    /// result and passed as one array.
    /// </summary>
    private object EvaluateStringArguments(FormulaNode2 A_0, Cell3 A_1, int A_2)
    {
        ArrayList list = new ArrayList();
        for (int i = 0; (i < A_2) && (i < A_0.pdj().Count); i++)
        {
            object obj2 = this.Evaluate((FormulaNode2) A_0.pdj()[i], A_1);
            if (obj2 == null)
            {
                // Empty arguments add nothing, so they do not appear in the combined list.
                continue;
            }
            if (obj2 is ErrorValue)
            {
                return obj2;
            }
            // One argument can add several strings to the list, so the list length need not equal
            // the argument count.
            CellValueHelpers.CollectStringValues(list, obj2);
        }
        string[] strArray = new string[list.Count];
        for (int j = 0; j < strArray.Length; j++)
        {
            // The cast requires every item collected into the list to be a string.
            strArray[j] = (string) list[j];
        }
        string str = A_0.pdg();
        if (str != null)
        {
            if (str == RecordTableEnumerator.b("", 5))
            {
                return EngineeringFunctions.ProductComplexList(strArray);
            }
            if (str == RecordTableEnumerator.b("", 5))
            {
                return EngineeringFunctions.SumComplexList(strArray);
            }
        }
        return null;
    }

    /// <summary>
    /// Turns the first A_2 children into strings, then maps pdg() through a lookup table to an
    /// EngineeringFunctions call.
    /// </summary>
    private object EvaluateNamedFunction(FormulaNode2 A_0, Cell3 A_1, int A_2)
    {
        string key = null;
        // Sized by A_2 rather than by the child count, so A_2 must not exceed the number of
        // children.
        string[] strArray = new string[A_2];
        for (int index = 0; index < A_2; index++)
        {
            // Every argument is evaluated before the key lookup, so an error in any of the first
            // A_2 children is returned even when the key is unknown.
            object obj4 = this.Evaluate((FormulaNode2) A_0.pdj()[index], A_1);
            if (obj4 == null)
            {
                // An empty argument becomes an empty string instead of null.
                strArray[index] = "";
                continue;
            }
            if (obj4 is ErrorValue)
            {
                return obj4;
            }
            strArray[index] = obj4.ToString();
        }
        key = A_0.pdg();
        if (key == null)
        {
            return null;
        }
        // The map is built only while the static field is null. Its capacity 0x12 (18) matches its
        // 18 entries, numbered 0 to 17. Dictionary.Add throws if two keys are equal, so the keys
        // must be distinct.
        if (FunctionTable.azgb == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(0x12);
            dictionary.Add(RecordTableEnumerator.b("", 11), 0);
            dictionary.Add(RecordTableEnumerator.b("", 11), 1);
            dictionary.Add(RecordTableEnumerator.b("", 11), 2);
            dictionary.Add(RecordTableEnumerator.b("", 11), 3);
            dictionary.Add(RecordTableEnumerator.b("", 11), 4);
            dictionary.Add(RecordTableEnumerator.b("", 11), 5);
            dictionary.Add(RecordTableEnumerator.b("", 11), 6);
            dictionary.Add(RecordTableEnumerator.b("", 11), 7);
            dictionary.Add(RecordTableEnumerator.b("", 11), 8);
            dictionary.Add(RecordTableEnumerator.b("", 11), 9);
            dictionary.Add(RecordTableEnumerator.b("", 11), 10);
            dictionary.Add(RecordTableEnumerator.b("", 11), 11);
            dictionary.Add(RecordTableEnumerator.b("", 11), 12);
            dictionary.Add(RecordTableEnumerator.b("", 11), 13);
            dictionary.Add(RecordTableEnumerator.b("", 11), 14);
            dictionary.Add(RecordTableEnumerator.b("", 11), 15);
            dictionary.Add(RecordTableEnumerator.b("", 11), 0x10);
            dictionary.Add(RecordTableEnumerator.b("", 11), 0x11);
            FunctionTable.azgb = dictionary;
        }
        int num;
        if (!FunctionTable.azgb.TryGetValue(key, out num))
        {
            return null;
        }
        switch (num)
        {
            case 0:
            {
                // With a single argument, the call without a places count is used.
                if (A_0.pdj().Count <= 1)
                {
                    return EngineeringFunctions.HexToBinary(strArray[0]);
                }
                // Child 1 is evaluated again as a number, because strArray holds only its text
                // form.
                object places = this.Evaluate((FormulaNode2) A_0.pdj()[1], A_1);
                if (places == null)
                {
                    places = 0.0;
                }
                else
                {
                    places = CellValueHelpers.ConvertCellValue(this.Context, places, false);
                    if (places is ErrorValue)
                    {
                        return places;
                    }
                }
                // The places value is truncated toward zero, so 3.7 becomes 3.
                return EngineeringFunctions.HexToBinaryWithPlaces(strArray[0], (int) ValueConverter2.ToDouble(places));
            }
            case 1:
                return EngineeringFunctions.HexToDecimal(strArray[0]);

            case 2:
            {
                if (A_0.pdj().Count <= 1)
                {
                    return EngineeringFunctions.HexToOctal(strArray[0]);
                }
                object places = this.Evaluate((FormulaNode2) A_0.pdj()[1], A_1);
                if (places == null)
                {
                    places = 0.0;
                }
                else
                {
                    places = CellValueHelpers.ConvertCellValue(this.Context, places, false);
                    if (places is ErrorValue)
                    {
                        return places;
                    }
                }
                return EngineeringFunctions.HexToOctalWithPlaces(strArray[0], (int) ValueConverter2.ToDouble(places));
            }
            case 3:
                return EngineeringFunctions.ComplexArgument(strArray[0]);

            case 4:
                return EngineeringFunctions.ComplexImaginary(strArray[0]);

            case 5:
                return EngineeringFunctions.ComplexNorm(strArray[0]);

            case 6:
                return EngineeringFunctions.ComplexSquareRoot(strArray[0]);

            case 7:
                return EngineeringFunctions.ComplexTangent(strArray[0]);

            case 8:
                // The two-operand cases read strArray[1], so A_2 must be at least 2 for them.
                return EngineeringFunctions.DivideComplex(strArray[0], strArray[1]);

            case 9:
                return EngineeringFunctions.ComplexExponential(strArray[0]);

            case 10:
                return EngineeringFunctions.ComplexConjugate(strArray[0]);

            case 11:
                return EngineeringFunctions.ComplexLog10(strArray[0]);

            case 12:
                return EngineeringFunctions.ComplexLog2(strArray[0]);

            case 13:
            {
                // This case reads child 1 without checking the child count. An empty factor
                // becomes 0.0.
                object factor = this.Evaluate((FormulaNode2) A_0.pdj()[1], A_1);
                if (factor == null)
                {
                    factor = 0.0;
                }
                else
                {
                    factor = CellValueHelpers.ConvertCellValue(this.Context, factor, false);
                    if (factor is ErrorValue)
                    {
                        return factor;
                    }
                }
                // The direct cast requires ConvertCellValue to have returned a double.
                return EngineeringFunctions.ScaleComplex(strArray[0], (double) factor);
            }
            case 14:
                return EngineeringFunctions.ComplexReal(strArray[0]);

            case 15:
                return EngineeringFunctions.ComplexSine(strArray[0]);

            case 0x10:
                return EngineeringFunctions.ComplexCosine(strArray[0]);

            case 0x11:
                return EngineeringFunctions.AddComplex(strArray[0], strArray[1]);
        }
        return null;
    }

    /// <summary>
    /// Returns child 0's value only when it is a string or an ErrorValue.
    /// </summary>
    private object EvaluateFirstArgument(FormulaNode2 A_0, Cell3 A_1)
    {
        object a = this.Evaluate((FormulaNode2) A_0.pdj()[0], A_1);
        if (a != null)
        {
            if (!(a is ErrorValue))
            {
                if (a is string)
                {
                    return a;
                }
            }
            else
            {
                return a;
            }
        }
        // Null, numbers and any other non-string values all come back as an empty string; for
        // example, 5.0 yields "".
        return "";
    }
}

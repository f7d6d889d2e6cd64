/*
 * Evaluates several spreadsheet-style functions for one formula node. Each method evaluates its
 * argument nodes from node.pdj() against the given cell and converts them with CellValueHelpers.
 * It returns the first ErrorValue2 it meets, then either computes the result itself or passes the
 * numbers to a helper. EvaluateArrayFunction filters the records of a table argument by a criteria
 * table and reduces one column of the matches, as chosen by node.pdg(). Apart from this.Context,
 * the only shared state is the two lookup tables that are built lazily and cached on
 * FunctionTable.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator {
    /// <summary>
    /// Takes four arguments and returns (a - b) * (c - d + 1) * 2 / (c * (c + 1)), the
    /// sum-of-years'-digits formula. A null first or second argument counts as zero, and a null
    /// third argument is a DivisionByZero error. For 1000, 100, 5, 1 the result is 900 * 5 * 2 / 30
    /// = 300; with 5 as the last argument it is 60.
    /// </summary>
    private object EvaluateDistributionStatistic( FormulaNode2 node, Cell3 cell ) {
        object Ka = null, Kb = null;
        double Kc;
        double Kd;
        double Ke;
        double Kf;
        // Indexes 0 to 3 are read without a length check, so the node must carry at least four
        // arguments.
        FormulaNode2 Kk = ((FormulaNode2)((node.pdj()[0]))); FormulaNode2 Kl = ((FormulaNode2)((node.pdj()[1]))); FormulaNode2 Km = ((FormulaNode2)((node.pdj()[2]))); FormulaNode2 Kn = ((FormulaNode2)((node.pdj()[3])));
        Ka = this.Evaluate( Kk, cell ); Kb = this.Evaluate( Kl, cell ); object Kp = this.Evaluate( Km, cell ); object Kr = this.Evaluate( Kn, cell );
        if( null == Ka )
        {
            Ka = 0d;
        }
        if( null == Kb )
        {
            Kb = 0d;
        }
        // Unlike the first two, a missing third argument gets no default, because it is the
        // divisor below.
        if( null == Kp )
        {
            return ErrorValue2.DivisionByZero;
        }
        // The arguments are converted and checked in order, so the earliest argument holding an
        // error decides which error is returned.
        Ka = CellValueHelpers.FormatCellText( Ka, this.Context.BookModel().xga() );
        if( Ka is ErrorValue2 )
        {
            return Ka;
        }
        Kb = CellValueHelpers.FormatCellText( Kb, this.Context.BookModel().xga() );
        if( Kb is ErrorValue2 )
        {
            return Kb;
        }
        Kp = CellValueHelpers.FormatCellText( Kp, this.Context.BookModel().xga() );
        if( Kp is ErrorValue2 )
        {
            return Kp;
        }
        Kr = CellValueHelpers.FormatCellText( Kr, this.Context.BookModel().xga() );
        if( Kr is ErrorValue2 )
        {
            return Kr;
        }
        // These unboxing casts need FormatCellText to have left a boxed double in each value; any
        // other type throws here.
        Kc = (double)Ka; Kd = (double)Kb; Ke = (double)Kp; Kf = (double)Kr;
        if( 0 == Ke )
        {
            return ErrorValue2.DivisionByZero;
        }
        // Only a last value of c + 1 or more is rejected. With c = 5, a value of 6 gives a Number
        // error, while 5.5 still computes using (5 - 5.5 + 1) = 0.5.
        if( Kf >= Ke + 1 )
        {
            return ErrorValue2.Number;
        }
        else
        {
            return (Kc - Kd) * (Ke - Kf + 1) * 2 / (Ke * (Ke + 1));
        }
    }
    /// <summary>
    /// Evaluates three scalar arguments through EvaluateOptionalArgument and a fourth as a numeric
    /// array, stopping at the first error. It then passes them in argument order to
    /// SpecialFunctions2.WeightedPowerSum.
    /// </summary>
    private object EvaluateTrendFunction( FormulaNode2 node, Cell3 cell ) {
        object Ka1, Kb1, Kc, Kd; double Kf, Kg, Kh;
        Ka1 = this.EvaluateOptionalArgument( (FormulaNode2)(node.pdj()[0]), cell );
        if( Ka1 is ErrorValue2 )
        {
            return Ka1;
        }
        Kb1 = this.EvaluateOptionalArgument( (FormulaNode2)(node.pdj()[1]), cell );
        if( Kb1 is ErrorValue2 )
        {
            return Kb1;
        }
        Kc = this.EvaluateOptionalArgument( (FormulaNode2)(node.pdj()[2]), cell );
        if( Kc is ErrorValue2 )
        {
            return Kc;
        }
        Kd = this.Evaluate( (FormulaNode2)(node.pdj()[3]), cell );
        // The last argument goes through ToNumericArray with the flag true, and any non-error
        // result is cast to double[] below.
        Kd = CellValueHelpers.ToNumericArray( Kd, cell, this.Context.BookModel().xga(), true );
        if( Kd is ErrorValue2 )
        {
            return Kd;
        }
        
        // These casts need EvaluateOptionalArgument to return a boxed double whenever it returns
        // no error.
        Kf = (double)Ka1;
        Kg = (double)Kb1;
        Kh = (double)Kc;
        double[] Ki = (double[])Kd;

        return SpecialFunctions2.WeightedPowerSum( Kf, Kg, Kh, Ki );
    }
    /// <summary>
    /// Treats the first argument as a table whose row 0 holds headers and whose later rows are
    /// records. It picks one column by the second argument and keeps the records that satisfy the
    /// criteria table in the third. It then reduces the picked values according to node.pdg(). With
    /// countValues set, it also counts every matching non-null value before conversion, and key 1
    /// of the first lookup returns that count.
    /// </summary>
    private object EvaluateArrayFunction(FormulaNode2 node, Cell3 cell, bool countValues)
        {
            object database = this.Evaluate((FormulaNode2)node.pdj()[0], cell);
            if (database == null)
            {
                return ErrorValue2.Value;
            }
            if (database is ErrorValue2)
            {
                return database;
            }
            if (!(database is Array))
            {
                return ErrorValue2.Value;
            }
            // The cast requires a jagged object[][]. A table holding only its header row has no
            // records and gives a Value error.
            object[][] rows = (object[][])database;
            if (rows.Length == 1)
            {
                return ErrorValue2.Value;
            }
            object field = this.Evaluate((FormulaNode2)node.pdj()[1], cell);
            if (field == null)
            {
                return ErrorValue2.Value;
            }
            if (field is ErrorValue2)
            {
                return field;
            }
            int fieldIndex = -1;
            bool found = false;
            // Both branches store upper-cased headers, because the criteria mapping below matches
            // against them case-insensitively. Null headers stay null and match nothing.
            string[] headers = new string[rows[0].Length];
            if (field is double)
            {
                // A numeric field is a 1-based column number, truncated by the int cast. For
                // example, 2.7 selects index 1, while 0 or anything above the column count gives a
                // Value error.
                fieldIndex = (int)ValueConverter2.ToDouble(field) - 1;
                if (fieldIndex < 0 || fieldIndex >= rows[0].Length)
                {
                    return ErrorValue2.Value;
                }
                for (int j = 0; j < rows[0].Length; j++)
                {
                    if (rows[0][j] != null)
                    {
                        headers[j] = rows[0][j].ToString().ToUpper();
                    }
                }
            }
            else
            {
                string fieldName = field.ToString().ToUpper();
                for (int j = 0; j < rows[0].Length; j++)
                {
                    if (rows[0][j] == null)
                    {
                        continue;
                    }
                    headers[j] = rows[0][j].ToString().ToUpper();
                    // When names repeat, only the first equal header is used, but the loop goes on
                    // so that every header is still recorded.
                    if (!found && headers[j] == fieldName)
                    {
                        found = true;
                        fieldIndex = j;
                    }
                }
                if (!found)
                {
                    return ErrorValue2.Value;
                }
            }
            object criteriaValue = this.Evaluate((FormulaNode2)node.pdj()[2], cell);
            if (criteriaValue == null)
            {
                return ErrorValue2.Value;
            }
            if (criteriaValue is ErrorValue2)
            {
                return criteriaValue;
            }
            if (!(criteriaValue is Array))
            {
                return ErrorValue2.Value;
            }
            // The cells are rewritten in place below, so the rewriting is done on the array
            // CloneJagged returns, not on the evaluated argument itself.
            object[][] criteria = JaggedArrayHelper.CloneJagged((object[][])criteriaValue);
            // columnMap[t] holds the table column for criteria column t. The first header with the
            // same upper-cased text wins, and a criteria header with no match is a Value error.
            int[] columnMap = new int[criteria[0].Length];
            for (int t = 0; t < criteria[0].Length; t++)
            {
                if (criteria[0][t] == null)
                {
                    continue;
                }
                string header = criteria[0][t].ToString().ToUpper();
                bool matched = false;
                for (int x = 0; x < headers.Length; x++)
                {
                    if (headers[x] == header)
                    {
                        columnMap[t] = x;
                        matched = true;
                        break;
                    }
                }
                if (!matched)
                {
                    return ErrorValue2.Value;
                }
            }
            // Criteria row 0 holds headers, so conversion starts at row 1. Every non-null cell
            // ends up as an object array that the matching loop reads as operator in slot 0 and
            // operand in slot 1.
            for (int y = 1; y < criteria.Length; y++)
            {
                object[] criteriaRow = criteria[y];
                for (int k = 0; k < criteriaRow.Length; k++)
                {
                    if (criteria[y][k] == null)
                    {
                        continue;
                    }
                    string text = criteria[y][k].ToString();
                    // Text starting with =, < or > is passed whole to ValueComparer.argh, and its
                    // result is stored without the wrapping applied below.
                    if (text.Length > 0 && (text[0] == '=' || text[0] == '<' || text[0] == '>'))
                    {
                        criteria[y][k] = ValueComparer.argh(text);
                        continue;
                    }
                    // Other strings are parsed with ValueComparer.argg and replaced only when that
                    // yields a non-error value; otherwise the original text stays as the operand.
                    if (criteria[y][k] is string)
                    {
                        object parsed = ValueComparer.argg((string)criteria[y][k]);
                        if (parsed != null && !(parsed is ErrorValue2))
                        {
                            criteria[y][k] = parsed;
                        }
                    }
                    // Wraps the operand with an empty-string operator in slot 0, the shape the
                    // matching loop casts to.
                    criteria[y][k] = new object[] { "", criteria[y][k] };
                }
            }
            ArrayList values = new ArrayList();
            int nonEmptyCount = 0;
            for (int recordIndex = 1; recordIndex < rows.Length; recordIndex++)
            {
                object[] record = rows[recordIndex];
                if (record == null)
                {
                    continue;
                }
                bool matches = true;
                // Criteria rows are alternatives: a record passes when all non-null conditions in
                // any one row hold, so the loop stops at the first row that matches. If the
                // criteria hold only a header row, this loop never runs, matches stays true and
                // every record passes.
                for (int criteriaIndex = 1; criteriaIndex < criteria.Length; criteriaIndex++)
                {
                    object[] conditions = criteria[criteriaIndex];
                    matches = true;
                    for (int c = 0; c < conditions.Length; c++)
                    {
                        if (conditions[c] == null)
                        {
                            continue;
                        }
                        object[] condition = (object[])conditions[c];
                        // Compares the record's cell in the mapped column with the operand, using
                        // the stored operator string. An ErrorValue2 result ends the whole
                        // evaluation, and any other result must be a bool.
                        object comparison = ValueComparer.argg(record[columnMap[c]], condition[1], (string)condition[0], this.Context.BookModel().xga());
                        if (comparison is ErrorValue2)
                        {
                            return comparison;
                        }
                        if (!(bool)comparison)
                        {
                            matches = false;
                            break;
                        }
                    }
                    if (matches)
                    {
                        break;
                    }
                }
                if (!matches)
                {
                    continue;
                }
                object value = record[fieldIndex];
                if (value == null)
                {
                    continue;
                }
                // The count is taken before conversion, so values that FormatCellText later turns
                // into errors still count here.
                if (countValues)
                {
                    nonEmptyCount++;
                }
                // When pdg() returns the empty string, raw values are kept, and a second matching
                // value is a Number error at once.
                if (node.pdg() == "")
                {
                    values.Add(value);
                    if (values.Count > 1)
                    {
                        return ErrorValue2.Number;
                    }
                    continue;
                }
                // For every other key each value is converted, and a value that converts to an
                // error is dropped rather than returned.
                value = CellValueHelpers.FormatCellText(value, this.Context.BookModel().xga());
                if (value is ErrorValue2)
                {
                    continue;
                }
                values.Add(value);
            }
            string str = node.pdg();
            if (str != null)
            {
                // The table is built on first use and stored in a static field, so later calls
                // reuse it.
                if (FunctionTable.SmallKeyIndex == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                    dictionary.Add("", 0);
                    dictionary.Add("", 1);
                    dictionary.Add("", 2);
                    dictionary.Add("", 3);
                    dictionary.Add("", 4);
                    dictionary.Add("", 5);
                    dictionary.Add("", 6);
                    dictionary.Add("", 7);
                    FunctionTable.SmallKeyIndex = dictionary;
                }
                int smallKey;
                if (FunctionTable.SmallKeyIndex.TryGetValue(str, out smallKey))
                {
                    // Keys 0 to 2 return directly. Keys 3 to 7 only add a DivisionByZero error
                    // when nothing matched, then fall through to the numeric reductions below.
                    switch (smallKey)
                    {
                        case 0:
                            return (double)values.Count;

                        case 1:
                            return (double)nonEmptyCount;

                        case 2:
                            if (values.Count == 0)
                            {
                                return ErrorValue2.Value;
                            }
                            if (values.Count > 1)
                            {
                                return ErrorValue2.Number;
                            }
                            return values[0];

                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                            if (values.Count == 0)
                            {
                                return ErrorValue2.DivisionByZero;
                            }
                            break;
                    }
                }
            }
            // With no values, only keys outside 3 to 7 of the first table reach this point, and
            // they yield 0.
            if (values.Count == 0)
            {
                return 0d;
            }
            double[] inputList = new double[values.Count];
            for (int num5 = 0; num5 < values.Count; num5++)
            {
                // Unboxing cast: each kept value must already be a boxed double, or this throws.
                inputList[num5] = (double)values[num5];
            }
            string str3 = node.pdg();
            if (str3 == null)
            {
                return null;
            }
            // Built once, like the first table. A key missing from it gives null instead of an
            // error.
            if (FunctionTable.LargeKeyIndex == null)
            {
                Dictionary<string, int> dictionary2 = new Dictionary<string, int>(9);
                dictionary2.Add("", 0);
                dictionary2.Add("", 1);
                dictionary2.Add("", 2);
                dictionary2.Add("", 3);
                dictionary2.Add("", 4);
                dictionary2.Add("", 5);
                dictionary2.Add("", 6);
                dictionary2.Add("", 7);
                dictionary2.Add("", 8);
                FunctionTable.LargeKeyIndex = dictionary2;
            }
            int largeKey;
            if (!FunctionTable.LargeKeyIndex.TryGetValue(str3, out largeKey))
            {
                return null;
            }
            // Each case passes the whole array to one DistributionFunctions reduction; RangeMean
            // is given 1 and inputList.Length as its bounds.
            switch (largeKey)
            {
                case 0:
                    return DistributionFunctions.RangeMean(inputList, 1, inputList.Length);

                case 1:
                    return DistributionFunctions.Maximum(inputList);

                case 2:
                    return DistributionFunctions.Minimum(inputList);

                case 3:
                    return DistributionFunctions.Product(inputList);

                case 4:
                    return DistributionFunctions.SampleStandardDeviation(inputList);

                case 5:
                    return DistributionFunctions.PopulationStandardDeviation(inputList);

                case 6:
                    return DistributionFunctions.SumOfElements(inputList);

                case 7:
                    return DistributionFunctions.SampleVariance(inputList);

                case 8:
                    return DistributionFunctions.PopulationVariance(inputList);
            }
            return null;
        }
    /// <summary>
    /// Evaluates the first argument through EvaluateOptionalArgument and, only if that is not an
    /// error, the second as a numeric array. The first error found is returned; otherwise the first
    /// value, cast to double, and the array go to FinancialFunctions.iid.
    /// </summary>
    private object EvaluateWithArray( FormulaNode2 node, Cell3 cell ) {
        object a;
        object b = null;
        FormulaNode2 c;
        double[] arrayA;
        a = this.EvaluateOptionalArgument((FormulaNode2)node.pdj()[0], cell);
        if (!(a is ErrorValue2))
        {
            c = (FormulaNode2)node.pdj()[1];
            b = this.Evaluate(c, cell);
            // ToNumericArray runs with the flag true, and any non-error result is cast to double[]
            // on the next line.
            b = CellValueHelpers.ToNumericArray(b, cell, this.Context.BookModel().xga(), true);
            if (!(b is ErrorValue2))
            {
                arrayA = (double[])b;
                return FinancialFunctions.iid((double)a, arrayA);
            }
            return b;
        }
        return a;
    }
}

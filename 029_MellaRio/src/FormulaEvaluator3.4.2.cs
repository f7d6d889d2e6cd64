/*
 * Evaluates three kinds of formula nodes against a cell: named functions over numeric arrays, a
 * five-argument call to FinancialFunctions.iib, and an operator node with one or two operands.
 * Each path evaluates child nodes through Evaluate, EvaluateOperand, yhy or yhz and converts the
 * results with CellValueHelpers using Context2.BookModel().xga(). Any ErrorValue2 produced along
 * the way is returned at once in place of a result. EvaluateFunction2 builds the static
 * name-to-index table FunctionTable.azhs on its first call and reuses it on every later call.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Evaluates the first A_2 children of A_0 into numeric arrays, then picks a calculation by
    /// looking up A_0.pdg() in FunctionTable.azhs. A_2 must cover every array slot the chosen case
    /// reads: cases 0, 1 and 4 to 8 cast array[0] and array[1], so they need A_2 of at least 2.
    /// </summary>
    private object EvaluateFunction2(FormulaNode2 A_0, Cell3 A_1, int A_2)
    {
        // This same 12 is passed with each key string to RecordTableEnumerator.b when the table is
        // built.
        const int num = 12;
        // The table is filled only while FunctionTable.azhs is null, so later calls skip building
        // it; its 11 keys map to the indices 0 to 10 used by the switch below.
        if (FunctionTable.azhs == null)
        {
            var dictionary = new Dictionary<string, int>(11);
            dictionary.Add(RecordTableEnumerator.b("晉暮浤昮暔易曖躖曜", num), 0);
            dictionary.Add(RecordTableEnumerator.b("晉暮端暔晘匾曮曜", num), 1);
            dictionary.Add(RecordTableEnumerator.b("晉暚亖暔晘速见", num), 2);
            dictionary.Add(RecordTableEnumerator.b("晉暮襖暔汪曢曉介", num), 3);
            dictionary.Add(RecordTableEnumerator.b("晉暚暛曖勤", num), 4);
            dictionary.Add(RecordTableEnumerator.b("晉暚罅晒易", num), 5);
            dictionary.Add(RecordTableEnumerator.b("晉暚樞曖尰冕曚曜", num), 6);
            dictionary.Add(RecordTableEnumerator.b("晉暚曖罚曜曜", num), 7);
            dictionary.Add(RecordTableEnumerator.b("晉暚曖路", num), 8);
            dictionary.Add(RecordTableEnumerator.b("晉暚曖魔路", num), 9);
            dictionary.Add(RecordTableEnumerator.b("晉暚曖魔羅", num), 10);
            FunctionTable.azhs = dictionary;
        }
        object[] array = new object[A_2];
        for (int i = 0; i < A_2; i++)
        {
            var spr = (FormulaNode2)A_0.pdj()[i];
            var obj = Evaluate(spr, A_1);
            // Each argument is turned into a numeric array before it is stored, which is why the
            // cases below can cast array entries to double[].
            obj = CellValueHelpers.ToNumericArray(obj, A_1, Context2.BookModel().xga(), true);
            // The first failing argument ends evaluation, and the arguments after it are never
            // evaluated.
            if (obj is ErrorValue2)
            {
                return obj;
            }
            array[i] = obj;
        }
        string text;
        int num2;
        // A null name, or one not in the table, falls through to the final return null.
        if ((text = A_0.pdg()) != null && FunctionTable.azhs.TryGetValue(text, out num2))
        {
            switch (num2)
            {
                case 0:
                    return DistributionFunctions.Covariance((double[])array[0], (double[])array[1]);
                case 1:
                    return DistributionFunctions.LinearRegressionIntercept((double[])array[0], (double[])array[1]);
                case 2:
                    {
                        // The scalar arguments are read again from their nodes through
                        // EvaluateOptionalNumber; the converted values in array[1] and array[2]
                        // are not used here.
                        var p = EvaluateOptionalNumber((FormulaNode2)A_0.pdj()[1], A_1);
                        if (p is ErrorValue2)
                        {
                            return p;
                        }
                        var q = EvaluateOptionalNumber((FormulaNode2)A_0.pdj()[2], A_1);
                        if (q is ErrorValue2)
                        {
                            return q;
                        }
                        return FinancialFunctions.iib((double[])array[0], (double)p, (double)q);
                    }
                case 3:
                    {
                        var s = EvaluateOptionalNumber((FormulaNode2)A_0.pdj()[1], A_1);
                        if (s is ErrorValue2)
                        {
                            return s;
                        }
                        // With only two child nodes, Quantile is used; a third node selects
                        // RoundedQuantile with that node's value as its extra argument.
                        if (A_0.pdj().Count < 3)
                        {
                            return DistributionFunctions.Quantile((double[])array[0], (double)s);
                        }
                        var t = EvaluateOptionalNumber((FormulaNode2)A_0.pdj()[2], A_1);
                        if (t is ErrorValue2)
                        {
                            return t;
                        }
                        return DistributionFunctions.RoundedQuantile((double[])array[0], (double)s, (double)t);
                    }
                case 4:
                    return DistributionFunctions.LinearRegressionSlope((double[])array[0], (double[])array[1]);
                case 5:
                    return DistributionFunctions.RegressionStandardError((double[])array[0], (double[])array[1]);
                case 6:
                    // Both arrays must have the same length; for example, lengths 3 and 4 return
                    // ErrorValue2.Value without calling the helper. Cases 7 and 8 apply the same
                    // check.
                    if (((double[])array[0]).Length == ((double[])array[1]).Length)
                    {
                        return SpecialFunctions2.DifferenceOfSquaresSum((double[])array[0], (double[])array[1]);
                    }
                    return ErrorValue2.Value;
                case 7:
                    if (((double[])array[0]).Length == ((double[])array[1]).Length)
                    {
                        return SpecialFunctions2.SumOfSquaredPairs((double[])array[0], (double[])array[1]);
                    }
                    return ErrorValue2.Value;
                case 8:
                    if (((double[])array[0]).Length == ((double[])array[1]).Length)
                    {
                        return SpecialFunctions2.SquaredEuclideanDistance((double[])array[0], (double[])array[1]);
                    }
                    return ErrorValue2.Value;
                case 9:
                    {
                        var n = EvaluateOptionalNumber((FormulaNode2)A_0.pdj()[1], A_1);
                        if (n is ErrorValue2)
                        {
                            return n;
                        }
                        return DistributionFunctions.TrimmedMean((double[])array[0], (double)n);
                    }
                case 10:
                    {
                        var n = EvaluateOptionalNumber((FormulaNode2)A_0.pdj()[1], A_1);
                        if (n is ErrorValue2)
                        {
                            return n;
                        }
                        // As in case 3, the child count chooses between the two-argument
                        // OneSampleTestPValue and the three-argument ZTestPValue.
                        if (A_0.pdj().Count < 3)
                        {
                            return DistributionFunctions.OneSampleTestPValue((double[])array[0], (double)n);
                        }
                        var o = EvaluateOptionalNumber((FormulaNode2)A_0.pdj()[2], A_1);
                        if (o is ErrorValue2)
                        {
                            return o;
                        }
                        return DistributionFunctions.ZTestPValue((double[])array[0], (double)n, (double)o);
                    }
            }
        }
        // Null tells the caller that no table entry matched this node's name.
        return null;
    }

    /// <summary>
    /// Evaluates four required arguments and an optional fifth, converts each with FormatCellText,
    /// casts the results to double and passes all five to FinancialFunctions.iib.
    /// </summary>
    private object EvaluateAggregate(FormulaNode2 A_0, Cell3 A_1)
    {
        FormulaNode2 spr = (FormulaNode2)A_0.pdj()[0];
        FormulaNode2 spr2 = (FormulaNode2)A_0.pdj()[1];
        FormulaNode2 spr3 = (FormulaNode2)A_0.pdj()[2];
        FormulaNode2 spr4 = (FormulaNode2)A_0.pdj()[3];

        object obj2 = Evaluate(spr, A_1);
        object obj3 = Evaluate(spr2, A_1);
        object obj4 = Evaluate(spr3, A_1);
        object obj5 = Evaluate(spr4, A_1);
        // A missing first, second or fourth argument counts as 0, but a missing third argument
        // returns ErrorValue2.Null.
        if (obj2 == null)
        {
            obj2 = 0d;
        }
        if (obj3 == null)
        {
            obj3 = 0d;
        }
        if (obj4 == null)
        {
            return ErrorValue2.Null;
        }
        if (obj5 == null)
        {
            obj5 = 0d;
        }
        obj2 = CellValueHelpers.FormatCellText(obj2, Context2.BookModel().xga());
        if (obj2 is ErrorValue2)
        {
            return obj2;
        }
        obj3 = CellValueHelpers.FormatCellText(obj3, Context2.BookModel().xga());
        if (obj3 is ErrorValue2)
        {
            return obj3;
        }
        obj4 = CellValueHelpers.FormatCellText(obj4, Context2.BookModel().xga());
        if (obj4 is ErrorValue2)
        {
            return obj4;
        }
        obj5 = CellValueHelpers.FormatCellText(obj5, Context2.BookModel().xga());
        if (obj5 is ErrorValue2)
        {
            return obj5;
        }
        // These casts assume FormatCellText returned a double for each non-error value.
        var num = (double)obj2;
        var num2 = (double)obj3;
        var num3 = (double)obj4;
        // A third value of 0 is rejected with the same ErrorValue2.Null as a missing one.
        if (num3 == 0d)
        {
            return ErrorValue2.Null;
        }
        double n = (double)obj5;
        // The fifth value defaults to 2 when only four arguments are given; a fifth argument that
        // evaluates to null sets it to 0 instead.
        double start = 2d;
        if (A_0.pdj().Count > 4)
        {
            var spr5 = (FormulaNode2)A_0.pdj()[4];
            var obj6 = Evaluate(spr5, A_1);
            obj6 = CellValueHelpers.FormatCellText(obj6, Context2.BookModel().xga());
            if (obj6 != null)
            {
                if (obj6 is ErrorValue2)
                {
                    return obj6;
                }
                start = (double)obj6;
            }
            else
            {
                start = 0d;
            }
        }
        return FinancialFunctions.iib(num, num2, num3, n, start);
    }

    /// <summary>
    /// Evaluates an operator node, using only its first child unless pdh()[0] is 3, in which case
    /// both children are evaluated and combined through NumericZalnenor.Add.
    /// </summary>
    private object EvaluateOperator(FormulaNode2 A_0, Cell3 A_1)
    {
        if (A_0.pdh()[0] != 3)
        {
            var spr = (FormulaNode2)A_0.pdj()[0];
            // In the one-operand path the child's NodeKind picks the evaluator, and any other kind
            // gives null.
            switch (spr.pdk())
            {
                case NodeKind.Reference:
                    {
                        // Only reference results pass through FormatCellText here; operand and
                        // function results are returned as they are.
                        object obj = this.yhy(spr, A_1);
                        obj = CellValueHelpers.FormatCellText(obj, this.Context2.BookModel().xga());
                        return obj;
                    }
                case NodeKind.Operand:
                    return this.EvaluateOperand(spr, A_1);
                case NodeKind.Function:
                    return this.yhz(spr, A_1);
                default:
                    return null;
            }
        }
        // In the two-operand path both children use the same NodeKind dispatch, but reference
        // results are not passed through FormatCellText.
        var spr4 = (FormulaNode2)A_0.pdj()[0];
        var spr5 = (FormulaNode2)A_0.pdj()[1];
        var abms = spr4.pdk();
        object obj2;
        switch (abms)
        {
            case NodeKind.Reference:
                obj2 = this.yhy(spr4, A_1);
                break;
            case NodeKind.Operand:
                obj2 = this.EvaluateOperand(spr4, A_1);
                break;
            case NodeKind.Function:
                obj2 = this.yhz(spr4, A_1);
                break;
            default:
                obj2 = null;
                break;
        }
        var abms2 = spr5.pdk();
        object obj3;
        switch (abms2)
        {
            case NodeKind.Reference:
                obj3 = this.yhy(spr5, A_1);
                break;
            case NodeKind.Operand:
                obj3 = this.EvaluateOperand(spr5, A_1);
                break;
            case NodeKind.Function:
                obj3 = this.yhz(spr5, A_1);
                break;
            default:
                obj3 = null;
                break;
        }
        // When the cell's workbook setting reached through aead().jtd() is on, string operands
        // count as 0 before the addition; with a null cell they are left as they are.
        if (A_1 != null && A_1.Workbook2().aead().jtd())
        {
            if (obj2 is string)
            {
                obj2 = 0d;
            }
            if (obj3 is string)
            {
                obj3 = 0d;
            }
        }
        return NumericZalnenor.Add(this.Context2, obj2, obj3, true);
    }
}

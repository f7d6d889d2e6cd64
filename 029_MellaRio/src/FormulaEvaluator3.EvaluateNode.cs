/*
 * Evaluates operator nodes of a formula for a given cell. Each method evaluates the node's
 * children by position, replaces null operands with defaults, returns the first error value it
 * finds, and then combines the results. EvaluateNode joins two operands as text, and hands array
 * cases to JaggedArrayMath. EvaluatePair raises one operand to the other. EvaluateTriple and
 * EvaluateQuad do division arithmetic after converting text to numbers with the document's xip
 * setting. EvaluateWithArray passes three start-date values and a numeric array to
 * MathFunctions2.WeightedPowerSum.
 */
using System;

/// <summary>
/// This class is responsible for evaluating an expression
/// </summary>
internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Each operand is evaluated by its kind: Reference goes to ReadCellValue, ArrayConstant to
    /// EvaluateReference, and StringConstant to Evaluate. Any other kind leaves the operand null,
    /// so it contributes an empty string to the joined text.
    /// </summary>
    private object EvaluateNode(DocumentNode A_0, Cell A_1)
    {
        DocumentNode j = (DocumentNode)A_0.Children()[0];
        DocumentNode jc = (DocumentNode)A_0.Children()[1];

        OperandKind2 g = j.Kind();

        object result = null;
        if (g == OperandKind2.Reference)
            result = ReadCellValue(j, A_1);
        else if (g == OperandKind2.ArrayConstant)
            result = EvaluateReference(j, A_1);
        else if (g == OperandKind2.StringConstant)
            result = Evaluate(j, A_1);

        OperandKind2 gc = jc.Kind();
        object bb = null;
        if (gc == OperandKind2.Reference)
            bb = ReadCellValue(jc, A_1);
        else if (gc == OperandKind2.ArrayConstant)
            bb = EvaluateReference(jc, A_1);
        else if (gc == OperandKind2.StringConstant)
            bb = Evaluate(jc, A_1);

        if (result is Array)
        {
            Array array1 = (Array)result;
            // Two arrays are joined element by element by ConcatenatePairStrings, and no text
            // conversion follows.
            if (bb is Array)
            {
                Array array2 = (Array)bb;
                return JaggedArrayMath.ConcatenatePairStrings(array1, array2);
            }
            // If only the left operand is an array and its node's first payload value is 123,
            // FormatWithValue combines the array with the right operand. Otherwise the array falls
            // through to text conversion like a scalar.
            if (j.Payload()[0] == 123)
                return JaggedArrayMath.FormatWithValue(array1, bb);
        }
        if (result == null)
            result = "";
        else
            result = FormulaHelper.ToTextValue(result);
        // The left error is checked before the right operand is converted, so when both operands
        // are errors the left one is returned.
        if (result is ErrorValue2)
            return result;
        if (bb == null)
        {
            bb = "";
        }
        else
        {
            bb = FormulaHelper.ToTextValue(bb);
        }
        if (bb is ErrorValue2)
            return bb;
        return result.ToString() + bb.ToString();
    }

    /// <summary>
    /// Null operands count as 0.0, and errors are returned with the left one first. Only a left
    /// array goes to ApplyPairwiseJagged. A scalar on the left with an array on the right goes to
    /// PowerValues.
    /// </summary>
    private Object EvaluatePair(DocumentNode A_0, Cell A_1)
    {
        DocumentNode j;
        DocumentNode g;
        Object i;
        Object d;
        j = (DocumentNode)A_0.Children()[0];
        g = (DocumentNode)A_0.Children()[1];
        i = EvaluateToken(j, A_1);
        d = EvaluateToken(g, A_1);
        if (i == null)
        {
            i = 0.0;
        }
        if (d == null)
        {
            d = 0.0;
        }
        if (i is ErrorValue2)
        {
            return i;
        }
        if (d is ErrorValue2)
        {
            return d;
        }
        if (i is Array)
        {
            return JaggedArrayMath.ApplyPairwiseJagged(Context, i, d);
        }
        return ApproximateMath.PowerValues(Context, i, d);
    }

    /// <summary>
    /// Computes (first − second) / third. For example, 1000, 100 and 5 give 900 / 5 = 180. A null
    /// first or second value counts as 0, but a null third returns Div0 before any parsing.
    /// </summary>
    private object EvaluateTriple(DocumentNode A_0, Cell A_1)
    {
        DocumentNode p = (DocumentNode)A_0.Children()[0];
        DocumentNode pc = (DocumentNode)A_0.Children()[1];
        DocumentNode pe = (DocumentNode)A_0.Children()[2];
        object pg = EvaluateToken(p, A_1);
        object pi = EvaluateToken(pc, A_1);
        object pl = EvaluateToken(pe, A_1);
        if (pg == null)
        {
            pg = 0.0;
        }
        if (pi == null)
        {
            pi = 0.0;
        }
        if (pl == null)
        {
            return ErrorValue2.Div0;
        }
        pg = FormulaHelper.ParseNumericText(pg, Context.Document().xip());
        if (pg is ErrorValue2)
        {
            return pg;
        }
        pi = FormulaHelper.ParseNumericText(pi, Context.Document().xip());
        if (pi is ErrorValue2)
        {
            return pi;
        }
        pl = FormulaHelper.ParseNumericText(pl, Context.Document().xip());
        if (pl is ErrorValue2)
        {
            return pl;
        }
        // These casts assume that ParseNumericText returns a double whenever it does not return an
        // error.
        double dd = (double)pg;
        double dd1 = (double)pi;
        double pn = (double)pl;
        // A third value that parses to zero also returns Div0.
        if (pn == 0)
        {
            return ErrorValue2.Div0;
        }
        return (dd - dd1) / pn;
    }

    /// <summary>
    /// Computes (first − second) × (third − fourth + 1) × 2 / (third × (third + 1)). For example,
    /// 1000, 100, 5 and 1 give 900 × 5 × 2 / 30 = 300. A null fourth value is passed to
    /// ParseNumericText without a default.
    /// </summary>
    private Object EvaluateQuad(DocumentNode A_0, Cell A_1)
    {
        DocumentNode q = (DocumentNode)A_0.Children()[0];
        DocumentNode qc = (DocumentNode)A_0.Children()[1];
        DocumentNode qe = (DocumentNode)A_0.Children()[2];
        DocumentNode qg = (DocumentNode)A_0.Children()[3];
        Object qi = EvaluateToken(q, A_1);
        Object ql = EvaluateToken(qc, A_1);
        Object qn = EvaluateToken(qe, A_1);
        Object qo = EvaluateToken(qg, A_1);
        if (qi == null)
        {
            qi = 0.0;
        }
        if (ql == null)
        {
            ql = 0.0;
        }
        if (qn == null)
        {
            return ErrorValue2.Div0;
        }
        qi = FormulaHelper.ParseNumericText(qi, Context.Document().xip());
        if (qi is ErrorValue2)
        {
            return qi;
        }
        ql = FormulaHelper.ParseNumericText(ql, Context.Document().xip());
        if (ql is ErrorValue2)
        {
            return ql;
        }
        qn = FormulaHelper.ParseNumericText(qn, Context.Document().xip());
        if (qn is ErrorValue2)
        {
            return qn;
        }
        qo = FormulaHelper.ParseNumericText(qo, Context.Document().xip());
        if (qo is ErrorValue2)
        {
            return qo;
        }
        double dd = (double)qi;
        double dd1 = (double)ql;
        double qr = (double)qn;
        double qs = (double)qo;
        if (qr == 0)
        {
            return ErrorValue2.Div0;
        }
        // A fourth value at or above third + 1 returns Num. For example, a third value of 5 with a
        // fourth value of 6 gives Num.
        if (qs >= qr + 1)
        {
            return ErrorValue2.Num;
        }
        return (dd - dd1) * (qr - qs + 1) * 2 / (qr * (qr + 1));
    }

    /// <summary>
    /// The first three children are read through EvaluateStartDate in order, and the method returns
    /// on the first error before reading the next child. The fourth child is evaluated and turned
    /// into numbers by ApplyElementwise with the flag set to true.
    /// </summary>
    private Object EvaluateWithArray(DocumentNode A_0, Cell A_1)
    {
        DocumentNode a = (DocumentNode)A_0.Children()[0];
        DocumentNode z = (DocumentNode)A_0.Children()[1];
        DocumentNode d = (DocumentNode)A_0.Children()[2];
        DocumentNode n = (DocumentNode)A_0.Children()[3];
        Object value = EvaluateStartDate(a, A_1);
        if (value is ErrorValue2)
            return value;
        double a1 = (double)value;
        value = EvaluateStartDate(z, A_1);
        if (value is ErrorValue2)
            return value;
        double z1 = (double)value;
        value = EvaluateStartDate(d, A_1);
        if (value is ErrorValue2)
            return value;
        double d1 = (double)value;
        Object n1 = EvaluateToken(n, A_1);
        n1 = FormulaHelper.ApplyElementwise(n1, A_1, Context.Document().xip(), true);
        if (n1 is ErrorValue2)
            return n1;
        // The cast assumes that a result which is not an error is a double array.
        double[] nn = (double[])n1;
        return MathFunctions2.WeightedPowerSum(a1, z1, d1, nn);
    }
}

/*
 * Evaluates parts of a formula tree for a cell. It checks a criteria test between two values under
 * a numeric code, combines the two evaluated children of binary nodes, and computes a quotient
 * from a three-child node. Children are read from pdj() by index. Comparison and concatenation
 * send each child to yhy, EvaluateOperand or yhz according to its pdk() kind, while the other
 * methods call Evaluate. Where error values are checked, the left or first value is checked before
 * the others, and every date and text conversion is given the same Context2.BookModel().xga()
 * setting.
 */
using System;

internal partial class FormulaEvaluator3 {
    /// <summary>
    /// Returns the first operand if it is an error, otherwise the second if it is, and then
    /// branches on which operands are null. Codes 9 to 14 are the only ones that produce a result;
    /// any other code yields null in every branch.
    /// </summary>
    private object EvaluateCriteria(object A_0, object A_1, byte A_2) {
        if (A_0 is ErrorValue2) {
            return A_0;
        }
        if (A_1 is ErrorValue2) {
            return A_1;
        }
        if (A_0 == null && A_1 == null) {
            switch (A_2) {
            case 10 :
            case 11 :
            case 12 :
                return true;
            case 9 :
            case 13 :
            case 14 :
                return false;
            }
            return null;
        }
        // A null left operand is judged against the right one alone: booleans, doubles and
        // DateTime values are tested against zero or false. Types not listed fall to each case's
        // default, so a string right operand under code 9 gives true. Example: a right value of
        // 5.0 under code 10 tests 5 >= 0 and gives true.
        if (A_0 == null) {
            switch (A_2) {
            case 9 :
                switch (System.Type.GetTypeCode(A_1.GetType())) {
                case TypeCode.Boolean :
                    return (bool)A_1;
                case TypeCode.Double :
                    return !((double)A_1 <= 0);
                // A DateTime is first turned into a number by DateConverter.asia with the xga()
                // setting and then tested like a double; every DateTime case below does the same.
                case TypeCode.DateTime :
                    return !(DateConverter.asia((DateTime)A_1, Context2.BookModel().xga()) <= 0);
                }
                return true;
            case 10 :
                switch (System.Type.GetTypeCode(A_1.GetType())) {
                case TypeCode.Double :
                    return (double)A_1 >= 0;
                case TypeCode.DateTime :
                    return DateConverter.asia((DateTime)A_1, Context2.BookModel().xga()) >= 0;
                }
                return true;
            case 11 :
                switch (System.Type.GetTypeCode(A_1.GetType())) {
                case TypeCode.Boolean :
                    return !(bool)A_1;
                case TypeCode.Double :
                    return (double)A_1 == 0;
                case TypeCode.DateTime :
                    return DateConverter.asia((DateTime)A_1, Context2.BookModel().xga()) == 0;
                // Only codes 11 and 14 look at strings in this branch, comparing with the empty
                // string; under the other codes a string takes the case default.
                case TypeCode.String :
                    return (string)A_1 == "";
                }
                return false;
            case 12 :
                switch (System.Type.GetTypeCode(A_1.GetType())) {
                case TypeCode.Boolean :
                    return !(bool)A_1;
                case TypeCode.Double :
                    return (double)A_1 <= 0;
                case TypeCode.DateTime :
                    return DateConverter.asia((DateTime)A_1, Context2.BookModel().xga()) <= 0;
                }
                return false;
            case 13 :
                switch (System.Type.GetTypeCode(A_1.GetType())) {
                case TypeCode.Double :
                    return (double)A_1 < 0;
                case TypeCode.DateTime :
                    return DateConverter.asia((DateTime)A_1, Context2.BookModel().xga()) < 0;
                }
                return false;
            case 14 :
                switch (System.Type.GetTypeCode(A_1.GetType())) {
                case TypeCode.Boolean :
                    return (bool)A_1;
                case TypeCode.Double :
                    return (double)A_1 != 0;
                case TypeCode.DateTime :
                    return DateConverter.asia((DateTime)A_1, Context2.BookModel().xga()) != 0;
                case TypeCode.String :
                    return (string)A_1 != "";
                }
                return true;
            }
            return null;
        }
        // Mirror of the branch above with the null on the right, where each numeric test flips
        // direction. A null right and a left of 5.0 under code 10 tests 5 <= 0 and gives false,
        // while the swapped pair gave true. Strings are never tested in this branch and take the
        // case default.
        if (A_1 == null) {
            switch (A_2) {
            case 9 :
                switch (System.Type.GetTypeCode(A_0.GetType())) {
                case TypeCode.Double :
                    return (double)A_0 < 0;
                case TypeCode.DateTime :
                    return DateConverter.asia((DateTime)A_0, Context2.BookModel().xga()) < 0;
                }
                return false;
            case 10 :
                switch (System.Type.GetTypeCode(A_0.GetType())) {
                case TypeCode.Boolean :
                    return !(bool)A_0;
                case TypeCode.Double :
                    return (double)A_0 <= 0;
                case TypeCode.DateTime :
                    return DateConverter.asia((DateTime)A_0, Context2.BookModel().xga()) <= 0;
                }
                return false;
            case 11 :
                switch (System.Type.GetTypeCode(A_0.GetType())) {
                case TypeCode.Boolean :
                    return !(bool)A_0;
                case TypeCode.Double :
                    return (double)A_0 == 0;
                case TypeCode.DateTime :
                    return DateConverter.asia((DateTime)A_0, Context2.BookModel().xga()) == 0;
                }
                return false;
            case 12 :
                switch (System.Type.GetTypeCode(A_0.GetType())) {
                case TypeCode.Double :
                    return (double)A_0 >= 0;
                case TypeCode.DateTime :
                    return DateConverter.asia((DateTime)A_0, Context2.BookModel().xga()) >= 0;
                }
                return true;
            case 13 :
                switch (System.Type.GetTypeCode(A_0.GetType())) {
                case TypeCode.Boolean :
                    return (bool)A_0;
                case TypeCode.Double :
                    return (double)A_0 > 0;
                case TypeCode.DateTime :
                    return DateConverter.asia((DateTime)A_0, Context2.BookModel().xga()) > 0;
                }
                return true;
            case 14 :
                switch (System.Type.GetTypeCode(A_0.GetType())) {
                case TypeCode.Boolean :
                    return (bool)A_0;
                case TypeCode.Double :
                    return !((double)A_0 == 0);
                case TypeCode.DateTime :
                    return !(DateConverter.asia((DateTime)A_0, Context2.BookModel().xga()) == 0);
                }
                return true;
            }
            return null;
        }
        // With neither operand null, any of codes 9 to 14 is handed to ValueComparer.argi with
        // both operands, a value from RecordTableEnumerator.b and the xga() setting.
        switch (A_2) {
        case 9 :
        case 10 :
        case 11 :
        case 12 :
        case 13 :
        case 14 :
            return ValueComparer.argi(A_0, A_1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7), Context2.BookModel().xga());
        }
        return null;
    }

    /// <summary>
    /// The first child is evaluated and passed through FormatCellText. If the result is not a
    /// double, it is returned unchanged, so errors and text stop here before the second child is
    /// evaluated.
    /// </summary>
    private object EvaluateOperandPair(FormulaNode2 A_0, Cell3 A_1) {
        DateTime date;
        object first, second;
        int amount;
        first = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)A_0.pdj()[0], A_1), Context2.BookModel().xga());
        if (!(first is double)) {
            return first;
        }
        // The first double becomes a DateTime, which DateBuilder.fmz later combines with the
        // whole-number second value.
        date = DateConverter.asia((double)first, Context2.BookModel().xga());
        second = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)A_0.pdj()[1], A_1), Context2.BookModel().xga());
        if (!(second is double)) {
            return second;
        }
        // The int cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
        amount = (int)ValueConverter2.ToDouble(second);
        return DateBuilder.fmz(date, amount);
    }

    /// <summary>
    /// Each child is evaluated according to its pdk() kind, and kinds other than Reference, Operand
    /// and Function count as null.
    /// </summary>
    private object EvaluateComparison(FormulaNode2 A_0, Cell3 A_1) {
        FormulaNode2 leftNode, rightNode;
        object left, right;
        leftNode = (FormulaNode2)A_0.pdj()[0];
        rightNode = (FormulaNode2)A_0.pdj()[1];
        switch (leftNode.pdk()) {
        case NodeKind.Reference :
            left = yhy(leftNode, A_1);
            break;
        case NodeKind.Operand :
            left = EvaluateOperand(leftNode, A_1);
            break;
        case NodeKind.Function :
            left = yhz(leftNode, A_1);
            break;
        default :
            left = null;
            break;
        }
        switch (rightNode.pdk()) {
        case NodeKind.Reference :
            right = yhy(rightNode, A_1);
            break;
        case NodeKind.Operand :
            right = EvaluateOperand(rightNode, A_1);
            break;
        case NodeKind.Function :
            right = yhz(rightNode, A_1);
            break;
        default :
            right = null;
            break;
        }
        // Null handling comes before any comparison. Two nulls compare as true, and a single null
        // gives false unless the other side is an error, which is returned instead. Errors on two
        // non-null sides are left to the helpers below.
        if (left == null) {
            if (right == null) {
                return true;
            }
            if (right is ErrorValue2) {
                return right;
            }
            return false;
        }
        if (right == null) {
            if (left is ErrorValue2) {
                return left;
            }
            return false;
        }
        // The nested-array helper is used when the cell is a formula or the first pdh() element of
        // the node is 97; otherwise NumericZalnenor.AreEqual decides.
        if (A_1.IsFormula() || A_0.pdh()[0] == 97) {
            return JaggedArrayZalnenor.ApplyOperationNested(Context2, left, right);
        }
        return NumericZalnenor.AreEqual(Context2, left, right);
    }

    /// <summary>
    /// Children are sent to yhy, EvaluateOperand or yhz by their pdk() kind, as in
    /// EvaluateComparison.
    /// </summary>
    private object EvaluateConcatenation(FormulaNode2 A_0, Cell3 A_1) {
        FormulaNode2 leftNode, rightNode;
        object left, right;
        Array leftArray;
        leftNode = (FormulaNode2)A_0.pdj()[0];
        rightNode = (FormulaNode2)A_0.pdj()[1];
        switch (leftNode.pdk()) {
        case NodeKind.Reference :
            left = yhy(leftNode, A_1);
            break;
        case NodeKind.Operand :
            left = EvaluateOperand(leftNode, A_1);
            break;
        case NodeKind.Function :
            left = yhz(leftNode, A_1);
            break;
        default :
            left = null;
            break;
        }
        switch (rightNode.pdk()) {
        case NodeKind.Reference :
            right = yhy(rightNode, A_1);
            break;
        case NodeKind.Operand :
            right = EvaluateOperand(rightNode, A_1);
            break;
        case NodeKind.Function :
            right = yhz(rightNode, A_1);
            break;
        default :
            right = null;
            break;
        }
        // Two arrays are joined by ConcatenateAsStrings. A left array with a non-array right uses
        // StringifyWithValue only when the left node's first pdh() element is 123. In any other
        // case a left array, or a right array with a scalar left, drops through to the scalar path
        // and is converted by ToStringValue.
        if (left is Array) {
            leftArray = (Array)left;
            if (right is Array) {
                return JaggedArrayZalnenor.ConcatenateAsStrings(leftArray, (Array)right);
            }
            if (leftNode.pdh()[0] == 123) {
                return JaggedArrayZalnenor.StringifyWithValue(leftArray, right);
            }
        }
        // A null side becomes empty text, so null joined with "x" yields "x". A side that
        // ToStringValue turns into an error ends the method with that error, and the left side is
        // checked first.
        if (left == null) {
            left = "";
        } else {
            left = CellValueHelpers.ToStringValue(left);
            if (left is ErrorValue2) {
                return left;
            }
        }
        if (right == null) {
            right = "";
        } else {
            right = CellValueHelpers.ToStringValue(right);
            if (right is ErrorValue2) {
                return right;
            }
        }
        return left.ToString() + right.ToString();
    }

    /// <summary>
    /// Both children go straight through Evaluate here. Nulls become 0 before the error checks, so
    /// an empty side acts as zero. Errors are returned left first, a left array goes to
    /// ApplyOperationToColumns whatever the right is, and anything else goes to
    /// NumericZalnenor.PowerOf.
    /// </summary>
    private object EvaluateBinaryOperands(FormulaNode2 A_0, Cell3 A_1) {
        FormulaNode2 leftNode, rightNode;
        object left, right;
        leftNode = (FormulaNode2)A_0.pdj()[0];
        rightNode = (FormulaNode2)A_0.pdj()[1];
        left = Evaluate(leftNode, A_1);
        right = Evaluate(rightNode, A_1);
        if (left == null) {
            left = 0d;
        }
        if (right == null) {
            right = 0d;
        }
        if (left is ErrorValue2) {
            return left;
        } else if (right is ErrorValue2) {
            return right;
        } else if (left is Array) {
            return JaggedArrayZalnenor.ApplyOperationToColumns(Context2, left, right);
        }
        return NumericZalnenor.PowerOf(Context2, left, right);
    }

    /// <summary>
    /// All three children are evaluated before any check, and the result is (first - second) /
    /// third. Example: 10, 4 and 3 give (10 - 4) / 3 = 2.
    /// </summary>
    private object EvaluateIf(FormulaNode2 A_0, Cell3 A_1) {
        FormulaNode2 o, p, q;
        object r, s, t;
        double v, w, x;
        o = (FormulaNode2)A_0.pdj()[0];
        p = (FormulaNode2)A_0.pdj()[1];
        q = (FormulaNode2)A_0.pdj()[2];
        r = Evaluate(o, A_1);
        s = Evaluate(p, A_1);
        t = Evaluate(q, A_1);
        if (r == null) {
            r = 0d;
        }
        if (s == null) {
            s = 0d;
        }
        // A null third value yields the divide-by-zero error straight away, while null first and
        // second values count as 0.
        if (t == null) {
            return ErrorValue2.DivideByZero;
        }
        // Each value goes through FormatCellText and is returned if that yields an error, in the
        // order first, second, third, so when several values are errors the earliest one wins.
        r = CellValueHelpers.FormatCellText(r, Context2.BookModel().xga());
        if (r is ErrorValue2) {
            return r;
        }
        s = CellValueHelpers.FormatCellText(s, Context2.BookModel().xga());
        if (s is ErrorValue2) {
            return s;
        }
        t = CellValueHelpers.FormatCellText(t, Context2.BookModel().xga());
        if (t is ErrorValue2) {
            return t;
        }
        v = (double)r;
        w = (double)s;
        x = (double)t;
        // A third value of exactly zero yields the divide-by-zero error instead of the infinity or
        // NaN that double division would produce.
        if (x == 0) {
            return ErrorValue2.DivideByZero;
        }
        return (v - w) / x;
    }
}

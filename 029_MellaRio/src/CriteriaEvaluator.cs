/*
 * Evaluates spreadsheet-style criteria by comparing a cell value with a criterion value under an
 * operator token, and splits criteria text into that token and a typed value. Values are
 * dispatched on their TypeCode. Numbers and DateTimes are reduced to serial numbers with
 * FormatDetector.ToSerialDate and handed to EvaluateNumericCriterion. Strings go to
 * case-insensitive text matchers that can apply '*' and '?' wildcards, and mixed type pairs get
 * fixed true or false answers for particular tokens. CompareWithOperator, MatchObjects and
 * EvaluateCriteria share this shape but differ in how they treat errors, nulls and whitespace.
 * Every operator token comes from RecordTableEnumerator.b with a per-method key and is matched by
 * string equality; the methods are static and share no state.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class CriteriaEvaluator
{
    /// <summary>
    /// Returns 1 when value and criterion satisfy the operator and 0 otherwise, including for a
    /// null op or one that matches no branch. Equality means Math.Abs of the difference is below
    /// double.Epsilon, the smallest positive double, so only an exact zero difference counts. For
    /// example, 0.1 + 0.2 against 0.3 differs by about 5.6e-17 and does not match.
    /// </summary>
    internal static int CriteriaMatchNumber(double value, double criterion, string op)
    {
        const int key = 16;
        if (op == null)
        {
            return 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return Math.Abs(value - criterion) < double.Epsilon ? 1 : 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return value < criterion ? 1 : 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return value > criterion ? 1 : 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return Math.Abs(value - criterion) > double.Epsilon ? 1 : 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            // The branches that allow equality combine the strict test with the same
            // exact-difference check, so they add no tolerance beyond it.
            return value < criterion || Math.Abs(value - criterion) < double.Epsilon ? 1 : 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return value > criterion || Math.Abs(value - criterion) < double.Epsilon ? 1 : 0;
        }

        return 0;
    }

    /// <summary>
    /// Shorthand for CriteriaMatchTextCase with wildcards enabled; the DateTime, Boolean and
    /// fallback paths of CompareWithOperator and EvaluateCriteria use it.
    /// </summary>
    internal static int CriteriaMatchText(string text, string criterion, string op)
    {
        return CriteriaMatchTextCase(text, criterion, op, true);
    }

    /// <summary>
    /// Returns 1 or 0. Only the equality-testing branch looks at wildcards, and the other branches
    /// order the two strings with string.Compare and ignoreCase true, which is a culture-sensitive,
    /// case-insensitive comparison. For example, "apple" against criterion "APPLE" yields 1 through
    /// that case-insensitive compare.
    /// </summary>
    internal static int CriteriaMatchTextCase(string text, string criterion, string op, bool allowWildcards)
    {
        const int key = 2;
        if (op == null)
        {
            return 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            // The wildcard match is tried only when the criterion holds '*' or '?', and it counts
            // as a hit when CompareWildcard returns 0. If it fails, the code falls back to a
            // literal comparison rather than returning 0. The criterion must be non-null on this
            // path because IndexOfAny is called on it.
            if (allowWildcards
                && criterion.IndexOfAny(new char[] { '*', '?' }) != -1
                && TextHelpers.CompareWildcard(criterion, text, true) == 0)
            {
                return 1;
            }

            return string.Compare(text, criterion, true) == 0 ? 1 : 0;
        }

        // The ordering branches treat criterion text literally, so '*' and '?' are plain
        // characters here. For example, "b" against "A" compares greater than zero.
        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return string.Compare(text, criterion, true) < 0 ? 1 : 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return string.Compare(text, criterion, true) > 0 ? 1 : 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return string.Compare(text, criterion, true) <= 0 ? 1 : 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return string.Compare(text, criterion, true) >= 0 ? 1 : 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return string.Compare(text, criterion, true) != 0 ? 1 : 0;
        }

        return 0;
    }

    /// <summary>
    /// Uses the same operator layout as CriteriaMatchTextCase with wildcards always enabled, but
    /// first removes leading and trailing whitespace from text only, not from the criterion. For
    /// example, "  apple " matches "APPLE".
    /// </summary>
    internal static int CriteriaMatchTrimmed(string text, string criterion, string op)
    {
        const int key = 6;
        // Trim runs before the null-op check, so text must be non-null even when op is null.
        text = text.Trim();
        if (op == null)
        {
            return 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            if (criterion.IndexOfAny(new char[] { '*', '?' }) != -1
                && TextHelpers.CompareWildcard(criterion, text, true) == 0)
            {
                return 1;
            }

            return string.Compare(text, criterion, true) == 0 ? 1 : 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return string.Compare(text, criterion, true) < 0 ? 1 : 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return string.Compare(text, criterion, true) > 0 ? 1 : 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return string.Compare(text, criterion, true) <= 0 ? 1 : 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return string.Compare(text, criterion, true) >= 0 ? 1 : 0;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return string.Compare(text, criterion, true) != 0 ? 1 : 0;
        }

        return 0;
    }

    /// <summary>
    /// Reduces any cell value to a number for the paths that handle a null operand. Mappings: null
    /// gives 0, an ErrorValue2 gives 1, a Boolean gives 1 or 0, an Int32 gives its value, a Double
    /// gives itself and a DateTime gives its serial number under the date1904 flag. A string equal
    /// to __Boxed&lt;String&gt;.snl gives 0, and every other string or type gives 1.
    /// </summary>
    internal static double ConvertToDouble(object value, bool date1904)
    {
        if (value == null)
        {
            return 0d;
        }

        // ErrorValue2 is tested before the type code, so an error always becomes 1 whatever its
        // underlying type.
        if (value is ErrorValue2)
        {
            return 1d;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return (bool)value ? 1d : 0d;
        }

        // Only Int32 keeps its numeric value. A long or decimal falls to the default case and
        // becomes 1; for example, a boxed 42L converts to 1, not 42.
        if (typeCode == TypeCode.Int32)
        {
            return (int)value;
        }

        switch (typeCode)
        {
            case TypeCode.Double:
                return (double)value;
            case TypeCode.DateTime:
                return FormatDetector.ToSerialDate((DateTime)value, date1904);
            case TypeCode.String:
                return (string)value == __Boxed<String>.snl ? 0d : 1d;
            default:
                return 1d;
        }
    }

    /// <summary>
    /// Returns -1, 0 or 1 as a double. Equality needs an exact zero difference because the bound is
    /// double.Epsilon. A NaN operand fails both the equality test and the greater-than test, so
    /// CompareDoubles(NaN, 1) gives -1.
    /// </summary>
    internal static double CompareDoubles(double left, double right)
    {
        if (Math.Abs(left - right) < double.Epsilon)
        {
            return 0d;
        }

        return left > right ? 1d : -1d;
    }

    /// <summary>
    /// Three-way comparison that returns a boxed double or the first ErrorValue2 found, with left
    /// checked before right. Numbers and dates compare numerically through serial dates, and
    /// strings compare by text. Most mixed pairs get a fixed -1 or 1 instead of a real ordering.
    /// </summary>
    internal static object CompareObjects(object left, object right, bool date1904, bool ignoreCase)
    {
        if (left is ErrorValue2)
        {
            return left;
        }

        if (right is ErrorValue2)
        {
            return right;
        }

        // If either side is null, both sides go through ConvertToDouble. For example, null against
        // 0.0 gives 0 against 0 and returns 0, while null against true gives 0 against 1 and
        // returns -1.
        if (left == null || right == null)
        {
            double leftNumber = ConvertToDouble(left, date1904);
            double rightNumber = ConvertToDouble(right, date1904);
            if (leftNumber == rightNumber)
            {
                return 0d;
            }

            return leftNumber > rightNumber ? 1d : -1d;
        }

        TypeCode leftType = Type.GetTypeCode(left.GetType());
        TypeCode rightType = Type.GetTypeCode(right.GetType());
        // A Boolean left side ranks above any non-Boolean right side. Two Booleans compare with
        // false below true.
        if (leftType == TypeCode.Boolean)
        {
            if (rightType != TypeCode.Boolean)
            {
                return 1d;
            }

            double leftFlag = (bool)left ? 1d : 0d;
            double rightFlag = (bool)right ? 1d : 0d;
            return CompareDoubles(leftFlag, rightFlag);
        }

        // A Double or DateTime left side compares numerically only with a Double or DateTime right
        // side; any other right side, such as a string, Boolean or Int32, yields -1. A string left
        // side yields -1 against a Boolean, Double or DateTime right side.
        switch (leftType)
        {
            case TypeCode.Double:
                switch (rightType)
                {
                    case TypeCode.Double:
                        return CompareDoubles((double)left, (double)right);
                    case TypeCode.DateTime:
                        return CompareDoubles((double)left, FormatDetector.ToSerialDate((DateTime)right, date1904));
                    default:
                        return -1d;
                }
            case TypeCode.DateTime:
                switch (rightType)
                {
                    case TypeCode.Double:
                        return CompareDoubles(FormatDetector.ToSerialDate((DateTime)left, date1904), (double)right);
                    case TypeCode.DateTime:
                        return CompareDoubles(
                            FormatDetector.ToSerialDate((DateTime)left, date1904),
                            FormatDetector.ToSerialDate((DateTime)right, date1904));
                    default:
                        return -1d;
                }
            case TypeCode.String:
                if (rightType == TypeCode.Boolean || rightType == TypeCode.Double || rightType == TypeCode.DateTime)
                {
                    return -1d;
                }

                break;
        }

        // Reached for string against string and for left types the switch does not handle, such as
        // Int32. Both sides are compared through ToString, so Int32 5 against Double 5.0 compares
        // "5" with "5" and gives 0. ToUpper and CompareTo are culture-sensitive, and the sign of
        // CompareTo is returned as a double.
        if (ignoreCase)
        {
            return (double)left.ToString().ToUpper().CompareTo(right.ToString().ToUpper());
        }

        return (double)left.ToString().CompareTo(right.ToString());
    }

    /// <summary>
    /// Wildcard-enabled form of CompareWithOperator.
    /// </summary>
    internal static object CompareObjectsDefault(object left, object right, string op, bool date1904)
    {
        return CompareWithOperator(left, right, op, date1904, true);
    }

    /// <summary>
    /// Returns a boxed bool, or the first ErrorValue2 with left checked before right. When
    /// allowWildcards is false, a '*' or '?' in a string criterion matches only literally.
    /// </summary>
    internal static object CompareWithOperator(object left, object right, string op, bool date1904, bool allowWildcards)
    {
        const int key = 10;
        if (left is ErrorValue2)
        {
            return left;
        }

        if (right is ErrorValue2)
        {
            return right;
        }

        // If either side is null, both become numbers through ConvertToDouble and one of six
        // numeric branches applies; an unknown op gives false. For example, null against 0.0 in
        // the branch that tests equality gives 0 == 0, which is true.
        if (left == null || right == null)
        {
            double leftNumber = ConvertToDouble(left, date1904);
            double rightNumber = ConvertToDouble(right, date1904);
            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber == rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber != rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber >= rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber <= rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber > rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber < rightNumber;
            }

            return false;
        }

        TypeCode rightType = Type.GetTypeCode(right.GetType());
        switch (Type.GetTypeCode(left.GetType()))
        {
            case TypeCode.Double:
                if (rightType == TypeCode.Double)
                {
                    return EvaluateNumericCriterion((double)left, (double)right, op);
                }

                if (rightType == TypeCode.DateTime)
                {
                    return EvaluateNumericCriterion((double)left, FormatDetector.ToSerialDate((DateTime)right, date1904), op);
                }

                // For a Double against a string, three tokens return false and three return true
                // without reading the string. Any other op breaks out of the switch into the final
                // text comparison.
                if (rightType == TypeCode.String)
                {
                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return false;
                    }

                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return true;
                    }
                }

                // A Double paired with a Boolean, an Int32 or another type also reaches the final
                // ToString text match.
                break;
            case TypeCode.DateTime:
                if (rightType == TypeCode.Double)
                {
                    return EvaluateNumericCriterion(FormatDetector.ToSerialDate((DateTime)left, date1904), (double)right, op);
                }

                if (rightType == TypeCode.DateTime)
                {
                    return EvaluateNumericCriterion(
                        FormatDetector.ToSerialDate((DateTime)left, date1904),
                        FormatDetector.ToSerialDate((DateTime)right, date1904),
                        op);
                }

                // A string paired with a DateTime is first parsed with
                // FormulaHelper.ParseNumericText. A double result is compared numerically with the
                // date's serial; otherwise the DateTime's culture-dependent ToString form is
                // text-matched.
                if (rightType == TypeCode.String)
                {
                    string rightText = (string)right;
                    object number = FormulaHelper.ParseNumericText(rightText, date1904);
                    if (number is double)
                    {
                        return EvaluateNumericCriterion(FormatDetector.ToSerialDate((DateTime)left, date1904), (double)number, op);
                    }

                    return CriteriaMatchText(left.ToString(), rightText, op) == 1;
                }

                break;
            case TypeCode.String:
                // For a string against a Boolean, five tokens get fixed answers. Other ops compare
                // the text with the Boolean's ToString form, "True" or "False".
                if (rightType == TypeCode.Boolean)
                {
                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return true;
                    }

                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return false;
                    }

                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return true;
                    }

                    return CriteriaMatchText((string)left, right.ToString(), op) == 1;
                }

                // For a string against a Double or DateTime, the ops not given a fixed answer
                // compare against the right side's ToString form.
                if (rightType == TypeCode.Double || rightType == TypeCode.DateTime)
                {
                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return true;
                    }

                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return false;
                    }

                    return CriteriaMatchText((string)left, right.ToString(), op) == 1;
                }

                // Here the right side is a string or another unhandled type. An empty right text
                // turns the test into presence: the left side counts as 0 when empty and 1
                // otherwise, and it is compared with 0. For example, "abc" against "" in the
                // equality branch compares 1 with 0 and gives false.
                string leftText = (string)left;
                string rightValue = right.ToString();
                int match;
                if (rightValue.Length != 0)
                {
                    match = CriteriaMatchTextCase(leftText, rightValue, op, allowWildcards);
                }
                else
                {
                    match = CriteriaMatchNumber(leftText.Length == 0 ? 0d : 1d, 0d, op);
                }

                return match == 1;
        }

        // Left types with no case in the switch, such as Boolean or Int32, are text-matched with
        // wildcards on regardless of allowWildcards.
        return CriteriaMatchText(left.ToString(), right.ToString(), op) == 1;
    }

    /// <summary>
    /// Follows the CompareWithOperator dispatch with three differences. Error values are turned
    /// into tokens by CodeConverter.FormatToken and compared instead of being returned. Text
    /// matching uses CriteriaMatchTrimmed, so the left text is trimmed and wildcards are always
    /// enabled. For a string against a number or date, one token does exact string equality.
    /// </summary>
    internal static object MatchObjects(object left, object right, string op, bool date1904)
    {
        const int key = 7;
        // The conversion happens before the null checks, so an error operand is never handled as
        // null.
        if (left is ErrorValue2)
        {
            left = CodeConverter.FormatToken((ErrorValue2)left);
        }

        if (right is ErrorValue2)
        {
            right = CodeConverter.FormatToken((ErrorValue2)right);
        }

        if (left == null || right == null)
        {
            double leftNumber = ConvertToDouble(left, date1904);
            double rightNumber = ConvertToDouble(right, date1904);
            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber == rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber != rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber >= rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber <= rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber > rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber < rightNumber;
            }

            return false;
        }

        TypeCode rightType = Type.GetTypeCode(right.GetType());
        switch (Type.GetTypeCode(left.GetType()))
        {
            case TypeCode.Double:
                if (rightType == TypeCode.Double)
                {
                    return EvaluateNumericCriterion((double)left, (double)right, op);
                }

                if (rightType == TypeCode.DateTime)
                {
                    return EvaluateNumericCriterion((double)left, FormatDetector.ToSerialDate((DateTime)right, date1904), op);
                }

                if (rightType == TypeCode.String)
                {
                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return false;
                    }

                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return true;
                    }
                }

                break;
            case TypeCode.DateTime:
                if (rightType == TypeCode.Double)
                {
                    return EvaluateNumericCriterion(FormatDetector.ToSerialDate((DateTime)left, date1904), (double)right, op);
                }

                if (rightType == TypeCode.DateTime)
                {
                    return EvaluateNumericCriterion(
                        FormatDetector.ToSerialDate((DateTime)left, date1904),
                        FormatDetector.ToSerialDate((DateTime)right, date1904),
                        op);
                }

                if (rightType == TypeCode.String)
                {
                    string rightText = (string)right;
                    object number = FormulaHelper.ParseNumericText(rightText, date1904);
                    if (number is double)
                    {
                        return EvaluateNumericCriterion(FormatDetector.ToSerialDate((DateTime)left, date1904), (double)number, op);
                    }

                    return CriteriaMatchTrimmed(left.ToString(), rightText, op) == 1;
                }

                break;
            case TypeCode.String:
                if (rightType == TypeCode.Boolean)
                {
                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return true;
                    }

                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return false;
                    }

                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return true;
                    }

                    return CriteriaMatchTrimmed((string)left, right.ToString(), op) == 1;
                }

                if (rightType == TypeCode.Double || rightType == TypeCode.DateTime)
                {
                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return true;
                    }

                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return false;
                    }

                    // This test uses the == operator: ordinal, case-sensitive and untrimmed,
                    // against right.ToString(). For example, "5" against 5.0 compares "5" with "5"
                    // and is true, but " 5" against 5.0 is false.
                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return (string)left == right.ToString();
                    }

                    return CriteriaMatchTrimmed((string)left, right.ToString(), op) == 1;
                }

                // The empty-criterion presence rule is the same as in CompareWithOperator; a
                // non-empty criterion goes through the trimming matcher.
                string leftText = (string)left;
                string rightValue = right.ToString();
                int match;
                if (rightValue.Length != 0)
                {
                    match = CriteriaMatchTrimmed(leftText, rightValue, op);
                }
                else
                {
                    match = CriteriaMatchNumber(leftText.Length == 0 ? 0d : 1d, 0d, op);
                }

                return match == 1;
        }

        // Left types with no case in the switch are trimmed and text-matched through their
        // ToString form.
        return CriteriaMatchTrimmed(left.ToString(), right.ToString(), op) == 1;
    }

    /// <summary>
    /// Returns a boxed bool or the first ErrorValue2, as CompareWithOperator does. It differs in
    /// how it treats a single null side, and it parses numeric strings for one token when a string
    /// is compared with a number or date.
    /// </summary>
    internal static object EvaluateCriteria(object left, object right, string op, bool date1904)
    {
        const int key = 13;
        if (left is ErrorValue2)
        {
            return left;
        }

        if (right is ErrorValue2)
        {
            return right;
        }

        // When the left side is null and the right side is not: one token is true only if right is
        // a string equal to __Boxed<String>.snl, another token is always true, and every other
        // token is false. A numeric right side therefore never satisfies the first token.
        if (left == null && right != null)
        {
            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return right is string && (string)right == __Boxed<String>.snl;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return true;
            }

            return false;
        }

        // When the left side is present and the right side is null, the result is true for exactly
        // one token.
        if (left != null && right == null)
        {
            return op == RecordTableEnumerator.b(__Boxed<String>.snl, key);
        }

        // Only the case where both sides are null reaches this point; both convert to 0, so the
        // equality branch is true and the strict branches are false.
        if (left == null)
        {
            double leftNumber = ConvertToDouble(left, date1904);
            double rightNumber = ConvertToDouble(right, date1904);
            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber == rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber != rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber >= rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber <= rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber > rightNumber;
            }

            if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
            {
                return leftNumber < rightNumber;
            }

            return false;
        }

        TypeCode rightType = Type.GetTypeCode(right.GetType());
        switch (Type.GetTypeCode(left.GetType()))
        {
            case TypeCode.Double:
                if (rightType == TypeCode.Double)
                {
                    return EvaluateNumericCriterion((double)left, (double)right, op);
                }

                if (rightType == TypeCode.DateTime)
                {
                    return EvaluateNumericCriterion((double)left, FormatDetector.ToSerialDate((DateTime)right, date1904), op);
                }

                // A Double against any string is true for one token alone, whatever the string
                // holds.
                if (rightType == TypeCode.String)
                {
                    return op == RecordTableEnumerator.b(__Boxed<String>.snl, key);
                }

                break;
            case TypeCode.DateTime:
                if (rightType == TypeCode.Double)
                {
                    return EvaluateNumericCriterion(FormatDetector.ToSerialDate((DateTime)left, date1904), (double)right, op);
                }

                if (rightType == TypeCode.DateTime)
                {
                    return EvaluateNumericCriterion(
                        FormatDetector.ToSerialDate((DateTime)left, date1904),
                        FormatDetector.ToSerialDate((DateTime)right, date1904),
                        op);
                }

                if (rightType == TypeCode.String)
                {
                    string rightText = (string)right;
                    object number = FormulaHelper.ParseNumericText(rightText, date1904);
                    if (number is double)
                    {
                        return EvaluateNumericCriterion(FormatDetector.ToSerialDate((DateTime)left, date1904), (double)number, op);
                    }

                    return CriteriaMatchText(left.ToString(), rightText, op) == 1;
                }

                break;
            case TypeCode.String:
                if (rightType == TypeCode.Boolean)
                {
                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return true;
                    }

                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return false;
                    }

                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return true;
                    }

                    return CriteriaMatchText((string)left, right.ToString(), op) == 1;
                }

                if (rightType == TypeCode.Double || rightType == TypeCode.DateTime)
                {
                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return false;
                    }

                    // For this token, the left text is parsed as a double only when
                    // SpreadsheetUtilities.IsNumericCandidate accepts it, and it is compared with
                    // ApproximateMath.AreApproximatelyEqual against the number or the date serial.
                    // For example, "3" against 3.0 compares 3 with 3. double.Parse reads the text
                    // with the current culture.
                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        if (!SpreadsheetUtilities.IsNumericCandidate((string)left))
                        {
                            return false;
                        }

                        double parsed = double.Parse((string)left);
                        double target = rightType == TypeCode.Double
                            ? (double)right
                            : FormatDetector.ToSerialDate((DateTime)right, date1904);
                        return ApproximateMath.AreApproximatelyEqual(parsed, target);
                    }

                    if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key)
                        || op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
                    {
                        return false;
                    }

                    return CriteriaMatchText((string)left, right.ToString(), op) == 1;
                }

                // Two strings use CriteriaMatchText, with wildcards on and no trimming, or the
                // empty-criterion presence rule.
                string leftText = (string)left;
                string rightValue = right.ToString();
                int match;
                if (rightValue.Length != 0)
                {
                    match = CriteriaMatchText(leftText, rightValue, op);
                }
                else
                {
                    match = CriteriaMatchNumber(leftText.Length == 0 ? 0d : 1d, 0d, op);
                }

                return match == 1;
        }

        // Left types with no case in the switch are text-matched through their ToString form.
        return CriteriaMatchText(left.ToString(), right.ToString(), op) == 1;
    }

    /// <summary>
    /// Returns false for a null op or an unmatched op. The equality branch accepts
    /// ApproximateMath.AreApproximatelyEqual or an absolute difference of at most 1E-16. The strict
    /// branches also require the values not to be approximately equal, while the non-strict
    /// branches use only the 1E-16 bound. So a pair that ApproximateMath deems equal, with value
    /// below criterion by more than 1E-16, fails the strict less-than test but passes the
    /// less-or-equal test.
    /// </summary>
    internal static bool EvaluateNumericCriterion(double value, double criterion, string op)
    {
        const int key = 6;
        if (op == null)
        {
            return false;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return ApproximateMath.AreApproximatelyEqual(value, criterion) || Math.Abs(value - criterion) <= 1E-16d;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return !ApproximateMath.AreApproximatelyEqual(value, criterion) && value < criterion;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return !ApproximateMath.AreApproximatelyEqual(value, criterion) && value > criterion;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return value < criterion || Math.Abs(value - criterion) <= 1E-16d;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return value > criterion || Math.Abs(value - criterion) <= 1E-16d;
        }

        if (op == RecordTableEnumerator.b(__Boxed<String>.snl, key))
        {
            return !ApproximateMath.AreApproximatelyEqual(value, criterion) && !(Math.Abs(value - criterion) <= 1E-16d);
        }

        return false;
    }

    /// <summary>
    /// Turns raw cell text into a typed value. The text must be non-empty, because its last
    /// character is read directly. A trailing '%' is removed and remembered.
    /// </summary>
    internal static object ParseCellValue(string text)
    {
        bool isPercent = false;
        if (text[text.Length - 1] == '%')
        {
            isPercent = true;
            text = text.Substring(0, text.Length - 1);
        }

        object value = SpreadsheetUtilities.ParseCellInput(text);
        // A null from ParseCellInput means the text was not recognised. If ContainsRegexMatch
        // accepts it, a culture-dependent DateTime.Parse is attempted; otherwise, or if that parse
        // fails, the text is returned without its '%'.
        if (value == null)
        {
            if (!SpreadsheetUtilities.ContainsRegexMatch(text))
            {
                return text;
            }

            try
            {
                return DateTime.Parse(text);
            }
            catch
            {
                return text;
            }
        }

        if (!isPercent)
        {
            return value;
        }

        // The parsed value is reinterpreted with ParseNumericText, with the date1904 flag fixed to
        // false. An error result is returned as it is; any other result is cast to double, so it
        // must be a double. Trace: if "50%" parses to 50, the result is 50 / 100 = 0.5.
        value = FormulaHelper.ParseNumericText(value, false);
        if (value is ErrorValue2)
        {
            return value;
        }

        return (double)value / 100d;
    }

    /// <summary>
    /// Returns a two-element array: slot 0 holds an operator token and slot 1 holds the criterion
    /// value. Slot 0 starts as the key-7 default token, and null or empty criteria are returned
    /// with slot 1 unchanged.
    /// </summary>
    internal static object[] SplitCriteria(string criteria)
    {
        const int key = 7;
        object[] result = new object[2];
        result[0] = RecordTableEnumerator.b(__Boxed<String>.snl, key);
        result[1] = criteria;
        if (criteria == null || criteria.Length < 1)
        {
            return result;
        }

        // The operator comes from the prefix. A '<' followed by '=' or '>' strips two characters,
        // and any other '<' strips one; '=' strips one; a '>' followed by '=' strips two, and any
        // other '>' strips one. Anything else keeps the whole string. For example, ">=10" leaves
        // "10", "<>x" leaves "x" and "apple" stays "apple".
        switch (criteria[0])
        {
            case '<':
                // The length check keeps criteria[1] from being read when the criteria is a single
                // character; "<" alone leaves "" as the value.
                if (criteria.Length <= 1)
                {
                    result[0] = RecordTableEnumerator.b(__Boxed<String>.snl, key);
                    result[1] = criteria.Substring(1);
                }
                else if (criteria[1] == '=')
                {
                    result[0] = RecordTableEnumerator.b(__Boxed<String>.snl, key);
                    result[1] = criteria.Substring(2);
                }
                else if (criteria[1] == '>')
                {
                    result[0] = RecordTableEnumerator.b(__Boxed<String>.snl, key);
                    result[1] = criteria.Substring(2);
                }
                else
                {
                    result[0] = RecordTableEnumerator.b(__Boxed<String>.snl, key);
                    result[1] = criteria.Substring(1);
                }

                break;
            case '=':
                result[0] = RecordTableEnumerator.b(__Boxed<String>.snl, key);
                result[1] = criteria.Substring(1);
                break;
            case '>':
                if (criteria.Length <= 1)
                {
                    result[0] = RecordTableEnumerator.b(__Boxed<String>.snl, key);
                    result[1] = criteria.Substring(1);
                }
                else if (criteria[1] == '=')
                {
                    result[0] = RecordTableEnumerator.b(__Boxed<String>.snl, key);
                    result[1] = criteria.Substring(2);
                }
                else
                {
                    result[0] = RecordTableEnumerator.b(__Boxed<String>.snl, key);
                    result[1] = criteria.Substring(1);
                }

                break;
            default:
                result[0] = RecordTableEnumerator.b(__Boxed<String>.snl, key);
                result[1] = criteria;
                break;
        }

        if (result[1] == null)
        {
            return result;
        }

        string valueText = (string)result[1];
        // A value text equal to __Boxed<String>.snl is stored as null, so callers receive a null
        // criterion.
        if (valueText == __Boxed<String>.snl)
        {
            result[1] = null;
            return result;
        }

        // Slot 1 still holds the text with its '%', so a value that cannot be parsed keeps its
        // suffix; for example, ">abc%" yields "abc%".
        bool isPercent = false;
        if (valueText[valueText.Length - 1] == '%')
        {
            isPercent = true;
            valueText = valueText.Substring(0, valueText.Length - 1);
        }

        object parsed = SpreadsheetUtilities.ParseCellInput(valueText);
        if (parsed == null)
        {
            // A failed DateTime.Parse is swallowed, leaving slot 1 as text.
            if (SpreadsheetUtilities.ContainsRegexMatch(valueText))
            {
                try
                {
                    result[1] = DateTime.Parse(valueText);
                }
                catch
                {
                }
            }

            return result;
        }

        if (!isPercent)
        {
            result[1] = parsed;
            return result;
        }

        // If ParseNumericText returns an error, slot 1 keeps the original text with '%'. Otherwise
        // "10%" becomes 10 / 100 = 0.1, provided "10" parses to 10.
        parsed = FormulaHelper.ParseNumericText(parsed, false);
        if (parsed is ErrorValue2)
        {
            return result;
        }

        result[1] = (double)parsed / 100d;
        return result;
    }
}

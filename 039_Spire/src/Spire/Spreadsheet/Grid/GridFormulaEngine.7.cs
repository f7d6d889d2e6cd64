/*
 * Rewrites an infix formula string into a marker-wrapped form in which each operator follows its
 * two operands. ResolveFormula repeatedly takes the first character found from `operators`, cuts
 * out the operand on each side, and splices in "b" + left + right + token + "b" in their place
 * until no operator is left. Operands can be quoted text, groups already wrapped in 'b',
 * 'q'…closeParen groups, numbers, cell references or named ranges. Cell references and named
 * ranges are reported through RegisterDependency. Malformed input throws ArgumentException with a
 * message from ErrorMessages.
 */
using System;

namespace Spire.Spreadsheet.Grid
{
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        /// <summary>
        /// `tokens` must be parallel to `operators`: the token at index i replaces the operator at
        /// index i. For example, "12+3" with operators {'+'} becomes "b" + "n12" + "n3" + tokens[0]
        /// + "b", each operand first passed through StripMarkerChars. `isExpression` is set to
        /// false only when the whole input turns out to be a single cell reference.
        /// </summary>
        private string ResolveFormula(string formula, char[] tokens, char[] operators, ref bool isExpression)
        {
            // Operators as a string, so the operator character found later can be mapped back to
            // its index in `tokens`.
            string operatorChars = "";
            for (int i = 0; i < operators.Length; i++)
                operatorChars = operatorChars + operators[i];

            if (formula.Length > 0 && formula[0] == '-')
            {
                formula = formula.Substring(1).Replace('-', '\u0084');
                formula = "" + formula;
                formula = ResolveFormula(formula, new char[] { 's' }, new char[] { '-' }, ref isExpression);
                formula = formula.Replace('\u0084', '-');
            }

            // A formula that is exactly a named range is recorded as depending on the current cell
            // and replaced by the range's upper-cased value.
            if (NamedRanges.ContainsKey(formula))
            {
                RegisterDependency(formula, currentReference);
                formula = NamedRanges[formula].ToString().ToUpper();
            }

            // No operator left, so the formula is a single operand: check its closing syntax, then
            // decide whether it is a plain cell reference.
            if (formula.IndexOfAny(operators) <= -1)
            {
                int end = formula.Length - 1;
                // An operand ending in 'b' is a wrapped group, and its opening marker must be
                // found in the text before it.
                if (end >= 0 && formula[end] == 'b')
                {
                    if (FindMatchingParenIndex(formula.Substring(0, end - 1)) < 0)
                        throw new ArgumentException(ErrorMessages[ErrorCode02]);
                }
                else if (end >= 0 && formula[end] == closeParen)
                {
                    // Walks backwards counting nested closeParen characters, stopping at the 'q'
                    // that opens the final group at depth zero.
                    int depth = 0;
                    int scan = end - 1;
                    while (scan > 0)
                    {
                        if (formula[scan] == 'q' && depth == 0)
                            break;
                        if (formula[scan] == 'q')
                            depth--;
                        else if (formula[scan] == closeParen)
                            depth++;
                        scan--;
                    }
                    if (scan < 0)
                        throw new ArgumentException(ErrorMessages[ErrorCode03]);
                }
                else
                {
                    // Walks back over the trailing number, allowing at most one ArgumentSeparator
                    // and one '%'.
                    bool hasSeparator = false;
                    bool hasPercent = false;
                    while (end > -1)
                    {
                        char c = formula[end];
                        if (!(char.IsDigit(c) || (!hasSeparator && c == ArgumentSeparator) || (!hasPercent && c == '%')))
                            break;
                        if (c == ArgumentSeparator)
                            hasSeparator = true;
                        else if (c == '%')
                            hasPercent = true;
                        end--;
                    }
                    // The scan stopped on a second separator inside the same number, so it is
                    // rejected.
                    if (end > -1 && hasSeparator && formula[end] == ArgumentSeparator)
                        throw new ArgumentException(ErrorMessages[ErrorCode05]);
                }

                if (formula.Length <= 0)
                    return formula;
                // Only text that starts with an upper-case letter or '!' can be a cell reference.
                // Anything else is returned as it is.
                if (!char.IsUpper(formula, 0) && formula[0] != '!')
                    return formula;

                // A reference is an optional !digits! sheet prefix followed by letters and then
                // digits. A letter after a digit, or any other character, means it is not a
                // reference.
                bool isReference = true;
                bool lastWasLetter = true;
                int index = 0;
                while (index < formula.Length)
                {
                    if (formula[index] == '!')
                    {
                        index++;
                        while (index < formula.Length && char.IsDigit(formula[index]))
                            index++;
                        if (index == formula.Length || formula[index] != '!')
                        {
                            isReference = false;
                            break;
                        }
                        index++;
                    }
                    else if (!lastWasLetter && char.IsUpper(formula, index))
                    {
                        isReference = false;
                        break;
                    }
                    else if (char.IsDigit(formula, index) || char.IsUpper(formula, index))
                    {
                        lastWasLetter = char.IsUpper(formula, index);
                        index++;
                    }
                    else
                    {
                        isReference = false;
                        break;
                    }
                }

                if (!isReference)
                    return formula;

                // With row notation on, a reference ending in a lone '0' after a letter takes the
                // row of the current cell. For example, "B0" becomes "B" followed by
                // ParseRowNumber(currentReference).
                if (currentRowNotationEnabled && formula.Length > 1 && formula[formula.Length - 1] == '0'
                    && !char.IsDigit(formula[formula.Length - 2]))
                    formula = formula.Substring(0, formula.Length - 1) + ParseRowNumber(currentReference);
                RegisterDependency(formula);
                isExpression = false;
                return formula;
            }

            int opIndex;
            // Each pass replaces one operator and its two operands, so the loop ends once the
            // rewritten text holds none of `operators`.
            while ((opIndex = formula.IndexOfAny(operators)) > -1)
            {
                string left = "";
                string right = "";
                int leftStart = 0;
                int rightEnd = 0;

                // Only a minus may stand at the very start. Any other operator there has no left
                // operand.
                if (opIndex < 1 && formula[opIndex] != '-')
                    throw new ArgumentException(ErrorMessages[ErrorCode01]);

                int pos = opIndex - 1;
                // A leading minus is dropped, 'b' is appended to the text, and the search starts
                // over.
                if (opIndex == 0 && formula[opIndex] == '-')
                {
                    formula = "" + formula.Substring(1) + 'b';
                    continue;
                }

                // The left operand is quoted text: search back for the opening delimiter and keep
                // both delimiters in the operand.
                if (formula[pos] == Delimiter[0])
                {
                    int start = formula.Substring(0, pos - 1).LastIndexOf(Delimiter);
                    if (start < 0)
                        throw new ArgumentException(ErrorMessages[ErrorCode02]);
                    left = formula.Substring(start, pos - start + 1);
                    leftStart = start;
                }
                else if (formula[pos] == 'b')
                {
                    // The left operand is a group already wrapped in 'b'. It runs from just after
                    // the matching index up to, but not including, the trailing 'b'.
                    int start = FindMatchingParenIndex(formula.Substring(0, pos - 1));
                    if (start < 0)
                        throw new ArgumentException(ErrorMessages[ErrorCode02]);
                    left = formula.Substring(start + 1, pos - start - 1);
                    leftStart = start + 1;
                }
                else if (formula[pos] == closeParen)
                {
                    // Same backward depth scan as the single-operand case. Inner 'b' characters
                    // are held as 'z' while the piece passes through StripMarkerChars, and every
                    // 'z' in the result is turned back to 'b' later.
                    int depth = 0;
                    int start = pos - 1;
                    while (start > 0)
                    {
                        if (formula[start] == 'q' && depth == 0)
                            break;
                        if (formula[start] == 'q')
                            depth--;
                        else if (formula[start] == closeParen)
                            depth++;
                        start--;
                    }
                    if (start < 0)
                        throw new ArgumentException(ErrorMessages[ErrorCode03]);
                    left = formula.Substring(start, pos - start + 1).Replace('b', 'z');
                    leftStart = start;
                }
                else if (char.IsDigit(formula[pos]) || formula[pos] == '%')
                {
                    // Scans back over a number, which may hold one separator and one '%'.
                    bool hasSeparator = false;
                    bool hasPercent = false;
                    while (pos > -1)
                    {
                        char c = formula[pos];
                        if (!(char.IsDigit(c) || (!hasSeparator && c == ArgumentSeparator) || (!hasPercent && c == '%')))
                            break;
                        if (c == ArgumentSeparator)
                            hasSeparator = true;
                        else if (c == '%')
                            hasPercent = true;
                        pos--;
                    }
                    if (pos > -1 && hasSeparator && formula[pos] == ArgumentSeparator)
                        throw new ArgumentException(ErrorMessages[ErrorCode05]);
                    // A 'u' just before the number is kept as part of the operand: pos first lands
                    // before it and then returns to it.
                    if (pos > -1 && formula[pos] == 'u')
                        pos--;
                    pos++;

                    // Letters before the digits make this a cell reference such as "A12". The scan
                    // walks back over them and over an optional !…! sheet prefix.
                    if (pos > 0 && char.IsUpper(formula[pos - 1]))
                    {
                        pos--;
                        while (pos > -1 && char.IsUpper(formula[pos]))
                            pos--;
                        if (pos > -1 && formula[pos] == '!')
                        {
                            pos--;
                            while (pos > -1 && formula[pos] != '!')
                                pos--;
                            if (pos > -1 && formula[pos] == '!')
                                pos--;
                        }
                        pos++;
                        left = formula.Substring(pos, opIndex - pos);
                        if (currentRowNotationEnabled && left.Length > 1 && left[left.Length - 1] == '0'
                            && !char.IsDigit(left[left.Length - 2]))
                            left = left.Substring(0, left.Length - 1) + ParseRowNumber(currentReference);
                        leftStart = pos;
                    }
                    else
                    {
                        if (pos == 1 && formula[0] == 'u')
                            pos--;
                        // A plain number is marked with an 'n' prefix, so "12" becomes "n12".
                        left = "n" + formula.Substring(pos, opIndex - pos);
                        leftStart = pos;
                    }
                }
                else
                {
                    // A left operand made only of upper-case letters must be a named range,
                    // DateBasisToken or FalseLiteral. Otherwise the error message names the
                    // operator.
                    while (pos >= 0 && char.IsUpper(formula[pos]))
                        pos--;
                    left = formula.Substring(pos + 1, opIndex - pos - 1);
                    leftStart = pos + 1;
                    if (NamedRanges.ContainsKey(left))
                        left = NormalizeFormula((string)NamedRanges[left]);
                    else if (left == DateBasisToken)
                        left = "n" + DateBasisToken;
                    else if (left == FalseLiteral)
                        left = "n" + FalseLiteral;
                    else
                        throw new ArgumentException(ErrorMessages[ErrorCode04] + "" + formula[opIndex]);
                }

                // An operator in the last position has no right operand.
                if (opIndex == formula.Length - 1)
                    throw new ArgumentException(ErrorMessages[ErrorCode06]);

                pos = opIndex + 1;
                if (formula[pos] == Delimiter[0])
                {
                    // Quoted right operand: find the closing delimiter after the opening one. The
                    // operand keeps both delimiters, and rightEnd points just past the closing
                    // one.
                    int end = formula.Substring(pos + 1).IndexOf(Delimiter);
                    if (end < 0)
                        throw new ArgumentException(ErrorMessages[ErrorCode02]);
                    right = formula.Substring(pos, end + 2);
                    rightEnd = end + pos + 2;
                }
                else if (formula[pos] == 'b')
                {
                    // Wrapped right operand: FindTokenIndex gives the length of its content.
                    // rightEnd also skips the opening and closing 'b', hence the +2.
                    int length = FindTokenIndex(formula.Substring(pos + 1));
                    if (length < 0)
                        throw new ArgumentException(ErrorMessages[ErrorCode02]);
                    right = formula.Substring(pos + 1, length);
                    rightEnd = length + pos + 2;
                }
                else if (formula[pos] == 'q')
                {
                    // Forward scan to the closeParen matching this 'q'. Nested 'q' characters push
                    // depth negative, so only the balancing closeParen is met at depth zero.
                    int depth = 0;
                    int end = pos + 1;
                    while (end < formula.Length)
                    {
                        if (formula[end] == closeParen && depth == 0)
                            break;
                        if (formula[end] == closeParen)
                            depth++;
                        else if (formula[end] == 'q')
                            depth--;
                        end++;
                    }
                    // Reaching the end means the group was never closed.
                    if (end == formula.Length)
                        throw new ArgumentException(ErrorMessages[ErrorCode02]);
                    right = formula.Substring(pos, end - pos + 1).Replace('b', 'z');
                    rightEnd = end + 1;
                }
                else if (char.IsDigit(formula[pos]) || formula[pos] == ArgumentSeparator)
                {
                    // Number on the right, which may start with the separator and may end with one
                    // '%'. It is prefixed with 'n' like the left side.
                    bool hasSeparator = formula[pos] == ArgumentSeparator;
                    pos++;
                    while (pos < formula.Length
                        && (char.IsDigit(formula[pos]) || (!hasSeparator && formula[pos] == ArgumentSeparator)))
                    {
                        if (formula[pos] == ArgumentSeparator)
                            hasSeparator = true;
                        pos++;
                    }
                    if (pos < formula.Length && formula[pos] == '%')
                        pos++;
                    if (hasSeparator && pos < formula.Length && formula[pos] == ArgumentSeparator)
                        throw new ArgumentException(ErrorMessages[ErrorCode05]);
                    right = "n" + formula.Substring(opIndex + 1, pos - opIndex - 1);
                    rightEnd = pos;
                }
                else if (char.IsUpper(formula[pos]) || formula[pos] == '!' || formula[pos] == 'u')
                {
                    // A sheet prefix is skipped up to its closing '!'. The following pos++ steps
                    // past that '!', or past the first letter or the 'u'.
                    if (formula[pos] == '!')
                    {
                        pos++;
                        while (pos < formula.Length && formula[pos] != '!')
                            pos++;
                    }
                    pos++;
                    int letterCount = 0;
                    while (pos < formula.Length && char.IsUpper(formula[pos]))
                    {
                        pos++;
                        letterCount++;
                    }
                    // No digits after the letters means a name rather than a cell reference. More
                    // than four further letters also forces name treatment, and then any following
                    // letters and digits belong to the name.
                    bool isName = pos == formula.Length || !char.IsDigit(formula[pos]);
                    if (letterCount > 4)
                    {
                        while (pos < formula.Length && (char.IsUpper(formula[pos]) || char.IsDigit(formula[pos])))
                            pos++;
                        isName = true;
                    }
                    while (pos < formula.Length && char.IsDigit(formula[pos]))
                        pos++;
                    // pos now points at the last character of the operand, so the substring runs
                    // from just after the operator up to and including that character.
                    pos--;
                    right = formula.Substring(opIndex + 1, pos - opIndex);

                    // Names must be known named ranges, DateBasisToken or FalseLiteral. Named
                    // ranges are recorded as dependencies of the current cell and replaced by
                    // their normalized formula.
                    if (isName)
                    {
                        if (NamedRanges.ContainsKey(right))
                        {
                            RegisterDependency(right, currentReference);
                            right = NormalizeFormula((string)NamedRanges[right]);
                        }
                        else if (right == DateBasisToken)
                            right = "n" + DateBasisToken;
                        else if (right == FalseLiteral)
                            right = "n" + FalseLiteral;
                        else
                            throw new ArgumentException(ErrorMessages[ErrorCode07]);
                    }
                    else
                    {
                        if (currentRowNotationEnabled && right.Length > 1 && right[right.Length - 1] == '0'
                            && !char.IsDigit(right[right.Length - 2]))
                            right = right.Substring(0, right.Length - 1) + ParseRowNumber(currentReference);
                        // Non-name operands are cell references. They get the same row-notation
                        // substitution as above and are registered as dependencies.
                        RegisterDependency(right);
                    }
                    rightEnd = pos + 1;
                }
                else if (formula[pos] == '#')
                {
                    // A right operand starting with '#' makes the whole call return an empty
                    // string.
                    return "";
                }
                else
                {
                    throw new ArgumentException(ErrorMessages[ErrorCode07]);
                }

                // The operator's index in `operators` picks the output token at the same index.
                int tokenIndex = operatorChars.IndexOf(formula[opIndex]);
                string result = "b" + StripMarkerChars(left) + StripMarkerChars(right) + tokens[tokenIndex] + "b";
                result = result.Replace('z', 'b');
                // The rewritten piece replaces exactly the span from leftStart to rightEnd,
                // keeping the text on either side.
                if (leftStart > 0)
                    result = formula.Substring(0, leftStart) + result;
                if (rightEnd < formula.Length)
                    result += formula.Substring(rightEnd);
                result = result.Replace("", "");
                formula = result;
            }
            return formula;
        }
    }
}

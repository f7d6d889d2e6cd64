using System;
using System.Text;

internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// replacements is indexed by each operator's position in operators, so it needs at least as
    /// many entries as operators. needsParsing is written only on the no-operator path, and only
    /// when the text is a single reference.
    /// </summary>
    private string ParseReference(string formula, char[] replacements, char[] operators, ref bool needsParsing)
    {
        // The same value is passed to every CellsColor.b call in this method.
        int freq = 5;
        string operatorChars = "";
        // Builds operatorChars in the same order as operators, so that the IndexOf lookup after
        // the operand scans maps an operator character to its slot in replacements.
        for (int index = 0; index < operators.Length; index++)
        {
            operatorChars = string.Concat(operatorChars, operators[index]);
        }

        // Both replacement chains below run on this one builder, so the second chain sees the
        // output of the first, and within a chain each Replace sees the result of the one before
        // it; reordering steps can change the result.
        StringBuilder builder = new StringBuilder(formula);
        // The first chain includes a step that swaps ListSeparator for the value of
        // GetListSeparator() when followed by a fixed text, and a step that rewrites text
        // following OpenParenReplacement.
        formula = builder
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(ListSeparator + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), GetListSeparator() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(OpenParenReplacement + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), OpenParenReplacement + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .ToString();
        // The second chain includes a step that removes a fixed text after OpenParenReplacement,
        // leaving only OpenParenReplacement itself.
        formula = builder
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(OpenParenReplacement + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), OpenParenReplacement.ToString())
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq))
            .ToString();

        // A leading '-' gets a fixed prefix prepended, while a leading '+' is simply dropped, so
        // "+5" becomes "5" before any further checks.
        if (formula.Length > 0 && formula[0] == '-')
        {
            formula = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq) + formula;
        }
        else if (formula.Length > 0 && formula[0] == '+')
        {
            formula = formula.Substring(1);
        }

        // This path runs when no operator character remains; it checks only the last operand and
        // then decides whether the whole text is one reference.
        if (formula.IndexOfAny(operators) <= -1)
        {
            int end = formula.Length - 1;
            if (formula[end] == '\u0092')
            {
                if (FindLastSeparatorIndex(formula.Substring(0, end - 1)) < 0)
                    throw new ArgumentException(ErrorMessages[firstRow]);
            }
            else if (formula[end] == SeparatorChar)
            {
                // Walks backwards from before the trailing SeparatorChar looking for the 'q' that
                // opens it; each SeparatorChar passed raises level and each 'q' at a raised level
                // lowers it, so only the matching 'q' at level 0 stops the walk.
                int level = 0;
                int start = end - 1;
                while (start > 0)
                {
                    if (formula[start] == 'q' && level == 0)
                        break;
                    if (formula[start] == 'q')
                        level--;
                    else if (formula[start] == SeparatorChar)
                        level++;
                    start--;
                }
                if (start < 0)
                    throw new ArgumentException(ErrorMessages[roundMode]);
            }
            else if (char.IsDigit(formula[end]))
            {
                // Walks back over the trailing number, accepting at most one decimal separator and
                // one '%'. For "1.2.3" (with '.' as separator), the walk passes '3', '.', '2' and
                // stops on the second '.', which then throws ErrorMessages[depth].
                bool hasDecimal = false;
                bool hasPercent = false;
                while (end > -1)
                {
                    char current = formula[end];
                    if (!(char.IsDigit(current)
                        || (!hasDecimal && current == GetDecimalSeparator())
                        || (!hasPercent && current == '%')))
                        break;
                    if (current == GetDecimalSeparator())
                        hasDecimal = true;
                    else if (current == '%')
                        hasPercent = true;
                    end--;
                }
                if (end > -1 && hasDecimal && formula[end] == GetDecimalSeparator())
                    throw new ArgumentException(ErrorMessages[depth]);
            }

            if (formula.Length <= 0)
                return formula;
            // Only text that starts with an uppercase letter or '!' can be a reference; anything
            // else is returned as it stands.
            if (!char.IsUpper(formula, 0) && formula[0] != '!')
                return formula;

            // Scans the whole text for reference shape. Once a character that is not uppercase has
            // been seen, a later letter ends the match, and any character that is neither a letter
            // nor a digit ends it too. For example, "A1" qualifies but "A1B" does not.
            bool isReference = true;
            bool previousUpper = true;
            bool sheetSeen = false;
            int position = 0;
            while (position < formula.Length)
            {
                // A '!' must open a '!digits!' prefix; one appearing after position 0 before any
                // prefix was seen throws ErrorMessages[LookupErrorIndex], and a prefix without its
                // closing '!' ends the match.
                if (formula[position] == '!')
                {
                    if (position > 0 && !sheetSeen)
                        throw new ArgumentException(ErrorMessages[LookupErrorIndex]);
                    sheetSeen = true;
                    position++;
                    while (position < formula.Length && char.IsDigit(formula[position]))
                        position++;
                    if (position == formula.Length || formula[position] != '!')
                    {
                        isReference = false;
                        break;
                    }
                    position++;
                    continue;
                }
                if (!previousUpper && char.IsLetter(formula, position))
                {
                    isReference = false;
                    break;
                }
                if (!char.IsLetterOrDigit(formula, position))
                {
                    isReference = false;
                    break;
                }
                previousUpper = char.IsUpper(formula, position);
                position++;
            }
            // A matching text is recorded and needsParsing is set to false through the ref
            // parameter; the text itself is returned unchanged either way.
            if (isReference)
            {
                CollectReferences(formula);
                needsParsing = false;
            }
            return formula;
        }

        int opIndex;
        // Each pass rewrites the leftmost operator character by position, not by precedence,
        // together with its two operands. The loop ends only when IndexOfAny finds no operator, so
        // the replacement characters and spliced text must not reintroduce one.
        while ((opIndex = formula.IndexOfAny(operators)) > -1)
        {
            string left = "";
            string right = "";
            int leftStart = 0;
            int rightEnd = 0;
            int pos;

            bool isPrefix = GetIsFirstPass() ? formula[opIndex] == '\u0091' : false;
            if (isPrefix)
            {
                leftStart = opIndex;
            }
            else
            {
                // An operator at index 0 is allowed only if it is '-'; any other leading operator
                // throws ErrorMessages[maxDepth].
                if (opIndex < 1 && formula[opIndex] != '-')
                    throw new ArgumentException(ErrorMessages[maxDepth]);

                pos = opIndex - 1;
                if (opIndex == 0)
                {
                    formula = string.Concat(new object[]
                    {
                        '\u0092',
                        MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq),
                        formula.Substring(1),
                        '\u0092'
                    });
                    continue;
                }

                // A left operand ending in Delimiter[0] is quoted text; the opening delimiter is
                // searched for before the character ahead of the closing one, and left keeps both
                // delimiters.
                if (formula[pos] == Delimiter[0])
                {
                    int start = formula.Substring(0, pos - 1).LastIndexOf(Delimiter);
                    if (start < 0)
                        throw new ArgumentException(ErrorMessages[firstRow]);
                    left = formula.Substring(start, pos - start + 1);
                    leftStart = start;
                }
                else if (formula[pos] == '\u0092')
                {
                    int start = FindLastSeparatorIndex(formula.Substring(0, pos - 1));
                    if (start < 0)
                        throw new ArgumentException(ErrorMessages[firstRow]);
                    left = formula.Substring(start + 1, pos - start - 1);
                    leftStart = start + 1;
                }
                else if (formula[pos] == SeparatorChar)
                {
                    // Same backward 'q' search as on the no-operator path; here left keeps the
                    // opening 'q' and the closing SeparatorChar.
                    int level = 0;
                    int start = pos - 1;
                    while (start > 0)
                    {
                        if (formula[start] == 'q' && level == 0)
                            break;
                        if (formula[start] == 'q')
                            level--;
                        else if (formula[start] == SeparatorChar)
                            level++;
                        start--;
                    }
                    if (start < 0)
                        throw new ArgumentException(ErrorMessages[roundMode]);
                    left = formula.Substring(start, pos - start + 1);
                    leftStart = start;
                }
                else if (char.IsDigit(formula[pos]) || formula[pos] == '%')
                {
                    // Walks back over digits, one decimal separator, one '%' and any 'u' marks.
                    // For "12+3", it goes from index 1 to -1, so pos becomes 0, left becomes "n12"
                    // and leftStart becomes 0.
                    bool hasDecimal = false;
                    bool hasPercent = false;
                    while (pos > -1)
                    {
                        char current = formula[pos];
                        if (!(char.IsDigit(current)
                            || (!hasDecimal && current == GetDecimalSeparator())
                            || (!hasPercent && current == '%')
                            || current == 'u'))
                            break;
                        if (current == GetDecimalSeparator())
                            hasDecimal = true;
                        else if (current == '%')
                            hasPercent = true;
                        pos--;
                    }
                    if (pos > -1 && hasDecimal && formula[pos] == GetDecimalSeparator())
                        throw new ArgumentException(ErrorMessages[depth]);

                    pos++;
                    // A number that is not preceded by an uppercase letter is a plain numeric
                    // literal and is tagged with "n".
                    if (pos == 0 || !char.IsUpper(formula[pos - 1]))
                    {
                        left = "n" + formula.Substring(pos, opIndex - pos);
                        leftStart = pos;
                    }
                    else
                    {
                        // Otherwise the digits are a row number, so the scan continues over column
                        // letters, an optional 'u' and an optional '!...!' sheet prefix.
                        pos--;
                        while (pos > -1 && char.IsUpper(formula[pos]))
                            pos--;
                        if (pos > -1 && formula[pos] == 'u')
                            pos--;
                        if (pos > -1 && formula[pos] == '!')
                        {
                            pos--;
                            while (pos > -1 && formula[pos] != '!')
                                pos--;
                            if (pos > -1 && formula[pos] == '!')
                                pos--;
                        }

                        // A ':' before the cell marks a range, so the start cell's digits, letters
                        // and sheet prefix are consumed too. For "A1:B2+1", pos ends at 0, left is
                        // "A1:B2" and it is passed through FormatCellRange.
                        if (pos > -1 && formula[pos] == ':')
                        {
                            pos--;
                            while (pos > -1 && char.IsDigit(formula[pos]))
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
                            left = FormatCellRange(left);
                        }
                        else
                        {
                            pos++;
                            left = formula.Substring(pos, opIndex - pos);
                        }
                        // The cell or range text is recorded as a reference before any "n" tagging
                        // could apply, since only numbers take that prefix.
                        CollectReferences(left);
                        leftStart = pos;
                    }
                }
                else
                {
                    // Any other left operand is a name made of uppercase letters, '_' and '.'. It
                    // is resolved first from GetReferenceTable, then from TryGetCachedValue, with
                    // both results reparsed by ParseFormula2; trueText and falseText become "n"
                    // literals.
                    while (pos >= 0 && (char.IsUpper(formula[pos]) || formula[pos] == '_' || formula[pos] == '.'))
                        pos--;
                    left = formula.Substring(pos + 1, opIndex - pos - 1);
                    leftStart = pos + 1;
                    string cached = "";
                    if (GetReferenceTable().ContainsKey(left))
                        left = ParseFormula2((string)GetReferenceTable()[left]);
                    else if (TryGetCachedValue(left, out cached))
                        left = ParseFormula2(cached);
                    else if (left == trueText)
                        left = "n" + trueText;
                    else if (left == falseText)
                        left = "n" + falseText;
                    else
                        throw new ArgumentException(string.Concat(ErrorMessages[sepWidth], MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq), formula[opIndex]));
                }
            }

            // An operator as the last character has no right operand and throws
            // ErrorMessages[headerCount].
            if (opIndex == formula.Length - 1)
                throw new ArgumentException(ErrorMessages[headerCount]);

            pos = opIndex + 1;
            // A 'u' right after the operator marks a negated right operand; it is skipped here and
            // reapplied by the group and single-cell branches below.
            bool negated = formula[pos] == 'u';
            if (negated)
                pos++;

            // Quoted right operand: with a one-character Delimiter, '"ab"' at pos gives length 2,
            // right '"ab"' of four characters, and rightEnd pos + 4.
            if (formula[pos] == Delimiter[0])
            {
                int length = formula.Substring(pos + 1).IndexOf(Delimiter);
                if (length < 0)
                    throw new ArgumentException(ErrorMessages[firstRow]);
                right = formula.Substring(pos, length + 2);
                rightEnd = length + pos + 2;
            }
            else if (formula[pos] == '\u0092')
            {
                // FindTopLevelIndex locates the group's closing marker; right is the inner text,
                // and rightEnd steps past that marker.
                int length = FindTopLevelIndex(formula.Substring(pos + 1));
                if (length < 0)
                    throw new ArgumentException(ErrorMessages[firstRow]);
                right = formula.Substring(pos + 1, length);
                if (negated)
                    right += MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", freq);
                rightEnd = length + pos + 2;
            }
            else if (formula[pos] == 'q')
            {
                // Forward scan to the SeparatorChar closing this 'q' group. An inner 'q' drops
                // level to -1 and its own SeparatorChar brings it back to 0, so only the outer one
                // ends the scan; reaching the end throws ErrorMessages[firstRow].
                int level = 0;
                int end = pos + 1;
                while (end < formula.Length)
                {
                    if (formula[end] == SeparatorChar && level == 0)
                        break;
                    if (formula[end] == SeparatorChar)
                        level++;
                    else if (formula[end] == 'q')
                        level--;
                    end++;
                }
                if (end == formula.Length)
                    throw new ArgumentException(ErrorMessages[firstRow]);
                right = formula.Substring(pos, end - pos + 1);
                if (negated)
                    right = "u" + right;
                rightEnd = end + 1;
            }
            else if (char.IsDigit(formula[pos]) || formula[pos] == GetDecimalSeparator())
            {
                // Numeric right operand with one decimal separator and an optional trailing '%'.
                // In "1+2.5%", pos runs from 2 to 6, right is "n2.5%" and rightEnd is 6; a second
                // separator throws ErrorMessages[depth].
                bool hasDecimal = formula[pos] == GetDecimalSeparator();
                pos++;
                while (pos < formula.Length
                    && (char.IsDigit(formula[pos]) || (!hasDecimal && formula[pos] == GetDecimalSeparator())))
                {
                    if (formula[pos] == GetDecimalSeparator())
                        hasDecimal = true;
                    pos++;
                }
                if (pos < formula.Length && formula[pos] == '%')
                    pos++;
                if (hasDecimal && pos < formula.Length && formula[pos] == GetDecimalSeparator())
                    throw new ArgumentException(ErrorMessages[depth]);
                right = "n" + formula.Substring(opIndex + 1, pos - opIndex - 1);
                rightEnd = pos;
            }
            else if (char.IsUpper(formula[pos]) || formula[pos] == '!' || formula[pos] == 'u')
            {
                // A '!...!' sheet prefix is skipped first; pos then lands on the closing '!', and
                // the increment below steps past it.
                if (formula[pos] == '!')
                {
                    pos++;
                    while (pos < formula.Length && formula[pos] != '!')
                        pos++;
                }
                pos++;
                // letters counts the uppercase, '_' or '.' run after the first character (or after
                // the sheet prefix). With no digit after the run, or with more than 4 counted
                // characters, the operand is treated as a name.
                int letters = 0;
                while (pos < formula.Length
                    && (char.IsUpper(formula[pos]) || formula[pos] == '_' || formula[pos] == '.'))
                {
                    pos++;
                    letters++;
                }
                bool isName = pos == formula.Length || !char.IsDigit(formula[pos]);
                if (letters > 4)
                {
                    while (pos < formula.Length && (char.IsUpper(formula[pos]) || char.IsDigit(formula[pos])))
                        pos++;
                    isName = true;
                }
                while (pos < formula.Length && char.IsDigit(formula[pos]))
                    pos++;

                // A ':' extends the operand into a range with an optional sheet prefix and a
                // second cell; the whole range goes through FormatCellRange without any 'u'
                // prefix.
                if (pos < formula.Length && formula[pos] == ':')
                {
                    pos++;
                    if (pos < formula.Length && formula[pos] == '!')
                    {
                        pos++;
                        while (pos < formula.Length && formula[pos] != '!')
                            pos++;
                        if (pos < formula.Length && formula[pos] == '!')
                            pos++;
                    }
                    while (pos < formula.Length && char.IsUpper(formula[pos]))
                        pos++;
                    while (pos < formula.Length && char.IsDigit(formula[pos]))
                        pos++;
                    pos--;
                    right = formula.Substring(opIndex + 1, pos - opIndex);
                    right = FormatCellRange(right);
                }
                else
                {
                    // pos is moved back onto the operand's last character. For "1+AB12", right is
                    // "AB12" and rightEnd becomes 6.
                    pos--;
                    right = formula.Substring(opIndex + 1, pos - opIndex);
                    if (negated)
                        right = "u" + right;
                }

                // Names resolve in the same order as on the left side, but an unresolved name
                // throws ErrorMessages[argCount] without the operator appended.
                if (isName)
                {
                    string cached = "";
                    if (GetReferenceTable().ContainsKey(right))
                        right = ParseFormula2((string)GetReferenceTable()[right]);
                    else if (TryGetCachedValue(right, out cached))
                        right = ParseFormula2(cached);
                    else if (right == trueText)
                        right = "n" + trueText;
                    else if (right == falseText)
                        right = "n" + falseText;
                    else
                        throw new ArgumentException(ErrorMessages[argCount]);
                }
                else
                {
                    CollectReferences(right);
                }
                rightEnd = pos + 1;
            }
            else
            {
                // A right operand that starts with any other character throws
                // ErrorMessages[argCount].
                throw new ArgumentException(ErrorMessages[argCount]);
            }

            int operatorIndex = operatorChars.IndexOf(formula[opIndex]);
            string token = string.Concat(new object[]
            {
                '\u0092',
                RemoveHiddenMarkers(left),
                RemoveHiddenMarkers(right),
                replacements[operatorIndex],
                '\u0092'
            });
            // Text before leftStart and from rightEnd onward is kept around the token, so only the
            // operator and its operands are replaced.
            if (leftStart > 0)
                token = formula.Substring(0, leftStart) + token;
            if (rightEnd < formula.Length)
                token += formula.Substring(rightEnd);
            token = token.Replace(separatorPair, '\u0092'.ToString());
            formula = token;
        }
        // Reached once no operator character remains; the result is the fully nested token text.
        return formula;
    }
}

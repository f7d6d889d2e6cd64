using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions : IDisposable
{
    private string ParseSegments(string text, char[] markers, char[] operators, ref bool keepParsing)
    {
        // The same key is passed to every RecordTableEnumerator.b call in this method.
        int key = 15;
        // The operators are concatenated in order, so a character's index in operatorChars equals
        // its index in operators; the lookup into markers near the end depends on operators and
        // markers being parallel arrays of matching length.
        string operatorChars = "";
        for (int index = 0; index < operators.Length; index++)
        {
            operatorChars = operatorChars + operators[index];
        }

        // Both replace chains run on this one builder, so the second chain continues from the
        // first chain's output. The text assigned by the first chain is overwritten by the second.
        // Each Replace sees the result of the one before it, so reordering the calls can change
        // the output.
        StringBuilder builder = new StringBuilder(text);
        text = builder.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(argumentSeparator + RecordTableEnumerator.b("", key), ArgumentSeparator() + RecordTableEnumerator.b("", key))
            .Replace(afrr + RecordTableEnumerator.b("", key), afrr + RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .ToString();
        text = builder.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(afrr + RecordTableEnumerator.b("", key), afrr.ToString())
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .ToString();

        // A leading '-' gets a prefix string from RecordTableEnumerator.b. A leading '+' is
        // dropped, so "+5" continues as "5".
        if (text.Length > 0 && text[0] == '-')
        {
            text = RecordTableEnumerator.b("", key) + text;
        }
        else if (text.Length > 0 && text[0] == '+')
        {
            text = text.Substring(1);
        }

        // With no operator left, the text is a single operand. It is only validated here and
        // returned without any reduction.
        if (text.IndexOfAny(operators) <= -1)
        {
            int last = text.Length - 1;
            if (text[last] == '\u0092')
            {
                int delimiter = FindLastDelimiter(text.Substring(0, last - 1));
                if (delimiter < 0)
                {
                    throw new ArgumentException(afpl[SheetIndex]);
                }
            }
            else if (text[last] == CloseBracketReplacement)
            {
                // Scans backward for the 'q' that opens this closing bracket. Each inner
                // CloseBracketReplacement raises the depth, and each 'q' met while the depth is
                // above zero lowers it.
                int depth = 0;
                int position = last - 1;
                while (position > 0 && (text[position] != 'q' || depth != 0))
                {
                    if (text[position] == 'q')
                    {
                        depth--;
                    }
                    else if (text[position] == CloseBracketReplacement)
                    {
                        depth++;
                    }
                    position--;
                }
                if (position < 0)
                {
                    throw new ArgumentException(afpl[MissingOperandIndex]);
                }
            }
            else if (char.IsDigit(text[last]))
            {
                // Walks back over a numeric literal, allowing at most one decimal separator and
                // one '%'. For "1.2.3", the scan passes 3 and the last separator, then stops on
                // the first separator with hasDecimal set, so Precision is thrown.
                bool hasDecimal = false;
                bool hasPercent = false;
                while (last > -1 && (char.IsDigit(text[last]) || (!hasDecimal && text[last] == DecimalSeparator()) || (!hasPercent && text[last] == '%')))
                {
                    if (text[last] == DecimalSeparator())
                    {
                        hasDecimal = true;
                    }
                    else if (text[last] == '%')
                    {
                        hasPercent = true;
                    }
                    last--;
                }
                if (last > -1 && hasDecimal && text[last] == DecimalSeparator())
                {
                    throw new ArgumentException(afpl[Precision]);
                }
            }

            // Checks whether an operand that starts with an uppercase letter or '!' has the shape
            // of a cell reference. "A1" passes, while "A1B" fails because a letter follows a
            // non-uppercase character. "!3!B2" passes: the '!' digits '!' sheet block is skipped,
            // and previousUpper is still true from its start value when 'B' is read.
            if (text.Length > 0 && (char.IsUpper(text, 0) || text[0] == '!'))
            {
                bool isReference = true;
                bool previousUpper = true;
                bool sheetSeen = false;
                int position = 0;
                while (position < text.Length)
                {
                    if (text[position] == '!')
                    {
                        // A '!' is accepted only at the start or after an earlier sheet block; any
                        // other '!' throws the MaxIterations message.
                        if (position > 0 && !sheetSeen)
                        {
                            throw new ArgumentException(afpl[MaxIterations]);
                        }
                        sheetSeen = true;
                        position++;
                        while (position < text.Length && char.IsDigit(text[position]))
                        {
                            position++;
                        }
                        // A sheet block must be closed by a second '!' after its digits; otherwise
                        // the operand is not treated as a reference.
                        if (position == text.Length || text[position] != '!')
                        {
                            isReference = false;
                            break;
                        }
                        position++;
                        continue;
                    }
                    if (!previousUpper && char.IsLetter(text, position))
                    {
                        isReference = false;
                        break;
                    }
                    if (!char.IsLetterOrDigit(text, position) && text[position] != '!')
                    {
                        isReference = false;
                        break;
                    }
                    previousUpper = char.IsUpper(text, position);
                    position++;
                }
                // For a plain reference, the cell is recorded through CollectDependencies, and the
                // ref flag reports back to the caller that no further parsing is wanted.
                if (isReference)
                {
                    CollectDependencies(text);
                    keepParsing = false;
                }
            }
            return text;
        }

        int operatorIndex;
        // Each pass reduces the first operator character IndexOfAny finds and rewrites text. The
        // loop ends once IndexOfAny finds no operator character.
        while ((operatorIndex = text.IndexOfAny(operators)) > -1)
        {
            string left = "";
            string right = "";
            int leftStart = 0;
            int rightEnd = 0;
            int position;

            if (IsCalculated() && text[operatorIndex] == '\u0091')
            {
                leftStart = operatorIndex;
            }
            else
            {
                // Only '-' may stand at index 0. Any other operator with nothing to its left
                // throws the Scale message.
                if (operatorIndex < 1 && text[operatorIndex] != '-')
                {
                    throw new ArgumentException(afpl[Scale]);
                }
                position = operatorIndex - 1;
                if (operatorIndex == 0 && text[operatorIndex] == '-')
                {
                    text = '\u0092' + RecordTableEnumerator.b("", key) + text.Substring(1) + '\u0092';
                    continue;
                }

                // The left operand ends with the first afsh character. The span runs back to the
                // previous afsh occurrence and includes both ends.
                if (text[position] == afsh[0])
                {
                    int quoteStart = text.Substring(0, position - 1).LastIndexOf(afsh);
                    if (quoteStart < 0)
                    {
                        throw new ArgumentException(afpl[SheetIndex]);
                    }
                    left = text.Substring(quoteStart, position - quoteStart + 1);
                    leftStart = quoteStart;
                }
                else if (text[position] == '\u0092')
                {
                    int delimiter = FindLastDelimiter(text.Substring(0, position - 1));
                    if (delimiter < 0)
                    {
                        throw new ArgumentException(afpl[SheetIndex]);
                    }
                    left = text.Substring(delimiter + 1, position - delimiter - 1);
                    leftStart = delimiter + 1;
                }
                else if (text[position] == CloseBracketReplacement)
                {
                    // Same backward bracket matching as the single-operand case. Here the matched
                    // span, from 'q' through the closing bracket, becomes the left operand.
                    int depth = 0;
                    int start = position - 1;
                    while (start > 0 && (text[start] != 'q' || depth != 0))
                    {
                        if (text[start] == 'q')
                        {
                            depth--;
                        }
                        else if (text[start] == CloseBracketReplacement)
                        {
                            depth++;
                        }
                        start--;
                    }
                    if (start < 0)
                    {
                        throw new ArgumentException(afpl[MissingOperandIndex]);
                    }
                    left = text.Substring(start, position - start + 1);
                    leftStart = start;
                }
                else if (char.IsDigit(text[position]) || text[position] == '%')
                {
                    // Walks back over digits, one decimal separator, one '%', and any 'u'.
                    // Afterwards, position is moved forward to the first character of the run.
                    bool hasDecimal = false;
                    bool hasPercent = false;
                    while (position > -1 && (char.IsDigit(text[position]) || (!hasDecimal && text[position] == DecimalSeparator()) || (!hasPercent && text[position] == '%') || text[position] == 'u'))
                    {
                        if (text[position] == DecimalSeparator())
                        {
                            hasDecimal = true;
                        }
                        else if (text[position] == '%')
                        {
                            hasPercent = true;
                        }
                        position--;
                    }
                    if (position > -1 && hasDecimal && text[position] == DecimalSeparator())
                    {
                        throw new ArgumentException(afpl[Precision]);
                    }
                    position++;

                    // An uppercase letter before the digits makes this a cell reference. The scan
                    // continues back over column letters, an optional 'u', an optional
                    // '!'-delimited sheet part, and, after a ':', the first corner of a range. For
                    // "A1:B2+3", the scan reaches index 0 and left becomes "A1:B2", which is
                    // passed to BuildRangeText.
                    if (position > 0 && char.IsUpper(text[position - 1]))
                    {
                        position--;
                        while (position > -1 && char.IsUpper(text[position]))
                        {
                            position--;
                        }
                        if (position > -1 && text[position] == 'u')
                        {
                            position--;
                        }
                        if (position > -1 && text[position] == '!')
                        {
                            position--;
                            while (position > -1 && text[position] != '!')
                            {
                                position--;
                            }
                            if (position > -1 && text[position] == '!')
                            {
                                position--;
                            }
                        }
                        if (position > -1 && text[position] == ':')
                        {
                            position--;
                            while (position > -1 && char.IsDigit(text[position]))
                            {
                                position--;
                            }
                            while (position > -1 && char.IsUpper(text[position]))
                            {
                                position--;
                            }
                            if (position > -1 && text[position] == '!')
                            {
                                position--;
                                while (position > -1 && text[position] != '!')
                                {
                                    position--;
                                }
                                if (position > -1 && text[position] == '!')
                                {
                                    position--;
                                }
                            }
                            position++;
                            left = text.Substring(position, operatorIndex - position);
                            left = BuildRangeText(left);
                        }
                        else
                        {
                            position++;
                            left = text.Substring(position, operatorIndex - position);
                        }
                        CollectDependencies(left);
                        leftStart = position;
                    }
                    else
                    {
                        // A plain number gets the 'n' prefix, so "12+3" yields the left operand
                        // "n12".
                        left = 'n' + text.Substring(position, operatorIndex - position);
                        leftStart = position;
                    }
                }
                else
                {
                    // Any other left operand is a name made of uppercase letters, '_' and '.'. It
                    // is resolved through DependencyMap, then TryLookupName, both parsed
                    // recursively, or matched against TrueText and FalseText. If none match, the
                    // ArityMin message is thrown with the operator character appended.
                    while (position >= 0 && (char.IsUpper(text[position]) || text[position] == '_' || text[position] == '.'))
                    {
                        position--;
                    }
                    left = text.Substring(position + 1, operatorIndex - position - 1);
                    leftStart = position + 1;
                    string lookup = "";
                    if (DependencyMap().ContainsKey(left))
                    {
                        left = ParseFormula((string)DependencyMap()[left]);
                    }
                    else if (TryLookupName(left, out lookup))
                    {
                        left = ParseFormula(lookup);
                    }
                    else if (left == TrueText)
                    {
                        left = 'n' + TrueText;
                    }
                    else if (left == FalseText)
                    {
                        left = 'n' + FalseText;
                    }
                    else
                    {
                        throw new ArgumentException(afpl[ArityMin] + RecordTableEnumerator.b("", key) + text[operatorIndex]);
                    }
                }
            }

            // An operator as the last character has no right operand, so the MaxArgumentCount
            // message is thrown.
            if (operatorIndex == text.Length - 1)
            {
                throw new ArgumentException(afpl[MaxArgumentCount]);
            }
            position = operatorIndex + 1;
            // A 'u' right after the operator marks a negated right operand and is stepped over
            // before the operand's kind is checked.
            bool isNegated = text[position] == 'u';
            if (isNegated)
            {
                position++;
            }

            if (text[position] == afsh[0])
            {
                // quoteEnd is relative to position + 1, so the Substring length quoteEnd + 2
                // includes both afsh characters. rightEnd points just past the closing one.
                int quoteEnd = text.Substring(position + 1).IndexOf(afsh);
                if (quoteEnd < 0)
                {
                    throw new ArgumentException(afpl[SheetIndex]);
                }
                right = text.Substring(position, quoteEnd + 2);
                rightEnd = quoteEnd + position + 2;
            }
            else if (text[position] == '\u0092')
            {
                int separator = FindSeparatorIndex(text.Substring(position + 1));
                if (separator < 0)
                {
                    throw new ArgumentException(afpl[SheetIndex]);
                }
                right = text.Substring(position + 1, separator);
                if (isNegated)
                {
                    right += RecordTableEnumerator.b("", key);
                }
                rightEnd = separator + position + 2;
            }
            else if (text[position] == 'q')
            {
                // Forward scan for the CloseBracketReplacement reached while the depth counter is
                // zero. Right then spans from 'q' through that bracket, and a 'u' is prefixed if
                // the operand was negated.
                int depth = 0;
                int end = position + 1;
                while (end < text.Length && (text[end] != CloseBracketReplacement || depth != 0))
                {
                    if (text[end] == CloseBracketReplacement)
                    {
                        depth++;
                    }
                    else if (text[end] == 'q')
                    {
                        depth--;
                    }
                    end++;
                }
                if (end == text.Length)
                {
                    throw new ArgumentException(afpl[SheetIndex]);
                }
                right = text.Substring(position, end - position + 1);
                if (isNegated)
                {
                    right = 'u' + right;
                }
                rightEnd = end + 1;
            }
            else if (char.IsDigit(text[position]) || text[position] == DecimalSeparator())
            {
                // Reads a number with at most one decimal separator and an optional trailing '%'.
                // A second separator throws Precision. The 'n' prefix is added to everything after
                // the operator, so "2*1.5%" gives "n1.5%".
                bool hasDecimal = text[position] == DecimalSeparator();
                position++;
                while (position < text.Length && (char.IsDigit(text[position]) || (!hasDecimal && text[position] == DecimalSeparator())))
                {
                    if (text[position] == DecimalSeparator())
                    {
                        hasDecimal = true;
                    }
                    position++;
                }
                if (position < text.Length && text[position] == '%')
                {
                    position++;
                }
                if (hasDecimal && position < text.Length && text[position] == DecimalSeparator())
                {
                    throw new ArgumentException(afpl[Precision]);
                }
                right = 'n' + text.Substring(operatorIndex + 1, position - operatorIndex - 1);
                rightEnd = position;
            }
            else if (char.IsUpper(text[position]) || text[position] == '!' || text[position] == 'u')
            {
                // Skips an optional '!'-delimited sheet part. The position++ after it also steps
                // past the first character of the operand, so letterCount counts only the
                // uppercase, '_' and '.' characters that follow it.
                if (text[position] == '!')
                {
                    position++;
                    while (position < text.Length && text[position] != '!')
                    {
                        position++;
                    }
                }
                position++;
                int letterCount = 0;
                while (position < text.Length && (char.IsUpper(text[position]) || text[position] == '_' || text[position] == '.'))
                {
                    position++;
                    letterCount++;
                }
                // A letter run not followed by a digit is a name. A run longer than four counted
                // characters is always a name, and any trailing uppercase letters and digits are
                // consumed with it; "XYZ1" stays a reference.
                bool isName = position == text.Length || !char.IsDigit(text[position]);
                if (letterCount > 4)
                {
                    while (position < text.Length && (char.IsUpper(text[position]) || char.IsDigit(text[position])))
                    {
                        position++;
                    }
                    isName = true;
                }
                while (position < text.Length && char.IsDigit(text[position]))
                {
                    position++;
                }
                // A ':' continues a range. The scan covers an optional sheet part, then the
                // letters and digits of the second corner. position is stepped back so the
                // Substring ends on the operand's last character.
                if (position < text.Length && text[position] == ':')
                {
                    position++;
                    if (position < text.Length && text[position] == '!')
                    {
                        position++;
                        while (position < text.Length && text[position] != '!')
                        {
                            position++;
                        }
                        if (position < text.Length && text[position] == '!')
                        {
                            position++;
                        }
                    }
                    while (position < text.Length && char.IsUpper(text[position]))
                    {
                        position++;
                    }
                    while (position < text.Length && char.IsDigit(text[position]))
                    {
                        position++;
                    }
                    position--;
                    right = text.Substring(operatorIndex + 1, position - operatorIndex);
                    right = BuildRangeText(right);
                }
                else
                {
                    position--;
                    right = text.Substring(operatorIndex + 1, position - operatorIndex);
                    // The substring starts right after the operator, so a negated operand normally
                    // already begins with 'u'. The prefix is added only when it does not.
                    if (isNegated && right[0] != 'u')
                    {
                        right = 'u' + right;
                    }
                }

                // Names resolve in the same order as on the left side. An unknown name throws the
                // PrecedenceLevel message instead of ArityMin.
                if (isName)
                {
                    string lookup = "";
                    if (DependencyMap().ContainsKey(right))
                    {
                        right = ParseFormula((string)DependencyMap()[right]);
                    }
                    else if (TryLookupName(right, out lookup))
                    {
                        right = ParseFormula(lookup);
                    }
                    else if (right == TrueText)
                    {
                        right = 'n' + TrueText;
                    }
                    else if (right == FalseText)
                    {
                        right = 'n' + FalseText;
                    }
                    else
                    {
                        throw new ArgumentException(afpl[PrecedenceLevel]);
                    }
                }
                else
                {
                    CollectDependencies(right);
                }
                // rightEnd is set just past the operand, because position was stepped back onto
                // its last character.
                rightEnd = position + 1;
            }
            else
            {
                // A right operand that starts with any other character cannot be parsed.
                throw new ArgumentException(afpl[PrecedenceLevel]);
            }

            // The operator's position in operatorChars selects its marker. For operators "+-" and
            // markers "ab", a '-' picks 'b'.
            int markerIndex = operatorChars.IndexOf(text[operatorIndex]);
            // The reduced piece is laid out as the opening mark, both operands after
            // RemoveMarkers, the operator's marker, and the closing mark, so "n1" and "n2" around
            // '+' become one wrapped piece.
            string result = '\u0092' + RemoveMarkers(left) + RemoveMarkers(right) + markers[markerIndex] + '\u0092';
            // The text before the left operand and the text after the right operand are kept
            // unchanged around the new piece.
            if (leftStart > 0)
            {
                result = text.Substring(0, leftStart) + result;
            }
            if (rightEnd < text.Length)
            {
                result += text.Substring(rightEnd);
            }
            result = result.Replace(doubleMarker, '\u0092'.ToString());
            text = result;
        }
        // The result contains no operator characters, because the loop only exits when IndexOfAny
        // finds none.
        return text;
    }
}

using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2 : System.IDisposable
{
    private string NormalizeText(string formula, char[] operatorCodes, char[] operators, ref bool isConstant)
    {
        int key = 3;
        // operatorText holds the characters of operators in the same order, so the IndexOf near
        // the end maps an operator character to its slot in operatorCodes; the two arrays must be
        // aligned, and a repeated operator character always maps to its first slot.
        string operatorText = "";
        foreach (char c in operators)
            operatorText = operatorText + c;

        // Both replacement chains run on this one builder, so their order matters: each Replace
        // sees the output of every Replace before it.
        System.Text.StringBuilder builder = new System.Text.StringBuilder(formula);
        formula = builder
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(afok + RecordTableEnumerator.b("", key), GetListSeparator() + RecordTableEnumerator.b("", key))
            .Replace(OpenBracket + RecordTableEnumerator.b("", key), OpenBracket + RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .ToString();
        // This second chain keeps editing the same builder, so it works on the result of the first
        // chain rather than on the caller's formula.
        formula = builder
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(OpenBracket + RecordTableEnumerator.b("", key), OpenBracket.ToString())
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .ToString();

        // A leading '-' gets text prepended while a leading '+' is simply dropped, so later code
        // never sees a leading '+'.
        if (formula.Length > 0 && formula[0] == '-')
            formula = RecordTableEnumerator.b("", key) + formula;
        else if (formula.Length > 0 && formula[0] == '+')
            formula = formula.Substring(1);

        // With no operator character left, the text is a single operand; the checks below either
        // throw on malformed endings or register a bare cell reference.
        if (formula.IndexOfAny(operators) <= -1)
        {
            int tail = formula.Length - 1;
            // A trailing marker means the operand is an already built group, and an opening
            // separator must exist before it.
            if (formula[tail] == '\u0092')
            {
                int separatorIndex = FindLastSeparator(formula.Substring(0, tail - 1));
                if (separatorIndex < 0)
                    throw new System.ArgumentException(ErrorMessages[aflv]);
            }
            else if (formula[tail] == CloseBracket)
            {
                // This walks backward from the close bracket, counting inner CloseBracket
                // characters, until it reaches a 'q' at depth zero.
                int nesting = 0;
                int bracketIndex = tail - 1;
                while (bracketIndex > 0)
                {
                    if (formula[bracketIndex] == 'q')
                    {
                        if (nesting == 0)
                            break;
                        nesting--;
                    }
                    else if (formula[bracketIndex] == CloseBracket)
                    {
                        nesting++;
                    }
                    bracketIndex--;
                }
                if (bracketIndex < 0)
                    throw new System.ArgumentException(ErrorMessages[afln]);
            }
            else if (char.IsDigit(formula[tail]))
            {
                // This scans the trailing number from the end, allowing at most one decimal
                // separator and one '%'; a second separator directly before the scanned run
                // throws, so "1.2.3" is rejected.
                bool seenDecimal = false;
                bool seenPercent = false;
                while (tail > -1 && (char.IsDigit(formula[tail])
                    || (!seenDecimal && formula[tail] == GetDecimalSeparator())
                    || (!seenPercent && formula[tail] == '%')))
                {
                    if (formula[tail] == GetDecimalSeparator())
                        seenDecimal = true;
                    else if (formula[tail] == '%')
                        seenPercent = true;
                    tail--;
                }
                if (tail > -1 && seenDecimal && formula[tail] == GetDecimalSeparator())
                    throw new System.ArgumentException(ErrorMessages[afoi]);
            }

            // A lone operand starting with an uppercase letter or '!' is tested as a cell
            // reference: an optional "!digits!" prefix, then letters followed by digits. For
            // example "B12" and "!3!A1" pass, while "B1C" fails because a letter follows a digit.
            if (formula.Length > 0 && (char.IsUpper(formula, 0) || formula[0] == '!'))
            {
                bool isCellReference = true;
                bool lastWasUpper = true;
                bool seenBang = false;
                int index = 0;
                while (index < formula.Length)
                {
                    if (formula[index] == '!')
                    {
                        // A '!' is only accepted at position 0 or after an earlier '!', so "A!1"
                        // throws instead of being treated as a name.
                        if (index > 0 && !seenBang)
                            throw new System.ArgumentException(ErrorMessages[afof]);
                        seenBang = true;
                        index++;
                        while (index < formula.Length && char.IsDigit(formula[index]))
                            index++;
                        if (index == formula.Length || formula[index] != '!')
                        {
                            isCellReference = false;
                            break;
                        }
                        index++;
                    }
                    else
                    {
                        // lastWasUpper is true only after an uppercase letter, so any letter after
                        // a digit or lowercase character marks the text as not a reference.
                        if (!lastWasUpper && char.IsLetter(formula, index))
                        {
                            isCellReference = false;
                            break;
                        }
                        if (!char.IsLetterOrDigit(formula, index))
                        {
                            isCellReference = false;
                            break;
                        }
                        lastWasUpper = char.IsUpper(formula, index);
                        index++;
                    }
                }
                // Only here is isConstant cleared; the operator loop below never changes it.
                if (isCellReference)
                {
                    RegisterReference(formula);
                    isConstant = false;
                }
            }
            return formula;
        }

        int opIndex;
        // Each pass handles the leftmost operator, so "1+2+3" first becomes a group for 1 and 2,
        // and that group is then found as the left operand of the second '+'. The loop ends only
        // when IndexOfAny finds nothing, so the codes written into groups must not be among
        // operators.
        while ((opIndex = formula.IndexOfAny(operators)) > -1)
        {
            string left = "";
            string right = "";
            int start = 0;
            int end = 0;
            int pos;

            bool isPrefixOperator = GetIsCalculated() ? formula[opIndex] == '\u0091' : false;

            if (isPrefixOperator)
            {
                start = opIndex;
            }
            else
            {
                // Only '-' may appear at position 0; any other operator with nothing to its left
                // throws.
                if (opIndex < 1 && formula[opIndex] != '-')
                    throw new System.ArgumentException(ErrorMessages[afoj]);

                pos = opIndex - 1;
                // A leading '-' is removed and the rest is wrapped in markers with extra text
                // inserted, and the loop starts over on the new string.
                if (opIndex == 0)
                {
                    formula = string.Concat(new object[] { '\u0092', RecordTableEnumerator.b("", key), formula.Substring(1), '\u0092' });
                    continue;
                }

                // A left operand ending in the first Delimiter character is a delimited literal,
                // so the search goes back to the previous Delimiter, and the cut keeps both
                // delimiters.
                if (formula[pos] == Delimiter[0])
                {
                    int segmentStart = formula.Substring(0, pos - 1).LastIndexOf(Delimiter);
                    if (segmentStart < 0)
                        throw new System.ArgumentException(ErrorMessages[aflv]);
                    left = formula.Substring(segmentStart, pos - segmentStart + 1);
                    start = segmentStart;
                }
                else if (formula[pos] == '\u0092')
                {
                    // The left operand is a built group; FindLastSeparator finds its opening
                    // marker, and the text between the markers becomes left.
                    int separatorIndex = FindLastSeparator(formula.Substring(0, pos - 1));
                    if (separatorIndex < 0)
                        throw new System.ArgumentException(ErrorMessages[aflv]);
                    left = formula.Substring(separatorIndex + 1, pos - separatorIndex - 1);
                    start = separatorIndex + 1;
                }
                else if (formula[pos] == CloseBracket)
                {
                    // This finds the 'q' that opens the bracket ending at pos; left then spans
                    // from that 'q' through the close bracket.
                    int depth = 0;
                    int scan = pos - 1;
                    while (scan > 0)
                    {
                        if (formula[scan] == 'q')
                        {
                            if (depth == 0)
                                break;
                            depth--;
                        }
                        else if (formula[scan] == CloseBracket)
                        {
                            depth++;
                        }
                        scan--;
                    }
                    if (scan < 0)
                        throw new System.ArgumentException(ErrorMessages[afln]);
                    left = formula.Substring(scan, pos - scan + 1);
                    start = scan;
                }
                else if (char.IsDigit(formula[pos]) || formula[pos] == '%')
                {
                    // This walks back over digits, one decimal separator, one '%' and any 'u'
                    // characters to find where a numeric run begins.
                    bool hasDecimal = false;
                    bool hasPercent = false;
                    while (pos > -1 && (char.IsDigit(formula[pos])
                        || (!hasDecimal && formula[pos] == GetDecimalSeparator())
                        || (!hasPercent && formula[pos] == '%')
                        || formula[pos] == 'u'))
                    {
                        if (formula[pos] == GetDecimalSeparator())
                            hasDecimal = true;
                        else if (formula[pos] == '%')
                            hasPercent = true;
                        pos--;
                    }
                    if (pos > -1 && hasDecimal && formula[pos] == GetDecimalSeparator())
                        throw new System.ArgumentException(ErrorMessages[afoi]);

                    // pos now points at the first character of the run, and an uppercase letter
                    // before it turns the run into a cell reference instead of a number.
                    pos++;
                    // The reference is extended left over its column letters, an optional 'u', and
                    // an optional "!...!" sheet segment.
                    if (pos > 0 && char.IsUpper(formula[pos - 1]))
                    {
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

                        // A ':' before the reference makes it the end of a range: the walk
                        // continues over the start cell's digits, letters and sheet segment, and
                        // the whole range is passed through FormatRange.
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
                            left = FormatRange(left);
                        }
                        else
                        {
                            pos++;
                            left = formula.Substring(pos, opIndex - pos);
                        }
                        RegisterReference(left);
                        start = pos;
                    }
                    else
                    {
                        // A plain number is tagged with a leading "n", so "12.5+" yields left
                        // "n12.5".
                        left = "n" + formula.Substring(pos, opIndex - pos);
                        start = pos;
                    }
                }
                else
                {
                    // Any other left operand is a name made of uppercase letters, '_' and '.'; the
                    // walk stops at the first other character.
                    while (pos >= 0 && (char.IsUpper(formula[pos]) || formula[pos] == '_' || formula[pos] == '.'))
                        pos--;

                    left = formula.Substring(pos + 1, opIndex - pos - 1);
                    start = pos + 1;
                    string resolvedLeft = "";
                    // Lookup order is a GetCells key first, then TryResolveReference, then the
                    // TrueText and ErrorPrefix literals; anything else throws with the operator
                    // character in the message.
                    if (GetCells().ContainsKey(left))
                        left = ParseFormula((string)GetCells()[left]);
                    else if (TryResolveReference(left, out resolvedLeft))
                        left = ParseFormula(resolvedLeft);
                    else if (left == TrueText)
                        left = "n" + TrueText;
                    else if (left == ErrorPrefix)
                        left = "n" + ErrorPrefix;
                    else
                        throw new System.ArgumentException(ErrorMessages[afnl] + RecordTableEnumerator.b("", key) + formula[opIndex]);
                }
            }

            // An operator in the last position has no right operand, and it throws before
            // formula[opIndex + 1] is read.
            if (opIndex == formula.Length - 1)
                throw new System.ArgumentException(ErrorMessages[afmr]);

            pos = opIndex + 1;
            // A 'u' right after the operator marks the right operand as unary; it is skipped for
            // the type checks and put back in some branches.
            bool isUnary = formula[pos] == 'u';
            if (isUnary)
                pos++;

            if (formula[pos] == Delimiter[0])
            {
                // With a one-character Delimiter D, text like "+DabD" gives delimiterEnd 2, so
                // right is the four characters "DabD" and end points just past the closing D.
                int delimiterEnd = formula.Substring(pos + 1).IndexOf(Delimiter);
                if (delimiterEnd < 0)
                    throw new System.ArgumentException(ErrorMessages[aflv]);
                right = formula.Substring(pos, delimiterEnd + 2);
                end = delimiterEnd + pos + 2;
            }
            else if (formula[pos] == '\u0092')
            {
                // For a group on the right, right gets only the text between the markers, and end
                // is set one past the closing marker.
                int separatorLength = IndexOfFirstSeparator(formula.Substring(pos + 1));
                if (separatorLength < 0)
                    throw new System.ArgumentException(ErrorMessages[aflv]);
                right = formula.Substring(pos + 1, separatorLength);
                if (isUnary)
                    right += RecordTableEnumerator.b("", key);
                end = separatorLength + pos + 2;
            }
            else if (formula[pos] == 'q')
            {
                // This scans forward from after the 'q' until it stops on a CloseBracket while
                // innerDepth is zero; reaching the end of the text throws.
                int innerDepth = 0;
                int scanEnd = pos + 1;
                while (scanEnd < formula.Length)
                {
                    if (formula[scanEnd] == CloseBracket && innerDepth == 0)
                        break;
                    if (formula[scanEnd] == CloseBracket)
                        innerDepth++;
                    else if (formula[scanEnd] == 'q')
                        innerDepth--;
                    scanEnd++;
                }
                if (scanEnd == formula.Length)
                    throw new System.ArgumentException(ErrorMessages[aflv]);
                right = formula.Substring(pos, scanEnd - pos + 1);
                if (isUnary)
                    right = "u" + right;
                end = scanEnd + 1;
            }
            else if (char.IsDigit(formula[pos]) || formula[pos] == GetDecimalSeparator())
            {
                // A right-hand number may start with the decimal separator, accepts one separator
                // and an optional trailing '%', and is tagged "n"; when unary, the 'u' stays
                // inside the tagged text.
                bool hasSeparator = formula[pos] == GetDecimalSeparator();
                pos++;
                while (pos < formula.Length && (char.IsDigit(formula[pos])
                    || (!hasSeparator && formula[pos] == GetDecimalSeparator())))
                {
                    if (formula[pos] == GetDecimalSeparator())
                        hasSeparator = true;
                    pos++;
                }
                if (pos < formula.Length && formula[pos] == '%')
                    pos++;
                if (hasSeparator && pos < formula.Length && formula[pos] == GetDecimalSeparator())
                    throw new System.ArgumentException(ErrorMessages[afoi]);
                right = "n" + formula.Substring(opIndex + 1, pos - opIndex - 1);
                end = pos;
            }
            else if (char.IsUpper(formula[pos]) || formula[pos] == '!' || formula[pos] == 'u')
            {
                // An optional "!...!" sheet segment is skipped, and pos++ then skips the first
                // letter, so letterCount counts only the uppercase, '_' and '.' characters after
                // it.
                if (formula[pos] == '!')
                {
                    pos++;
                    while (pos < formula.Length && formula[pos] != '!')
                        pos++;
                }
                pos++;
                int letterCount = 0;
                while (pos < formula.Length && (char.IsUpper(formula[pos]) || formula[pos] == '_' || formula[pos] == '.'))
                {
                    pos++;
                    letterCount++;
                }

                // Letters followed by a digit normally mean a cell reference. More than four
                // counted letters force a name and take in the trailing letters and digits as
                // well, so "SALES2024" is a reference while "REVENUE1" is a name.
                bool isName = pos == formula.Length ? true : !char.IsDigit(formula[pos]);
                if (letterCount > 4)
                {
                    while (pos < formula.Length && (char.IsUpper(formula[pos]) || char.IsDigit(formula[pos])))
                        pos++;
                    isName = true;
                }
                while (pos < formula.Length && char.IsDigit(formula[pos]))
                    pos++;

                // A ':' extends the right operand over a second optional sheet segment and cell,
                // and the whole range goes through FormatRange.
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
                    right = FormatRange(right);
                }
                else
                {
                    pos--;
                    right = formula.Substring(opIndex + 1, pos - opIndex);
                    // A unary right operand keeps a leading 'u' marker even when the cut text does
                    // not start with one.
                    if (isUnary && right[0] != 'u')
                        right = "u" + right;
                }

                // Names resolve in the same order as on the left side, while references are passed
                // to RegisterReference unchanged.
                if (isName)
                {
                    string resolvedRight = "";
                    if (GetCells().ContainsKey(right))
                        right = ParseFormula((string)GetCells()[right]);
                    else if (TryResolveReference(right, out resolvedRight))
                        right = ParseFormula(resolvedRight);
                    else if (right == TrueText)
                        right = "n" + TrueText;
                    else if (right == ErrorPrefix)
                        right = "n" + ErrorPrefix;
                    else
                        throw new System.ArgumentException(ErrorMessages[afnn]);
                }
                else
                {
                    RegisterReference(right);
                }
                end = pos + 1;
            }
            else
            {
                throw new System.ArgumentException(ErrorMessages[afnn]);
            }

            // For "A1+B2" the left operand is "A1" and the right is "B2", start is 0 and end is 5.
            // The replacement is the marker, the two stripped operands, the code for '+', and the
            // closing marker, with no prefix or suffix to add.
            int operatorIndex = operatorText.IndexOf(formula[opIndex]);
            string replacement = string.Concat(new object[] { '\u0092', StripMarkers(left), StripMarkers(right), operatorCodes[operatorIndex], '\u0092' });
            if (start > 0)
                replacement = formula.Substring(0, start) + replacement;
            if (end < formula.Length)
                replacement += formula.Substring(end);
            // Every occurrence of aflo in the spliced text becomes the group marker, including
            // text outside the group just built.
            replacement = replacement.Replace(aflo, '\u0092'.ToString());
            formula = replacement;
        }
        // The result is a string with no operator characters left, made of nested marker groups.
        return formula;
    }
}

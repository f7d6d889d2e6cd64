/*
 * Evaluates a pre-tokenised formula string as a postfix stack program and returns the result as
 * text. EvaluateExpression first lets a registered handler rewrite marked sections of the string.
 * It then scans the string once, pushing operands onto a Stack: numbers, quoted text, resolved
 * cell references, function results and the TrueText/ErrorPrefix texts. Single-character operators
 * pop their operands and push a string result. Function arguments that contain nested brackets are
 * evaluated by recursive calls, bounded by the shared RecursionDepth counter that the finally
 * block lowers on every exit from the try. Failures are either returned as message text or
 * rethrown, depending on propagateErrors, GetIsHidden() and the text of the exception message.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2 : IDisposable
{
    /// <summary>
    /// Evaluates the specified tokenised expression.
    /// </summary>
    /// <param name="formula">The expression.</param>
    /// <returns>The result text, or an error message.</returns>
    public string EvaluateExpression(string formula)
    {
        // Empty input is returned unchanged before the try is entered, so the finally block's
        // decrement never runs without a matching increment.
        if (IsEmptyText(formula))
            return formula;

        try
        {
            // Every call raises the shared counter, including the recursive calls made for nested
            // function arguments, and the finally block lowers it again. The counter therefore
            // tracks how deeply EvaluateExpression calls are currently nested.
            RecursionDepth++;
            if (RecursionDepth > MaxRecursionDepth)
            {
                // The counter is reset before throwing. The catch block resets it again and the
                // finally block clamps it, so after a depth failure it ends at zero instead of
                // blocking the next evaluation.
                RecursionDepth = 0;
                throw new ArgumentException(ErrorMessages[RecursionErrorIndex]);
            }

            // GetMaxIterations only sets the initial capacity; a Stack grows past it as values are
            // pushed.
            Stack values = new Stack(GetMaxIterations());
            int pos = 0;
            values.Clear();
            // Once a '!' qualifier has been read, this value is handed by ref to ReadReference for
            // the references that follow, so it carries over from one operand to the next.
            string sheetToken = "";

            // hand marked sections to the registered handler first
            if (IsCustomParsingEnabled() && HasCustomParser())
            {
                // Starting at -1 makes the do-while stop after a single pass when no complete
                // marked section is found.
                int length = -1;
                do
                {
                    // FindDelimiterIndex is applied to the text starting at the marker, so length
                    // is an offset measured from the marker, not from the start of the formula.
                    if (pos < formula.Length
                        && (pos = formula.IndexOf(FunctionMarker, pos)) > -1
                        && (length = FindDelimiterIndex(formula.Substring(pos))) > -1)
                    {
                        // The section handler is looked up in the same table that holds the named
                        // functions used by the 'q' branch.
                        FormulaFunction handler = (FormulaFunction)GetNamedRanges()[RecordTableEnumerator.b("", 5)];
                        string replacement = "";
                        try
                        {
                            // The handler receives only the text between the end of the marker and
                            // the section end. For example, a marker at position 4 with
                            // FunctionMarker.Length 2 and length 7 gives Substring(6, 5).
                            replacement = handler.Invoke(formula.Substring(pos + FunctionMarker.Length, length - FunctionMarker.Length));
                        }
                        catch (Exception ex)
                        {
                            // A handler failure is swallowed unless GetIsHidden() is true. When it
                            // is swallowed, replacement stays empty and the whole section is
                            // deleted from the formula.
                            if (GetIsHidden())
                            {
                                PendingException = ex;
                                throw;
                            }
                        }
                        // The handler's output goes through NormalizeOperand before it is spliced
                        // in, so later scanning sees it in operand form.
                        NormalizeOperand(ref replacement);
                        string tail = "";
                        // The tail starts one past pos + length, so the delimiter character is
                        // dropped along with the marker and the section. With pos 4 and length 7,
                        // the replacement covers characters 4 to 11 and the text resumes at 12. A
                        // section that ends at the last character leaves an empty tail.
                        if (pos + length + 1 < formula.Length)
                            tail = formula.Substring(pos + length + 1);
                        formula = formula.Substring(0, pos) + replacement + tail;
                    }
                }
                while (formula.Contains(FunctionMarker) && length > -1);
            }

            // Scanning restarts at the beginning of the rewritten formula.
            pos = 0;
            bool negative = false;
            while (pos < formula.Length)
            {
                if (formula[pos] == '\u0092')
                {
                    pos++;
                    continue;
                }

                // A 'u' marks the next operand as negated. The flag is recomputed for every token,
                // so it affects only the operand that follows immediately.
                negative = formula[pos] == 'u';
                if (negative)
                {
                    pos++;
                    // A trailing 'u', or a 'u' followed only by a separator, simply ends the scan.
                    if (pos >= formula.Length)
                        continue;
                    if (formula[pos] == '\u0092')
                        pos++;
                    if (pos >= formula.Length)
                        continue;
                }

                // percent applied to the previous value
                if (formula[pos] == '%' && values.Count > 0)
                {
                    // Peek comes before Pop, so the previous value is replaced only when it parses
                    // as a number, e.g. "50" becomes 0.5. The '%' is consumed either way. With an
                    // empty stack this branch is skipped and the character falls through to the
                    // operator switch.
                    object previous = values.Peek();
                    double percent;
                    if (double.TryParse(previous.ToString(), NumberStyles.Any, null, out percent))
                    {
                        values.Pop();
                        values.Push(percent / 100d);
                    }
                    pos++;
                    continue;
                }

                // sheet qualifier
                if (formula[pos] == '!')
                {
                    // The qualifier is collected including both '!' characters, for example
                    // "!Sheet2!". There is no continue afterwards, so the reference that follows
                    // is read in the same iteration. An unterminated qualifier runs to the end of
                    // the string and ends the scan.
                    sheetToken = formula[pos].ToString();
                    pos++;
                    while (pos < formula.Length && formula[pos] != '!')
                    {
                        sheetToken += formula[pos];
                        pos++;
                    }
                    if (pos >= formula.Length)
                        continue;
                    sheetToken += formula[pos];
                    pos++;
                }

                // These two texts are tested before the uppercase reference branch. If either
                // begins with a capital letter, it is pushed as-is instead of being read as a cell
                // reference.
                if (formula.Substring(pos).StartsWith(TrueText))
                {
                    values.Push(TrueText);
                    pos += TrueText.Length;
                    continue;
                }
                if (formula.Substring(pos).StartsWith(ErrorPrefix))
                {
                    values.Push(ErrorPrefix);
                    pos += ErrorPrefix.Length;
                    continue;
                }

                // quoted text
                if (formula[pos] == Delimiter[0])
                {
                    // The pushed value keeps the opening delimiter character and gets Delimiter
                    // appended, and pos++ skips the closing one. Unterminated text runs to the end
                    // of the string and is still pushed with Delimiter added.
                    string text = formula[pos].ToString();
                    pos++;
                    while (pos < formula.Length && formula[pos] != Delimiter[0])
                    {
                        text += formula[pos];
                        pos++;
                    }
                    values.Push(text + Delimiter);
                    pos++;
                    continue;
                }

                // cell reference
                if (char.IsUpper(formula[pos]))
                {
                    // ReadReference takes formula, pos and sheetToken by ref, so it can advance
                    // pos past the reference and change the other two.
                    string reference = ReadReference(ref formula, ref pos, ref sheetToken);
                    if (negative)
                    {
                        // Negation is applied after resolution, so a resolved "5" is pushed as
                        // "-5". A resolved value that does not parse as a number is pushed without
                        // a sign.
                        reference = ResolveReference4(reference);
                        double number;
                        if (double.TryParse(reference, out number))
                        {
                            number = -number;
                            values.Push(number.ToString());
                            continue;
                        }
                        values.Push(reference);
                        continue;
                    }
                    values.Push(ResolveReference4(reference));
                    continue;
                }

                // function call
                if (formula[pos] == 'q')
                {
                    // The formula is rewritten before the name is measured, so every offset below
                    // refers to the rewritten text.
                    formula = ResolveNestedParentheses(formula);
                    // nameLength counts the characters between 'q' and the first OpenBracket. A
                    // value of 0 or -1 means there is no name, which is handled after this block.
                    int nameLength = formula.Substring(pos + 1).IndexOf(OpenBracket);
                    if (nameLength > 0)
                    {
                        int depth = 0;
                        bool nested = false;
                        // argsStart skips the 'q', the name and the opening bracket. The scan
                        // stops at the first CloseBracket at depth zero, and nested records
                        // whether any inner OpenBracket was seen.
                        int argsStart = nameLength + pos + 2;
                        int index = argsStart;
                        while (index < formula.Length && (formula[index] != CloseBracket || depth > 0))
                        {
                            if (formula[index] == OpenBracket)
                            {
                                depth++;
                                nested = true;
                            }
                            else if (formula[index] == CloseBracket)
                            {
                                depth--;
                            }
                            index++;
                        }

                        if (nested)
                        {
                            // Only when brackets are nested, the argument list is split with
                            // SplitArguments. Each argument is evaluated by a recursive call, the
                            // results are joined, and the joined text is spliced back into the
                            // formula, so the function below receives already-evaluated arguments.
                            string argumentText = formula.Substring(argsStart, index - argsStart - 2);
                            string evaluated = "";
                            foreach (string argument in SplitArguments(argumentText))
                            {
                                if (evaluated.Length > 0)
                                    evaluated += RecordTableEnumerator.b("", 5);
                                // When LastIndexOfClosingQuote returns a positive index, the text
                                // before it is kept verbatim and only the remainder is evaluated.
                                int quoteIndex = LastIndexOfClosingQuote(argument);
                                if (quoteIndex > 0)
                                    evaluated = evaluated + argument.Substring(0, quoteIndex) + EvaluateExpression(argument.Substring(quoteIndex));
                                else
                                    evaluated += EvaluateExpression(argument);
                            }
                            formula = formula.Substring(0, argsStart) + evaluated + formula.Substring(index - 2);
                        }

                        string functionName = formula.Substring(pos + 1, nameLength);
                        if (functionName == RecordTableEnumerator.b("", 5) && IsLenient)
                            return ErrorMessages[ErrorIndex];
                        // A missing function does not push an error value; the unknown-function
                        // message becomes the result of the whole evaluation.
                        if (GetNamedRanges()[functionName] == null)
                            return ErrorMessages[UnknownFunctionErrorIndex];

                        // Worked example, with OpenBracket '(' and CloseBracket ')', for
                        // "qSUM(1,2)" at pos 0. nameLength is 3 and closeIndex is
                        // "(1,2)".IndexOf(')'), which is 4. arguments is Substring(5, 3), which is
                        // "1,2".
                        int closeIndex = formula.Substring(pos + nameLength + 1).IndexOf(CloseBracket);
                        string arguments = formula.Substring(pos + nameLength + 2, closeIndex - 1);
                        try
                        {
                            FormulaFunction function = (FormulaFunction)GetNamedRanges()[functionName];
                            string value = function.Invoke(arguments);
                            values.Push(value);
                        }
                        catch (Exception ex)
                        {
                            // With propagateErrors set, the exception is stored and rethrown.
                            // Otherwise its message is returned as the entire result and the
                            // remaining tokens are not evaluated.
                            if (propagateErrors)
                            {
                                PendingException = ex;
                                throw;
                            }
                            return ex.Message;
                        }
                        // pos moves past the 'q', the name and both brackets. In the "qSUM(1,2)"
                        // example it becomes 4 + 3 + 2 = 9, the formula's length.
                        pos += closeIndex + nameLength + 2;
                        continue;
                    }

                    if (formula[pos] == 'n')
                    {
                        pos++;
                        continue;
                    }
                    // When there is no function name, this is a syntax error unless the formula
                    // begins with a separator. In that case scanning restarts from position 0 over
                    // the rewritten formula.
                    if (formula[0] != '\u0092')
                        return ErrorMessages[SyntaxErrorIndex];
                    pos = 0;
                    continue;
                }

                // numbers
                if (char.IsDigit(formula[pos]) || formula[pos] == 'u')
                {
                    string number = "";
                    // A negation flag that was already consumed is cleared here. Only a 'u' that
                    // sits at pos itself is skipped.
                    if (formula[pos] == 'u' || negative)
                    {
                        number = RecordTableEnumerator.b("", 5);
                        if (negative)
                            negative = false;
                        else
                            pos++;
                    }
                    // An uppercase letter after the sign means the operand is a reference: its
                    // resolved value is appended to the prefix instead of digits being read.
                    if (pos < formula.Length && char.IsUpper(formula[pos]))
                    {
                        number += ResolveReference4(ReadReference(ref formula, ref pos, ref sheetToken));
                    }
                    else
                    {
                        // Only digits and the GetDecimalSeparator character are collected.
                        // Exponents and percent signs on plain numbers are handled only by the 'n'
                        // literal case.
                        while (pos < formula.Length && (char.IsDigit(formula[pos]) || formula[pos] == GetDecimalSeparator()))
                        {
                            number += formula[pos];
                            pos++;
                        }
                    }
                    values.Push(number);
                    continue;
                }

                switch (formula[pos])
                {
                    case '#':
                        // The '#' and the three characters after it are consumed as one token, and
                        // a fixed value is pushed in their place.
                        pos += 4;
                        values.Push(RecordTableEnumerator.b("", 5));
                        continue;
                    case 'a':
                        {
                            // The right operand is popped first because it was pushed last. For
                            // the stack "7","2" followed by 's', left is 7, right is 2 and "5" is
                            // pushed. Division by zero follows IEEE double rules and yields
                            // infinity or NaN text. All results are formatted with the current
                            // culture.
                            double right = PopNumber(values);
                            double left = PopNumber(values);
                            values.Push((left + right).ToString());
                            pos++;
                            continue;
                        }
                    case 's':
                        {
                            double right = PopNumber(values);
                            double left = PopNumber(values);
                            values.Push((left - right).ToString());
                            pos++;
                            continue;
                        }
                    case 'm':
                        {
                            double right = PopNumber(values);
                            double left = PopNumber(values);
                            values.Push((left * right).ToString());
                            pos++;
                            continue;
                        }
                    case 'd':
                        {
                            double right = PopNumber(values);
                            double left = PopNumber(values);
                            values.Push((left / right).ToString());
                            pos++;
                            continue;
                        }
                    case 't':
                        {
                            double right = PopNumber(values);
                            double left = PopNumber(values);
                            // This pushes left times ten to the power of right: "1.5","3" gives
                            // "1500", and the 'v' case below turns "1500","3" back into "1.5".
                            values.Push((left * Math.Pow(10d, right)).ToString());
                            pos++;
                            continue;
                        }
                    case 'v':
                        {
                            double right = PopNumber(values);
                            double left = PopNumber(values);
                            values.Push((left * Math.Pow(10d, -right)).ToString());
                            pos++;
                            continue;
                        }
                    case '~':
                        {
                            // The lower stack value is the base: "2","10" gives "1024".
                            double exponent = PopNumber(values);
                            double power = PopNumber(values);
                            values.Push(Math.Pow(power, exponent).ToString());
                            pos++;
                            continue;
                        }
                    case 'l':
                        {
                            // Empty operands are replaced first. When both sides parse as numbers
                            // the comparison is numeric, so "9" < "10" gives TrueText. Otherwise
                            // both sides are upper-cased with Delimiter removed and compared with
                            // string.CompareTo, which is culture-sensitive. The result is either
                            // TrueText or ErrorPrefix.
                            string right = PopText(values);
                            string left = PopText(values);
                            if (right.Length == 0)
                                right = RecordTableEnumerator.b("", 5);
                            if (left.Length == 0)
                                left = RecordTableEnumerator.b("", 5);
                            double rightNumber, leftNumber;
                            string outcome;
                            if (double.TryParse(right, NumberStyles.Any, null, out rightNumber) && double.TryParse(left, NumberStyles.Any, null, out leftNumber))
                                outcome = leftNumber < rightNumber ? TrueText : ErrorPrefix;
                            else
                                outcome = left.ToUpper().Replace(Delimiter, "").CompareTo(right.ToUpper().Replace(Delimiter, "")) < 0 ? TrueText : ErrorPrefix;
                            values.Push(outcome);
                            pos++;
                            continue;
                        }
                    case 'g':
                        {
                            // Uses the same numeric-then-text scheme as the previous case, testing
                            // left greater than right.
                            string right = PopText(values);
                            string left = PopText(values);
                            if (right.Length == 0)
                                right = RecordTableEnumerator.b("", 5);
                            if (left.Length == 0)
                                left = RecordTableEnumerator.b("", 5);
                            double rightNumber, leftNumber;
                            string outcome;
                            if (double.TryParse(right, NumberStyles.Any, null, out rightNumber) && double.TryParse(left, NumberStyles.Any, null, out leftNumber))
                                outcome = leftNumber > rightNumber ? TrueText : ErrorPrefix;
                            else
                                outcome = left.ToUpper().Replace(Delimiter, "").CompareTo(right.ToUpper().Replace(Delimiter, "")) > 0 ? TrueText : ErrorPrefix;
                            values.Push(outcome);
                            pos++;
                            continue;
                        }
                    case 'k':
                        {
                            // Uses the same scheme, testing left less than or equal to right.
                            string right = PopText(values);
                            string left = PopText(values);
                            if (right.Length == 0)
                                right = RecordTableEnumerator.b("", 5);
                            if (left.Length == 0)
                                left = RecordTableEnumerator.b("", 5);
                            double rightNumber, leftNumber;
                            string outcome;
                            if (double.TryParse(right, NumberStyles.Any, null, out rightNumber) && double.TryParse(left, NumberStyles.Any, null, out leftNumber))
                                outcome = leftNumber <= rightNumber ? TrueText : ErrorPrefix;
                            else
                                outcome = left.ToUpper().Replace(Delimiter, "").CompareTo(right.ToUpper().Replace(Delimiter, "")) <= 0 ? TrueText : ErrorPrefix;
                            values.Push(outcome);
                            pos++;
                            continue;
                        }
                    case 'j':
                        {
                            // Uses the same scheme, testing left greater than or equal to right.
                            string right = PopText(values);
                            string left = PopText(values);
                            if (right.Length == 0)
                                right = RecordTableEnumerator.b("", 5);
                            if (left.Length == 0)
                                left = RecordTableEnumerator.b("", 5);
                            double rightNumber, leftNumber;
                            string outcome;
                            if (double.TryParse(right, NumberStyles.Any, null, out rightNumber) && double.TryParse(left, NumberStyles.Any, null, out leftNumber))
                                outcome = leftNumber >= rightNumber ? TrueText : ErrorPrefix;
                            else
                                outcome = left.ToUpper().Replace(Delimiter, "").CompareTo(right.ToUpper().Replace(Delimiter, "")) >= 0 ? TrueText : ErrorPrefix;
                            values.Push(outcome);
                            pos++;
                            continue;
                        }
                    case 'e':
                        {
                            // When the sides are not both numeric and either one is a listed
                            // error, the fixed value is pushed instead of a boolean. A listed
                            // error is one that starts with '#' and appears in GetErrorCodes(), or
                            // one found in ErrorValues. Otherwise the test is case-insensitive
                            // text equality with Delimiter ignored.
                            string right = PopText(values);
                            string left = PopText(values);
                            if (right.Length == 0)
                                right = RecordTableEnumerator.b("", 5);
                            if (left.Length == 0)
                                left = RecordTableEnumerator.b("", 5);
                            double rightNumber, leftNumber;
                            string outcome;
                            if (double.TryParse(right, NumberStyles.Any, null, out rightNumber) && double.TryParse(left, NumberStyles.Any, null, out leftNumber))
                                outcome = leftNumber == rightNumber ? TrueText : ErrorPrefix;
                            else if ((right.Length > 0 && right[0] == '#' && GetErrorCodes().IndexOf(right) > -1)
                                || (left.Length > 0 && left[0] == '#' && GetErrorCodes().IndexOf(left) > -1)
                                || (right.Length > 0 && ErrorValues.IndexOf(right) > -1)
                                || (left.Length > 0 && ErrorValues.IndexOf(left) > -1))
                                outcome = RecordTableEnumerator.b("", 5);
                            else
                                outcome = right.ToUpper().Replace(Delimiter, "") == left.ToUpper().Replace(Delimiter, "") ? TrueText : ErrorPrefix;
                            values.Push(outcome);
                            pos++;
                            continue;
                        }
                    case 'o':
                        {
                            // Unlike equality, inequality has no error-code test; non-numeric
                            // sides are always compared as upper-cased text with Delimiter
                            // stripped.
                            string right = PopText(values);
                            string left = PopText(values);
                            if (right.Length == 0)
                                right = RecordTableEnumerator.b("", 5);
                            if (left.Length == 0)
                                left = RecordTableEnumerator.b("", 5);
                            double rightNumber, leftNumber;
                            string outcome;
                            if (double.TryParse(right, NumberStyles.Any, null, out rightNumber) && double.TryParse(left, NumberStyles.Any, null, out leftNumber))
                                outcome = leftNumber != rightNumber ? TrueText : ErrorPrefix;
                            else
                                outcome = right.ToUpper().Replace(Delimiter, "") != left.ToUpper().Replace(Delimiter, "") ? TrueText : ErrorPrefix;
                            values.Push(outcome);
                            pos++;
                            continue;
                        }
                    case 'c':
                        {
                            // Each operand keeps any delimiters of its own. Outside a formula cell
                            // the joined text is wrapped in Delimiter once more, so it stays
                            // quoted text for later operators.
                            string second = PopText(values);
                            string first = PopText(values);
                            if (isFormulaCell)
                                values.Push(first + second);
                            else
                                values.Push(Delimiter + first + second + Delimiter);
                            pos++;
                            continue;
                        }
                    case 'n':
                        {
                            // The literal is taken from the first prefix that matches, and each
                            // branch advances pos past the text it consumed.
                            pos++;
                            string literal = "";
                            if (formula.Substring(pos).StartsWith(RecordTableEnumerator.b("", 5)))
                            {
                                literal = RecordTableEnumerator.b("", 5);
                                pos += literal.Length;
                            }
                            else if (formula.Substring(pos).StartsWith(RecordTableEnumerator.b("", 5)))
                            {
                                literal = RecordTableEnumerator.b("", 5);
                                pos += literal.Length + 1;
                            }
                            else if (formula.Substring(pos).StartsWith(TrueText))
                            {
                                literal = TrueText;
                                pos += literal.Length;
                            }
                            else if (formula.Substring(pos).StartsWith(ErrorPrefix))
                            {
                                literal = ErrorPrefix;
                                pos += literal.Length;
                            }
                            else if (pos <= formula.Length - 3 && formula.Substring(pos, 3) == RecordTableEnumerator.b("", 5))
                            {
                                pos += 3;
                                literal = RecordTableEnumerator.b("", 5);
                            }
                            else
                            {
                                // When none of the prefixes match, the literal is a number with an
                                // optional sign, built in the same way as the numbers branch.
                                if (formula[pos] == 'u' || negative)
                                {
                                    literal = RecordTableEnumerator.b("", 5);
                                    if (negative)
                                        negative = false;
                                    else
                                        pos++;
                                }
                                while (pos < formula.Length && (char.IsDigit(formula[pos]) || formula[pos] == GetDecimalSeparator()))
                                {
                                    literal += formula[pos];
                                    pos++;
                                }
                                // With digits, "50%" becomes "0.5". With no digits, the top of the
                                // stack is divided by 100 if it is numeric. Otherwise the literal
                                // stays empty and an empty value is pushed.
                                if (pos < formula.Length && formula[pos] == '%')
                                {
                                    pos++;
                                    if (literal.Length != 0)
                                    {
                                        literal = (double.Parse(literal) / 100d).ToString();
                                    }
                                    else if (values.Count > 0)
                                    {
                                        object previous = values.Peek();
                                        double percent;
                                        if (double.TryParse(previous.ToString(), NumberStyles.Any, null, out percent))
                                        {
                                            values.Pop();
                                            literal = (percent / 100d).ToString();
                                        }
                                    }
                                }
                                else if (pos < formula.Length - 2 && formula[pos] == 'E' && (formula[pos + 1] == '+' || formula[pos + 1] == '-'))
                                {
                                    literal += formula.Substring(pos, 4);
                                    pos += 4;
                                }
                            }
                            values.Push(literal);
                            continue;
                        }
                    case '\u0084':
                        {
                            // Each side is reduced to a boolean text: empty becomes ErrorPrefix, a
                            // nonzero number becomes TrueText and zero becomes ErrorPrefix. The
                            // result is TrueText if either side matches TrueText, so "0","2" gives
                            // TrueText.
                            string right = PopText(values);
                            string left = PopText(values);
                            double number;
                            if (right.Length == 0)
                                right = ErrorPrefix;
                            else if (double.TryParse(right, NumberStyles.Any, null, out number))
                                right = number != 0d ? TrueText : ErrorPrefix;
                            if (left.Length == 0)
                                left = ErrorPrefix;
                            else if (double.TryParse(left, NumberStyles.Any, null, out number))
                                left = number != 0d ? TrueText : ErrorPrefix;
                            string outcome = right.ToUpper().Replace(Delimiter, "") == TrueText || left.ToUpper().Replace(Delimiter, "") == TrueText ? TrueText : ErrorPrefix;
                            values.Push(outcome);
                            pos++;
                            continue;
                        }
                    case '\u0085':
                        {
                            // Uses the same reduction as the previous case, but both sides must
                            // match TrueText.
                            string right = PopText(values);
                            string left = PopText(values);
                            double number;
                            if (right.Length == 0)
                                right = ErrorPrefix;
                            else if (double.TryParse(right, NumberStyles.Any, null, out number))
                                right = number != 0d ? TrueText : ErrorPrefix;
                            if (left.Length == 0)
                                left = ErrorPrefix;
                            else if (double.TryParse(left, NumberStyles.Any, null, out number))
                                left = number != 0d ? TrueText : ErrorPrefix;
                            string outcome = right.ToUpper().Replace(Delimiter, "") == TrueText && left.ToUpper().Replace(Delimiter, "") == TrueText ? TrueText : ErrorPrefix;
                            values.Push(outcome);
                            pos++;
                            continue;
                        }
                    case '\u0086':
                        {
                            string right = PopText(values);
                            string left = PopText(values);
                            double number;
                            if (right.Length == 0)
                                right = ErrorPrefix;
                            else if (double.TryParse(right, NumberStyles.Any, null, out number))
                                right = number != 0d ? TrueText : ErrorPrefix;
                            if (left.Length == 0)
                                left = ErrorPrefix;
                            else if (double.TryParse(left, NumberStyles.Any, null, out number))
                                left = number != 0d ? TrueText : ErrorPrefix;
                            // This is exclusive or: exactly one side must be true, so "1","1"
                            // gives ErrorPrefix and "0","1" gives TrueText.
                            bool rightTrue = right.ToUpper().Replace(Delimiter, "") == TrueText;
                            bool leftTrue = left.ToUpper().Replace(Delimiter, "") == TrueText;
                            string outcome = (rightTrue && !leftTrue) || (leftTrue && !rightTrue) ? TrueText : ErrorPrefix;
                            values.Push(outcome);
                            pos++;
                            continue;
                        }
                    case '\u008A':
                        {
                            // This single-operand negation gives TrueText only when the operand
                            // reduces to ErrorPrefix, so "0" and an empty value both give
                            // TrueText.
                            string operand = PopText(values);
                            double number;
                            if (operand.Length == 0)
                                operand = ErrorPrefix;
                            else if (double.TryParse(operand, NumberStyles.Any, null, out number))
                                operand = number != 0d ? TrueText : ErrorPrefix;
                            string outcome = operand.ToUpper().Replace(Delimiter, "") == ErrorPrefix ? TrueText : ErrorPrefix;
                            values.Push(outcome);
                            pos++;
                            continue;
                        }
                    default:
                        // Any other character is an invalid operator. The throw is handled by the
                        // outer catch, which returns the message as text unless one of its rethrow
                        // conditions holds.
                        RecursionDepth = 0;
                        throw new ArgumentException(ErrorMessages[InvalidOperatorErrorIndex]);
                }
            }

            // Under strictValidation, leftover values are accepted only if the formula begins and
            // ends with a separator and contains no InvalidMarker.
            if (strictValidation && values.Count > 1 && formula.Length > 1)
            {
                if (!formula.StartsWith("\u0092") || !formula.EndsWith("\u0092") || formula.IndexOf(InvalidMarker) > -1)
                {
                    RecursionDepth = 0;
                    return ErrorMessages[SyntaxErrorIndex];
                }
            }

            if (values.Count == 0)
                return "";

            // Values are popped from the top and prepended, so leftovers join in push order: the
            // stack "A","B" yields "AB". Popping stops once the text contains ErrorPrefix or
            // TrueText, so values below a boolean result are dropped: "1" under TrueText yields
            // just TrueText.
            string result = "";
            int remaining = values.Count;
            do
            {
                result = values.Pop().ToString() + result;
                remaining--;
            }
            while (remaining > 0 && !result.Contains(ErrorPrefix) && !result.Contains(TrueText));
            return result;
        }
        catch (Exception ex)
        {
            // The error is rethrown when its message contains the text at ArgumentErrorIndex, or
            // when propagateErrors is set and GetLastError() holds an error. In the second case
            // the stored error is thrown instead of the caught one.
            RecursionDepth = 0;
            if (ex.Message.IndexOf(ErrorMessages[ArgumentErrorIndex]) > -1 || (propagateErrors && GetLastError() != null))
            {
                if (propagateErrors && GetLastError() != null)
                    throw GetLastError();
                throw;
            }
            // A message containing the text at EmptyCollectionErrorIndex yields an empty result
            // instead of an error.
            if (ex.Message.IndexOf(ErrorMessages[EmptyCollectionErrorIndex]) > -1)
                return "";
            // When GetIsHidden() is true, the exception is stored in PendingException and
            // rethrown. Otherwise its message becomes the result text.
            if (GetIsHidden())
            {
                PendingException = ex;
                throw;
            }
            return ex.Message;
        }
        finally
        {
            // The decrement pairs with the increment at the top of the try. Error paths set the
            // counter to zero first, so the decrement would make it -1, which the clamp below
            // corrects.
            RecursionDepth--;
            if (RecursionDepth < 0)
                RecursionDepth = 0;
        }
    }
}

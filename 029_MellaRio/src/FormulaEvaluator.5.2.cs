/*
 * Evaluates a formula string whose tokens are in postfix order, using one value stack, and returns
 * what is left on the stack as text. When the evaluator is enabled and frozen, each
 * ExpressionPrefix segment is first replaced by the result of a handler from the name definitions.
 * The main scan pushes numbers, quoted text, true/false markers and resolved references, and
 * applies single-character operator codes to the top one or two values. Function-call segments
 * evaluate their arguments through recursive ParseFormula calls before invoking the named handler,
 * and PendingCount tracks that nesting against RecursionDepth. Failures are rethrown or returned
 * as message text, depending on ThrowOnError, GetIsLocked and which message matched.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// Returns the input unchanged when IsEmptyString accepts it. Otherwise it returns the joined
    /// stack values, an error message string, or an empty string, or it throws. Handler and
    /// evaluation errors are often returned as ordinary text, so a caller cannot tell a message
    /// from a value by the return type alone.
    /// </summary>
    public string ParseFormula(string A_0)
    {
        // This check comes before the try block, so PendingCount is neither incremented nor
        // decremented for empty input.
        if (IsEmptyString(A_0))
        {
            return A_0;
        }

        try
        {
            // The counter goes up on every entry, including the recursive argument evaluations
            // further down, and the finally block takes it back down. For example, with
            // RecursionDepth 3, the fourth nested call sees 4 > 3 and throws. That exception is
            // handled by this call's own catch block, which resets the counter.
            PendingCount++;
            if (PendingCount > RecursionDepth)
            {
                PendingCount = 0;
                throw new ArgumentException(ErrorMessages[levelLimit]);
            }

            // The non-generic Stack holds objects. Most pushes are strings, but the '%' branch
            // pushes a double, so every reader converts with ToString or through PopAsText and
            // EvaluateNumeric.
            Stack doubleStack = new Stack(GetDefaultIterationLimit());
            int j = 0;
            doubleStack.Clear();
            string sToken = "";

            // Expansion loop: j finds the next prefix from its current position, and
            // FindArgumentSeparator gives the separator's offset from that prefix. Everything from
            // the prefix through the separator is replaced by the handler's result. j is not
            // advanced after a splice, so the search resumes at the same index in the rewritten
            // string, and a prefix inside the result is expanded again.
            if (IsEnabled() && IsFrozen())
            {
                int nIndex2 = -1;
                do
                {
                    // The assignments inside the condition run left to right. If j is out of range
                    // or no prefix is found, nIndex2 keeps its last value, and the loop condition
                    // decides whether to stop.
                    if (j < A_0.Length && (j = A_0.IndexOf(ExpressionPrefix, j)) > -1 && (nIndex2 = FindArgumentSeparator(A_0.Substring(j))) > -1)
                    {
                        HandlerCallback xlsmod = (HandlerCallback)GetNameDefinitions()[""];
                        string str = "";
                        try
                        {
                            // Worked example: with the prefix at j = 5, a prefix length of 2 and
                            // the separator at offset 8, the handler receives Substring(7, 6).
                            // Characters 5 to 13 are then replaced, because the suffix starts at 5
                            // + 8 + 1 = 14.
                            str = xlsmod(A_0.Substring(j + ExpressionPrefix.Length, nIndex2 - ExpressionPrefix.Length));
                        }
                        catch (Exception e)
                        {
                            // When GetIsLocked is false, the handler failure is swallowed and str
                            // keeps its initial value, so the segment is still removed from the
                            // formula.
                            if (GetIsLocked())
                            {
                                LastError = e;
                                throw e;
                            }
                        }

                        NormalizeToken(ref str);
                        string suffix = "";
                        // The guard keeps the Substring start index inside the string when the
                        // separator is the last character.
                        if (j + nIndex2 + 1 < A_0.Length)
                            suffix = A_0.Substring(j + nIndex2 + 1);
                        A_0 = A_0.Substring(0, j) + str + suffix;
                    }
                }
                while (A_0.Contains(ExpressionPrefix) && nIndex2 > -1);
            }

            // Main scan: j restarts at 0 over the formula as it stands after any expansion.
            j = 0;
            while (j < A_0.Length)
            {
                // Characters with code 146 are skipped here. The same character joins evaluated
                // arguments further down and is tested in the function-call and final-validation
                // checks.
                if (A_0[j] == (char)146)
                {
                    j++;
                    continue;
                }

                // A 'u' sets bEven for the item that follows. A following reference has its
                // numeric value negated, while the number branch only clears the flag. A code-146
                // character directly after the 'u' is skipped as well.
                bool bEven = A_0[j] == 'u';
                if (bEven)
                {
                    j++;
                    // When 'u' is the last character, continue re-tests the while condition and
                    // ends the scan.
                    if (j >= A_0.Length)
                        continue;
                    if (A_0[j] == (char)146)
                    {
                        j++;
                        if (j >= A_0.Length)
                            continue;
                    }
                }

                // '%' rescales the top value in place when it parses as a number, for example 50
                // becomes 0.5. A non-numeric top value is left unchanged. On an empty stack the
                // character falls through to the later checks.
                if (A_0[j] == '%' && doubleStack.Count > 0)
                {
                    object oDouble = doubleStack.Peek();
                    double fTemp2;
                    if (double.TryParse(oDouble.ToString(), NumberStyles.Any, null, out fTemp2))
                    {
                        doubleStack.Pop();
                        doubleStack.Push(fTemp2 / 100);
                    }
                    j++;
                    continue;
                }

                // Text from one '!' through the next '!' is gathered into sToken, delimiters
                // included, and ReadReference later receives it by ref. There is no continue after
                // the closing '!', so the character after it is examined in this same pass. An
                // unclosed run ends the scan.
                if (A_0[j] == '!')
                {
                    char cAt = A_0[j];
                    sToken = cAt.ToString();
                    j++;
                    while (j < A_0.Length && A_0[j] != '!')
                    {
                        sToken = sToken + A_0[j];
                        j++;
                    }
                    if (j >= A_0.Length)
                        continue;
                    sToken = sToken + A_0[j];
                    j++;
                }

                // The true and false markers are tested before the uppercase check below, so a
                // marker starting with a capital letter is pushed as a marker rather than read as
                // a reference.
                if (A_0.Substring(j).StartsWith(trueText))
                {
                    doubleStack.Push(trueText);
                    j = j + trueText.Length;
                    continue;
                }
                if (A_0.Substring(j).StartsWith(falseText))
                {
                    doubleStack.Push(falseText);
                    j += falseText.Length;
                    continue;
                }
                // Only the first character of Delimiter is used to find the opening and closing
                // positions, but the whole Delimiter is appended to the pushed text. The final j++
                // steps over the closing character. If the text is unterminated, it steps past the
                // end.
                if (A_0[j] == Delimiter[0])
                {
                    string sText = A_0[j].ToString();
                    j++;
                    while (j < A_0.Length && A_0[j] != Delimiter[0])
                    {
                        sText = sText + A_0[j];
                        j++;
                    }
                    doubleStack.Push(sText + Delimiter);
                    j++;
                    continue;
                }
                // ReadReference advances j and may rewrite A_0 through its ref parameters.
                // ResolveSheetReference turns the read text into the value that is pushed.
                if (char.IsUpper(A_0[j]))
                {
                    string sRef = ReadReference(ref A_0, ref j, ref sToken);
                    if (bEven)
                    {
                        sRef = ResolveSheetReference(sRef);
                        double fVal;
                        // Unlike the other numeric checks, this TryParse uses the default number
                        // styles, so a value that NumberStyles.Any would accept may be pushed
                        // unnegated.
                        if (double.TryParse(sRef, out fVal))
                        {
                            fVal = -fVal;
                            doubleStack.Push(fVal.ToString());
                        }
                        else
                        {
                            doubleStack.Push(sRef);
                        }
                    }
                    else
                    {
                        doubleStack.Push(ResolveSheetReference(sRef));
                    }
                    continue;
                }

                // 'q' begins a function call. The name lies between the 'q' and the first
                // OpenParenReplacement after it, and nIndex > 0 requires a name of at least one
                // character. ExpandParenthesized runs first, so every later index refers to the
                // rewritten string.
                if (A_0[j] == 'q')
                {
                    A_0 = ExpandParenthesized(A_0);
                    int nIndex = A_0.Substring(j + 1).IndexOf(OpenParenReplacement);
                    if (nIndex > 0)
                    {
                        int nDepthOfOpenBracket = 0;
                        bool bContainsOpenBracket = false;
                        // nIndex2 is the index just after the open marker: the marker itself sits
                        // at j + 1 + nIndex.
                        int nIndex2 = nIndex + j + 2;
                        int i = nIndex2;
                        // SeparatorChar works as the closing marker here. A nested
                        // OpenParenReplacement raises the depth, each separator lowers it, and the
                        // scan stops at the first separator reached at depth zero or below. The
                        // separator test comes first, so that stop takes priority.
                        for (; i < A_0.Length; i++)
                        {
                            if (A_0[i] == SeparatorChar && nDepthOfOpenBracket <= 0)
                                break;
                            if (A_0[i] == OpenParenReplacement)
                            {
                                nDepthOfOpenBracket++;
                                bContainsOpenBracket = true;
                            }
                            else if (A_0[i] == SeparatorChar)
                            {
                                nDepthOfOpenBracket--;
                            }
                        }

                        // Arguments are re-evaluated only when a nested open marker was seen. The
                        // argument text leaves out the two characters before the stopping
                        // separator, and those characters are kept when the rebuilt arguments are
                        // spliced back in.
                        if (bContainsOpenBracket)
                        {
                            string sValue = A_0.Substring(nIndex2, i - nIndex2 - 2);
                            string sTemp_s = "";
                            string[] arrIndex = SplitArguments(sValue);
                            foreach (string sIndex in arrIndex)
                            {
                                if (sTemp_s.Length > 0)
                                    sTemp_s += (char)146;
                                // When FindLastRowSeparator returns a position after the start,
                                // the text before it is kept verbatim and only the rest is
                                // evaluated. Otherwise the whole argument is evaluated. Each
                                // recursive call raises PendingCount.
                                int nLast = FindLastRowSeparator(sIndex);
                                if (nLast > 0)
                                    sTemp_s = sTemp_s + sIndex.Substring(0, nLast) + ParseFormula(sIndex.Substring(nLast));
                                else
                                    sTemp_s += ParseFormula(sIndex);
                            }

                            A_0 = A_0.Substring(0, nIndex2) + sTemp_s + A_0.Substring(i - 2);
                        }

                        string sFunction = A_0.Substring(j + 1, nIndex);
                        // These returns happen inside the try block, so the finally block still
                        // decrements PendingCount.
                        if (sFunction == ((char)146).ToString() && IgnoreBlanks)
                        {
                            return ErrorMessages[CurrentErrorIndex];
                        }

                        // An unknown function name produces an error message string instead of an
                        // exception.
                        if (GetNameDefinitions()[sFunction] == null)
                        {
                            return ErrorMessages[columnLimit];
                        }

                        // nTempIndex2 is the offset of the first SeparatorChar, counted from the
                        // open marker. Worked example: with j = 0 and the name "AB", the open
                        // marker is at 3 and nIndex is 2. A separator at index 7 gives nTempIndex2
                        // = 4, and the handler receives Substring(4, 3). j then moves to 0 + 4 + 2
                        // + 2 = 8, just past the separator.
                        int nTempIndex2 = A_0.Substring(j + nIndex + 1).IndexOf(SeparatorChar);
                        string sRightStr = A_0.Substring(j + nIndex + 2, nTempIndex2 - 1);
                        try
                        {
                            HandlerCallback del = (HandlerCallback)GetNameDefinitions()[sFunction];
                            string sRs = del(sRightStr);
                            doubleStack.Push(sRs);
                        }
                        catch (Exception e)
                        {
                            // With ThrowOnError the exception is recorded and rethrown to the
                            // outer catch. Otherwise its message becomes this call's whole result,
                            // and any values already on the stack are discarded.
                            if (ThrowOnError)
                            {
                                LastError = e;
                                throw e;
                            }
                            return e.Message;
                        }

                        j = j + nTempIndex2 + nIndex + 2;
                        continue;
                    }

                    // When no name precedes an open marker but the rewritten formula starts with
                    // code 146, the scan restarts from index 0 of the rewritten string. Any other
                    // case returns the defaultColumn message.
                    if (A_0[0] == (char)146)
                    {
                        j = 0;
                        continue;
                    }

                    return ErrorMessages[defaultColumn];
                }

                // A number is either a reference value, when an uppercase letter follows, or a run
                // of digits and GetDecimalSeparator characters. Either way it is pushed as a
                // string and is not parsed here. A 'u' reached without bEven set is stepped over.
                if (char.IsDigit(A_0[j]) || A_0[j] == 'u')
                {
                    string sNumber = "";
                    if (A_0[j] == 'u' || bEven)
                    {
                        sNumber = "";
                        if (bEven)
                            bEven = false;
                        else
                            j++;
                    }

                    if (j < A_0.Length && char.IsUpper(A_0[j]))
                    {
                        sNumber += ResolveSheetReference(ReadReference(ref A_0, ref j, ref sToken));
                    }
                    else
                    {
                        while (j < A_0.Length && (char.IsDigit(A_0[j]) || A_0[j] == GetDecimalSeparator()))
                        {
                            sNumber = sNumber + A_0[j];
                            j++;
                        }
                    }
                    doubleStack.Push(sNumber);
                    continue;
                }

                // The remaining characters are operator codes. For the binary arithmetic cases,
                // the first EvaluateNumeric call yields the right operand (the top of the stack)
                // and the second yields the left one. For example, with "7" pushed before "2", 's'
                // pushes 5.
                switch (A_0[j])
                {
                    case '#':
                        {
                            // Skips the '#' and the next three characters, then pushes an empty
                            // string.
                            j += 4;
                            doubleStack.Push("");
                            break;
                        }
                    case 'a':
                        {
                            double fVal01 = EvaluateNumeric(doubleStack);
                            double fVal02 = EvaluateNumeric(doubleStack);
                            doubleStack.Push((fVal02 + fVal01).ToString());
                            j++;
                            break;
                        }
                    case 's':
                        {
                            double fVal03 = EvaluateNumeric(doubleStack);
                            double fVal04 = EvaluateNumeric(doubleStack);
                            doubleStack.Push((fVal04 - fVal03).ToString());
                            j++;
                            break;
                        }
                    case 'm':
                        {
                            double fVal05 = EvaluateNumeric(doubleStack);
                            double fVal06 = EvaluateNumeric(doubleStack);
                            doubleStack.Push((fVal06 * fVal05).ToString());
                            j++;
                            break;
                        }
                    case 'd':
                        {
                            double fVal07 = EvaluateNumeric(doubleStack);
                            double fVal08 = EvaluateNumeric(doubleStack);
                            doubleStack.Push((fVal08 / fVal07).ToString());
                            j++;
                            break;
                        }
                    case 't':
                        {
                            double fVal09 = EvaluateNumeric(doubleStack);
                            double fVal10 = EvaluateNumeric(doubleStack);
                            // Scales the left operand by a power of ten taken from the right one:
                            // 3 then 2 gives 300. The 'v' case below uses the negative exponent,
                            // so 300 then 2 gives 3.
                            doubleStack.Push((fVal10 * Math.Pow(10, fVal09)).ToString());
                            j++;
                            break;
                        }
                    case 'v':
                        {
                            double fVal11 = EvaluateNumeric(doubleStack);
                            double fVal12 = EvaluateNumeric(doubleStack);
                            doubleStack.Push((fVal12 * Math.Pow(10, -fVal11)).ToString());
                            j++;
                            break;
                        }
                    case '~':
                        {
                            double fVal13 = EvaluateNumeric(doubleStack);
                            double fVal14 = EvaluateNumeric(doubleStack);
                            doubleStack.Push(Math.Pow(fVal14, fVal13).ToString());
                            j++;
                            break;
                        }
                    case 'n':
                        {
                            // Steps past the code character before the literal that follows it is
                            // read.
                            j++;
                            string sNumber2 = "";
                            if (A_0.Substring(j).StartsWith(""))
                            {
                                sNumber2 = "";
                                j += sNumber2.Length;
                            }
                            else if (A_0.Substring(j).StartsWith(""))
                            {
                                sNumber2 = "";
                                j += sNumber2.Length + 1;
                            }
                            else if (A_0.Substring(j).StartsWith(trueText))
                            {
                                sNumber2 = trueText;
                                j += sNumber2.Length;
                            }
                            else if (A_0.Substring(j).StartsWith(falseText))
                            {
                                sNumber2 = falseText;
                                j += sNumber2.Length;
                            }
                            else if (j <= A_0.Length - 3 && A_0.Substring(j, 3) == "")
                            {
                                j += 3;
                                sNumber2 = "";
                            }
                            else
                            {
                                if (A_0[j] == 'u' || bEven)
                                {
                                    sNumber2 = "";
                                    if (bEven)
                                        bEven = false;
                                    else
                                        j++;
                                }

                                while (j < A_0.Length && (char.IsDigit(A_0[j]) || A_0[j] == GetDecimalSeparator()))
                                {
                                    sNumber2 = sNumber2 + A_0[j];
                                    j++;
                                }

                                if (j < A_0.Length && A_0[j] == '%')
                                {
                                    j++;
                                    if (sNumber2.Length != 0)
                                    {
                                        sNumber2 = (double.Parse(sNumber2) / 100).ToString();
                                    }
                                    else if (doubleStack.Count > 0)
                                    {
                                        object oDouble = doubleStack.Peek();
                                        double fTemp3;
                                        if (double.TryParse(oDouble.ToString(), NumberStyles.Any, null, out fTemp3))
                                        {
                                            doubleStack.Pop();
                                            sNumber2 = (fTemp3 / 100).ToString();
                                        }
                                    }
                                }
                                else if (j < A_0.Length - 2 && A_0[j] == 'E' && (A_0[j + 1] == '+' || A_0[j + 1] == '-'))
                                {
                                    sNumber2 += A_0.Substring(j, 4);
                                    j += 4;
                                }
                            }

                            doubleStack.Push(sNumber2);
                            break;
                        }
                    case 'l':
                        {
                            // The comparison cases pop the right operand first. When both sides
                            // parse with NumberStyles.Any they are compared as numbers, so "10" is
                            // not less than "9". Otherwise both are upper-cased, stripped of
                            // Delimiter and compared with culture-sensitive CompareTo.
                            string sRight = PopAsText(doubleStack);
                            string sLeft = PopAsText(doubleStack);
                            if (sRight.Length == 0)
                                sRight = "";
                            if (sLeft.Length == 0)
                                sLeft = "";
                            double fRight, fLeft;
                            string sOut;
                            if (double.TryParse(sRight, NumberStyles.Any, null, out fRight) && double.TryParse(sLeft, NumberStyles.Any, null, out fLeft))
                                sOut = fLeft < fRight ? trueText : falseText;
                            else
                                sOut = sLeft.ToUpper().Replace(Delimiter, "").CompareTo(sRight.ToUpper().Replace(Delimiter, "")) < 0 ? trueText : falseText;
                            doubleStack.Push(sOut);
                            j++;
                            break;
                        }
                    case 'g':
                        {
                            string sRight = PopAsText(doubleStack);
                            string sLeft = PopAsText(doubleStack);
                            if (sRight.Length == 0)
                                sRight = "";
                            if (sLeft.Length == 0)
                                sLeft = "";
                            double fRight, fLeft;
                            string sOut;
                            if (double.TryParse(sRight, NumberStyles.Any, null, out fRight) && double.TryParse(sLeft, NumberStyles.Any, null, out fLeft))
                                sOut = fLeft > fRight ? trueText : falseText;
                            else
                                sOut = sLeft.ToUpper().Replace(Delimiter, "").CompareTo(sRight.ToUpper().Replace(Delimiter, "")) > 0 ? trueText : falseText;
                            doubleStack.Push(sOut);
                            j++;
                            break;
                        }
                    case 'e':
                        {
                            string sRight = PopAsText(doubleStack);
                            string sLeft = PopAsText(doubleStack);
                            if (sRight.Length == 0)
                                sRight = "";
                            if (sLeft.Length == 0)
                                sLeft = "";
                            double fRight, fLeft;
                            string sOut;
                            // Equality compares numbers numerically, so "1.0" equals "1".
                            // Otherwise, if either side appears in headerItems, or starts with '#'
                            // and appears in Headers(), the result is an empty string rather than
                            // a true or false marker. Failing both, the upper-cased text without
                            // delimiters is compared.
                            if (double.TryParse(sRight, NumberStyles.Any, null, out fRight) && double.TryParse(sLeft, NumberStyles.Any, null, out fLeft))
                                sOut = fLeft == fRight ? trueText : falseText;
                            else if ((sRight.Length > 0 && sRight[0] == '#' && Headers().IndexOf(sRight) > -1)
                                || (sLeft.Length > 0 && sLeft[0] == '#' && Headers().IndexOf(sLeft) > -1)
                                || (sRight.Length > 0 && headerItems.IndexOf(sRight) > -1)
                                || (sLeft.Length > 0 && headerItems.IndexOf(sLeft) > -1))
                                sOut = "";
                            else
                                sOut = sRight.ToUpper().Replace(Delimiter, "") == sLeft.ToUpper().Replace(Delimiter, "") ? trueText : falseText;
                            doubleStack.Push(sOut);
                            j++;
                            break;
                        }
                    case 'k':
                        {
                            string sRight = PopAsText(doubleStack);
                            string sLeft = PopAsText(doubleStack);
                            if (sRight.Length == 0)
                                sRight = "";
                            if (sLeft.Length == 0)
                                sLeft = "";
                            double fRight, fLeft;
                            string sOut;
                            if (double.TryParse(sRight, NumberStyles.Any, null, out fRight) && double.TryParse(sLeft, NumberStyles.Any, null, out fLeft))
                                sOut = fLeft <= fRight ? trueText : falseText;
                            else
                                sOut = sLeft.ToUpper().Replace(Delimiter, "").CompareTo(sRight.ToUpper().Replace(Delimiter, "")) <= 0 ? trueText : falseText;
                            doubleStack.Push(sOut);
                            j++;
                            break;
                        }
                    case 'j':
                        {
                            string sRight = PopAsText(doubleStack);
                            string sLeft = PopAsText(doubleStack);
                            if (sRight.Length == 0)
                                sRight = "";
                            if (sLeft.Length == 0)
                                sLeft = "";
                            double fRight, fLeft;
                            string sOut;
                            if (double.TryParse(sRight, NumberStyles.Any, null, out fRight) && double.TryParse(sLeft, NumberStyles.Any, null, out fLeft))
                                sOut = fLeft >= fRight ? trueText : falseText;
                            else
                                sOut = sLeft.ToUpper().Replace(Delimiter, "").CompareTo(sRight.ToUpper().Replace(Delimiter, "")) >= 0 ? trueText : falseText;
                            doubleStack.Push(sOut);
                            j++;
                            break;
                        }
                    case 'o':
                        {
                            string sRight = PopAsText(doubleStack);
                            string sLeft = PopAsText(doubleStack);
                            if (sRight.Length == 0)
                                sRight = "";
                            if (sLeft.Length == 0)
                                sLeft = "";
                            double fRight, fLeft;
                            string sOut;
                            if (double.TryParse(sRight, NumberStyles.Any, null, out fRight) && double.TryParse(sLeft, NumberStyles.Any, null, out fLeft))
                                sOut = fLeft != fRight ? trueText : falseText;
                            else
                                sOut = sRight.ToUpper().Replace(Delimiter, "") != sLeft.ToUpper().Replace(Delimiter, "") ? trueText : falseText;
                            doubleStack.Push(sOut);
                            j++;
                            break;
                        }
                    case 'c':
                        {
                            string sSecond = PopAsText(doubleStack);
                            string sFirst = PopAsText(doubleStack);
                            // Concatenation joins the operands in push order. The joined text is
                            // wrapped in Delimiter only when IsNumeric is false. Operands keep any
                            // delimiters they already carry.
                            if (IsNumeric)
                                doubleStack.Push(sFirst + sSecond);
                            else
                                doubleStack.Push(Delimiter + sFirst + sSecond + Delimiter);
                            j++;
                            break;
                        }
                    case '\u0084':
                        {
                            string sSecond = PopAsText(doubleStack);
                            string sFirst = PopAsText(doubleStack);
                            double fTest;
                            // The logical cases coerce each operand the same way: an empty string
                            // or a number equal to 0 becomes falseText, and any other number
                            // becomes trueText. Other text is upper-cased and stripped of
                            // Delimiter before being compared with trueText. With "0" and "2",
                            // this case gives true, the next gives false, and the one after that
                            // gives true.
                            if (sSecond.Length == 0)
                                sSecond = falseText;
                            else if (double.TryParse(sSecond, NumberStyles.Any, null, out fTest))
                                sSecond = fTest != 0 ? trueText : falseText;
                            if (sFirst.Length == 0)
                                sFirst = falseText;
                            else if (double.TryParse(sFirst, NumberStyles.Any, null, out fTest))
                                sFirst = fTest != 0 ? trueText : falseText;
                            string sOut = (sSecond.ToUpper().Replace(Delimiter, "") == trueText || sFirst.ToUpper().Replace(Delimiter, "") == trueText) ? trueText : falseText;
                            doubleStack.Push(sOut);
                            j++;
                            break;
                        }
                    case '\u0085':
                        {
                            string sSecond = PopAsText(doubleStack);
                            string sFirst = PopAsText(doubleStack);
                            double fTest;
                            if (sSecond.Length == 0)
                                sSecond = falseText;
                            else if (double.TryParse(sSecond, NumberStyles.Any, null, out fTest))
                                sSecond = fTest != 0 ? trueText : falseText;
                            if (sFirst.Length == 0)
                                sFirst = falseText;
                            else if (double.TryParse(sFirst, NumberStyles.Any, null, out fTest))
                                sFirst = fTest != 0 ? trueText : falseText;
                            string sOut = (sSecond.ToUpper().Replace(Delimiter, "") == trueText && sFirst.ToUpper().Replace(Delimiter, "") == trueText) ? trueText : falseText;
                            doubleStack.Push(sOut);
                            j++;
                            break;
                        }
                    case '\u0086':
                        {
                            string sSecond = PopAsText(doubleStack);
                            string sFirst = PopAsText(doubleStack);
                            double fTest;
                            if (sSecond.Length == 0)
                                sSecond = falseText;
                            else if (double.TryParse(sSecond, NumberStyles.Any, null, out fTest))
                                sSecond = fTest != 0 ? trueText : falseText;
                            if (sFirst.Length == 0)
                                sFirst = falseText;
                            else if (double.TryParse(sFirst, NumberStyles.Any, null, out fTest))
                                sFirst = fTest != 0 ? trueText : falseText;
                            string sOut = (sSecond.ToUpper().Replace(Delimiter, "") == trueText) != (sFirst.ToUpper().Replace(Delimiter, "") == trueText) ? trueText : falseText;
                            doubleStack.Push(sOut);
                            j++;
                            break;
                        }
                    case '\u008A':
                        {
                            string sOperand = PopAsText(doubleStack);
                            double fTest;
                            if (sOperand.Length == 0)
                                sOperand = falseText;
                            else if (double.TryParse(sOperand, NumberStyles.Any, null, out fTest))
                                sOperand = fTest != 0 ? trueText : falseText;
                            // Returns trueText only when the coerced operand matches falseText, so
                            // "0" or an empty operand gives trueText.
                            string sOut = sOperand.ToUpper().Replace(Delimiter, "") == falseText ? trueText : falseText;
                            doubleStack.Push(sOut);
                            j++;
                            break;
                        }
                    default:
                        // An unrecognised character resets the counter and throws. The catch below
                        // usually turns that exception into a returned message.
                        PendingCount = 0;
                        throw new ArgumentException(ErrorMessages[precisionLimit]);
                }
            }

            // When dirtyState is set and several values remain, the formula must start and end
            // with code 146 and contain no separatorPair. Otherwise the defaultColumn message is
            // returned.
            if (dirtyState && doubleStack.Count > 1 && A_0.Length > 1)
            {
                if (!A_0.StartsWith(((char)146).ToString()) || !A_0.EndsWith(((char)146).ToString()) || A_0.IndexOf(separatorPair) > -1)
                {
                    PendingCount = 0;
                    return ErrorMessages[defaultColumn];
                }
            }

            if (doubleStack.Count == 0)
            {
                return "";
            }

            // Values are popped from the top and prepended, so they are joined in push order: "1"
            // under "2" gives "12". Joining stops early once the accumulated text contains either
            // marker, so a marker on top is returned alone and the values beneath it are dropped.
            string sValues = "";
            int nStackCount = doubleStack.Count;
            do
            {
                sValues = doubleStack.Pop().ToString() + sValues;
                nStackCount--;
            }
            while (nStackCount > 0 && !sValues.Contains(falseText) && !sValues.Contains(trueText));
            return sValues;
        }
        catch (Exception eArcMath)
        {
            // Resetting to zero here, before the finally block's decrement, is why that decrement
            // clamps at zero.
            PendingCount = 0;
            // A message containing the ErrorMessageIndex text is always rethrown. The recorded
            // LastError is preferred when ThrowOnError is set and one exists.
            if (eArcMath.Message.IndexOf(ErrorMessages[ErrorMessageIndex]) > -1)
            {
                if (ThrowOnError && GetLastError() != null)
                    throw GetLastError();
                throw eArcMath;
            }
            if (ThrowOnError && GetLastError() != null)
            {
                throw GetLastError();
            }
            // A message containing the lastColumn text is turned into an empty result instead of
            // an error.
            if (eArcMath.Message.IndexOf(ErrorMessages[lastColumn]) > -1)
            {
                return "";
            }
            if (GetIsLocked())
            {
                LastError = eArcMath;
                throw eArcMath;
            }
            // In every remaining case the exception text is returned as the formula's value. A
            // failure inside a nested argument evaluation therefore ends up spliced into the
            // parent call's argument list as text.
            return eArcMath.Message;
        }
        finally
        {
            // Decrements once per entry into the try block. The clamp matters after paths that
            // already set the counter to 0: for example, the depth-limit throw leaves it at 0 and
            // this line would otherwise make it -1.
            PendingCount--;
            if (PendingCount < 0)
                PendingCount = 0;
        }
    }
}

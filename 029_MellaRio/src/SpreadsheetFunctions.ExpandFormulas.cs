/*
 * Evaluates a formula that has already been rewritten into a postfix string of single-character
 * operator codes, literals and cell references, and returns the result as text. ExpandFormulas may
 * first replace marked spans through a transform from NameTable(), then walks the string left to
 * right, pushing operands onto a Stack and letting each operator code take its operands off and
 * push one result. Function calls marked with 'q' are looked up by name in NameTable() and invoked
 * as StringTransform delegates, with nested arguments expanded by recursive calls to
 * ExpandFormulas. The field afov is shared by those recursive calls as a depth counter checked
 * against cacheSize, and the error paths reset it to zero. ToLogicalText turns operands into
 * TrueText or FalseText for the logical operators.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class SpreadsheetFunctions : IDisposable
{
    /// <summary>
    /// Returns the evaluated text; several failures come back as an afpl entry or an exception
    /// message instead of being thrown. Operands stay strings on the stack and are parsed as double
    /// only when an operator needs them, so text, booleans and numbers all share the same stack.
    /// </summary>
    public string ExpandFormulas(string formula)
    {
        // Blank input, as judged by IsBlank, is returned unchanged before afov is touched.
        if (IsBlank(formula))
        {
            return formula;
        }

        try
        {
            // Each call adds one to afov on entry and the finally block takes it off again, so
            // afov tracks how deep the recursion through function arguments has gone.
            afov++;
            // Once the depth passes cacheSize the counter is reset and an ArgumentException
            // carrying afpl[RowCountLimit] is thrown; the outer catch below decides whether that
            // is rethrown or returned as text.
            if (afov > cacheSize)
            {
                afov = 0;
                throw new ArgumentException(afpl[RowCountLimit]);
            }

            // The initial capacity comes from DefaultPrecision(); the stack still grows past it as
            // needed.
            Stack stack = new Stack(DefaultPrecision());
            int index = 0;
            stack.Clear();
            // Holds the last sheet qualifier read between two '!' characters; ReadToken receives
            // it by ref, so a following reference can use it.
            string sheetPrefix = "";

            // Pre-pass run only when both IsBusy() and IsCaseSensitive() hold: each span starting
            // with afrs is replaced in place by the output of a transform from NameTable() before
            // the postfix walk begins.
            if (IsBusy() && IsCaseSensitive())
            {
                // end starts at -1 and the loop repeats while afrs is still present and the last
                // FindTokenEnd call found an end, so an unterminated span ends the pass and leaves
                // its text in place.
                int end = -1;
                do
                {
                    // The search resumes at the start of the last replacement rather than after
                    // it, so text produced by a transform is scanned again for afrs.
                    if (index < formula.Length && (index = formula.IndexOf(afrs, index)) > -1)
                    {
                        // FindTokenEnd measures from the marker, so end is relative to index. With
                        // afrs two characters long, index 5 and end 8, the transform gets the six
                        // characters from 7 to 12, character 13 is dropped, and the formula
                        // resumes at 14.
                        end = FindTokenEnd(formula.Substring(index));
                        if (end > -1)
                        {
                            StringTransform transform = (StringTransform)NameTable()[""];
                            string replacement = "";
                            try
                            {
                                replacement = transform(formula.Substring(index + afrs.Length, end - afrs.Length));
                            }
                            catch (Exception ex)
                            {
                                // A failing transform is rethrown only when AllowBlanks() holds;
                                // otherwise replacement keeps its initial value and that is
                                // spliced in place of the span.
                                if (AllowBlanks())
                                {
                                    lastError = ex;
                                    throw ex;
                                }
                            }
                            // NormalizeLiteral may rewrite the transform result through its ref
                            // parameter before it is spliced in.
                            NormalizeLiteral(ref replacement);
                            string rest = "";
                            // When the span ends at the last character there is no tail, so rest
                            // stays at its initial value instead of calling Substring past the
                            // end.
                            if (index + end + 1 < formula.Length)
                            {
                                rest = formula.Substring(index + end + 1);
                            }
                            formula = formula.Substring(0, index) + replacement + rest;
                        }
                    }
                }
                while (formula.Contains(afrs) && end > -1);
            }

            // Main postfix walk. Most branches advance index and continue; the '!' branch instead
            // falls through, so the token after a sheet qualifier is handled in the same pass.
            index = 0;
            while (index < formula.Length)
            {
                if (formula[index] == '\u0092')
                {
                    index++;
                    continue;
                }

                bool negate = formula[index] == 'u';
                if (negate)
                {
                    index++;
                    if (index >= formula.Length)
                    {
                        continue;
                    }
                    if (formula[index] == '\u0092')
                    {
                        index++;
                    }
                    if (index >= formula.Length)
                    {
                        continue;
                    }
                }

                // A '%' code scales the top operand in place, so a top of "50" becomes 0.5. If the
                // top does not parse as a number it is left untouched, and the '%' is consumed
                // either way.
                if (formula[index] == '%' && stack.Count > 0)
                {
                    double percent;
                    if (double.TryParse(stack.Peek().ToString(), NumberStyles.Any, null, out percent))
                    {
                        stack.Pop();
                        stack.Push(percent / 100d);
                    }
                    index++;
                    continue;
                }

                // Collects a qualifier such as "!Sheet1!" including both '!' marks, then falls
                // through without continue so the reference that follows is read in this same pass
                // with the new prefix. An unclosed qualifier runs to the end and ends the walk.
                if (formula[index] == '!')
                {
                    sheetPrefix = formula[index].ToString();
                    index++;
                    while (index < formula.Length && formula[index] != '!')
                    {
                        sheetPrefix += formula[index];
                        index++;
                    }
                    if (index >= formula.Length)
                    {
                        continue;
                    }
                    sheetPrefix += formula[index];
                    index++;
                }

                // TrueText and FalseText literals are pushed as they stand, so comparison and
                // logical results can later be matched against them by plain string equality.
                if (formula.Substring(index).StartsWith(TrueText))
                {
                    stack.Push(TrueText);
                    index += TrueText.Length;
                    continue;
                }

                if (formula.Substring(index).StartsWith(FalseText))
                {
                    stack.Push(FalseText);
                    index += FalseText.Length;
                    continue;
                }

                // A string literal opened by afsh[0] is read up to the next afsh[0]. The opening
                // character and the body are pushed with afsh appended, and index then steps over
                // the closing character; an unclosed literal runs to the end of the formula.
                if (formula[index] == afsh[0])
                {
                    string text = formula[index].ToString();
                    index++;
                    while (index < formula.Length && formula[index] != afsh[0])
                    {
                        text += formula[index];
                        index++;
                    }
                    stack.Push(text + afsh);
                    index++;
                    continue;
                }

                // An upper-case letter starts a reference read by ReadToken, which advances index
                // and may rewrite formula through its ref parameters. ResolveFormula turns it into
                // a value; under a 'u' prefix a numeric value is negated, so "4" becomes "-4",
                // while a non-numeric value is pushed without a sign.
                if (char.IsUpper(formula[index]))
                {
                    string token = ReadToken(ref formula, ref index, ref sheetPrefix);
                    if (negate)
                    {
                        token = ResolveFormula(token);
                        double numeric;
                        if (double.TryParse(token, out numeric))
                        {
                            numeric = -numeric;
                            stack.Push(numeric.ToString());
                        }
                        else
                        {
                            stack.Push(token);
                        }
                    }
                    else
                    {
                        stack.Push(ResolveFormula(token));
                    }
                    continue;
                }

                // 'q' starts a function call laid out as q, the name, afrr, the arguments and
                // CloseBracketReplacement. ExpandBracketedReferences may rewrite the formula
                // first, and index still points at the 'q' afterwards.
                if (formula[index] == 'q')
                {
                    formula = ExpandBracketedReferences(formula);
                    int nameLength = formula.Substring(index + 1).IndexOf(afrr);
                    if (nameLength > 0)
                    {
                        // Finds the CloseBracketReplacement that closes this call by counting each
                        // afrr opening as one level of depth; nested becomes true if any inner
                        // call opens inside the argument list.
                        int depth = 0;
                        bool nested = false;
                        int argumentsStart = nameLength + index + 2;
                        int position = argumentsStart;
                        while (position < formula.Length)
                        {
                            if (formula[position] == CloseBracketReplacement && depth <= 0)
                            {
                                break;
                            }
                            if (formula[position] == afrr)
                            {
                                depth++;
                                nested = true;
                            }
                            else if (formula[position] == CloseBracketReplacement)
                            {
                                depth--;
                            }
                            position++;
                        }

                        // When the arguments hold inner calls, each argument from
                        // SplitDelimitedText is expanded by a recursive ExpandFormulas call, only
                        // from LastUnquotedIndex on when that index is positive. The results
                        // replace the argument text, so the call below sees inner values that are
                        // already evaluated.
                        if (nested)
                        {
                            string arguments = formula.Substring(argumentsStart, position - argumentsStart - 2);
                            string expanded = "";
                            foreach (string argument in SplitDelimitedText(arguments))
                            {
                                if (expanded.Length > 0)
                                {
                                    expanded += "";
                                }
                                int split = LastUnquotedIndex(argument);
                                if (split > 0)
                                {
                                    expanded = expanded + argument.Substring(0, split) + ExpandFormulas(argument.Substring(split));
                                }
                                else
                                {
                                    expanded += ExpandFormulas(argument);
                                }
                            }
                            // The formula is rebuilt from the head, the expanded arguments and the
                            // tail from position - 2, so the two characters just before the
                            // closing position are kept and later offsets are taken from the
                            // rewritten string.
                            formula = formula.Substring(0, argumentsStart) + expanded + formula.Substring(position - 2);
                        }

                        // The name is the text between 'q' and afrr. An empty name returns
                        // afpl[afoa] when SkipEmptyCells is set, and a name with no NameTable()
                        // entry returns afpl[LineCount]; both end the whole evaluation, not just
                        // this call.
                        string name = formula.Substring(index + 1, nameLength);
                        if (name == "" && SkipEmptyCells)
                        {
                            return afpl[afoa];
                        }
                        if (NameTable()[name] == null)
                        {
                            return afpl[LineCount];
                        }

                        // Takes the first CloseBracketReplacement after afrr, not a depth-matched
                        // one. Trace with q, name "AB", afrr, "xy" and the close starting at index
                        // 0: nameLength is 2, the search starts at 3 and finds the close at offset
                        // 3, argumentText is "xy" from 4, and index moves by 3 + 2 + 2 to 7, just
                        // past the close.
                        int argumentsEnd = formula.Substring(index + nameLength + 1).IndexOf(CloseBracketReplacement);
                        string argumentText = formula.Substring(index + nameLength + 2, argumentsEnd - 1);
                        try
                        {
                            StringTransform function = (StringTransform)NameTable()[name];
                            // The delegate gets the raw argument text, and its string result
                            // becomes a single stack entry.
                            string functionResult = function(argumentText);
                            stack.Push(functionResult);
                        }
                        catch (Exception ex)
                        {
                            // With rethrowErrors set, the exception is stored in lastError and
                            // rethrown into the outer catch; otherwise its message becomes the
                            // whole result and the stack is abandoned.
                            if (rethrowErrors)
                            {
                                lastError = ex;
                                throw ex;
                            }
                            return ex.Message;
                        }
                        index += argumentsEnd + nameLength + 2;
                        continue;
                    }

                    if (formula[index] == 'n')
                    {
                        index++;
                        continue;
                    }
                    if (formula[0] != '\u0092')
                    {
                        return afpl[MaxTokenLength];
                    }
                    index = 0;
                    continue;
                }

                // Numeric literal: digits and DecimalSeparator() are gathered, so "12.5" with a
                // '.' separator is pushed as the single string "12.5". An upper-case letter found
                // here is read as a reference and resolved instead.
                if (char.IsDigit(formula[index]) || formula[index] == 'u')
                {
                    string number = "";
                    if (formula[index] == 'u' || negate)
                    {
                        number = "";
                        if (!negate)
                        {
                            index++;
                        }
                    }
                    if (index < formula.Length && char.IsUpper(formula[index]))
                    {
                        number += ResolveFormula(ReadToken(ref formula, ref index, ref sheetPrefix));
                    }
                    else
                    {
                        while (index < formula.Length && (char.IsDigit(formula[index]) || formula[index] == DecimalSeparator()))
                        {
                            number += formula[index];
                            index++;
                        }
                    }
                    stack.Push(number);
                    continue;
                }

                // Every other character is a single-character operator code. Binary codes take the
                // right operand before the left because the operand pushed last is the right-hand
                // one: for "7 2 s" right is 2 and left is 7, giving 5.
                char op = formula[index];
                switch (op)
                {
                    // '#' consumes its own character and the three after it, and pushes the
                    // literal below in their place.
                    case '#':
                        index += 4;
                        stack.Push("");
                        break;

                    case 'a':
                    {
                        // EvaluateStack supplies each operand as a double; the sum is pushed back
                        // as text in the current culture's number format.
                        double right = EvaluateStack(stack);
                        double left = EvaluateStack(stack);
                        stack.Push((left + right).ToString());
                        index++;
                        break;
                    }

                    case 's':
                    {
                        double right = EvaluateStack(stack);
                        double left = EvaluateStack(stack);
                        stack.Push((left - right).ToString());
                        index++;
                        break;
                    }

                    case 'm':
                    {
                        double right = EvaluateStack(stack);
                        double left = EvaluateStack(stack);
                        stack.Push((left * right).ToString());
                        index++;
                        break;
                    }

                    case 'd':
                    {
                        double right = EvaluateStack(stack);
                        double left = EvaluateStack(stack);
                        // Division uses double arithmetic, so a zero divisor gives infinity or NaN
                        // text rather than an exception.
                        stack.Push((left / right).ToString());
                        index++;
                        break;
                    }

                    case 't':
                    {
                        double right = EvaluateStack(stack);
                        double left = EvaluateStack(stack);
                        // 't' scales by a power of ten: left 3 and right 2 give 3 * 10^2 = 300.
                        // 'v' below uses the negative exponent, so the same operands give 0.03.
                        stack.Push((left * Math.Pow(10d, right)).ToString());
                        index++;
                        break;
                    }

                    case 'v':
                    {
                        double right = EvaluateStack(stack);
                        double left = EvaluateStack(stack);
                        stack.Push((left * Math.Pow(10d, -right)).ToString());
                        index++;
                        break;
                    }

                    // The comparison codes 'l', 'g', 'e', 'k', 'j' and 'o' compare numerically
                    // when both operands parse as doubles, and otherwise compare the upper-cased
                    // text with afsh removed. Trying numbers first matters: "10" is not less than
                    // "9" as numbers, but as text "10" sorts before "9".
                    case 'l':
                    {
                        string right = FormatStackValue(stack);
                        string left = FormatStackValue(stack);
                        if (right.Length == 0)
                        {
                            right = "";
                        }
                        if (left.Length == 0)
                        {
                            left = "";
                        }
                        double rightValue;
                        double leftValue;
                        // Only this code retries a failed current-culture parse with
                        // CultureInfo.InvariantCulture; the other comparison codes fall back to
                        // text comparison straight away.
                        bool rightIsNumber = double.TryParse(right, NumberStyles.Any, null, out rightValue);
                        if (!rightIsNumber)
                        {
                            rightIsNumber = double.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out rightValue);
                        }
                        bool leftIsNumber = double.TryParse(left, NumberStyles.Any, null, out leftValue);
                        if (!leftIsNumber)
                        {
                            leftIsNumber = double.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out leftValue);
                        }
                        string result;
                        if (rightIsNumber && leftIsNumber)
                        {
                            result = leftValue < rightValue ? TrueText : FalseText;
                        }
                        else
                        {
                            // String.CompareTo uses the current culture's ordering, so the text
                            // result can differ between cultures.
                            result = left.ToUpper().Replace(afsh, "").CompareTo(right.ToUpper().Replace(afsh, "")) < 0 ? TrueText : FalseText;
                        }
                        stack.Push(result);
                        index++;
                        break;
                    }

                    case 'g':
                    {
                        string right = FormatStackValue(stack);
                        string left = FormatStackValue(stack);
                        if (right.Length == 0)
                        {
                            right = "";
                        }
                        if (left.Length == 0)
                        {
                            left = "";
                        }
                        double rightValue;
                        double leftValue;
                        string result;
                        if (double.TryParse(right, NumberStyles.Any, null, out rightValue) && double.TryParse(left, NumberStyles.Any, null, out leftValue))
                        {
                            result = leftValue > rightValue ? TrueText : FalseText;
                        }
                        else
                        {
                            result = left.ToUpper().Replace(afsh, "").CompareTo(right.ToUpper().Replace(afsh, "")) > 0 ? TrueText : FalseText;
                        }
                        stack.Push(result);
                        index++;
                        break;
                    }

                    // Equality has a third outcome: when either side starts with '#' and appears
                    // in GetFunctionNames(), or either side appears in pageList, the pushed result
                    // is the literal below rather than TrueText or FalseText.
                    case 'e':
                    {
                        string right = FormatStackValue(stack);
                        string left = FormatStackValue(stack);
                        if (right.Length == 0)
                        {
                            right = "";
                        }
                        if (left.Length == 0)
                        {
                            left = "";
                        }
                        double rightValue;
                        double leftValue;
                        string result;
                        if (double.TryParse(right, NumberStyles.Any, null, out rightValue) && double.TryParse(left, NumberStyles.Any, null, out leftValue))
                        {
                            result = leftValue == rightValue ? TrueText : FalseText;
                        }
                        else if ((right.Length > 0 && right[0] == '#' && GetFunctionNames().IndexOf(right) > -1)
                            || (left.Length > 0 && left[0] == '#' && GetFunctionNames().IndexOf(left) > -1)
                            || (right.Length > 0 && pageList.IndexOf(right) > -1)
                            || (left.Length > 0 && pageList.IndexOf(left) > -1))
                        {
                            result = "";
                        }
                        else
                        {
                            result = right.ToUpper().Replace(afsh, "") == left.ToUpper().Replace(afsh, "") ? TrueText : FalseText;
                        }
                        stack.Push(result);
                        index++;
                        break;
                    }

                    case 'k':
                    {
                        string right = FormatStackValue(stack);
                        string left = FormatStackValue(stack);
                        if (right.Length == 0)
                        {
                            right = "";
                        }
                        if (left.Length == 0)
                        {
                            left = "";
                        }
                        double rightValue;
                        double leftValue;
                        string result;
                        if (double.TryParse(right, NumberStyles.Any, null, out rightValue) && double.TryParse(left, NumberStyles.Any, null, out leftValue))
                        {
                            result = leftValue <= rightValue ? TrueText : FalseText;
                        }
                        else
                        {
                            result = left.ToUpper().Replace(afsh, "").CompareTo(right.ToUpper().Replace(afsh, "")) <= 0 ? TrueText : FalseText;
                        }
                        stack.Push(result);
                        index++;
                        break;
                    }

                    case 'j':
                    {
                        string right = FormatStackValue(stack);
                        string left = FormatStackValue(stack);
                        if (right.Length == 0)
                        {
                            right = "";
                        }
                        if (left.Length == 0)
                        {
                            left = "";
                        }
                        double rightValue;
                        double leftValue;
                        string result;
                        if (double.TryParse(right, NumberStyles.Any, null, out rightValue) && double.TryParse(left, NumberStyles.Any, null, out leftValue))
                        {
                            result = leftValue >= rightValue ? TrueText : FalseText;
                        }
                        else
                        {
                            result = left.ToUpper().Replace(afsh, "").CompareTo(right.ToUpper().Replace(afsh, "")) >= 0 ? TrueText : FalseText;
                        }
                        stack.Push(result);
                        index++;
                        break;
                    }

                    case 'o':
                    {
                        string right = FormatStackValue(stack);
                        string left = FormatStackValue(stack);
                        if (right.Length == 0)
                        {
                            right = "";
                        }
                        if (left.Length == 0)
                        {
                            left = "";
                        }
                        double rightValue;
                        double leftValue;
                        string result;
                        if (double.TryParse(right, NumberStyles.Any, null, out rightValue) && double.TryParse(left, NumberStyles.Any, null, out leftValue))
                        {
                            result = leftValue != rightValue ? TrueText : FalseText;
                        }
                        else
                        {
                            result = right.ToUpper().Replace(afsh, "") != left.ToUpper().Replace(afsh, "") ? TrueText : FalseText;
                        }
                        stack.Push(result);
                        index++;
                        break;
                    }

                    // Concatenation joins left then right. Unless isLocked is set, the joined text
                    // is wrapped in afsh on both sides, which the comparisons strip again before
                    // comparing.
                    case 'c':
                    {
                        string right = FormatStackValue(stack);
                        string left = FormatStackValue(stack);
                        if (isLocked)
                        {
                            stack.Push(left + right);
                        }
                        else
                        {
                            stack.Push(afsh + left + right + afsh);
                        }
                        index++;
                        break;
                    }

                    case 'n':
                    {
                        index++;
                        string number = "";
                        if (formula.Substring(index).StartsWith(""))
                        {
                            number = "";
                            index += number.Length;
                        }
                        else if (formula.Substring(index).StartsWith(""))
                        {
                            number = "";
                            index += number.Length + 1;
                        }
                        else if (formula.Substring(index).StartsWith(TrueText))
                        {
                            number = TrueText;
                            index += number.Length;
                        }
                        else if (formula.Substring(index).StartsWith(FalseText))
                        {
                            number = FalseText;
                            index += number.Length;
                        }
                        else if (index <= formula.Length - 3 && formula.Substring(index, 3) == "")
                        {
                            index += 3;
                            number = "";
                        }
                        else
                        {
                            if (formula[index] == 'u' || negate)
                            {
                                number = "";
                                if (!negate)
                                {
                                    index++;
                                }
                            }
                            while (index < formula.Length && (char.IsDigit(formula[index]) || formula[index] == DecimalSeparator()))
                            {
                                number += formula[index];
                                index++;
                            }
                            if (index < formula.Length && formula[index] == '%')
                            {
                                index++;
                                if (number.Length != 0)
                                {
                                    number = (double.Parse(number) / 100d).ToString();
                                }
                                else if (stack.Count > 0)
                                {
                                    double percent;
                                    if (double.TryParse(stack.Peek().ToString(), NumberStyles.Any, null, out percent))
                                    {
                                        stack.Pop();
                                        number = (percent / 100d).ToString();
                                    }
                                }
                            }
                            else if (index < formula.Length - 2 && formula[index] == 'E' && (formula[index + 1] == '+' || formula[index + 1] == '-'))
                            {
                                number += formula.Substring(index, 4);
                                index += 4;
                            }
                        }
                        stack.Push(number);
                        break;
                    }

                    // '~' raises left to the power right, so 2 and 3 give 8.
                    case '~':
                    {
                        double right = EvaluateStack(stack);
                        double left = EvaluateStack(stack);
                        stack.Push(Math.Pow(left, right).ToString());
                        index++;
                        break;
                    }

                    // Logical OR: both operands pass through ToLogicalText, so "0" counts as false
                    // and any other number as true. The upper-cased text must equal TrueText
                    // exactly, so a TrueText containing lower-case letters would never match.
                    case '\u0084':
                    {
                        string right = ToLogicalText(FormatStackValue(stack));
                        string left = ToLogicalText(FormatStackValue(stack));
                        string result = right.ToUpper().Replace(afsh, "") == TrueText || left.ToUpper().Replace(afsh, "") == TrueText ? TrueText : FalseText;
                        stack.Push(result);
                        index++;
                        break;
                    }

                    // Logical AND, using the same conversion and upper-case match as OR.
                    case '\u0085':
                    {
                        string right = ToLogicalText(FormatStackValue(stack));
                        string left = ToLogicalText(FormatStackValue(stack));
                        string result = right.ToUpper().Replace(afsh, "") == TrueText && left.ToUpper().Replace(afsh, "") == TrueText ? TrueText : FalseText;
                        stack.Push(result);
                        index++;
                        break;
                    }

                    // Exclusive OR: true when exactly one side reads as TrueText.
                    case '\u0086':
                    {
                        string right = ToLogicalText(FormatStackValue(stack));
                        string left = ToLogicalText(FormatStackValue(stack));
                        bool rightIsTrue = right.ToUpper().Replace(afsh, "") == TrueText;
                        bool leftIsTrue = left.ToUpper().Replace(afsh, "") == TrueText;
                        stack.Push(rightIsTrue != leftIsTrue ? TrueText : FalseText);
                        index++;
                        break;
                    }

                    // NOT takes a single operand and yields TrueText only if it reads as
                    // FalseText, so text that is neither gives FalseText.
                    case '\u008A':
                    {
                        string operand = ToLogicalText(FormatStackValue(stack));
                        string result = operand.ToUpper().Replace(afsh, "") == FalseText ? TrueText : FalseText;
                        stack.Push(result);
                        index++;
                        break;
                    }

                    // An unknown character resets the depth counter and throws with
                    // afpl[ResultColumn], which the outer catch turns into a return value or a
                    // rethrow.
                    default:
                        afov = 0;
                        throw new ArgumentException(afpl[ResultColumn]);
                }
            }

            if (evaluationFlag && stack.Count > 1 && formula.Length > 1
                && (!formula.StartsWith('\u0092'.ToString()) || !formula.EndsWith('\u0092'.ToString()) || formula.IndexOf(doubleMarker) > -1))
            {
                afov = 0;
                return afpl[MaxTokenLength];
            }

            // A walk that pushed nothing, such as one over separators only, returns the literal
            // below.
            if (stack.Count == 0)
            {
                return "";
            }

            // Joins the remaining entries from the top down, prepending each, until the stack is
            // exhausted or the text holds TrueText or FalseText. With "5" below a TrueText on top,
            // the first pop already contains TrueText, so TrueText is returned and "5" is dropped;
            // with "ab" below "cd" the result is "abcd".
            string output = "";
            int remaining = stack.Count;
            do
            {
                output = stack.Pop().ToString() + output;
                remaining--;
            }
            while (remaining > 0 && !output.Contains(FalseText) && !output.Contains(TrueText));
            return output;
        }
        catch (Exception ex)
        {
            // Any failure resets afov to zero. The finally block then takes it to -1 and clamps it
            // back to zero, and enclosing recursive calls continue from that reset value.
            afov = 0;
            // Messages containing afpl[afot], or any failure while rethrowErrors is set and
            // LastError() holds an error, are rethrown, with the stored error taking precedence.
            if (ex.Message.IndexOf(afpl[afot]) > -1 || (rethrowErrors && LastError() != null))
            {
                if (rethrowErrors && LastError() != null)
                {
                    throw LastError();
                }
                throw ex;
            }
            // A message containing afpl[UnknownFunctionIndex] is swallowed and the literal below
            // is returned.
            if (ex.Message.IndexOf(afpl[UnknownFunctionIndex]) > -1)
            {
                return "";
            }
            // Otherwise the error is rethrown when AllowBlanks() holds, and in every remaining
            // case its message is returned as if it were the formula's value.
            if (AllowBlanks())
            {
                lastError = ex;
                throw ex;
            }
            return ex.Message;
        }
        finally
        {
            // Runs on every exit, including the early returns inside the loop, so afov drops by
            // one per call; the clamp keeps it from going negative after a catch has already
            // zeroed it.
            afov--;
            if (afov < 0)
            {
                afov = 0;
            }
        }
    }

    /// <summary>
    /// Maps an operand to logical text for the logical codes. An empty value gives FalseText, and a
    /// number in the current culture gives TrueText unless it is zero, so "0" gives FalseText and
    /// "2.5" gives TrueText. Any other text is returned as is for the caller to compare.
    /// </summary>
    private string ToLogicalText(string value)
    {
        if (value.Length == 0)
        {
            return FalseText;
        }
        double number;
        if (double.TryParse(value, NumberStyles.Any, null, out number))
        {
            return number != 0d ? TrueText : FalseText;
        }
        return value;
    }
}

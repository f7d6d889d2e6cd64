using System;
using MellaRio.Calculation;


internal partial class SpreadsheetFunctions
{
    /// <summary>
    /// Indicates whether a specified string is a cell reference or a single cell range.
    /// </summary>
    /// <param name="text">
    /// Formula text to inspect.
    /// </param>
    /// <returns>
    /// Returns true if every reference part consists of letters followed by digits.
    /// Returns false otherwise.
    /// </returns>
    private bool IsCellRange(string text)
    {
        bool hasLetters;
        bool hasDigits;
        char c;
        RestoreSheetNames(ref text);
        string prefix = ExtractPrefix(text);
        if (!string.IsNullOrEmpty(prefix))
        {
            text = text.Replace(prefix, "");
        }
        hasLetters = false;
        hasDigits = false;
        if (text.IndexOf(':') != text.LastIndexOf(':'))
        {
            return false;
        }
        char[] chars = text.ToCharArray();
        for (int index = 0; index < chars.Length; index++)
        {
            c = chars[index];
            if (char.IsLetter(c))
            {
                if (hasDigits)
                {
                    return false;
                }
                hasLetters = true;
            }
            else if (char.IsDigit(c))
            {
                if (!hasLetters)
                {
                    return false;
                }
                hasDigits = true;
            }
            else if (c == ':')
            {
                hasLetters = false;
                hasDigits = false;
            }
        }
        return hasLetters && hasDigits;
    }

    /// <summary>
    /// Indicates whether a specified object parses as a date not earlier than the earliest supported date.
    /// </summary>
    /// <returns>
    /// Returns true if the value parses as a date that is later than or equal to the earliest supported date.
    /// Otherwise returns false.
    /// </returns>
    private bool TryParseDate(object value, out DateTime date)
    {
        if (!DateTime.TryParse(value.ToString(), out date))
        {
            return false;
        }
        return date >= afox;
    }

    /// <summary>
    /// Indicates whether two doubles differ by less than the tolerance.
    /// </summary>
    /// <param name="first">
    /// 1st double.
    /// </param>
    /// <param name="second">
    /// 2nd double.
    /// </param>
    /// <returns>
    /// Returns true if the difference is below the tolerance. Returns false otherwise.
    /// </returns>
    private bool AreNearlyEqual(double first, double second)
    {
        return Math.Abs(first - second) < Tolerance;
    }

    /// <summary>
    /// Indicates whether a formula is a range of two cell references, each optionally qualified by a sheet name.
    /// </summary>
    /// <param name="formula">
    /// Formula text to inspect.
    /// </param>
    /// <returns>
    /// Returns true if the whole text is such a range.
    /// </returns>
    private bool IsQualifiedRange(string formula)
    {
        bool result = false;
        int colon = formula.IndexOf(':');
        if (colon <= 1 || colon >= formula.Length - 2)
        {
            return result;
        }
        int index = colon - 1;
        if (!char.IsDigit(formula[index]))
        {
            return result;
        }
        bool valid = false;
        index--;
        while (index > 0 && char.IsDigit(formula[index]))
        {
            index--;
        }
        if (char.IsLetter(formula[index]))
        {
            index--;
            while (index >= 0 && char.IsLetter(formula[index]))
            {
                index--;
            }
            if (index > -1 && formula[index] == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0", 7)[0])
            {
                index--;
            }
            if (index < 0)
            {
                valid = true;
            }
            else if (formula[index] == '!')
            {
                if (index-- > 1 && formula[index] == QuoteChar)
                {
                    valid = formula.Substring(0, index - 1).LastIndexOf(QuoteChar) == 0;
                }
                else if (index > 0 && char.IsDigit(formula[index]))
                {
                    valid = formula.Substring(0, index).LastIndexOf('!') == 0;
                }
            }
        }
        if (!valid)
        {
            return result;
        }
        index = colon + 1;
        if (index < formula.Length - 6 && formula[index] == QuoteChar)
        {
            index = formula.IndexOf('!', index + 1);
            if (index < formula.Length - 2)
            {
                index++;
            }
        }
        if (index < formula.Length - 2 && formula[index] == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0", 7)[0])
        {
            index++;
        }
        if (!char.IsLetter(formula[index]))
        {
            return result;
        }
        index++;
        while (index < formula.Length - 1 && char.IsLetter(formula[index]))
        {
            index++;
        }
        if (!char.IsDigit(formula[index]))
        {
            return result;
        }
        index++;
        while (index < formula.Length && char.IsDigit(formula[index]))
        {
            index++;
        }
        result = index == formula.Length;
        return result;
    }

    /// <summary>
    /// Indicates whether the text after the first delimiter contains an argument separator outside delimited sections.
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>
    public bool ContainsUnquotedSeparator(string formula)
    {
        int index = formula.IndexOf(afsh) + 1;
        bool outside = true;
        while (index > 0 && index < formula.Length)
        {
            if (formula[index] == ArgumentSeparator() && outside)
            {
                return true;
            }
            if (formula[index] == afsh[0])
            {
                outside = !outside;
            }
            index++;
        }
        return false;
    }

    /// <summary>
    /// Replaces every occurrence of a search text with a character in both formula texts.
    /// </summary>
    private void ReplaceOccurrences(ref string formula, ref string original, string search, char replacement, bool skipQuoted)
    {
        int index;
        if (skipQuoted)
        {
            index = FindUnquotedIndex(ref formula, search, 0);
        }
        else
        {
            index = formula.IndexOf(search);
        }
        int length = search.Length;
        while (index > -1)
        {
            formula = formula.Substring(0, index) + replacement + formula.Substring(index + length);
            original = original.Substring(0, index) + replacement + original.Substring(index + length);
            if (skipQuoted)
            {
                index = FindUnquotedIndex(ref formula, search, index);
            }
            else
            {
                index = formula.IndexOf(search, index);
            }
        }
    }

    /// <summary>
    /// Replaces all colons with the replacement separator when a colon occurs inside a delimited section.
    /// </summary>
    private void EscapeQuotedColons(ref string formula)
    {
        bool quoted = false;
        for (int index = 0; index < formula.Length; index++)
        {
            if (formula[index] == afsh[0])
            {
                quoted = !quoted;
            }
            else if (formula[index] == ':' && quoted)
            {
                formula = formula.Replace(':', ReplacementSeparator);
            }
        }
    }

    /// <summary>
    /// Rewrites both formula texts around the start and end tokens using the reference template.
    /// </summary>
    private void ReplaceExternalReferences(ref string formula, ref string original)
    {
        int start = formula.IndexOf(FormatTokens()[afrl]);
        int end = formula.IndexOf(FormatTokens()[EndTokenIndex]);
        if (end > -1 && start > -1)
        {
            int prefixLength = FormatTokens()[afri].Length;
            int firstLength = start - prefixLength;
            int middleStart = start + FormatTokens()[afrl].Length;
            int middleLength = end - middleStart;
            int lastStart = end + FormatTokens()[EndTokenIndex].Length;
            int lastLength = original.Length - lastStart;
            original = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0", 18), original.Substring(prefixLength, firstLength), original.Substring(middleStart, middleLength), original.Substring(lastStart, lastLength), ArgumentSeparator());
            string b = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0", 18);
            object[] obj = new object[4]
            {
                formula.Substring(prefixLength, firstLength),
                formula.Substring(middleStart, middleLength),
                formula.Substring(lastStart, lastLength),
                ArgumentSeparator()
            };
            formula = string.Format(b, obj);
            return;
        }
        if (start > -1)
        {
            int tailStart = start + FormatTokens()[afrl].Length;
            int tailLength = original.Length - tailStart;
            original = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0", 18), original.Substring(0, start), original.Substring(tailStart, tailLength), ArgumentSeparator());
            formula = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0", 18), formula.Substring(0, start), formula.Substring(tailStart, tailLength), ArgumentSeparator());
        }
    }

    /// <summary>
    /// Rewrites parenthesized groups: known function calls are marked and their brackets replaced,
    /// plain groups become braces, and unknown function names raise a notification and an error.
    /// </summary>
    /// <param name="formula"></param>
    private void EncodeParenthesizedGroups(ref string formula)
    {
        int close = formula.IndexOf(')');
        if (close == -1)
        {
            ResolveNamedTokens(ref formula);
        }
        while (close > -1)
        {
            int depth = 0;
            int open = close - 1;
            while (open > -1)
            {
                if (formula[open] == '(' && depth == 0)
                {
                    break;
                }
                if (formula[open] == ')')
                {
                    depth++;
                }
                else if (formula[open] == '(')
                {
                    depth--;
                }
                open--;
            }
            if (open == -1)
            {
                throw new ArgumentException(afpl[MissingSheetErrorIndex]);
            }
            int nameStart = open - 1;
            while (nameStart > -1 && (char.IsLetterOrDigit(formula[nameStart]) || afss.IndexOf(formula[nameStart]) > -1))
            {
                nameStart--;
            }
            int nameLength = open - nameStart - 1;
            if (nameLength > 0 && NameTable()[formula.Substring(nameStart + 1, nameLength)] != null)
            {
                string arguments = formula.Substring(open, close - open + 1);
                ResolveNamedTokens(ref arguments);
                formula = formula.Substring(0, nameStart + 1) + 'q' + formula.Substring(nameStart + 1, nameLength) + arguments.Replace('(', afrr).Replace(')', CloseBracketReplacement) + formula.Substring(close + 1);
            }
            else if (nameLength > 0)
            {
                if (changeHandlers != null)
                {
                    CalculationContext context = GetCacheForEngine(afps);
                    IFormulaEngine engine = afps;
                    string prefix = ExtractPrefix(afok);
                    string address = afok;
                    if (prefix.Length > 0)
                    {
                        engine = context.enginesByName[prefix] as IFormulaEngine;
                        address = address.Substring(address.LastIndexOf('!') + 1);
                    }
                    foreach (string sheet in context.sheetCache.Keys)
                    {
                        if (context.sheetCache[sheet].Equals(engine))
                        {
                            address = sheet + '!' + address;
                            break;
                        }
                    }
                    ReferenceEventArgs args = new ReferenceEventArgs();
                    args.Sheet = formula.Substring(nameStart + 1, nameLength);
                    args.Address = address;
                    changeHandlers(this, args);
                }
                throw new ArgumentException(afpl[ErrorLevel] + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0", 5) + formula.Substring(nameStart + 1, nameLength));
            }
            else
            {
                string text = "";
                if (open > 0)
                {
                    text = formula.Substring(0, open);
                }
                text = text + '{' + formula.Substring(open + 1, close - open - 1) + '}';
                if (close < formula.Length)
                {
                    text += formula.Substring(close + 1);
                }
                ResolveNamedTokens(ref text);
                formula = text;
            }
            close = formula.IndexOf(')');
        }
        formula = formula.Replace('{', '(').Replace('}', ')');
    }
}

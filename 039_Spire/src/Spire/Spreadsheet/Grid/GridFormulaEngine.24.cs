/*
 * Implements worksheet functions as string-in, string-out methods on the engine: logical and
 * prefix tests, two-way selection, numeric and currency formatting, case and encoding conversion,
 * value conversion and emptiness checks. Each method takes the raw argument text, splits it on
 * ArgumentSeparator2 where it needs several arguments, and passes each piece through
 * EvaluateFormulaText before reading the result. Test results come back as FalseLiteral or
 * DateBasisToken, and several tests treat text beginning with Delimiter specially instead of
 * evaluating it. Several methods catch evaluation failures and fall back to the uppercased raw
 * text or to FalseLiteral.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using XamlGeneratedNamespace;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Excel功能的具体实现类
    /// </summary>
    partial class GridFormulaEngine : FormulaEngineBase
    {
        /// <summary>
        /// GridFormulaEngine 中的逻辑判断函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>按运算结果的前缀返回真或假</remarks>
        public string ParseLogical(string text)
        {
            // Text that starts with Delimiter is answered with FalseLiteral without being
            // evaluated at all.
            if (text.StartsWith(Delimiter))
            {
                return FalseLiteral;
            }
            // The 'b' form is checked on the raw text before evaluation; if evaluation throws, the
            // catch below uppercases the original text, which was restored just before the call.
            try
            {
                // formulaEx keeps the untouched argument so the 'b' stripping below never reaches
                // EvaluateFormulaText.
                string formulaEx = text;

                if (!SpreadCellFormulaModel.IsEmptyOrNull(text) && text[0] == 'b')
                {
                    // Every 'b' character is replaced, not only the leading one; for example "b
                    // abc" becomes "  a c" and then "a c" after trimming.
                    text = text.Replace('b', ' ');
                    text = text.Trim();

                    // A match against any of these six helper prefixes returns DateBasisToken at
                    // once, skipping evaluation.
                    if (text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 2))
                        || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 2))
                        || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 2))
                        || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 2))
                        || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 2))
                        || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 2)))
                    {
                        return DateBasisToken;
                    }
                }

                text = formulaEx;
                // The evaluated result is uppercased and every Delimiter is removed, so Delimiter
                // characters in the result cannot stop a prefix match below.
                text = EvaluateFormulaText(text).ToUpper().Replace(Delimiter, "");
            }
            catch
            {
                text = text.ToUpper();
            }

            // The same six prefixes are tested against the evaluated (or fallback) text; a match
            // gives DateBasisToken, otherwise FalseLiteral.
            if (text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 2))
                || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 2))
                || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 2))
                || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 2))
                || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 2))
                || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 2)))
            {
                return DateBasisToken;
            }
            return FalseLiteral;
        }

        /// <summary>
        /// GridFormulaEngine 中按条件选择参数的函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>参数个数必须为2，按第一个参数的运算结果返回其中一个参数的运算结果</remarks>
        public string ExtractCellReference(string text)
        {
            // The split is flat, so a nested call whose own arguments contain the separator adds
            // pieces and makes the count check fail.
            string[] textArray = text.Split(new char[] { ArgumentSeparator2 });

            // Exactly two pieces are required; any other count returns the argument-count error
            // message.
            if (textArray.Length != 2)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            string firstCondition = textArray[0];
            // A first argument starting with Delimiter is simply evaluated and returned; the
            // second argument is never evaluated.
            if (firstCondition.StartsWith(Delimiter))
            {
                return EvaluateFormulaText(textArray[0]);
            }

            try
            {
                // Same raw 'b' handling as ParseLogical, but against the index-9 prefixes; a match
                // returns the evaluated second argument.
                if (!SpreadCellFormulaModel.IsEmptyOrNull(firstCondition) && firstCondition[0] == 'b')
                {
                    firstCondition = firstCondition.Replace('b', ' ');
                    firstCondition = firstCondition.Trim();

                    if (firstCondition.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 9))
                        || firstCondition.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 9))
                        || firstCondition.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 9))
                        || firstCondition.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 9))
                        || firstCondition.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 9))
                        || firstCondition.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 9)))
                    {
                        return EvaluateFormulaText(textArray[1]);
                    }
                }

                // Reset from textArray[0] so the stripped text is discarded before evaluation.
                firstCondition = textArray[0];
                firstCondition = EvaluateFormulaText(firstCondition).ToUpper().Replace(Delimiter, "");
            }
            catch
            {
                // Evaluation failed after the reset above, so this uppercases the raw first
                // argument.
                firstCondition = firstCondition.ToUpper();
            }

            // A match selects the evaluated second argument; otherwise the first argument is
            // evaluated again and returned. For pieces "X" and "Y", a matching condition gives
            // EvaluateFormulaText("Y"), else EvaluateFormulaText("X").
            if (firstCondition.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 9))
                || firstCondition.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 9))
                || firstCondition.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 9))
                || firstCondition.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 9))
                || firstCondition.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 9))
                || firstCondition.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 9)))
            {
                return EvaluateFormulaText(textArray[1]);
            }
            return EvaluateFormulaText(textArray[0]);
        }

        /// <summary>
        /// GridFormulaEngine 中判断是否为数字的函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>运算结果能转换为数字时返回真</remarks>
        public string CheckNumeric(string text)
        {
            // An evaluation failure is swallowed, leaving the raw argument text to be parsed
            // below.
            try
            {
                text = EvaluateFormulaText(text);
            }
            catch
            {
            }

            double result;
            // NumberStyles.Any with a null provider uses the current culture and accepts group
            // separators, currency symbols, parentheses and exponents; under an en-US culture
            // "1,234.5" yields DateBasisToken.
            if (double.TryParse(text, NumberStyles.Any, null, out result))
            {
                return DateBasisToken;
            }
            return FalseLiteral;
        }

        /// <summary>
        /// GridFormulaEngine 中始终返回假的函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        public string ReturnFalseText(string text)
        {
            // The argument is ignored and never evaluated.
            return FalseLiteral;
        }

        /// <summary>
        /// GridFormulaEngine 中始终返回真的函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        public string ReturnTrueText(string text)
        {
            // The argument is ignored and never evaluated.
            return DateBasisToken;
        }

        /// <summary>
        /// GridFormulaEngine 中的Dollar函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>仿Excel中的货币型格式函数</remarks>
        public string FormatCurrency(string text)
        {
            string[] textArray = text.Split(new char[] { ArgumentSeparator2 });

            // The decimals text starts from a helper default; only when exactly two pieces exist
            // is the second used, so with three or more pieces the default remains.
            string currenty = textArray[0];
            string decimals = GeneratedInternalTypeHelper.DecryptString("", 0);

            if (textArray.GetLength(0) == 2)
            {
                decimals = textArray[1];
            }

            // Both pieces are evaluated, including the default decimals text.
            currenty = EvaluateFormulaText(currenty);
            decimals = EvaluateFormulaText(decimals);

            double currentyNum;
            double decimalsNum;

            // An unparsable amount leaves currentyNum at 0, since TryParse sets its output to 0 on
            // failure.
            double.TryParse(currenty, NumberStyles.Any, null, out currentyNum);
            // Unparsable decimals fall back to two digits.
            if (!double.TryParse(decimals, NumberStyles.Any, null, out decimalsNum))
            {
                decimalsNum = 2d;
            }

            // Cloning gives a writable copy, so changing the digit count does not touch the
            // current culture's shared format.
            NumberFormatInfo numberFormatInfo = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            // The cast truncates toward zero (2.9 becomes 2); values outside 0 to 99 make this
            // setter throw.
            numberFormatInfo.CurrencyDecimalDigits = (int)decimalsNum;
            // The amount is the only format argument, formatted with the cloned currency settings.
            return string.Format(numberFormatInfo, GeneratedInternalTypeHelper.DecryptString("", 0), new object[] { currentyNum });
        }

        /// <summary>
        /// GridFormulaEngine 中的Fixed函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>仿Excel中的格式函数</remarks>
        public string FormatNumber(string text)
        {
            string[] textArray = text.Split(new char[] { ArgumentSeparator2 });

            string number = textArray[0];
            // Defaults mean two decimals and grouping kept when those arguments are absent.
            string decimals = "2";
            string noCommas = "FALSE";

            // Pieces beyond the third are ignored.
            int count = textArray.GetLength(0);
            if (count > 1)
            {
                decimals = textArray[1];
            }
            if (count > 2)
            {
                noCommas = textArray[2];
            }

            // All three texts are evaluated, defaults included.
            number = EvaluateFormulaText(number);
            decimals = EvaluateFormulaText(decimals);
            noCommas = EvaluateFormulaText(noCommas);

            double result;
            // An unparsable number formats as 0.
            double.TryParse(number, NumberStyles.Any, null, out result);

            double temp;
            // Unparsable decimals fall back to two digits.
            if (!double.TryParse(decimals, NumberStyles.Any, null, out temp))
            {
                temp = 2d;
            }

            bool removeCommas;
            double noCommasNum;
            // A numeric third argument removes grouping when nonzero ("1" removes, "0" keeps);
            // otherwise its uppercased text must equal FalseLiteral or DateBasisToken, and
            // anything else returns the error literal, which begins with a full-width number sign.
            if (double.TryParse(noCommas, NumberStyles.Any, null, out noCommasNum))
            {
                removeCommas = noCommasNum != 0d;
            }
            else if (noCommas.ToUpper() == FalseLiteral)
            {
                removeCommas = false;
            }
            else if (noCommas.ToUpper() == DateBasisToken)
            {
                removeCommas = true;
            }
            else
            {
                return "＃VALUE!";
            }

            // Cloned for the same reason as in FormatCurrency; the cast below truncates the same
            // way.
            NumberFormatInfo numberFormatInfo = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            numberFormatInfo.NumberDecimalDigits = (int)temp;
            if (removeCommas)
            {
                // Only the cloned format info loses its group separator; it is passed as the
                // provider to the format call below.
                numberFormatInfo.NumberGroupSeparator = "";
            }
            // The helper format string receives NumberSeparator at index 0 and the parsed number
            // at index 1.
            return string.Format(numberFormatInfo, GeneratedInternalTypeHelper.DecryptString("", 5), new object[] { NumberSeparator, result });
        }

        /// <summary>
        /// GridFormulaEngine 中的Lower函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>传化为小写字符函数</remarks>
        public string ToLowerCase(string text)
        {
            // ToLower uses the current culture's casing rules.
            return EvaluateFormulaText(text).ToLower();
        }

        /// <summary>
        /// GridFormulaEngine 中的Upper函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>传化为大写字符函数</remarks>
        public string ToUpperCase(string text)
        {
            // ToUpper uses the current culture's casing rules.
            return EvaluateFormulaText(text).ToUpper();
        }

        /// <summary>
        /// GridFormulaEngine 中转换为UTF8字符串的函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>去除分隔符后经UTF8编码转换的函数</remarks>
        public string ToUtf8String(string text)
        {
            string result = EvaluateFormulaText(text);
            // Every Delimiter in the evaluated text is removed, not just leading and trailing
            // ones.
            result = result.Replace(Delimiter, string.Empty);

            Encoding gb = Encoding.UTF8;
            // The text is encoded as UTF-16, converted to UTF-8 bytes and decoded again;
            // well-formed text comes back unchanged, while ill-formed UTF-16 such as a lone
            // surrogate may come back replaced.
            byte[] unicode = Encoding.Unicode.GetBytes(result);
            byte[] gb2312 = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, unicode);
            string gbstr = gb.GetString(gb2312, 0, gb2312.Length);

            return gbstr;
        }

        /// <summary>
        /// GridFormulaEngine 中按格式校验运算结果的函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>运算结果符合格式时返回结果，否则返回空字符串</remarks>
        public string ValidatePattern(string text)
        {
            string formulaEx = EvaluateFormulaText(text);

            // The pattern accepts only digits and newlines, including the empty string; "123" is
            // returned, "12a" gives an empty string, and \d also matches non-ASCII Unicode decimal
            // digits.
            if (System.Text.RegularExpressions.Regex.IsMatch(formulaEx, @"^[\d\n]*$"))
            {
                return formulaEx;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// GridFormulaEngine 中转换为文本的函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        public string ConvertToText(string text)
        {
            // The argument is passed to ParseColumnNumber without evaluation here, and its result
            // is turned into text.
            return ParseColumnNumber(text).ToString();
        }

        /// <summary>
        /// GridFormulaEngine 中的转换为数字的函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>传化为转化为数字的函数，日期转换为日期序号</remarks>
        public string FormatValue(string text)
        {
            int number;

            bool boolResult;

            DateTime dateResult;

            string currentString;

            double doubleResult;

            // The argument is evaluated once and then tried as int, double, date and boolean in
            // that order.
            currentString = EvaluateFormulaText(text);

            // Integers are tried first so "42" stays "42"; "1,000" fails here but parses below as
            // the double 1000.
            if (int.TryParse(currentString, out number))
            {
                return number.ToString();
            }

            if (double.TryParse(currentString, out doubleResult))
            {
                return doubleResult.ToString();
            }

            // Only year, month and day go to DateSerial, so any time of day is dropped.
            if (DateTime.TryParse(currentString, out dateResult))
            {
                number = DateSerial(dateResult.Year, dateResult.Month, dateResult.Day);
                return number.ToString();
            }

            // bool.TryParse accepts only "True" or "False", case-insensitive with surrounding
            // whitespace; non-boolean text and each boolean outcome return a helper string.
            if (!bool.TryParse(currentString, out boolResult))
            {
                return GeneratedInternalTypeHelper.DecryptString("", 7);
            }
            if (boolResult)
            {
                return GeneratedInternalTypeHelper.DecryptString("", 7);
            }
            return GeneratedInternalTypeHelper.DecryptString("", 7);
        }

        /// <summary>
        /// GridFormulaEngine 中去除引号的函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>去除首尾的引号和空格，并反复替换直到长度不再变化</remarks>
        public string TrimQuotes(string text)
        {
            // Any run of double quotes and spaces is trimmed from both ends; for example the text
            // " "ab" " becomes ab.
            string result = EvaluateFormulaText(text).Trim(new char[] { '"', ' ' });
            // Starting the length at 0 makes the loop run at least once unless the trimmed text is
            // empty.
            int length = 0;

            // Replacement repeats until a pass leaves the length unchanged.
            while (result.Length != length)
            {
                length = result.Length;
                result = result.Replace(GeneratedInternalTypeHelper.DecryptString("", 7), GeneratedInternalTypeHelper.DecryptString("", 7));
            }
            return result;
        }

        /// <summary>
        /// GridFormulaEngine 中判断是否为逻辑值的函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>运算结果或原文本为真或假时返回真</remarks>
        public string ToBooleanText(string text)
        {
            // The uppercased raw text is kept only until evaluation overwrites it; a failed
            // evaluation returns FalseLiteral instead.
            string value = text.ToUpper();

            try
            {
                value = EvaluateFormulaText(text).ToUpper();
            }
            catch
            {
                return FalseLiteral;
            }

            // An evaluated result equal to either literal counts as a logical value and yields
            // DateBasisToken.
            if (value == FalseLiteral || value == DateBasisToken)
            {
                return DateBasisToken;
            }
            // The raw argument is also checked, so text that equals a literal ignoring case still
            // yields DateBasisToken even when it evaluates to something else.
            if (text.ToUpper() == FalseLiteral || text.ToUpper() == DateBasisToken)
            {
                return DateBasisToken;
            }
            return FalseLiteral;
        }

        /// <summary>
        /// GridFormulaEngine 中判断前缀的函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>运算结果以指定前缀开头时返回真</remarks>
        public string IsPrefixed(string text)
        {
            // Text starting with Delimiter yields FalseLiteral without evaluation.
            if (text.StartsWith(Delimiter))
            {
                return FalseLiteral;
            }

            try
            {
                // Unlike ParseLogical and ClassifyPrefix, Delimiter characters are not removed
                // from the evaluated result before the prefix test.
                text = EvaluateFormulaText(text).ToUpper();
            }
            catch
            {
                text = text.ToUpper();
            }

            // A single helper prefix decides the result.
            if (text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 3)))
            {
                return DateBasisToken;
            }
            return FalseLiteral;
        }

        /// <summary>
        /// GridFormulaEngine 中按前缀分类的函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>运算结果以指定前缀之一开头且不以排除前缀开头时返回真</remarks>
        public string ClassifyPrefix(string text)
        {
            // Text starting with Delimiter yields FalseLiteral without evaluation.
            if (text.StartsWith(Delimiter))
            {
                return FalseLiteral;
            }

            try
            {
                // The result is uppercased and stripped of every Delimiter, as in ParseLogical.
                text = EvaluateFormulaText(text).ToUpper().Replace(Delimiter, "");
            }
            catch
            {
                text = text.ToUpper();
            }

            // Text matching none of the six helper prefixes yields FalseLiteral.
            if (text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 19))
                || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 19))
                || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 19))
                || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 19))
                || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 19))
                || text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 19)))
            {
                // Among matching text, a further prefix test returns FalseLiteral; only text
                // passing it yields DateBasisToken.
                if (text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 19)))
                {
                    return FalseLiteral;
                }
                return DateBasisToken;
            }
            return FalseLiteral;
        }

        /// <summary>
        /// GridFormulaEngine 中判断运算结果是否为空的函数
        /// </summary>
        /// <param name="text">参与运算的函数字符串集合</param>
        /// <returns></returns>
        /// <remarks>参数为空时抛出异常，运算结果为空字符串时返回真</remarks>
        public string ValidateNotEmpty(string text)
        {
            // A zero-length argument throws ArgumentException instead of returning a value; a null
            // argument fails at the Length access.
            if (text.Length == 0)
            {
                throw new ArgumentException(GeneratedInternalTypeHelper.DecryptString("", 11));
            }

            // Only an exactly empty evaluated result yields DateBasisToken; whitespace-only
            // results and evaluation failures yield FalseLiteral.
            try
            {
                if (EvaluateFormulaText(text).Equals(string.Empty))
                {
                    return DateBasisToken;
                }
                return FalseLiteral;
            }
            catch
            {
                return FalseLiteral;
            }
        }
    }
}

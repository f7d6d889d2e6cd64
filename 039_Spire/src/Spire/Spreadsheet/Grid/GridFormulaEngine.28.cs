/*
 * Converts cell-reference text to row and column numbers, and rewrites formula text into tagged
 * tokens. ParseRowNumber and ParseColumnNumber both skip an optional leading sheet part enclosed
 * in '!' characters and then read the letters and digits that follow. ExpandFormulaTokens
 * repeatedly asks FindLastDelimiterIndex for the rightmost sub-expression, evaluates it, and
 * splices back a tagged result ('n' prefix for numbers, Delimiter quoting for text).
 * CollectArguments splits an argument string and fills a shared ArrayList with cell references,
 * possibly through EvaluateFormula.
 */
namespace Spire.Spreadsheet.Grid
{
    using System;
    using System.Collections;
    using System.Globalization;

    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        public int ParseRowNumber(string reference)
        {
            if (CurrentRowNotationEnabled && reference.Length == 0)
            {
                return 0;
            }

            // Example: "!S1!A5" moves index past the second '!' to 4, past the letter 'A' to 5,
            // and parses "5".
            int index = 0;
            reference = reference.Replace(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), "");

            if (index < reference.Length && reference[index] == '!')
            {
                index++;
                while (index < reference.Length && reference[index] != '!')
                {
                    index++;
                }
                index++;
            }

            while (index < reference.Length && char.IsLetter(reference[index]))
            {
                index++;
            }

            // A reference made only of letters, or one left empty once the helper's string is
            // stripped, has no digits and is rejected here; a non-digit remainder makes int.Parse
            // throw instead.
            if (index >= reference.Length)
            {
                throw new ArgumentException(ErrorMessages[ArgumentErrorIndex3]);
            }

            int row = int.Parse(reference.Substring(index));
            // With the notation enabled, row 0 means "the current row", so the row is read from
            // currentReference by a recursive call.
            if (row == 0 && CurrentRowNotationEnabled && currentReference.Length > 1)
            {
                row = ParseRowNumber(currentReference);
            }
            return row;
        }

        public int ParseColumnNumber(string reference)
        {
            int index = 0;
            int column = 0;
            reference = reference.Replace(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 13), "");
            reference = reference.ToUpper(CultureInfo.InvariantCulture);

            if (index < reference.Length && reference[index] == '!')
            {
                index++;
                while (index < reference.Length && reference[index] != '!')
                {
                    index++;
                }
                index++;
            }

            while (index < reference.Length && char.IsLetter(reference[index]))
            {
                // Reads the letters as base 26 with A=1: "AB" gives 0*26+1=1, then 1*26+2=28.
                // Upper-casing first keeps lower-case input on the same scale.
                column = column * 26 + reference[index] - 'A' + 1;
                index++;
            }

            if (column == 0)
            {
                throw new ArgumentException(ErrorMessages[ArgumentErrorIndex3]);
            }
            return column;
        }

        /// <summary>
        /// Scans right to left and returns the index of the first 'q' whose nearest apostropheChar
        /// or closeParen to its right is apostropheChar. Returns -1 when there is none.
        /// </summary>
        private int FindLastDelimiterIndex(string text)
        {
            int result = -1;
            bool isOpen = false;
            for (int i = text.Length - 1; i > -1; i--)
            {
                if (text[i] == 'q' && isOpen)
                {
                    result = i;
                    break;
                }
                if (text[i] == apostropheChar)
                {
                    isOpen = true;
                }
                else if (text[i] == closeParen)
                {
                    isOpen = false;
                }
            }
            return result;
        }

        internal string ExpandFormulaTokens(string formula, ArrayList arguments)
        {
            try
            {
                if (SpreadCellFormulaModel.IsEmptyOrNull(formula))
                {
                    return formula;
                }

                // nestingDepth is raised for this expansion; the finally block lowers it on every
                // exit path.
                nestingDepth++;
                int start = FindLastDelimiterIndex(formula);
                // A match at index 0 also ends the loop, so only starts past the first character
                // are expanded.
                while (start > 0)
                {
                    // length is the offset of the first closeParen after start, so the evaluated
                    // slice runs from start through that parenthesis inclusive.
                    int length = formula.Substring(start).IndexOf(closeParen);
                    if (length == -1)
                    {
                        return ErrorMessages[ErrorCode22];
                    }

                    string value = formula.Substring(start, length + 1);
                    value = EvaluateFormula(value, arguments);

                    // Results that already carry a tag (Delimiter, 'b', '#', DateBasisToken,
                    // FalseLiteral) pass through unchanged. Negative values get their '-' replaced
                    // by the helper's string.
                    if (!SpreadCellFormulaModel.IsEmptyOrNull(value) && value[0] == '-')
                    {
                        value = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 4) + value.Substring(1);
                    }
                    else if (!(value.Length > 0 && (value[0] == Delimiter[0] || value[0] == 'b' || value[0] == '#'))
                        && !value.StartsWith(DateBasisToken)
                        && !value.StartsWith(FalseLiteral))
                    {
                        double number;
                        // Parsing and ToString both use the current culture. For example, "3.50"
                        // becomes "n3.5", and non-numeric text is wrapped in Delimiter.
                        if (double.TryParse(value, NumberStyles.Any, null, out number))
                        {
                            value = number.ToString();
                            value = string.Concat('n', value);
                        }
                        else
                        {
                            value = Delimiter + value + Delimiter;
                        }
                    }

                    formula = formula.Substring(0, start) + value + formula.Substring(start + length + 1);
                    // The search restarts on the rewritten formula, because splicing shifts every
                    // later index.
                    start = FindLastDelimiterIndex(formula);
                }
                return formula;
            }
            catch (Exception ex)
            {
                // Any exception is turned into its message text and returned in place of the
                // formula.
                return ex.Message;
            }
            finally
            {
                nestingDepth--;
            }
        }

        /// <summary>
        /// Applies the same tagging rules as the loop in ExpandFormulaTokens to one token in place.
        /// Numbers pass through the helper's format string, and any ArgumentSeparator2 in them
        /// becomes a space before the 'n' prefix is added.
        /// </summary>
        private void NormalizeToken(ref string token)
        {
            double number;
            if (token.Length > 0 && token[0] == '-' && double.TryParse(token, out number))
            {
                token = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 13) + token.Substring(1);
                return;
            }

            if (token.Length > 0 && (token[0] == Delimiter[0] || token[0] == 'b' || token[0] == '#'))
            {
                return;
            }

            if (token.StartsWith(DateBasisToken) || token.StartsWith(FalseLiteral))
            {
                return;
            }

            if (double.TryParse(token, out number))
            {
                token = string.Format(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 13), token);
                token = token.Replace(ArgumentSeparator2, ' ');
                token = string.Concat('n', token);
            }
            else
            {
                token = Delimiter + token + Delimiter;
            }
        }

        /// <summary>
        /// A pass-through to the hasArrayConstant field with no other logic.
        /// </summary>
        public bool UseNoAmpersandQuotes
        {
            get
            {
                return hasArrayConstant;
            }
            set
            {
                hasArrayConstant = value;
            }
        }

        /// <summary>
        /// A pass-through to the arrayRowCount field.
        /// </summary>
        public int MaximumStackDepth
        {
            get
            {
                return arrayRowCount;
            }
            set
            {
                arrayRowCount = value;
            }
        }

        public static GridFormulaEngine FunctionEngineContext
        {
            get
            {
                return CurrentEngine;
            }
        }

        public string ActiveFunctionName
        {
            get
            {
                return activeFunctionName;
            }
        }

        /// <summary>
        /// Evaluates with no argument list, so nothing is collected.
        /// </summary>
        public string ResolveFormula(string formula)
        {
            return EvaluateFormula(formula, null);
        }

        internal void CollectArguments(ArrayList arguments, string text)
        {
            string[] parts = text.Split(ArgumentSeparator2);
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i];
                // A part containing ':' is expanded into its individual cell references, and each
                // one is appended.
                if (part.IndexOf(':') > -1)
                {
                    string[] cells = ExpandRangeReferences2(part);
                    for (int j = 0; j < cells.Length; j++)
                    {
                        arguments.Add(cells[j]);
                    }
                }
                else if (part.Length > 2 && part[0] == 'b' && part[part.Length - 1] == 'b')
                {
                    // The return value is discarded; this branch adds to arguments only through
                    // the list it passes to EvaluateFormula.
                    EvaluateFormula(part, arguments);
                }
                else if (part.Length > 2 && char.IsUpper(part[0]) && char.IsDigit(part[part.Length - 1]))
                {
                    arguments.Add(part);
                }
            }
        }
    }
}

/*
 * Rewrites a formula string into the engine's normalized form. NormalizeFormula raises the parsing
 * event and strips the prefix. It pulls string literals aside, substitutes named ranges and
 * uppercases the text. It then collapses parenthesized groups innermost-first through
 * NormalizeOperators, normalizes the top level and puts the literals back. NormalizeOperators
 * applies fixed replacement chains until the text stops changing, then runs ResolveFormula over
 * operator groups in a fixed order. IsBetweenDelimiters tests whether a position sits inside a
 * pair of 'b' characters.
 */
namespace Spire.Spreadsheet.Grid
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Text;
    using XamlGeneratedNamespace;

    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        public string NormalizeFormula(string formula)
        {
            // Handlers get the formula by ref, so anything they change is what the rest of the
            // method processes.
            this.RaiseFormulaParsing(ref formula);
            // The prefix is stripped only when FormulaPrefix is set (not '\0') and is the first
            // character; if it were '=', "=A1+B1" would become "A1+B1".
            bool hasPrefix = this.FormulaPrefix != '\0' && formula.Length > 0 && formula[0] == this.FormulaPrefix;
            if (hasPrefix)
            {
                formula = formula.Substring(1);
            }
            if (SpreadCellFormulaModel.IsEmptyOrNull(formula))
            {
                return formula;
            }

            // Both parsed sheet names and parsed cell references become Delimiter before literals
            // are extracted, so the replacement also reaches text that is later inside literals.
            formula = formula.Replace(this.parsedSheetName, this.Delimiter);
            formula = formula.Replace(this.parsedCellReference, this.Delimiter);
            // The returned table is the only input RestoreStringLiterals gets at the end, so it
            // must survive every rewrite below.
            Hashtable literals = this.ExtractStringLiterals(ref formula);
            if (this.FormulaPrefix != '\0' && this.FormulaPrefix == formula[0])
            {
                formula = formula.Substring(1);
            }

            // Set when a sized named range is substituted, so the wrapping markers are removed
            // after uppercasing.
            bool replaced = false;
            if (!this.SupportBlanksInSheetNames)
            {
                formula = formula.Replace(GeneratedInternalTypeHelper.DecryptString("", 18), "");
            }

            // When the whole formula is exactly a named range key, it is replaced by the
            // uppercased value, with a dependency on currentReference and no wrapping markers.
            if (this.NamedRanges.ContainsKey(formula))
            {
                this.RegisterDependency(formula, this.currentReference);
                formula = ((string)this.NamedRanges[formula]).ToUpper();
            }
            else
            {
                StringBuilder builder = new StringBuilder(formula);
                // Otherwise each name in NamedRangesSized is replaced wherever it stands as a
                // whole word, in that collection's order.
                foreach (string name in this.NamedRangesSized)
                {
                    int start = 0;
                    string replacement = "";
                    while (start < builder.Length)
                    {
                        int index = builder.ToString().IndexOf(name, start);
                        if (index <= -1)
                        {
                            break;
                        }
                        int length = name.Length;
                        // A match counts only if its neighbours are not letters or digits; for
                        // name "TAX" in "TAX+TAXES", index 0 matches (next is '+') but index 4
                        // does not (next is 'E').
                        if ((index == 0 || !char.IsLetterOrDigit(builder[index - 1]))
                            && (index + length == builder.Length || !char.IsLetterOrDigit(builder[index + length])))
                        {
                            // The replacement is built and the dependency registered once per
                            // name, then reused for later matches of the same name.
                            if (replacement.Length == 0)
                            {
                                this.RegisterDependency(name, this.currentReference);
                                replacement = GeneratedInternalTypeHelper.DecryptString("", 18) + this.NamedRanges[name].ToString().ToUpper() + GeneratedInternalTypeHelper.DecryptString("", 18);
                                this.ExpandFormulaTokens(ref replacement);
                            }
                            builder.Replace(name, replacement, index, length);
                            replaced = true;
                            // Scanning resumes after the inserted text so the expansion is not
                            // searched again; on a non-match it just skips the name's length.
                            length = replacement.Length;
                        }
                        start = index + length;
                    }
                }
                formula = builder.ToString();
            }

            // Invariant culture keeps uppercasing independent of the current thread culture.
            formula = formula.ToUpper(CultureInfo.InvariantCulture);
            if (replaced)
            {
                formula = formula.Replace(GeneratedInternalTypeHelper.DecryptString("", 18), "");
            }

            // Token expansion runs only when the sheet family maps at least one sheet name to a
            // parent object.
            GridSheetFamilyItem family = this.GetSheetFamilyItem(this.gridModel);
            if (family.SheetNameToParentObject != null && family.SheetNameToParentObject.Count > 0)
            {
                this.ExpandFormulaTokens(ref formula);
            }
            // The marker from DecryptString("", 18) is removed either before named ranges (blanks
            // unsupported) or here, after expansion (blanks supported).
            if (this.SupportBlanksInSheetNames)
            {
                formula = formula.Replace(GeneratedInternalTypeHelper.DecryptString("", 18), "");
            }

            this.NormalizeFormulaArguments(ref formula);

            int closeIndex;
            // Taking the first ')' and the last '(' before it gives a pair with no parentheses
            // inside; in "(A1+(B1*2))" the group "B1*2" is normalized first and spliced in without
            // its parentheses, then the outer pair.
            while ((closeIndex = formula.IndexOf(')')) > -1)
            {
                int openIndex = formula.Substring(0, closeIndex).LastIndexOf('(');
                // A ')' with no earlier '(' raises ErrorCode09, and an empty "()" raises
                // ErrorCode23.
                if (openIndex == -1)
                {
                    throw new ArgumentException(this.ErrorMessages[this.ErrorCode09]);
                }
                if (openIndex == closeIndex - 1)
                {
                    throw new ArgumentException(this.ErrorMessages[this.ErrorCode23]);
                }
                string inner = formula.Substring(openIndex + 1, closeIndex - openIndex - 1);
                formula = formula.Substring(0, openIndex) + this.NormalizeOperators(inner) + formula.Substring(closeIndex + 1);
            }
            // Any '(' left after all ')' are consumed has no partner, also ErrorCode09.
            if (formula.IndexOf('(') > -1)
            {
                throw new ArgumentException(this.ErrorMessages[this.ErrorCode09]);
            }

            // The parenthesis-free remainder gets the same operator pass; literals are restored
            // only when some were extracted.
            string result = this.NormalizeOperators(formula);
            if (literals != null && literals.Count > 0)
            {
                this.RestoreStringLiterals(ref result, literals);
            }
            return result;
        }

        private string NormalizeOperators(string text)
        {
            // A leading unary '+' is dropped before anything else.
            if (text.Length > 0 && text[0] == '+')
            {
                text = text.Substring(1);
            }
            // Blank text or text equal to the marker is returned unchanged; text starting with the
            // marker collapses to the marker alone.
            if (text.Trim().Length == 0 || text == GeneratedInternalTypeHelper.DecryptString("", 2))
            {
                return text;
            }
            if (text.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 2)))
            {
                return GeneratedInternalTypeHelper.DecryptString("", 2);
            }

            text = this.RewriteTokens(text);
            StringBuilder builder = new StringBuilder(text);
            bool changed = true;
            // The replacement chains run again until a full pass leaves the text unchanged,
            // because one replacement can create a new match for an earlier one.
            while (changed)
            {
                builder.Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2));
                builder.Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2));
                builder.Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2))
                    .Replace(this.apostropheChar + GeneratedInternalTypeHelper.DecryptString("", 2), this.apostropheChar + GeneratedInternalTypeHelper.DecryptString("", 2))
                    .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2))
                    .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2))
                    .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2))
                    .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2))
                    .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2))
                    .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2))
                    .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2));
                builder.Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2))
                    .Replace(this.apostropheChar + GeneratedInternalTypeHelper.DecryptString("", 2), this.apostropheChar.ToString())
                    .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2))
                    .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2))
                    .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2))
                    .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2))
                    .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2))
                    .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), GeneratedInternalTypeHelper.DecryptString("", 2));
                if (builder.Length > 0 && builder[0] == '+')
                {
                    builder.Remove(0, 1);
                }
                // Compared with the text from before this pass; the leading '+' removal also
                // counts as a change.
                changed = text != builder.ToString();
                text = builder.ToString();
            }

            // Once stable, some tokens become the letters 'f', 'h' and 'p', which the comparison
            // pass below lists with '<', '>' and '='; the quote tokens become cellWidthMarker and
            // argumentSeparator.
            text = builder.Replace(GeneratedInternalTypeHelper.DecryptString("", 2), "f")
                .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), "h")
                .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), "p")
                .Replace(GeneratedInternalTypeHelper.DecryptString("", 2), "")
                .Replace(this.rightQuoteToken, this.cellWidthMarker.ToString())
                .Replace(this.leftQuoteToken, this.argumentSeparator.ToString())
                .ToString();

            bool found = true;
            // ResolveFormula runs over operator groups in a fixed order: sheet and range markers,
            // cellWidthMarker, '*' and '/', '+' and '-', comparisons, then argumentSeparator. Each
            // operator character is paired by position with a letter. The shared ref flag lets a
            // later group run only while it stays true.
            text = this.ResolveFormula(text, new char[] { 't', 'v' }, new char[] { this.crossSheetMarker, this.rangeMarker }, ref found);
            if (found)
            {
                text = this.ResolveFormula(text, new char[] { '~' }, new char[] { this.cellWidthMarker }, ref found);
            }
            if (found)
            {
                text = this.ResolveFormula(text, new char[] { 'm', 'd' }, new char[] { '*', '/' }, ref found);
            }
            if (found)
            {
                text = this.ResolveFormula(text, new char[] { 'a', 's' }, new char[] { '+', '-' }, ref found);
            }
            if (found)
            {
                text = this.ResolveFormula(text, new char[] { 'l', 'g', 'e', 'k', 'j', 'o' }, new char[] { '<', '>', '=', 'f', 'h', 'p' }, ref found);
            }
            if (found)
            {
                text = this.ResolveFormula(text, new char[] { 'c' }, new char[] { this.argumentSeparator }, ref found);
            }
            return text;
        }

        /// <summary>
        /// True only when a 'b' occurs before index and the next 'b' at or after index is further
        /// on; in "xbAb", index 2 gives before 1 and after 3, so true. A missing closing 'b' yields
        /// after -1, so false, and a 'b' at index itself also gives false.
        /// </summary>
        private bool IsBetweenDelimiters(int index, string text)
        {
            int before = text.Substring(0, index).LastIndexOf('b');
            int after = text.IndexOf('b', index);
            if (before <= -1 || index <= before)
            {
                return false;
            }
            return index < after;
        }
    }
}

/*
 * Normalizes formula text and looks up cached named references. TryGetCachedValue walks a
 * per-thread cache for sheet names whose entry equals the current sheet's "!index!" marker, then
 * reads the matching uppercased "SHEET!NAME" key from the reference table. NormalizeCellReference
 * and ParseFormulaOperand strip a leading formula character and '+' before calling ParseFormula2.
 * NormalizeOperators swaps operator tokens for single characters, then runs ParseReference passes
 * in a fixed order that share one changed flag.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaEvaluator : IDisposable {
    private bool TryGetCachedValue(string name, out string value) {
        string sheetName;
        string key;
        IEnumerator enumerator;
        value = "";
        bool found = false;
        int sheetIndex = this.GetCellInt(formulaEngine);
        // For sheet index 3 the marker is "!3!"; only cache entries whose value prints exactly as
        // that marker are considered.
        string sheetKey = "!" + sheetIndex.ToString() + "!";
        FormulaCache cache = GetThreadContext(formulaEngine);
        if (cache.kca != null) {
            enumerator = cache.kca.Keys.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    sheetName = (string)enumerator.Current;
                    if (cache.kca[sheetName].ToString() == sheetKey) {
                        // With sheet name "Data" and name "a1", the key becomes "DATA!A1", so
                        // lookups ignore case.
                        key = ("" + sheetName + '!' + name).ToUpper();
                        // The loop does not stop on a hit, so if several sheet names match, the
                        // last one found sets value.
                        if (GetReferenceTable().ContainsKey(key)) {
                            value = ((string)GetReferenceTable()[key]).ToUpper();
                            found = true;
                        }
                    }
                }
            } finally {
                // The finally block disposes the enumerator if it supports IDisposable, even when
                // the cast on the current key throws.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
        }
        return found;
    }

    public string NormalizeCellReference(string reference) {
        int stringId = 2;
        if (reference.Length > 0 && reference[0] == MellaRio.Calculation.FormulaEngine.FormulaCharacter) {
            reference = reference.Substring(1);
        }
        if (reference.Length > 0 && reference[0] == '+') {
            reference = reference.Substring(1);
        }
        // A reference that starts with the decimal separator and a digit, such as ".5", gets a
        // prefix string put before the separator.
        if (reference.Length > 1 && reference[0] == GetDecimalSeparator() && reference[1] >= '0' && reference[1] <= '9') {
            reference = "" + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringId) + GetDecimalSeparator() + reference.Substring(1);
        }
        string parsed;
        parsed = ParseFormula2(reference);
        return ParseFormula(parsed);
    }

    public string ParseFormulaOperand(string operand) {
        if (operand.Length > 0 && operand[0] == MellaRio.Calculation.FormulaEngine.FormulaCharacter) {
            operand = operand.Substring(1);
        }
        if (operand.Length > 0 && operand[0] == '+') {
            operand = operand.Substring(1);
        }
        bool qualified = false;
        // Qualification is only tested for saved instances, so changedFlag is false whenever
        // IsSaved is false.
        if (IsSaved) {
            qualified = this.IsQualifiedCellReference(operand);
        }
        changedFlag = qualified;
        return ParseFormula2(operand.Trim());
    }

    private string NormalizeOperators(string formula) {
        int stringId = 10;
        bool changed;
        if (formula.Length > 0 && formula[0] == '+') {
            formula = formula.Substring(1);
        }
        if (formula == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringId)) {
            return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringId);
        }
        if (formula == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringId)) {
            return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringId);
        }
        if (formula.IndexOf(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringId)) > -1) {
            formula = formula.Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringId), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringId));
        }
        // Absolute markers are removed before the token replacements, so those replacements see
        // only the stripped text.
        formula = StripAbsoluteMarkers(formula);
        formula = new StringBuilder(formula)
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringId), 'f'.ToString())
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringId), 'h'.ToString())
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringId), 'p'.ToString())
            .Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringId), "")
            .Replace(aliasTokenB, opWChar.ToString())
            .Replace(aliasTokenA, opStartChar.ToString())
            .ToString();
        // Text left empty by the replacements is returned at once and skips every ParseReference
        // pass.
        if (formula.Length == 0) {
            return formula;
        }
        // changed starts true and each pass takes it by reference; once a pass clears it, the
        // later guarded passes do not run.
        changed = true;
        formula = this.ParseReference(formula, new char[] { 't', 'v' }, new char[] { EscapeCharRight, EscapeCharLeft }, ref changed);
        formula = this.ParseReference(formula, new char[] { '~' }, new char[] { opWChar }, ref changed);
        if (changed) {
            // The passes are ordered so '*' and '/' are handled before '+' and '-', and those
            // before the comparison characters.
            formula = this.ParseReference(formula, new char[] { 'm', 'd' }, new char[] { '*', '/' }, ref changed);
        }
        if (changed) {
            formula = this.ParseReference(formula, new char[] { 'a', 's' }, new char[] { '+', '-' }, ref changed);
        }
        if (changed) {
            // 'f', 'h' and 'p' here are the single characters put in place of the longer tokens
            // during the replacements above.
            formula = this.ParseReference(formula, new char[] { 'l', 'g', 'e', 'k', 'j', 'o' }, new char[] { '<', '>', '=', 'f', 'h', 'p' }, ref changed);
        }
        // These two passes only run on the first pass, as reported by GetIsFirstPass.
        if (GetIsFirstPass() && changed) {
            formula = this.ParseReference(formula, new char[] { '\u008A' }, new char[] { '\u0091' }, ref changed);
        }
        if (GetIsFirstPass() && changed) {
            formula = this.ParseReference(formula, new char[] { '\u0084', '\u0085', '\u0086' }, new char[] { '\u008B', '\u008C', '\u008D' }, ref changed);
        }
        if (changed) {
            formula = this.ParseReference(formula, new char[] { 'c' }, new char[] { opStartChar }, ref changed);
        }
        return formula;
    }
}

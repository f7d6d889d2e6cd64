/*
 * Provides the Grid formula engine's text helpers for conditional calls, for popping operands from
 * a Stack, for registering event handlers and for finding circular references. EvaluateFormula
 * splits a conditional call into condition and branches, using MatchesArgumentAt,
 * MatchesSeparatorAt and FindNameEnd to skip nested groups that open with 'q'. In one mode it
 * first evaluates nested calls recursively and hands the arguments to a library function instead.
 * TryEvaluateReference sets IsCalculating and calls HasCircularDependency, which uses
 * ExpandRangeReferences and then follows the stored formulas of referenced cells recursively.
 * Handler fields are updated with compare-exchange loops, and RaiseFormulaParsing lets those
 * handlers rewrite cell text before it is checked.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Threading;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Formula engine for Grid control
    /// </summary>
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        #region Properties

        /// <summary>
        /// Does not evaluate sub if formulas until found evaluates to true
        /// </summary>
        public bool AllowShortCircuitIFs
        {
            // Backed by IsRelativeReference: reading or writing this property reads or writes that
            // flag.
            get { return IsRelativeReference; }
            set { IsRelativeReference = value; }
        }

        /// <summary>
        /// Evaluates sub IF formulas for their functionality during short circuit
        /// </summary>
        public bool EnsureIFCallDuringShortCircuit
        {
            // Backed by IsAbsoluteReference; EvaluateFormula tests this property to choose between
            // its two paths.
            get { return IsAbsoluteReference; }
            set { IsAbsoluteReference = value; }
        }

        #endregion

        #region Private/Internal Methods

        /// <summary>
        /// Finds the terminator that closes the function at the start of the given string
        /// </summary>
        /// <param name="formula">The formula.</param>
        /// <returns>Return the index of the matching terminator, or -1</returns>
        private int FindNameEnd(string formula)
        {
            // Scanning starts at index 1, so the first character is skipped. Each 'q' raises the
            // depth and each terminator lowers it, and the first terminator at depth 0 is
            // returned. Writing the terminator as ), "Xqa)b)" gives 5, because the ) at 3 closes
            // the q group.
            var brace = -1;
            var i = 1;
            var nested = 0;
            while (brace == -1 && i < formula.Length)
            {
                var ch = formula[i];
                if (ch == closeParen)
                {
                    if (nested != 0)
                    {
                        nested--;
                    }
                    else
                    {
                        brace = i;
                    }
                }
                else if (ch == 'q')
                {
                    nested++;
                }
                i++;
            }
            return brace;
        }

        /// <summary>
        /// Evaluates a conditional formula and returns the branch that applies
        /// </summary>
        /// <param name="inputFormula">the input formula</param>
        /// <returns>The selected branch, or the evaluated result</returns>
        private string EvaluateFormula(string inputFormula)
        {
            // The first formulaSource.Length characters are treated as the call's prefix, so
            // scanning for arguments starts just after them.
            var braceStart = formulaSource.Length;
            var braceEnd = braceStart + 1;
            var result = 0.0;
            if (EnsureIFCallDuringShortCircuit)
            {
                // In this mode a separator must follow the first argument, or the text is returned
                // unchanged.
                if (!MatchesArgumentAt(inputFormula, ref braceStart))
                {
                    return inputFormula;
                }
                braceEnd = braceStart + 1;
                // braceEnd moves on to the terminator that closes this call, stepping over nested
                // 'q' groups.
                MatchesSeparatorAt(inputFormula, ref braceEnd);
                if (braceEnd <= -1)
                {
                    return inputFormula;
                }
                // The call is handed to a library function registered under a fixed key. If none
                // is registered, the input text is returned as is.
                LibraryFunction lf = (LibraryFunction)LibraryFunctions[XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("㬻", 4)];
                if (lf == null)
                {
                    return inputFormula;
                }
                // str holds every argument between the prefix and the closing terminator, without
                // the terminator itself.
                var str = inputFormula.Substring(formulaSource.Length, braceEnd - formulaSource.Length);
                // Each nested occurrence of formulaSource is replaced by its recursively evaluated
                // text. FindNameEnd returns an offset relative to nestedStart, so nestedStart +
                // nestedEnd + 1 is the first character after the nested call.
                var nestedStart = str.IndexOf(formulaSource);
                while (nestedStart > -1)
                {
                    var nestedEnd = FindNameEnd(str.Substring(nestedStart));
                    if (nestedEnd > -1)
                    {
                        str = str.Substring(0, nestedStart) + EvaluateFormula(str.Substring(nestedStart)) + str.Substring(nestedStart + nestedEnd + 1);
                    }
                    nestedStart = str.IndexOf(formulaSource);
                }
                string formulaString = lf.Invoke(str);
                // A numeric result is written back as text after the same fixed string used as the
                // lookup key. A non-numeric result is returned just as the library function
                // produced it.
                if (double.TryParse(formulaString, out result))
                {
                    if (result < 0.0)
                    {
                        formulaString = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("㬻", 4) + (-result);
                    }
                    else
                    {
                        formulaString = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("㬻", 4) + result;
                    }
                }
                return formulaString;
            }

            // In the default path braceStart ends on the separator after the condition, and a call
            // with no separator is returned unchanged.
            if (!MatchesArgumentAt(inputFormula, ref braceStart))
            {
                return inputFormula;
            }
            braceEnd = braceStart + 1;
            // When there is no second separator, a separator and FalseLiteral are inserted before
            // the first terminator after the condition. With , as separator and ) as terminator,
            // "c,a)" becomes "c,a,<FalseLiteral>)", and braceEnd then points at the inserted
            // separator.
            if (!MatchesArgumentAt(inputFormula, ref braceEnd))
            {
                braceEnd = inputFormula.IndexOf(closeParen, braceStart);
                if (braceEnd > -1)
                {
                    inputFormula = string.Concat(new object[] { inputFormula.Substring(0, braceEnd), ArgumentSeparator2, FalseLiteral, inputFormula.Substring(braceEnd) });
                }
            }
            // The condition counts as true when it resolves to DateBasisToken or to a nonzero
            // number. Zero, or any other text, selects the else branch.
            var condition = ResolveFormula(inputFormula.Substring(formulaSource.Length, braceStart - formulaSource.Length));
            if (condition == DateBasisToken || (double.TryParse(condition, NumberStyles.Any, null, out result) && result != 0.0))
            {
                // Trace for prefix + "c,a,b)": braceStart is on the first comma and braceEnd on
                // the second, so a true condition returns "a" and a false one returns "b".
                return inputFormula.Substring(braceStart + 1, braceEnd - braceStart - 1);
            }
            var end = braceEnd + 1;
            // The else branch runs from the second separator to the terminator at depth 0. Without
            // that terminator the whole input is returned.
            if (!MatchesSeparatorAt(inputFormula, ref end))
            {
                return inputFormula;
            }
            return inputFormula.Substring(braceEnd + 1, end - braceEnd - 1);
        }

        /// <summary>
        /// Advances the index to the next argument separator outside nested functions.
        /// </summary>
        /// <param name="formula">The formula</param>
        /// <param name="index">index from which to start</param>
        /// <returns>True if a separator was found</returns>
        private bool MatchesArgumentAt(string formula, ref int index)
        {
            // On success index is left on the separator itself; on failure it ends at
            // formula.Length. From 0 over "qa,b),c" the comma at 2 is inside the q group, so index
            // ends at 5.
            var nested = 0;
            var found = false;
            while (!found && index < formula.Length)
            {
                var ch = formula[index];
                if (ch == 'q')
                {
                    nested++;
                }
                else if (ch == closeParen)
                {
                    nested--;
                }
                else if (nested == 0 && ch == ArgumentSeparator2)
                {
                    found = true;
                    index--;
                }
                index++;
            }
            return found;
        }

        /// <summary>
        /// Advances the index to the terminator of the current function outside nested functions.
        /// </summary>
        /// <param name="formula">The formula</param>
        /// <param name="index">index from which to start</param>
        /// <returns>True if the terminator was found</returns>
        private bool MatchesSeparatorAt(string formula, ref int index)
        {
            // Mirrors MatchesArgumentAt, but separators are ignored and the scan stops at a
            // terminator at depth 0. The depth-0 test comes before the decrement, so a terminator
            // that closes a nested group only lowers the depth. From 0 over "a,qb)c)" index ends
            // at 6.
            var nested = 0;
            var found = false;
            while (!found && index < formula.Length)
            {
                var ch = formula[index];
                if (ch == 'q')
                {
                    nested++;
                }
                else if (nested == 0 && ch == closeParen)
                {
                    found = true;
                    index--;
                }
                else if (ch == closeParen)
                {
                    nested--;
                }
                index++;
            }
            return found;
        }

        /// <summary>
        /// Parses both operands; an empty operand counts as zero.
        /// </summary>
        /// <param name="beforeFormula">The first operand</param>
        /// <param name="afterFormula">The second operand</param>
        /// <param name="result">The value of the first operand</param>
        /// <param name="nativeResult">The value of the second operand</param>
        /// <returns>True if every non-empty operand is a number</returns>
        private bool TryParseOperands(string beforeFormula, string afterFormula, out double result, out double nativeResult)
        {
            // Both outputs start at zero so an empty operand leaves 0. ("", "3") returns true with
            // 0 and 3, while ("x", "3") returns false.
            result = 0;
            nativeResult = 0;
            if (beforeFormula.Length != 0 && !double.TryParse(beforeFormula, NumberStyles.Any, null, out result))
            {
                return false;
            }
            if (afterFormula.Length != 0 && !double.TryParse(afterFormula, NumberStyles.Any, null, out nativeResult))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Pops one entry and turns it into a number. Stack.Pop throws InvalidOperationException on
        /// an empty stack, so callers must push operands first.
        /// </summary>
        private double PopOperandValue(Stack inpStack)
        {
            // Returns the float value associated with a token
            var outString = inpStack.Pop();
            var outStr = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 13);
            // A null entry skips the token checks and goes straight to parsing the default text.
            if (outString != null)
            {
                // Every Delimiter character is removed, then one leading NumberSeparator is
                // dropped. DateBasisToken then maps to 1 and FalseLiteral to 0.
                outStr = outString.ToString().Replace(Delimiter, "");
                if (outStr.Length > 0 && outStr[0] == NumberSeparator)
                {
                    outStr = outStr.Substring(1);
                }
                if (outStr == DateBasisToken)
                {
                    return 1;
                }
                if (outStr == FalseLiteral)
                {
                    return 0;
                }
            }
            double val;
            if (double.TryParse(outStr, NumberStyles.Any, null, out val))
            {
                return val;
            }
            // Unparsable text also yields 0, so a caller cannot tell it apart from a real zero.
            return 0;
        }

        /// <summary>
        /// Unlike PopOperandValue, it strips nothing: a null entry becomes an empty string and any
        /// other object gives its ToString text.
        /// </summary>
        private string PopOperandText(Stack inpStack)
        {
            object outString = inpStack.Pop();
            if (outString == null)
            {
                outString = "";
            }
            return outString.ToString();
        }

        /// <summary>
        /// Are the two values equal within rounding error
        /// </summary>
        /// <param name="oneValue">The first value</param>
        /// <param name="twoValue">The second value</param>
        /// <returns></returns>
        private bool AreApproximatelyEqual(double oneValue, double twoValue)
        {
            // The comparison is strict, so two values exactly epsilon apart count as different.
            return Math.Abs(oneValue - twoValue) < epsilon;
        }

        public bool IsEmptyTag(GridFormulaTag formulaTag)
        {
            // A missing tag and a tag whose Text is null both count as empty.
            return formulaTag == null || formulaTag.Text == null;
        }

        public void ClearTagText(GridFormulaTag formulaTag)
        {
            if (formulaTag == null)
            {
                return;
            }
            // After this call IsEmptyTag returns true for the same tag; a null tag is ignored.
            formulaTag.Text = null;
        }

        #endregion

        #region Events

        /// <summary>
        /// Adds without a lock. The field is read, a combined delegate is built and swapped in only
        /// if the field still holds the value read; otherwise the loop retries with the newer
        /// value.
        /// </summary>
        public void AddQueryDependentCellValueHandler(GridQueryDependentCellValueEventHandler value)
        {
            GridQueryDependentCellValueEventHandler previous;
            var current = QueryDependentCellValueHandler;
            do
            {
                previous = current;
                var combined = (GridQueryDependentCellValueEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref QueryDependentCellValueHandler, combined, previous);
            }
            while ((object)current != (object)previous);
        }

        /// <summary>
        /// Same retry loop as the add method. Delegate.Remove leaves the list unchanged when the
        /// handler is not in it.
        /// </summary>
        public void RemoveQueryDependentCellValueHandler(GridQueryDependentCellValueEventHandler value)
        {
            GridQueryDependentCellValueEventHandler previous;
            var current = QueryDependentCellValueHandler;
            do
            {
                previous = current;
                var removed = (GridQueryDependentCellValueEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref QueryDependentCellValueHandler, removed, previous);
            }
            while ((object)current != (object)previous);
        }

        /// <summary>
        /// Same compare-exchange pattern, applied to FormulaParsingHandler.
        /// </summary>
        public void AddFormulaParsingHandler(GridFormulaParsingEventHandler value)
        {
            GridFormulaParsingEventHandler previous;
            var current = FormulaParsingHandler;
            do
            {
                previous = current;
                var combined = (GridFormulaParsingEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref FormulaParsingHandler, combined, previous);
            }
            while ((object)current != (object)previous);
        }

        /// <summary>
        /// Removes from FormulaParsingHandler using the same retry loop.
        /// </summary>
        public void RemoveFormulaParsingHandler(GridFormulaParsingEventHandler value)
        {
            GridFormulaParsingEventHandler previous;
            var current = FormulaParsingHandler;
            do
            {
                previous = current;
                var removed = (GridFormulaParsingEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref FormulaParsingHandler, removed, previous);
            }
            while ((object)current != (object)previous);
        }

        #endregion

        #region Public/Interntal methods

        /// <summary>
        /// Lets the formula parsing handlers replace the given text.
        /// </summary>
        /// <param name="text">The text to parse</param>
        internal void RaiseFormulaParsing(ref string text)
        {
            // Handlers run only when at least one is registered. All of them share one args
            // object, so each sees the text left by the one before, and the final Text is written
            // back.
            if (FormulaParsingHandler != null)
            {
                var e = new GridFormulaParsingEventArgs(text);
                FormulaParsingHandler(this, e);
                text = e.Text;
            }
        }

        /// <summary>
        /// Checks whether the given cell is referenced, directly or through other formulas,
        /// by the given formula.
        /// </summary>
        /// <param name="formula">The cell reference</param>
        /// <param name="sheetFormula">The sheet formula</param>
        public bool TryEvaluateReference(string formula, string sheetFormula)
        {
            // The sheet formula is normalized before its references are expanded.
            var parsedFormulaString = NormalizeFormula(sheetFormula);
            // Indicate that we are calculating a formula.
            bool tempReferenceState = IsCalculating;
            // The earlier IsCalculating value is kept and restored in finally, on return or
            // exception, so a nested call does not clear an outer caller's flag.
            IsCalculating = true;
            try
            {
                if (HasCircularDependency(formula, parsedFormulaString))
                {
                    return true;
                }
            }
            finally
            {
                IsCalculating = tempReferenceState;
            }
            return false;
        }

        /// <summary>
        /// Checks whether the given cell is among the cells the formula depends on.
        /// </summary>
        /// <param name="formula">The cell reference</param>
        /// <param name="text">The formula that is checked.</param>
        internal bool HasCircularDependency(string formula, string text)
        {
            GridFormulaEngine engineSnapshot = this;
            GridSheetFamilyItem family = GetSheetFamilyItem(gridModel);
            // These are the cells the formula names directly, qualified with the current sheet
            // where none is given.
            ArrayList cell = ExpandRangeReferences(text);
            // A direct reference to the cell settles the answer without opening any other cell.
            if (cell.IndexOf(formula) > -1)
            {
                return true;
            }
            foreach (string items in cell)
            {
                string sheetName = engineSnapshot.GetSheetName(items);
                // An empty sheet name means the cell is on the current grid model.
                GridModel model = sheetName.Length == 0 ? gridModel : family.g[sheetName] as GridModel;
                int row = engineSnapshot.ParseRowNumber(items);
                int col = engineSnapshot.ParseColumnNumber(items);
                string cellText = model[row, col].Text;
                // Parsing handlers may rewrite the cell text before the formula-prefix test.
                engineSnapshot.RaiseFormulaParsing(ref cellText);
                // With a nonzero FormulaPrefix, only cells whose text starts with it are followed.
                // With a zero prefix, every cell that has a non-empty stored formula is followed.
                bool isFormula = engineSnapshot.FormulaPrefix != 0 && cellText.Length > 0 && cellText[0] == engineSnapshot.FormulaPrefix;
                if (engineSnapshot.FormulaPrefix != 0 && !isFormula)
                {
                    continue;
                }
                // Recursion makes this a depth-first search over the dependency chain. If A1 holds
                // =B1 and B1 holds =C1, checking C1 against A1's formula finds no direct match in
                // [B1], but B1's formula yields [C1] and returns true.
                if (model[row, col].FormulaTag != null
                    && model[row, col].FormulaTag.Formula.Length > 0
                    && HasCircularDependency(formula, model[row, col].FormulaTag.Formula))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets all the cells that are depended on by the formula, qualified with the current sheet name
        /// </summary>
        /// <param name="formula">The formula</param>
        internal ArrayList ExpandRangeReferences(string formula)
        {
            GridFormulaEngine _self = this;
            var terms = new ArrayList();
            // The EvaluateFormula overload that takes a list fills terms with the cell references
            // the formula uses.
            _self.EvaluateFormula(formula, terms);
            string sheetName = _self.GetSheetName(_self.currentReference);
            // Only when the current reference names a sheet are the unqualified terms prefixed
            // with it, so they match the qualified references compared in HasCircularDependency.
            if (sheetName.Length > 0)
            {
                for (int cnt = 0; cnt < terms.Count; cnt++)
                {
                    string coord = terms[cnt].ToString();
                    if (_self.GetSheetName(coord).Length == 0)
                    {
                        terms[cnt] = sheetName + coord;
                    }
                }
            }
            return terms;
        }
        #endregion
    }
}

/*
 * Keeps the grid formula engine's table of library functions and its two-way map of cell
 * dependencies, and evaluates average and logical formulas over argument lists. Registration can
 * reach every engine of the models listed in the sheet family's CellIndex when UseCommonLibrary is
 * set, or otherwise only this engine. RegisterDependency records, for a referenced cell, which
 * formula cells use it, and AddDependentFormulaCell records the reverse, which
 * ClearFormulaDependencies then reads to undo entries. The three Evaluate methods split arguments
 * on ArgumentSeparator2, expand any argument holding ':' with ExpandRangeReferences2, and evaluate
 * each piece with EvaluateFormulaText.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Effects;
namespace Spire.Spreadsheet.Grid
{
    internal partial class GridFormulaEngine: FormulaEngineBase
    {
        /// <summary>
        /// Adds a formula engine library function.
        /// </summary>
        /// <param name="FunctionName">Library function name.</param>
        /// <param name="callback">Callback function that has to be perform while invoking this function .The result of the function has to be returned as a string.</param>
        /// <returns>Returns true if added successfully.</returns>
        public bool RegisterLibraryFunction(string FunctionName, LibraryFunction callback)
        {
            // Upper-casing with the invariant culture makes "sum" and "SUM" share one key,
            // whatever the current culture.
            FunctionName = FunctionName.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            if (UseCommonLibrary)
            {
                // With a shared library and a known CellIndex, the function goes into the engine
                // of every model keyed in the family, reached through each model's "Formula" cell
                // model.
                GridSheetFamilyItem sheetFamilyItem = GetSheetFamilyItem(gridModel);
                if (sheetFamilyItem.CellIndex != null)
                {
                    foreach (GridModel model in sheetFamilyItem.CellIndex.Keys)
                    {
                        GridFormulaEngine engine = ((SpreadCellFormulaModel) model.CellModels["Formula"]).Engine;
                        // An engine that already has this name keeps its existing callback; the
                        // new one is not written over it.
                        if (engine.LibraryFunctions[FunctionName] == null)
                        {
                            engine.LibraryFunctions.Add(FunctionName, callback);
                        }
                    }

                    // Returns true even when every engine already had the name. When CellIndex is
                    // null, control falls through to the local registration below.
                    return true;
                }
            }
            // Local registration returns false on a duplicate name and leaves the existing
            // callback in place.
            if (LibraryFunctions[FunctionName] == null)
            {
                LibraryFunctions.Add(FunctionName, callback);
                return true;
            }
            return false;

        }

        /// <summary>
        /// Removes the library function.
        /// </summary>
        /// <param name="FunctionName">Library function name.</param>
        /// <returns>Returns true if removed successfully.</returns>
        public bool UnregisterLibraryFunction(string FunctionName)
        {
            // The name is not upper-cased here, so it has to match the stored key exactly, as
            // registration stored it in upper case.
            if (UseCommonLibrary)
            {
                GridSheetFamilyItem sheetFamilyItem = GetSheetFamilyItem(gridModel);
                if (sheetFamilyItem.CellIndex != null)
                {
                    foreach (GridModel model in sheetFamilyItem.CellIndex.Keys)
                    {
                        GridFormulaEngine engine = ((SpreadCellFormulaModel)model.CellModels["Formula"]).Engine;
                        if (engine.LibraryFunctions[FunctionName] != null)
                        {
                            engine.LibraryFunctions.Remove(FunctionName);
                        }
                    }

                    // Returns true whether or not any engine held the name.
                    return true;
                }
            }
            // Local removal returns false when the name is not registered.
            if (LibraryFunctions[FunctionName] != null)
            {
                LibraryFunctions.Remove(FunctionName);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Records that the formula at currentReference reads the given cell: DependentCells maps
        /// the referenced cell to a Hashtable of formula cells, and AddDependentFormulaCell stores
        /// the reverse link.
        /// </summary>
        internal void RegisterDependency(string cell)
        {
            // No links are recorded while a calculation is running.
            if (IsCalculating) return;

            GridSheetFamilyItem family = GetSheetFamilyItem(gridModel);

            string formulaCell = currentReference;

            // In a family with sheets, a name without '!' gets the prefix that CellIndex stores
            // for this model, so both keys use the same sheet-qualified form.
            if (family.Sheets != null && formulaCell.IndexOf('!') == -1)
            {
                formulaCell = (family.CellIndex[gridModel] as string) + formulaCell;
            }

            if (family.Sheets != null && cell.IndexOf('!') == -1)
            {
                cell = (family.CellIndex[gridModel] as string) + cell;
            }

            // A pair that is already recorded returns here, so the inner Add never meets a
            // duplicate key and the reverse map is not touched again.
            if (DependentCells.ContainsKey(cell))
            {
                if (((Hashtable)DependentCells[cell]).ContainsKey(formulaCell))
                {
                    return;
                }
            }
            else
            {
                // The first formula that reads this cell creates its dependents set.
                DependentCells.Add(cell, new Hashtable());
            }

            ((Hashtable)DependentCells[cell]).Add(formulaCell, formulaCell);
            // Receives the already-qualified cell name, so both maps hold the same key form.
            AddDependentFormulaCell(cell);
        }

        /// <summary>
        /// Undoes the links of formula cell c, using the set of cells c reads that
        /// AddDependentFormulaCell built; c has to be given in the same qualified form as stored. A
        /// null set means nothing was recorded, and the method returns.
        /// </summary>
        internal void ClearFormulaDependencies(string c)
        {
            object key;
            Hashtable htb;
            htb = (Hashtable)this.DependentFormulaCells[c];
            if (htb == null)
                return;
            foreach (DictionaryEntry myDE in htb)
            {
                key = myDE.Key;
                string val = key as string;
                // This drops the referenced cell's whole DependentCells entry, which removes every
                // formula cell listed under it, not only c.
                DependentCells.Remove(val);
            }
            // Removing the reverse entry last means a second call for c returns at the null check.
            DependentFormulaCells.Remove(c);

        }

        /// <summary>
        /// Adds currentcellindex to the set of cells that the formula at currentReference reads,
        /// creating the set on first use and skipping a cell already present.
        /// </summary>
        private void AddDependentFormulaCell(string currentcellindex)
        {
            // The formula cell is qualified with the sheet prefix by the same rule as in
            // RegisterDependency, so the keys match those that ClearFormulaDependencies looks up.
            string currentcellformula = currentReference;
            GridSheetFamilyItem family = GetSheetFamilyItem(gridModel);
            if (family.Sheets != null && currentcellformula.IndexOf('!') == -1)
            {
                currentcellformula = (family.CellIndex[gridModel] as string) + currentcellformula;
            }

            if (DependentFormulaCells.ContainsKey(currentcellformula))
            {
                Hashtable list = (Hashtable)DependentFormulaCells[currentcellformula];
                if (!list.ContainsKey(currentcellindex))
                {
                    list.Add(currentcellindex, currentcellindex);
                }
            }
            else
            {
                DependentFormulaCells.Add(currentcellformula, new Hashtable());
                Hashtable list = (Hashtable)DependentFormulaCells[currentcellformula];
                list.Add(currentcellindex, currentcellindex);
            }
        }

        #region Evaluate
        /// <summary>
        /// Evaluate the average formula. The number of each cell is returned.
        /// </summary>
        /// <param name="formula">Formula.</param>
        /// <returns>Return double number as string.</returns>
        public string EvaluateAverage(string formula)
        {
            // totalnumber holds the running sum and sum counts only the values that parse as
            // numbers, so text and empty results are left out of both.
            double totalnumber = 0;
            int sum = 0;
            // Splitting on ArgumentSeparator2 gives one entry per argument; an entry with ':' is
            // treated as a range.
            string[] commasplitstr = formula.Split(ArgumentSeparator2);
            for (int i = 0; i < commasplitstr.Length; i++)
            {
                string tempfor = commasplitstr[i];
                // A single reference or expression is evaluated directly, and the loop then moves
                // to the next argument.
                if (tempfor.IndexOf(':') == -1)
                {
                    string content;
                    try
                    {
                        content = EvaluateFormulaText(tempfor);
                    }
                    catch (Exception e)
                    {
                        if (!System.Windows.Interop.BrowserInteropHelper.IsBrowserHosted)
                        { FileTraceHelper.WriteExceptionTrace(e); }
                        // When ExceptionFilter handles the error, its message becomes the method's
                        // return value instead of a number; otherwise the exception is thrown
                        // again.
                        if (ExceptionFilter.ExceptionHandled(this, e))
                        { return e.Message; }
                        else
                        { throw e; }
                    }

                    if (content.Length > 0)
                    {
                        double tempnumber;
                        // The null provider means the current culture's number format is used, so
                        // separators follow that culture.
                        if (double.TryParse(content, NumberStyles.AllowLeadingWhite |
                            NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign |
                            NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint |
                            NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out tempnumber))
                        {
                            totalnumber += tempnumber;
                            sum++;
                        }
                    }

                    continue;
                }
                // A range argument is expanded into its cell references, and each one is evaluated
                // and counted like a single argument.
                string[] splitedstr = ExpandRangeReferences2(tempfor);
                for (int j = 0; j < splitedstr.Length; j++)
                {
                    string content;
                    string s = splitedstr[j];
                    try
                    {
                        content = this.EvaluateFormulaText(s);
                    }
                    catch (Exception e)
                    {
                        // Here the trace is written with no check for browser hosting before the
                        // filter decides.
                        FileTraceHelper.WriteExceptionTrace(e);
                        if (ExceptionFilter.ExceptionHandled(this, e))
                        { return e.Message; }
                        else
                        { throw e; }
                    }
                    if (content.Length > 0)
                    {
                        double tempnumber;
                        if (double.TryParse(content, NumberStyles.AllowLeadingWhite |
                            NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign |
                            NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint |
                            NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out tempnumber))
                        {
                            totalnumber += tempnumber;
                            sum++;
                        }
                    }
                }


            }
            // With no numeric values the division is skipped and "0" is returned. Example:
            // arguments 2, a text cell and 4 give 6 / 2 = 3.
            if (sum > 0)
            {
                totalnumber = totalnumber / (sum);
            }
            // The result is formatted with the current culture.
            return totalnumber.ToString();
        }

        /// <summary>
        /// Evaluate the and formula.
        /// </summary>
        /// <param name="formula">Formula.</param>
        /// <returns>Returns true or false as string.</returns>
        public string EvaluateAnyTrue(string formula)
        {
            // Returns FalseLiteral at the first argument or range cell that is empty, equals
            // FalseLiteral, or parses to a number within 1e-10 of zero; otherwise DateBasisToken.
            string[] commasplitstr = formula.Split(ArgumentSeparator2);
            for (int i = 0; i < commasplitstr.Length; i++)
            {
                string tempfor = commasplitstr[i];
                if (tempfor.IndexOf(':') == -1)
                {
                    string content;
                    try
                    {
                        content = EvaluateFormulaText(tempfor);
                    }
                    catch (Exception e)
                    {
                        if (!System.Windows.Interop.BrowserInteropHelper.IsBrowserHosted)
                        { FileTraceHelper.WriteExceptionTrace(e); }
                        if (ExceptionFilter.ExceptionHandled(this, e))
                        { return e.Message; }
                        else
                        { throw e; }
                    }
                    // An empty result counts as false and ends the scan at once.
                    if (content.Length <= 0)
                    {
                        return FalseLiteral;
                    }
                    if (content == FalseLiteral)
                    {
                        return FalseLiteral;
                    }
                    double tempnumber;
                    if (double.TryParse(content, NumberStyles.AllowLeadingWhite |
                        NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign |
                        NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint |
                        NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out tempnumber))
                    {
                        // Values within 1e-10 of zero count as zero, so a result such as 1e-12 is
                        // false; text that is not FalseLiteral and does not parse lets the scan go
                        // on.
                        if (Math.Abs(tempnumber) < 1e-10)
                        {
                            return FalseLiteral;
                        }
                    }
                    continue;
                }
                string[] splitedstr;
                // Each cell of a range gets the same tests as a single argument, and any one
                // failing cell makes the whole result FalseLiteral.
                splitedstr = ExpandRangeReferences2(tempfor);
                for (int j = 0; j < splitedstr.Length; j++)
                {
                    string content;
                    string s = splitedstr[j];
                    try
                    {
                        content = EvaluateFormulaText(s);
                    }
                    catch (Exception e)
                    {
                        if (!System.Windows.Interop.BrowserInteropHelper.IsBrowserHosted)
                        { FileTraceHelper.WriteExceptionTrace(e); }
                        if (ExceptionFilter.ExceptionHandled(this, e))
                        { return e.Message; }
                        else
                        { throw e; }
                    }
                    if (content.Length <= 0)
                    {
                        return FalseLiteral;
                    }
                    if (content == FalseLiteral)
                    {
                        return FalseLiteral;
                    }
                    double tempnumber;
                    if (double.TryParse(content, NumberStyles.AllowLeadingWhite |
                        NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign |
                        NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint |
                        NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out tempnumber))
                    {
                        if (Math.Abs(tempnumber) < 1e-10)
                        {
                            return FalseLiteral;
                        }
                    }
                }
            }
            // Reached only when no argument or range cell failed a test, including when every
            // piece was numeric and nonzero.
            return DateBasisToken;

        }

        /// <summary>
        /// Evaluate the or formula.
        /// </summary>
        /// <param name="formula">Formula.</param>
        /// <returns>Returns true or false as string.</returns>
        public string EvaluateAllTrue(string formula)
        {
            // Returns DateBasisToken at the first non-empty argument or range cell that equals
            // DateBasisToken or parses to a number with absolute value above 1e-10; otherwise
            // FalseLiteral.
            string[] commasplitstr = formula.Split(ArgumentSeparator2);
            for (int i = 0; i < commasplitstr.Length; i++)
            {
                string tempfor = commasplitstr[i];
                if (tempfor.IndexOf(':') == -1)
                {
                    string content;
                    try
                    {
                        content = EvaluateFormulaText(tempfor);
                    }
                    catch (Exception e)
                    {
                        if (!System.Windows.Interop.BrowserInteropHelper.IsBrowserHosted)
                        { FileTraceHelper.WriteExceptionTrace(e); }
                        if (ExceptionFilter.ExceptionHandled(this, e))
                        { return e.Message; }
                        else
                        { throw e; }
                    }
                    // Empty results are skipped here rather than ending the scan.
                    if (content.Length > 0)
                    {
                        // A result that is already DateBasisToken ends the scan at once.
                        if (content == DateBasisToken)
                        {
                            return DateBasisToken;
                        }
                        double tempnumber;
                        if (double.TryParse(content, NumberStyles.AllowLeadingWhite |
                            NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign |
                            NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint |
                            NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out tempnumber))
                        {
                            // Example: 0 and 1e-12 go on to the next piece, while 0.5 or -3
                            // returns DateBasisToken.
                            if (Math.Abs(tempnumber) > 1e-10)
                            {
                                return DateBasisToken;
                            }
                        }
                    }
                    continue;
                }
                string[] splitedstr;
                splitedstr = ExpandRangeReferences2(tempfor);
                // A range is scanned cell by cell, and the first cell that passes a test settles
                // the result.
                for (int j = 0; j < splitedstr.Length; j++)
                {
                    string content;
                    string s = splitedstr[j];
                    try
                    {
                        content = EvaluateFormulaText(s);
                    }
                    catch (Exception e)
                    {
                        if (!System.Windows.Interop.BrowserInteropHelper.IsBrowserHosted)
                        { FileTraceHelper.WriteExceptionTrace(e); }
                        if (ExceptionFilter.ExceptionHandled(this, e))
                        { return e.Message; }
                        else
                        { throw e; }
                    }
                    if (content.Length > 0)
                    {
                        if (content == DateBasisToken)
                        {
                            return DateBasisToken;
                        }
                        double tempnumber;
                        if (double.TryParse(content, NumberStyles.AllowLeadingWhite |
                            NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign |
                            NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint |
                            NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out tempnumber))
                        {
                            if (Math.Abs(tempnumber) > 1e-10)
                            {
                                return DateBasisToken;
                            }
                        }
                    }
                }
            }
            // Reached only when every piece was empty, zero within 1e-10, or text other than
            // DateBasisToken.
            return FalseLiteral;

        }
        #endregion
    }

}

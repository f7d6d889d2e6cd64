using System;
using System.Collections;
using System.Globalization;

namespace Spire.Spreadsheet.Grid
{

    /// <summary>
    /// Provides methods to Parse and Evaluate formulas on the Grid.
    /// </summary>
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        #region Constructors & Dispose

        static GridFormulaEngine()
        {
            sheetFamilyTable = null;
            sheetFamilyCounter = 0;
            defaultSheetFamilyItem = null;
            CellIdCounter = 0;
            ModelCellIds = null;
            SheetNameDelimiters = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6);
            cloneableFlag = false;
            ArgumentSeparator = '.';            // language specific '.'
            ArgumentSeparator2 = ',';           // language specific ','
            CachedFactorials = new int[] { 1, 1, 2, 6, 24, 120, 720, 5040, 40320, 362880, 3628800, 39916800, 479001600 };
            Date1904 = true;
            ConstantValues = new double[] { 0.918938533204673, 0.000595238095238, 0.000793650793651, 0.002777777777778, 0.083333333333333 };
            ConstantCount = 16;
            ScratchValues = new double[] { 0.04830766569, 0.14447196158, 0.23928736225, 0.33186860228, 0.42135127613, 0.50689990893, 0.58771575724, 0.66304426693, 0.73218211874, 0.79448379597, 0.84936761373, 0.89632115577, 0.93490607594, 0.96476225559, 0.98561151155, 0.99726386185 };
            BaseValues = new double[] { 0.09654008851, 0.09563872008, 0.09384439908, 0.0911738787, 0.087652093, 0.08331192423, 0.07819389579, 0.07234579411, 0.06582222278, 0.05868409348, 0.05099805926, 0.04283589802, 0.03427386291, 0.02539206531, 0.01627439473, 0.00701861001 };
            isInitialized = false;
            CurrentEngine = null;
        }

        #endregion

        #region Methods

        #region ModifyFormula Methods

        /// <summary>
        /// Shifts the cell references of the formula by the given row and column increments.
        /// Returns the error text when a reference points into a removed range.
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="rowIncrement"></param>
        /// <param name="columnIncrement"></param>
        /// <param name="firstRow"></param>
        /// <param name="firstColumn"></param>
        /// <param name="originalRefString"></param>
        /// <param name="newRefString"></param>
        /// <param name="keepBoundary">When true, references at the first row or column are not shifted.</param>
        /// <returns></returns>
        private string ExpandRangeReference(string formula, int rowIncrement, int columnIncrement,
                                     int firstRow, int firstColumn,
                                     string originalRefString,
                                     string newRefString,
                                     bool keepBoundary)
        {
            string outfrml = "", refstr;
            int relColumnVal, relRowVal, ptr, srcptr;
            string upperFormula = formula.ToUpper();
            string sheetName = "";

            originalRefString = originalRefString.ToUpper();
            newRefString = newRefString.ToUpper();

            bool pIsRef = IsSameFormulaTarget(sheetName, originalRefString, newRefString);


            /* go through the formula and apply the increments to the
             * non-protected ('$') references */

            ptr = 0;

            int len = formula.Length;
            while (ptr < len)
            {
                if (upperFormula[ptr] == '$' && (IsSaving || !FixedReferenceOnlyOnPaste))
                {
                    /* copy the dollar sign and the protected column */
                    outfrml = outfrml + formula[ptr];
                    ptr++;

                    while ((ptr < len) && (Char.IsLetter(upperFormula, ptr)))
                    {
                        outfrml = outfrml + formula[ptr];
                        ptr++;
                    }

                    if ((ptr < len) && (upperFormula[ptr] == '$'))
                    {
                        /* the row is protected too, copy it as it is */
                        outfrml = outfrml + formula[ptr];
                        ptr++;

                        while ((ptr < len) && (Char.IsDigit(upperFormula, ptr)))
                        {
                            outfrml = outfrml + formula[ptr];
                            ptr++;
                        }
                    }
                    else if (ptr < len)
                    {
                        /* accumulate the digits of the row */
                        relRowVal = 0;
                        while ((ptr < len) && (Char.IsDigit(upperFormula, ptr)))
                        {
                            relRowVal = 10 * relRowVal + Int32.Parse(upperFormula[ptr].ToString());
                            ptr++;
                        }

                        /* translate the row */
                        if (relRowVal >= firstRow && pIsRef)
                        {
                            relRowVal = System.Math.Max(relRowVal + rowIncrement, this.gridModel.HeaderRows);
                        }
                        outfrml = outfrml + relRowVal.ToString();
                    }
                    continue;
                }

                /* at any other character, just add the string to the new formula */
                if (!Char.IsLetter(upperFormula, ptr))
                {
                    outfrml = outfrml + formula[ptr];
                    ptr++;
                    continue;
                }

                /* go past all the characters */
                srcptr = ptr;
                ptr++;
                while ((ptr < len) && (Char.IsLetter(upperFormula, ptr) || (upperFormula[ptr] == ' ') || (upperFormula[ptr] == '_')))
                {
                    ptr++;
                }

                if ((ptr < len) && (upperFormula[ptr] == '$'))
                {
                    /* relative column with a protected row */
                    refstr = upperFormula.Substring(srcptr, ptr - srcptr) + XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 0);
                    relColumnVal = ParseColumnNumber(refstr);

                    if (relColumnVal >= firstColumn && pIsRef)
                    {
                        relColumnVal = System.Math.Max(relColumnVal + columnIncrement, this.gridModel.HeaderColumns);
                    }

                    outfrml = outfrml + GridRangeInfo.GetAlphaFromColumn(relColumnVal);
                    outfrml = outfrml + formula[ptr];
                    ptr++;

                    while ((ptr < len) && (Char.IsDigit(upperFormula, ptr)))
                    {
                        outfrml = outfrml + formula[ptr];
                        ptr++;
                    }
                    continue;
                }

                if ((ptr < len) && (Char.IsDigit(upperFormula, ptr)))
                {
                    /* a cell reference: column letters followed by the row digits */
                    while ((ptr < len) && (Char.IsDigit(upperFormula, ptr)))
                    {
                        ptr++;
                    }

                    refstr = upperFormula.Substring(srcptr, ptr - srcptr);
                    relRowVal = ParseRowNumber(refstr);
                    relColumnVal = ParseColumnNumber(refstr);

                    /* the reference points into a removed range */
                    if (relRowVal >= firstRow && relRowVal <= firstRow - rowIncrement - 1)
                    {
                        return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 0);
                    }
                    if (relColumnVal >= firstColumn && relColumnVal <= firstColumn - columnIncrement - 1)
                    {
                        return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 0);
                    }

                    /* change the reference based on the row and column increments */
                    if (pIsRef && (relRowVal > firstRow || (relRowVal == firstRow && !keepBoundary)))
                    {
                        relRowVal = System.Math.Max(relRowVal + rowIncrement, this.gridModel.HeaderRows);
                    }
                    if (pIsRef && (relColumnVal > firstColumn || (relColumnVal == firstColumn && !keepBoundary)))
                    {
                        relColumnVal = System.Math.Max(relColumnVal + columnIncrement, this.gridModel.HeaderColumns);
                    }

                    outfrml = outfrml + GridRangeInfo.GetAlphaFromColumn(relColumnVal) + relRowVal.ToString();
                    continue;
                }

                /* a name: copy it and check whether it names the sheet of the following references */
                refstr = formula.Substring(srcptr, ptr - srcptr);
                outfrml = outfrml + refstr;

                if ((ptr < len) && (formula[ptr] == '!'))
                {
                    sheetName = refstr.ToUpper(CultureInfo.InvariantCulture);
                }
                else
                {
                    sheetName = "";
                }
                pIsRef = IsSameFormulaTarget(sheetName, originalRefString, newRefString);
            }

            return outfrml;
        }

        #endregion

        /// <summary>
        /// Replaces the quoted strings in the passed String with numbered keys
        /// and returns the table of keys and the strings they replace.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private Hashtable ExtractStringLiterals(ref string data)
        {
            string tempString;
            string keyString;
            int index;
            int endQuotes;
            int namestrCount = 0;
            Hashtable htbl;
            data = data.Replace(GridModel.newStyle, GridModel.newStyle + currentToken + GridModel.newStyle);
            htbl = null;
            endQuotes = data.IndexOf(Delimiter);
            while ((endQuotes > -1) && (endQuotes < data.Length))
            {
                /* if its the first time create the hash table */
                if (htbl == null)
                    htbl = new Hashtable();

                /* find the ending quotes */
                if (endQuotes + 1 < data.Length)
                    index = data.IndexOf(Delimiter, endQuotes + 1);
                else
                    index = -1;

                /* we cant have the starting quotes without the ending ones */
                if (index <= -1)
                    throw new ArgumentException(ErrorMessages[ErrorCode25]);

                keyString = Delimiter + NumberSeparator + namestrCount.ToString() + Delimiter;

                /* check if its the double quotes '""' */
                if ((index < data.Length - 2) && (data[index + 1] == Delimiter[0]))
                {
                    index = data.IndexOf(Delimiter, index + 2);
                    if (index == -1)
                        throw new ArgumentException(ErrorMessages[ErrorCode25]);
                }

                /* add the entry to the Hash table - the key is the string number */
                tempString = data.Substring(endQuotes, index - endQuotes + 1);
                htbl.Add(keyString, tempString);

                namestrCount++;

                /* Replace the entire String with the key */
                data = data.Substring(0, endQuotes) + keyString + data.Substring(index + 1);

                endQuotes = endQuotes + keyString.Length;
                if (endQuotes < data.Length)
                    endQuotes = data.IndexOf(Delimiter, endQuotes);
            }

            return htbl;
        }

        private void RestoreStringLiterals(ref string data, Hashtable htbl)
        {
            string replaceString;
            data = data.Replace(GridModel.newStyle + currentToken + GridModel.newStyle, GridModel.newStyle);

            foreach (string refStr in htbl.Keys)
            {
                replaceString = (string)htbl[refStr];

                data = data.Replace(refStr, replaceString);
            }

            return;
        }

        #endregion

        /// <summary>
        ///  Parses the formula and resolves its value; returns false if the value is an error.
        /// </summary>
        /// <param name="formulaString"></param>
        /// <param name="toBeCalculated"></param>
        /// <param name="value">Receives the error text if the formula fails.</param>
        /// <param name="defvaluefunctionIndex"></param>
        /// <returns></returns>
        public bool TryParseFormula(string formulaString, out string toBeCalculated,
                                                out string value, out string defvaluefunctionIndex)
        {
            int functionIndex;
            bool result;
            string tempStore = this.currentReference;
            this.currentReference = "";
            value = "";
            toBeCalculated = "";
            defvaluefunctionIndex = "";

            bool wasCalculating = this.IsCalculating;

            try
            {
                IsCalculating = true;

                toBeCalculated = this.NormalizeFormula(formulaString);

                defvaluefunctionIndex = this.ResolveFormula(toBeCalculated);

                if (nameList == null)
                {
                    nameList = new ArrayList();
                    nameList.AddRange(ErrorMessages);
                }
                functionIndex = nameList.IndexOf(defvaluefunctionIndex);
                if (functionIndex > -1)
                {
                    value = nameList[functionIndex].ToString();
                    defvaluefunctionIndex = "";
                }
                result = functionIndex == -1;
            }
            catch (Exception exc)
            {
                value = exc.Message;
                result = false;
            }
            finally
            {
                this.IsCalculating = wasCalculating;
                this.currentReference = tempStore;
            }

            return result;
        }

        public bool IsValidFormula(string formulaString)
        {
            string value;
            string toBeCalculated;
            string defindex;
            return TryParseFormula(formulaString, out toBeCalculated, out value, out defindex);
        }
    }    //end of class GridFormulaEngine
}

/*
 * Classifies formula text and grid cells for the formula engine. ResolveFormulaValue evaluates
 * text and keeps only non-numeric text results, TranslateResult inverts that verdict, and
 * IsRangeReference tests whether text has the shape of one cell or one range reference.
 * IsDependentFormulaCell and CanCalculateCell call each other: each parses a reference key into a
 * row and column, reads that cell's style from gridModel, and may follow DependentFormulaCells or
 * a range's start cell. UseCommonLibrary exposes the static isInitialized flag.
 */
namespace Spire.Spreadsheet.Grid
{
	using System;
	using System.Collections;
	using System.Globalization;

	internal partial class GridFormulaEngine : FormulaEngineBase
	{
		#region Private Methods
		/// <summary>
		/// Returns DateBasisToken only when evaluation succeeds and gives non-empty text that is
		/// not a number, not either token itself (compared upper-cased), and not starting with any
		/// helper prefix; every other case gives FalseLiteral, e.g. "3.5" parses as a double and
		/// gives FalseLiteral.
		/// </summary>
		public string ResolveFormulaValue(string formulaText)
		{
            string formula;
            // The bare catch turns any evaluation exception into FalseLiteral, so callers never
            // see it.
            try
            {
                formula = this.EvaluateFormulaText( formulaText );
            }
            catch
            {
                return FalseLiteral;
            }

            if (formula.Length <= 0)
                return FalseLiteral;

            double cellValue;
            // NumberStyles.Any with a null provider uses the current culture, so text such as
            // "(5)" or "1,000" also counts as a number here.
            if (double.TryParse(formula, NumberStyles.Any, null, out cellValue))
                return FalseLiteral;

            if (formula.ToUpper() == FalseLiteral || formula.ToUpper() == DateBasisToken)
                return FalseLiteral;

            if (formula.StartsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7)) ||
                formula.StartsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7)) ||
                formula.StartsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7)) ||
                formula.StartsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7)) ||
                formula.StartsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7)) ||
                formula.StartsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7)))
                return FalseLiteral;

            return DateBasisToken;
		}

		/// <summary>
		/// Inverts ResolveFormulaValue: DateBasisToken becomes FalseLiteral, and any other result
		/// becomes DateBasisToken.
		/// </summary>
		public string TranslateResult(string formulaText)
		{
            if (ResolveFormulaValue(formulaText) == DateBasisToken)
                return FalseLiteral;

            return DateBasisToken;
		}

		private bool IsRangeReference( string formulaText)
		{
			// ExpandFormulaTokens rewrites the text through ref before any check, so every test
			// below sees the expanded form.
			ExpandFormulaTokens( ref formulaText );

			// first get rid of the sheet name
			string sheetName = GetSheetName( formulaText );
			// Replace removes every occurrence of the sheet name, not only a leading one.
			if (!string.IsNullOrEmpty( sheetName ))
				formulaText = formulaText.Replace( sheetName, "" );

			bool bHasDigit = false;
			bool bHasLetter = false;

			// The two indexes differ only with two or more colons; text with zero or one colon
			// goes on to the scan.
			if (formulaText.IndexOf( ':' ) != formulaText.LastIndexOf( ':' ))
				// with 2 or more ':', not a single range
				return false;

			// look for cell reference like (A1)
			char[] cArray = formulaText.ToCharArray();
			// In each colon-separated part, letters must come before digits and both must appear;
			// other characters are ignored. "A1:B2" gives true, "1A" fails at '1', and "A1:" fails
			// because the colon resets both flags.
			for( int i = 0; i < cArray.Length; i++ )
			{
				char cNow = cArray[i];

				if (Char.IsLetter( cNow ))
				{
					// letters after the row number
					if (bHasDigit)
						return false;

					bHasLetter = true;
				}

				if (Char.IsDigit( cNow ))
				{
					// row number without a column
					if (!bHasLetter)
						return false;

					bHasDigit = true;
				}

				if (object.Equals(cNow, ':'))
				{
					// like "A1:B2"
					bHasDigit = false;
					bHasLetter = false;
				}
			}

			// cell reference
			return bHasLetter && bHasDigit;
		}

		/// <summary>
		/// Decides for a target cell: empty formula text is accepted only if the cell's value type
		/// is null or string, and a formula whose first ')' is its last character is accepted only
		/// when its name is in KnownFunctionNames.
		/// </summary>
		private bool IsDependentFormulaCell( string formula, string targetText)
		{
			int r = ParseRowNumber(targetText);
			int c = ParseColumnNumber(targetText);
			GridStyleInfo style = this.gridModel[r, c];

			if (formula.Length == 0)
				return style.CellValueType == null || style.CellValueType == typeof(string);

			if (formula.IndexOf(')') == formula.Length - 1)
			{
				int index = formula.IndexOf('(');

				// get rid of the leading marker
				if (formula.StartsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 15)))
					formula = formula.Remove(0,1);

				// The name is cut from before the '(' position found before the marker was
				// removed, then upper-cased and trimmed.
				string apiName = formula.Substring(0,index-1).ToUpper().Trim();
				
				// look for known function names
				foreach(string api in KnownFunctionNames)
				{
					if (apiName.Equals(api))
						return true;
				}

				return false;
			}

			// Any other text with '(' after its first character is rejected.
			if (formula.IndexOf('(') > 0)
				return false;

			// look in the DependentFormulaCells
			Hashtable h = (Hashtable)DependentFormulaCells[targetText];
			// With no entry for the target, the formula itself is checked against the target cell;
			// an empty entry table rejects the cell.
			if (h == null)
				return this.CanCalculateCell(formula, targetText);

			if (h.Count <= 0)
				return false;

			// Hashtable order is unspecified, so with several entries the target becomes whichever
			// value enumerates last.
			foreach (DictionaryEntry de in h)
			{
				targetText = (string)de.Value;
			}

			formula = this.gridModel[ParseRowNumber(targetText), ParseColumnNumber(targetText)].Text;
			// FormulaPrefix is stripped only when it is the first character.
			if (formula.IndexOf(FormulaPrefix) == 0)
				formula = formula.Remove(0,1);

			return this.CanCalculateCell(formula, targetText);
		}

        /// <summary>
        /// Checks the type of the referenced cell and the value of the formula
        /// to tell whether the cell can be calculated.
        /// </summary>
        private bool CanCalculateCell(string formula, string relationKey)
        {
            string text;
            int r;
            int c;

            r = ParseRowNumber(relationKey);
            c = ParseColumnNumber(relationKey);
            GridStyleInfo style = this.gridModel[r, c];
            if (style.CellValueType == typeof(string))
                return true;

            if (style.CellType == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18))
            {
                // For the reference being worked on, the formula wrapped in the helper string is
                // used instead of the cell's stored text.
                if (relationKey.Equals(currentReference))
                    text = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18) + formula + XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18);
                else
                    text = this.gridModel[r, c].Text;

                // The range is followed only when the text holds FormulaPrefix, differs from the
                // formula, and the formula passes IsRangeReference.
                if (text.IndexOf(FormulaPrefix) >= 0 && !text.Equals(formula) && this.IsRangeReference(formula))
                {
                    string startKey;
                    string operatorKey;
                    string endKey;
                    if (this.TryParseFormula(formula, out startKey, out operatorKey, out endKey))
                    {
                        if (endKey.EndsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18)))
                            return true;

                        if (formula.Equals(startKey) && !formula.Equals(endKey))
                        {
                            r = ParseRowNumber(startKey);
                            c = ParseColumnNumber(startKey);
                            text = this.gridModel[r, c].Text;
                            if (text != string.Empty && !text.Equals(endKey))
                                return this.IsDependentFormulaCell(text, relationKey);
                        }

                        // The key is rebuilt from r and c, which hold the start cell's coordinates
                        // if that branch ran and the original cell's otherwise; the style is
                        // re-read to match.
                        relationKey = GridRangeInfo.GetAlphaLabel(c) + r.ToString();
                        style = this.gridModel[r, c];
                    }
                }
            }

            if (style.CellType == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18) ||
                style.CellType == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18) ||
                style.CellType == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18))
            {
                if (style.CellValueType == null)
                    return true;
            }

            // Order matters: a string value type accepts, any other non-null value type rejects,
            // and only then is the cell type checked.
            if (style.CellValueType == typeof(string))
                return true;

            if (style.CellValueType != null)
                return false;

            if (style.CellType != XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18))
                return false;

            string value = formula;
            // For the current reference the formula itself is tested; for any other cell the cell
            // is evaluated by its key.
            if (relationKey.Equals(currentReference))
            {
                if (!formula.EndsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18)))
                    return false;
            }
            else
            {
                value = this.EvaluateFormulaText(relationKey);
            }

            if (value == string.Empty)
                return false;

            if (value.EndsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18)))
                return true;

            double number;
            // After the suffix test, numeric results and results starting with any helper prefix
            // are rejected; remaining text is accepted.
            if (double.TryParse(value, NumberStyles.Any, null, out number))
                return false;

            if (value.StartsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18)) ||
                value.StartsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18)) ||
                value.StartsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18)) ||
                value.StartsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18)) ||
                value.StartsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18)) ||
                value.StartsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18)))
                return false;

            return true;
        }

		#endregion

        /// <summary>
        /// Only reads and writes isInitialized; nothing in this code runs when it changes.
        /// </summary>
        public static bool UseCommonLibrary
        {
            get { return isInitialized; }
            set { isInitialized = value; }
        }
    }
}

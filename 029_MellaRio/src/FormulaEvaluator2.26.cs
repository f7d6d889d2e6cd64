#region Namespaces

using System;
using System.Text;

using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

#endregion

	/// <summary>
	/// Prepares formula strings for parsing and resolves named references.
	/// </summary>
	internal partial class FormulaEvaluator2 : IDisposable
	{
		#region Private methods

		/// <summary>
		/// Looks up a named cell on the current sheet.
		/// </summary>
		/// <param name="strName">Name to look up.</param>
		/// <param name="strR1C1">Upper-cased value stored for the name.</param>
		/// <returns>True if the name was found on the current sheet.</returns>
		private bool TryResolveReference(string strName, out string strR1C1)
		{
			bool bResult = false;
			strR1C1 = "";
			int iSheetIndex = ParseCellIndex(formulaEngine);
			string strSheetCurrentIndex = "!" + iSheetIndex.ToString() + "!";

			CalculationContext context = GetContext(formulaEngine);
            string strKeyCandidate;

            if (context.cache != null)
            {
                foreach (string item in context.cache.Keys)
                {
                    if (context.cache[item].ToString() == strSheetCurrentIndex)
                    {
                        strKeyCandidate = (item + "!" + strName).ToUpper();
                        if (GetCells().ContainsKey(strKeyCandidate))
                        {
                            strR1C1 = ((string)GetCells()[strKeyCandidate]).ToUpper();
                            bResult = true;
                        }
                    }
                }
            }

			return bResult;
		}

		/// <summary>
		/// Replaces operator words and internal markers by the characters
		/// understood by the parser.
		/// </summary>
		/// <param name="strFormula">Formula text.</param>
		/// <returns>Normalized formula text.</returns>
		private string SanitizeFormula(string strFormula)
		{
			bool bContinue = false;

			if (strFormula.Length > 0 && strFormula[0] == '+')
			{
				strFormula = strFormula.Substring(1);
			}

			if (strFormula == RecordTableEnumerator.b("", 8) || strFormula == RecordTableEnumerator.b("", 8))
			{
				return RecordTableEnumerator.b("", 8);
			}

			if (strFormula.IndexOf(RecordTableEnumerator.b("", 8)) > -1)
			{
				strFormula = strFormula.Replace(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
			}

			strFormula = NormalizeMarkers(strFormula);
			StringBuilder builder = new StringBuilder(strFormula);
			strFormula = builder
				.Replace(RecordTableEnumerator.b("", 8), "f")
				.Replace(RecordTableEnumerator.b("", 8), "h")
				.Replace(RecordTableEnumerator.b("", 8), "p")
				.Replace(RecordTableEnumerator.b("", 8), "")
				.Replace(MarkerPrefix, CloseMarker.ToString())
				.Replace(MarkerSuffix, afly.ToString())
				.ToString();

			if (strFormula.Length == 0)
			{
				return strFormula;
			}

			bContinue = true;
			strFormula = NormalizeText(strFormula, new char[] { 't', 'v' }, new char[] { afma, SecondaryMarker }, ref bContinue);
			strFormula = NormalizeText(strFormula, new char[] { '~' }, new char[] { CloseMarker }, ref bContinue);

			if (bContinue)
			{
				strFormula = NormalizeText(strFormula, new char[] { 'm', 'd' }, new char[] { '*', '/' }, ref bContinue);
			}

			if (bContinue)
			{
				strFormula = NormalizeText(strFormula, new char[] { 'a', 's' }, new char[] { '+', '-' }, ref bContinue);
			}

			if (bContinue)
			{
				strFormula = NormalizeText(strFormula, new char[] { 'l', 'g', 'e', 'k', 'j', 'o' }, new char[] { '<', '>', '=', 'f', 'h', 'p' }, ref bContinue);
			}

			if (GetIsCalculated() && bContinue)
			{
				strFormula = NormalizeText(strFormula, new char[] { '\u008A' }, new char[] { '\u0091' }, ref bContinue);
			}

			if (GetIsCalculated() && bContinue)
			{
				strFormula = NormalizeText(strFormula, new char[] { '\u0084', '\u0085', '\u0086' }, new char[] { '\u008B', '\u008C', '\u008D' }, ref bContinue);
			}

			if (bContinue)
			{
				strFormula = NormalizeText(strFormula, new char[] { 'c' }, new char[] { afly }, ref bContinue);
			}

			return strFormula;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Strips the leading formula character and plus sign, completes a
		/// number that starts with the decimal separator and evaluates the result.
		/// </summary>
		/// <param name="strText">Text to evaluate.</param>
		/// <returns>Evaluated text.</returns>
		public string NormalizeCellAddress(string strText)
		{
			if (strText.Length > 0 && strText[0] == FormulaEngine.FormulaCharacter)
			{
				strText = strText.Substring(1);
			}

			if (strText.Length > 0 && strText[0] == '+')
			{
				strText = strText.Substring(1);
			}

			if (strText.Length > 1 && strText[0] == GetDecimalSeparator()
				&& strText[1] >= '0' && strText[1] <= '9')
			{
				strText = RecordTableEnumerator.b("", 10) + GetDecimalSeparator() + strText.Substring(1);
			}

			return EvaluateExpression(ParseFormula(strText));
		}

		/// <summary>
		/// Strips the leading formula character and plus sign and parses the formula.
		/// </summary>
		/// <param name="strFormula">Formula text.</param>
		/// <returns>Parsed formula.</returns>
		public string PrepareFormula(string strFormula)
		{
			if (strFormula.Length > 0 && strFormula[0] == FormulaEngine.FormulaCharacter)
			{
				strFormula = strFormula.Substring(1);
			}

			if (strFormula.Length > 0 && strFormula[0] == '+')
			{
				strFormula = strFormula.Substring(1);
			}

			IsRelative = UseSheetPrefix && IsSheetReference(strFormula);

			return ParseFormula(strFormula.Trim());
		}

		#endregion
    }

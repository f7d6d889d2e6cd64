/*
 * Recognises 3-D cell ranges, matches error names, defined names and brackets, picks operand sizes
 * and argument counts from shared static tables, and builds Ptg tokens. IsCellRange3D tries a
 * fixed chain of regular expressions, and each must match the whole input. Tokens come about in
 * two ways. ReadToken reads a code byte, clones a prototype from baym and lets the clone read its
 * own data. The CreatePtg overloads look up a PtgFactory in bayl by token code. Every path that
 * builds a token sets TokenCode on it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;
using ParseFunctionInfo = DepthAttribute; // the function table's argument info: DepthAttribute (token type, depth per argument)
namespace MellaRio.Core.Spreadsheet
{
    public partial class FormulaUtil : XlsObject
    {
        /// <summary>
        /// Checks whether the formula is a 3-d cell range and splits it into sheet name, rows and columns.
        /// </summary>
        /// <param name="strFormula">Formula text to check.</param>
        /// <param name="bR1C1">Indicates whether the formula uses R1C1 notation.</param>
        /// <param name="strSheetName">Sheet name of the range.</param>
        /// <param name="strRow1">First row.</param>
        /// <param name="strColumn1">First column.</param>
        /// <param name="strRow2">Last row.</param>
        /// <param name="strColumn2">Last column.</param>
        /// <returns>True if the formula is a 3-d cell range.</returns>
        public bool IsCellRange3D(string strFormula, bool bR1C1, out string strSheetName, out string strRow1, out string strColumn1, out string strRow2, out string strColumn2)
        {
            // All five outputs start as null, so every return path leaves them assigned; a failed
            // match leaves the row and column outputs null.
            strSheetName = null;
            strRow1 = null;
            strColumn1 = null;
            strRow2 = null;
            strColumn2 = null;

            // A match counts only if it starts at index 0 and covers the whole string, so a range
            // followed by other text is rejected here.
            Regex re = bR1C1 ? CellRangeR1C13DRegex : CellRange3DRegex;
            Match m = re.Match(strFormula);
            bool bHasName = m.Success && m.Index == 0 && m.Length == strFormula.Length;

            if (bHasName == false)
            {
                // The second pair of patterns is tried only when the first failed; both pairs
                // expose the named groups read in the final branch.
                re = bR1C1 ? CellRangeR1C13DRegex2 : CellRange3DRegex2;
                m = re.Match(strFormula);
                bHasName = m.Success && m.Index == 0 && m.Length == strFormula.Length;
            }

            if (bHasName == false)
            {
                // Whole-row form: positional groups 1 to 3 hold sheet, first row and last row. The
                // column span is implied: an empty first column and, as the last, the name of the
                // column at bayu.MaxColumnCount.
                Regex r = Full3DRowRangeRegex;
                m = r.Match(strFormula);
                bHasName = MatchesWholeInput(m, strFormula);

                if (bHasName)
                {
                    strSheetName = m.Groups[1].Value;
                    strRow1 = m.Groups[2].Value;
                    strColumn1 = "";
                    strRow2 = m.Groups[3].Value;
                    strColumn2 = CellKeyHelper.GetColumnName(bayu.MaxColumnCount);
                    strSheetName = UnquoteSheetName(strSheetName);
                    return bHasName;
                }

                // Whole-column form, mirroring the row case: the row span becomes an empty first
                // row and bayu.MaxRowCount as a decimal string.
                Regex r1 = Full3DColumnRangeRegex;
                m = r1.Match(strFormula);
                bHasName = MatchesWholeInput(m, strFormula);

                if (bHasName)
                {
                    strSheetName = m.Groups[1].Value;
                    strColumn1 = m.Groups[2].Value;
                    strColumn2 = m.Groups[3].Value;
                    strRow1 = "";
                    strRow2 = bayu.MaxRowCount.ToString();
                    strSheetName = UnquoteSheetName(strSheetName);

                    return bHasName;
                }

                // In R1C1 mode this branch always returns, whether the short pattern matched or
                // not, so the named-group branch below is reached only after one of the first two
                // patterns matched or in A1 mode.
                if (bR1C1)
                {
                    m = CellRangeR1C13DShortRegex.Match(strFormula);
                    bHasName = MatchesWholeInput(m, strFormula);

                    if (bHasName)
                    {
                        strSheetName = m.Groups[1].Value;
                        // The character checked is the one just past the raw sheet group and one
                        // separator character. For a 6-character group, index 7 is tested and
                        // Substring(7) becomes both ends of a column span, or of a row span when
                        // that character is 'R'.
                        if (strFormula[strSheetName.Length + 1] != 'R')
                        {
                            strColumn2 = strColumn1 = strFormula.Substring(strSheetName.Length + 1);
                        }
                        else
                        {
                            strRow1 = strRow2 = strFormula.Substring(strSheetName.Length + 1);
                        }
                    }

                    strSheetName = UnquoteSheetName(strSheetName);
                    return bHasName;
                }
            }

            // Here bHasName is true only when one of the named-group patterns matched; the sheet
            // is unquoted after the groups are copied.
            if (bHasName)
            {
                strSheetName = m.Groups["sheet"].Value;
                strRow1 = m.Groups["row1"].Value;
                strColumn1 = m.Groups["col1"].Value;
                strRow2 = m.Groups["row2"].Value;
                strColumn2 = m.Groups["col2"].Value;
            }

            strSheetName = UnquoteSheetName(strSheetName);

            return bHasName;
        }

        /// <summary>
        /// Returns true as soon as any key of ErrorNameToConstructor matches the text starting at
        /// iStartIndex. The comparison uses string.Compare with its default culture-sensitive,
        /// case-sensitive rules.
        /// </summary>
        private static bool MatchesErrorName(string strFormula, int iStartIndex)
        {
            bool bResult = false;

            foreach (string strError in ErrorNameToConstructor.Keys)
            {
                if (string.Compare(strFormula, iStartIndex, strError, 0, strError.Length) ==
                    0)
                {
                    bResult = true;

                    break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Sheet-level names are checked before workbook names, and the workbook is consulted only
        /// when the sheet has no match. A non-null sheet must be an XlsWorksheet or the cast throws
        /// InvalidCastException.
        /// </summary>
        private static bool IsNameDefined(string strName, IWorkbook book, IWorksheet sheet)
        {
            bool result = false;

            if (sheet != null)
            {
                result = ((XlsWorksheet)sheet).Names.Contains(strName);
            }

            if (!result)
            {
                if (book != null)
                {
                    result = book.Names.Contains(strName);
                }
            }
            return result;
        }

        /// <summary>
        /// Return index of corresponding close bracket.
        /// </summary>
        /// <param name="strFormula">String, in which operation should be.</param>
        /// <param name="iBracketIndex">Position of the bracket to match.</param>
        /// <param name="arrBrackets">Array of brackets that should be counted.</param>
        /// <param name="iBracketLength">Bracket length.</param>
        /// <returns>Index of corresponding bracket.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Character at the start position is not a bracket.</exception>
        /// <exception cref="ArgumentException">Corresponding bracket was not found.</exception>
        private static int FindClosingBracket(string strFormula, int iBracketIndex, char[] arrBrackets, int iBracketLength)
        {
            bool bInString = false;
            char chBracket;
            // OpenBrackets and CloseBrackets are used as parallel arrays: the same index gives a
            // bracket and its partner. The target is the partner of whichever kind sits at
            // iBracketIndex.
            int nOpenBr = IndexOfChar(OpenBrackets, strFormula[iBracketIndex]);
            if (nOpenBr == -1)
            {
                nOpenBr = IndexOfChar(CloseBrackets, strFormula[iBracketIndex]);
                if (nOpenBr == -1)
                {
                    throw new ArgumentOutOfRangeException("Argument range is not valid");
                }
                chBracket = OpenBrackets[nOpenBr];
            }
            else
            {
                chBracket = CloseBrackets[nOpenBr];
            }

            // When the target is a string bracket, nested brackets are not followed, so brackets
            // inside string text are ignored.
            if (IndexOfChar(StringBrackets, chBracket) != -1)
            {
                bInString = true;
            }

            int nPos = iBracketIndex + iBracketLength;
            int nLen = strFormula.Length;
            // The scan moves forward in steps of iBracketLength. A nested bracket from arrBrackets
            // is skipped by recursing and continuing after its partner. Reaching the end without
            // the target throws ArgumentException.
            while (nPos < nLen && nPos >= 0)
            {
                char ch = strFormula[nPos];
                if (ch == chBracket)
                {
                    return nPos;
                }
                if (!bInString && IndexOfChar(arrBrackets, ch) != -1)
                {
                    nPos = FindClosingBracket(strFormula, nPos, arrBrackets, iBracketLength);
                }
                nPos += iBracketLength;
            }

            throw new ArgumentException("End index out of string");
        }

        private static bool IsUnaryOperator(string strFormula, int iIndex)
        {
            // True when one of UnaryOperations starts at iIndex; FindTokenAt reports -1 for no
            // match.
            return FindTokenAt(strFormula, iIndex, UnaryOperations) != -1;
        } 

		private bool TryFindOperator(string strFormula, int iIndex, out int iOperatorIndex)
		{
			// iOperatorIndex is whatever FindKeyAt returns for bayx at iIndex; -1 means no
			// operator there.
			iOperatorIndex = FindKeyAt(strFormula, iIndex, bayx);
			return iOperatorIndex != -1;
		}

		private static bool IsEnclosedInBrackets(string strFormula, out int iBracketIndex)
		{
			iBracketIndex = -1;
			// The formula must be non-empty, since index 0 is read. Text that opens with a string
			// bracket is never treated as bracketed.
			if (IndexOfChar(StringBrackets, strFormula[0]) != -1)
			{
				return false;
			}
			iBracketIndex = strFormula.IndexOf('(');
			if (iBracketIndex == -1)
			{
				return false;
			}
			// Only the first '(' is tested, and its partner must be the last character. For
			// "(A1+B1)", index 0 pairs with 6 = Length-1, so the result is true. "SUM(A1)" is also
			// true, with iBracketIndex 3.
			return ((FindCorrespondingBracket(strFormula, iBracketIndex) == strFormula.Length - 1));
		}

        /// <summary>
        /// Find error 
        /// </summary>
        /// <param name="strFormula">Formula text.</param>
        /// <param name="iStartIndex">Position of the error name.</param>
        /// <returns>Error name found at the position.</returns>
        /// <exception cref="ArgumentException">Can not find error</exception>
        private static string GetErrorNameAt(string strFormula, int iStartIndex)
        {
            // Only a '#' at iStartIndex is examined. The first key that matches is returned, so
            // the order of the dictionary's keys decides between keys that share a prefix.
            if (strFormula[iStartIndex] == '#')
            {
                foreach (string err in ErrorNameToConstructor.Keys)
                {
                    if (string.Compare(strFormula, iStartIndex, err, 0, err.Length) == 0)
                    {
                        return err;
                    }
                }
            }

            throw new ArgumentException("Can not find error name");
        }

        /// <summary>
        /// Returns operand size of the given token type at the given context level.
        /// </summary>
        /// <param name="tokenType">Type to calc</param>
        /// <param name="dicTypeToInfo">Map from token type to parse information</param>
        /// <param name="iDepth">Context stack height</param>
        /// <returns>Operand size.</returns>
        private static int GetOperandSize(Type tokenType, Dictionary<Type, ParseFunctionInfo> dicTypeToInfo, int iDepth)
        {
            if (dicTypeToInfo == null)
            {
                // With no table, every token gets the default operand size 2.
                return 2;
            }

            ParseFunctionInfo info;
            if (dicTypeToInfo.TryGetValue(tokenType, out info))
            {
                // The table entry is indexed by context depth, so the same token type can have
                // different operand sizes at different depths.
                return info[iDepth];
            }

            // An unknown type falls back once to the RelativeRefPtg entry; if that entry is also
            // absent, the recursion stops and returns 2.
            if (tokenType != typeof(RelativeRefPtg))
            {
                return GetOperandSize(typeof(RelativeRefPtg), dicTypeToInfo, iDepth);
            }

            return 2;
        }

        /// <summary>
        /// Resolves argument count for the token type in the current parse context.
        /// </summary>
        /// <param name="tokenType">Type to calc</param>
        /// <param name="iFamilyIndex">Index of the operation family</param>
        /// <param name="dicTypeToInfo">Map from token type to parse information</param>
        /// <param name="iDepth">Context stack height</param>
        /// <param name="options">Parse options</param>
        /// <returns>Argument count.</returns>
        internal static int ResolveArgumentCount(Type tokenType, int iFamilyIndex, Dictionary<Type, ParseFunctionInfo> dicTypeToInfo, int iDepth, ParseFormulaOptions options)
        {
            // Inside a name, every token resolves to 1 argument before any table lookup.
            bool bInName = (options & ParseFormulaOptions.InName) != 0;
            if (bInName)
            {
                return 1;
            }

            if (dicTypeToInfo == null)
            {
                return 2;
            }

            // The operand size minus one picks the outer row of bayg; RootLevel overrides it with
            // row 3. For example, size 2 outside the root gives row 1, and InArray then picks
            // column 2 instead of 0.
            int nLevel = GetOperandSize(tokenType, dicTypeToInfo, iDepth) - 1;
            bool bRootLevel = (options & ParseFormulaOptions.RootLevel) != 0;
            bool bInArray = (options & ParseFormulaOptions.InArray) != 0;
            bool bParseComplexOperand = (options & ParseFormulaOptions.ParseComplexOperand) != 0;

            int nLevelIndex = bRootLevel ? 3 : nLevel;
            int nArrayIndex = bInArray ? 2 : 0;
            int nResult = bayg[nLevelIndex][iFamilyIndex][nArrayIndex];

            // A result of 1 is raised to 2 for complex operands, except at root level.
            if (nResult == 1 && bParseComplexOperand && !bRootLevel)
            {
                nResult = 2;
            }

            return nResult;
        }

		internal static Ptg ReadToken(DataProvider provider, ref int iOffset, ExcelVersion version)
		{
			// The byte at iOffset is the token code. When the code is not in baym,
			// ArgumentException is thrown and iOffset is left unchanged.
			FormulaToken fmlToken = (FormulaToken)provider.ReadByte(iOffset);
			Ptg oPtg;

			if (baym.TryGetValue(fmlToken, out oPtg))
            {
                // The table entry is a shared prototype, so a clone is filled instead. iOffset is
                // moved past the code byte before InfillPTG reads the token's data and advances it
                // further.
                oPtg = (Ptg)oPtg.Clone();
                oPtg.TokenCode = fmlToken;
                iOffset++;
                oPtg.InfillPTG(provider, ref iOffset, version);
            }
            else
            {
                throw new ArgumentException("Wrong token code to process formula: " + fmlToken);
            }

            return oPtg;
        }

        internal static Ptg CreatePtg(FormulaToken token)
        {
            // Each CreatePtg variant asks the factory registered for the code to build the token,
            // then stamps TokenCode, so the result carries the requested code even where one
            // factory serves several codes.
            PtgFactory fmlFactory = bayl[token];
            Ptg oPtg = fmlFactory.CreateDefault();
            oPtg.TokenCode = token;

            return oPtg;
        }

        internal static Ptg CreatePtg2(FormulaToken token)
        {
            PtgFactory fmlFactory = bayl[token];
            // Unlike CreatePtg(token), which calls CreateDefault, this variant passes the code
            // itself to the factory's Create.
            Ptg oPtg = fmlFactory.Create(token);
            oPtg.TokenCode = token;

            return oPtg;
        }

        internal static Ptg CreatePtg(FormulaToken token, string tokenString)
        {
            PtgFactory fmlFactory = bayl[token];
            Ptg oPtg = fmlFactory.Create(tokenString);
            oPtg.TokenCode = token;

            return oPtg;
        }

		internal static Ptg CreatePtg(FormulaToken token, string tokenString, IWorkbook book)
        {
            PtgFactory fmlFactory = bayl[token];
            Ptg oPtg = fmlFactory.Create(tokenString, book);
            oPtg.TokenCode = token;

            return oPtg;
        }

		internal static Ptg CreatePtg(FormulaToken token, params object[] args)
        {
            PtgFactory fmlFactory = bayl[token];
            Ptg oPtg = fmlFactory.Create(args);
            oPtg.TokenCode = token;

            return oPtg;
        }

		/// <summary>
		/// The UInt16 parameters are not CLS-compliant, hence the attribute.
		/// </summary>
		[CLSCompliant(false)]
		internal static Ptg CreatePtg(FormulaToken token, UInt16 firstValue, UInt16 secondValue)
        {
            PtgFactory fmlFactory = bayl[token];
            Ptg oPtg = fmlFactory.Create(firstValue, secondValue);
            oPtg.TokenCode = token;

            return oPtg;
        }

		[CLSCompliant(false)]
		internal static Ptg CreatePtg(FormulaToken token, ExcelFunction funcType)
        {
            PtgFactory fmlFactory = bayl[token];
            Ptg oPtg = fmlFactory.Create(funcType);
            oPtg.TokenCode = token;

            return oPtg;
        }

		internal static Ptg CreatePtg(FormulaToken token, int iCellRow, int iCellColumn, string strRow, string strColumn, bool bR1C1)
        {
            PtgFactory fmlFactory = bayl[token];
            Ptg oPtg = fmlFactory.Create(iCellRow, iCellColumn, strRow, strColumn, bR1C1);
            oPtg.TokenCode = token;

            return oPtg;
        }

		internal static Ptg CreatePtg(FormulaToken token, int iCellRow, int iCellColumn, string strFirstRow, string strFirstColumn, string strLastRow, string strLastColumn, bool bR1C1, IWorkbook book)
        {
            PtgFactory fmlFactory = bayl[token];
            Ptg oPtg = fmlFactory.Create(iCellRow, iCellColumn, strFirstRow, strFirstColumn, strLastRow, strLastColumn, bR1C1, book);
            oPtg.TokenCode = token;

            return oPtg;
        }

		/// <summary>
		/// Same as the area overload, with iRefIndex also passed to the factory for sheet-qualified
		/// references.
		/// </summary>
		internal static Ptg CreatePtg(FormulaToken token, int iCellRow, int iCellColumn, int iRefIndex, string strFirstRow, string strFirstColumn, string strLastRow, string strLastColumn, bool bR1C1, IWorkbook book)
        {
            PtgFactory fmlFactory = bayl[token];
            Ptg oPtg = fmlFactory.Create(iCellRow, iCellColumn, iRefIndex, strFirstRow, strFirstColumn, strLastRow, strLastColumn, bR1C1, book);
            oPtg.TokenCode = token;

            return oPtg;
        }
    }
}

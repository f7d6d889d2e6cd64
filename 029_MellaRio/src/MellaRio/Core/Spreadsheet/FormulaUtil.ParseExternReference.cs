/*
 * Turns pieces of formula text into token arrays and checks strings against cell-reference
 * patterns. ParseExternReference resolves a regex match of an external reference into an
 * external-workbook index and a name index. ParseCustomFunction looks up the name left of the call
 * and hands off to ParseExternFormula, which emits a name token, the tokens of each argument and
 * then the function token. ParseFunctionTokens lays out a conditional as condition tokens, an
 * attribute sized from the true part, the true part, skip attributes and an optional false part.
 * Every argument goes through ParseSubFormula with RootLevel cleared. IsCell, ParseCellRange and
 * IsCell3D accept a string only when a regex match covers all of it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MellaRio.Core.Parser.Biff_Records.Formula;
using System.Reflection;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet.Collections;
using ParseFunctionInfo = DepthAttribute; // the function table's argument info: DepthAttribute (token type, depth per argument)


namespace MellaRio.Core.Spreadsheet
{


    public partial class FormulaUtil:XlsObject
    {
        /// <summary>
        /// Reports success only when both the workbook and the name inside it are found;
        /// iExternBookIndex is still overwritten when the book is found but the name is not.
        /// </summary>
        private static bool ParseExternReference(XlsWorkbook book, Match match, ref Int32 iExternBookIndex, ref Int32 iExtNamesIndex)
        {
            if (match == null)
                throw new ArgumentNullException("book");

            string firstPart = match.Groups["path"].Value;
            string sheetName = match.Groups["extern"].Value;
            string table = match.Groups["table"].Value;
            string cell = match.Groups["cell"].Value;

            // With no "extern" group, the "table" group carries the book name and no table part
            // remains.
            if (sheetName == null || sheetName.Length == 0)
            {
                sheetName = table;
                table = null;
            }

            //Remove the brackets around the book name.
            int iLength = sheetName.Length;
            if (sheetName[0] == '[' && sheetName[iLength - 1] == ']')
            {
                sheetName = sheetName.Substring(1, iLength - 2);
            }

            // A non-empty path means the key is the full path joined to the bracket-stripped name;
            // without a path the book is looked up by its short name alone.
            XlsExternWorkbook eb = null;
            if (firstPart.Length > 0)
            {
                eb = book.ExternWorkbooks[firstPart + sheetName];
            }
            else
            {
                eb = book.ExternWorkbooks.GetBookByShortName(sheetName);
            }

            if (eb == null)
            {
                return false;
            }

            iExternBookIndex = eb.Index;
            // A negative result from GetIndexByName becomes the false return below.
            iExtNamesIndex = eb.ExternNames.GetIndexByName(cell);
            return iExtNamesIndex >= 0;
        }

        private Ptg[] ParseFunctionTokens(
            int iIndex,
            string strFormula,
            int iOffset,
            IWorkbook workbook,
            IWorksheet sheet,
            Dictionary<string, string> dictDepend,
            ParseFormulaOptions options,
            int iCurrentRow,
            int iCurrentCol)
        {
            List<Ptg> tokens = new List<Ptg>();

            // The function kind is fixed to IF, whatever iIndex selects for the token itself.
            ExcelFunction excelFunction = ExcelFunction.IF;

            FormulaToken functionToken = FunctionVarToken.FromIndex(iIndex);
            FormulaTokenBase function = (FormulaTokenBase)CreatePtg(functionToken, excelFunction);

            // When IndexOf finds the function in bayo, an extra tAttr built from (1, 0) goes in
            // front of every other token.
            if (IndexOf(bayo, excelFunction) != -1)
                tokens.Add(CreatePtg(FormulaToken.tAttr, (ushort)1, (ushort)0));

            string[] args = function.ParseOperands(strFormula, ref iOffset, this);

            // Only a condition with a true part, and optionally a false part, is accepted; one
            // argument or four or more throws.
            if (args.Length > 3 || args.Length < 2)
                throw new ArgumentOutOfRangeException("strFormula", strFormula);

            Dictionary<Type, ParseFunctionInfo> translator = bayi[excelFunction];
            List<Ptg[]> tokensList = new List<Ptg[]>(4);
            ParseFormulaOptions argOptions = options;

            // Arguments are parsed below the root, so the RootLevel flag is cleared for them while
            // every other option passes through.
            if ((options & ParseFormulaOptions.RootLevel) != 0)
                argOptions &= ~ParseFormulaOptions.RootLevel;

            for (int iArg = 0; iArg < args.Length; iArg++)
                tokensList.Add(ParseSubFormula(args[iArg], workbook, sheet, translator, iArg, dictDepend, argOptions, iCurrentRow, iCurrentCol));

            // The condition's tokens come first, before any attribute.
            tokens.AddRange(tokensList[0]);

            ExcelVersion excelVersion = ((XlsWorkbook)workbook).Version;
            Ptg[] ptgs2 = tokensList[1];
            Ptg[] ptgs3 = null;

            //Size of the true part.
            int iTrueSize = 0;
            for (int iArg = 0; iArg < ptgs2.Length; iArg++)
            {
                iTrueSize += ptgs2[iArg].GetSize(excelVersion);
            }

            //Size of the false part.
            int iFalseSize = 0;
            // The false part's size is only counted when a third argument exists; it gets 4 added.
            // Example: false tokens of 7 bytes give iFalseSize 11, and with no false part it stays
            // 0.
            if (args.Length == 3)
            {
                ptgs3 = tokensList[2];
                for (int iArg = 0; iArg < ptgs3.Length; iArg++)
                {
                    iFalseSize += ptgs3[iArg].GetSize(excelVersion);
                }
                iFalseSize += 4;
            }

            // The first attribute carries the true part's size plus 4. Example: true tokens
            // totalling 5 bytes give the value 9.
            tokens.Add(CreatePtg(FormulaToken.tAttr, new object[] { 2, iTrueSize + 4 }));
            tokens.AddRange(ptgs2);

            //In an array formula the skip attribute has no type.
            bool isNotInArray = (options & ParseFormulaOptions.InArray) == 0;
            int iSkipType = isNotInArray ? 8 : 0;

            // Continuing the example, a false part of 7 bytes makes this value 11 + 3 = 14; with
            // no false part it is 3.
            tokens.Add(CreatePtg(FormulaToken.tAttr, new object[] { iSkipType, iFalseSize + 3 }));

            // A trailing skip attribute with the fixed value 3 follows the false part, and only
            // when one exists.
            if (ptgs3 != null)
            {
                tokens.AddRange(ptgs3);
                tokens.Add(CreatePtg(FormulaToken.tAttr, new object[] { iSkipType, 3 }));
            }

            // The function token always ends the sequence, after all attributes and argument
            // tokens.
            tokens.Add(function);
            return tokens.ToArray();
        }

        private Ptg[] ParseCustomFunction(
            int iIndex,
            string strFormula,
            int iOffset,
            IWorkbook workbook,
            IWorksheet sheet,
            Dictionary<string, string> dictDepend,
            ParseFormulaOptions options,
            int iCurrentRow,
            int iCurrentCol)
        {
            // The text left of the call is taken as the function's name; GetNameIndexes returns
            // its book index and gives the name index through the out argument.
            string strLeftOperand = GetLeftUnaryOperand(strFormula, iOffset);
            XlsWorkbook book = (XlsWorkbook)workbook;
            int iNameIndex;
            int iBookIndex = book.ExternWorkbooks.GetNameIndexes(strLeftOperand, out iNameIndex);

            return ParseExternFormula(iIndex, strFormula, iOffset, iBookIndex, iNameIndex, workbook, sheet, dictDepend, options, iCurrentRow, iCurrentCol);
        }

        private Ptg[] ParseExternFormula(
            int iIndex,
            string strFormula,
            int iOffset,
            int iBookIndex,
            int iNameIndex,
            IWorkbook workbook,
            IWorksheet sheet,
            Dictionary<string, string> dictDepend,
            ParseFormulaOptions options,
            int iCurrentRow,
            int iCurrentCol)
        {
            List<Ptg> tokens = new List<Ptg>();

            ExcelFunction eFunction = ExcelFunction.CustomFunction;

            FormulaToken functionToken = FunctionVarToken.FromIndex(iIndex);
            FormulaTokenBase function = (FormulaTokenBase)CreatePtg(functionToken, eFunction);

            if (IndexOf(bayo, eFunction) != -1)
                tokens.Add(CreatePtg(FormulaToken.tAttr, (ushort)1, (ushort)0));

            // No argument count is checked here, unlike ParseFunctionTokens.
            string[] args = function.ParseOperands(strFormula, ref iOffset, this);

            Dictionary<Type, ParseFunctionInfo> translator = bayi[eFunction];
            ParseFormulaOptions argOptions = options;

            if ((options & ParseFormulaOptions.RootLevel) != 0)
                argOptions &= ~ParseFormulaOptions.RootLevel;

            //Name of the function, local or in an external workbook.
            Ptg nameToken;
            // A book index of -1 means a name in this workbook, so only the name index is stored;
            // otherwise the token also records the external book.
            if (iBookIndex == -1)
                nameToken = CreatePtg(FormulaToken.tName1, new object[] { iNameIndex });
            else
                nameToken = CreatePtg(FormulaToken.tNameX1, new object[] { iBookIndex, iNameIndex });
            // The name token precedes the arguments, so the function token closing the list
            // follows all of them.
            tokens.Add(nameToken);

            for (int iArg = 0; iArg < args.Length; iArg++)
            {
                tokens.AddRange(ParseSubFormula(args[iArg], workbook, sheet, translator, iArg, dictDepend,
                    argOptions, iCurrentRow, iCurrentCol));
            }

            tokens.Add(function);
            return tokens.ToArray();
        }

        internal static Ptg CreateErrorPtg(
            string strErrorName,
            int iCellColumn)
        {
            // GetErrorNameAt picks the error name that selects the constructor, but the
            // constructor receives the full strErrorName as given.
            string strEName = GetErrorNameAt(strErrorName, iCellColumn);
            ConstructorInfo info = ErrorNameToConstructor[strEName];


            return (Ptg)info.Invoke(new object[] { strErrorName });
        }

        private Ptg[] ParseSubFormula(string strFormula, IWorkbook workbook,
            IWorksheet sheet, Dictionary<Type, ParseFunctionInfo> tokenTranslators, int iArgIndex,
            Dictionary<string, string> dictDepend, ParseFormulaOptions options, int iCurrentRow, int iCurrentCol)
        {
            // Check whether the argument is empty.
            if (strFormula.Length == 0)
            {
                // An empty argument, as between two adjacent separators, becomes a single
                // missing-argument token instead of being parsed.
                return new Ptg[1] { CreatePtg(FormulaToken.tMissingArgument, strFormula) };
            }

            // The ParseOperand flag is added so the text is parsed as one operand; workbook is not
            // passed on, only sheet.
            options |= ParseFormulaOptions.ParseOperand;
            return ParseFormulaWithOptions(strFormula, sheet, tokenTranslators, iArgIndex, dictDepend, options, iCurrentRow, iCurrentCol);
        }

        private static FormulaTokenBase CreateOperatorToken(char chOperator)
        {
            string strOperator = chOperator.ToString();

            // An opening parenthesis gets its own token type; any other character is looked up as
            // a unary operator.
            if (chOperator == '(')
                return (FormulaTokenBase)CreatePtg(FormulaToken.tParentheses, strOperator);

            FormulaToken token = UnaryOperatorToken.FromName(strOperator);
            return (FormulaTokenBase)CreatePtg(token, strOperator);
        }

        private FormulaTokenBase CreateOperandToken(string strOperand)
        {
            FormulaToken token;

            // Text equal to baza becomes a cell-range-list token; everything else is treated as
            // binary operator text.
            if (strOperand == baza)
                token = FormulaToken.tCellRangeList;
            else
                token = BinaryOperatorToken.TokenFromText(strOperand);

            return (FormulaTokenBase)CreatePtg(token, strOperand);
        }

        #region CHECK WHETHER A CELL
        public static bool IsCell(string strFormula, bool bR1C1, out string strRow, out string strColumn)
        {
            Regex regexp;
            if (bR1C1)
            {
                regexp = CellR1C1Regex;
            }
            else
            {
                regexp = CellRegex;
            }
            Match m = regexp.Match(strFormula);
            // Requiring the match length to equal the input length rejects strings that merely
            // contain a cell reference.
            if (m.Success && m.Length == strFormula.Length)
            {
                strRow = m.Groups["row"].Value;
                strColumn = m.Groups["col"].Value;
                return true;
            }
            else
            {
                strRow = null;
                strColumn = null;
                return false;
            }
        }

        internal bool ParseCellRange(
            string strFormula,
            bool bR1C1,
            out string strRow1,
            out string strCol1,
            out string strRow2,
            out string strCol2)
        {
            // All four outputs start as null, so any part no branch sets stays null.
            strCol1 = null;
            strCol2 = null;
            strRow1 = null;
            strRow2 = null;

            Regex regexp;

            if (bR1C1)
            {
                regexp = CellRangeR1C1Regex;
            }
            else
            {
                regexp = CellRangeRegex;
            }

            Match m = regexp.Match(strFormula);
            // The first attempt needs a full two-corner range covering the whole input.
            bool bResult = MatchesWholeInput(m, strFormula);
            if (bResult)
            {
                strCol1 = m.Groups["col1"].Value;
                strRow1 = m.Groups["row1"].Value;
                strCol2 = m.Groups["col2"].Value;
                strRow2 = m.Groups["row2"].Value;
                return true;
            }

            // In R1C1 mode the short pattern is the last try: input starting with 'R' fills both
            // rows, anything else both columns. These outputs are set even when the match fails,
            // and the return value tells whether it matched.
            if (bR1C1)
            {
                m = CellRangeR1C1ShortRegex.Match(strFormula);
                bResult = MatchesWholeInput(m, strFormula);
                if (strFormula[0] != 'R')
                {
                    strCol1 = strFormula;
                    strCol2 = strFormula;
                }
                else
                {
                    strRow1 = strFormula;
                    strRow2 = strFormula;
                }
                return bResult;
            }

            // A rows-only range is widened to span columns from A to the column named for
            // bayu.MaxColumnCount.
            m = FullRowRangeRegex.Match(strFormula);
            if (MatchesWholeInput(m, strFormula))
            {
                strCol1 = "A";
                strCol2 = CellKeyHelper.GetColumnName(this.bayu.MaxColumnCount);
                strRow1 = m.Groups["row1"].Value;
                strRow2 = m.Groups["row2"].Value;
                return true;
            }

            // A columns-only range is widened to span rows from 1 to bayu.MaxRowCount.
            m = FullColumnRangeRegex.Match(strFormula);
            if (MatchesWholeInput(m, strFormula))
            {
                strCol1 = m.Groups["col1"].Value;
                strCol2 = m.Groups["col2"].Value;
                strRow1 = "1";
                strRow2 = this.bayu.MaxRowCount.ToString();
                return true;
            }

            return false;
        }

        private static bool MatchesWholeInput(Match m, string strFormula)
        {
            // The match must start at index 0 and cover the whole string, so leading or trailing
            // text rejects it.
            return (m.Success && (m.Index == 0) && (m.Length == strFormula.Length));
        }

        public static bool IsCell3D(string strFormula, bool bR1C1, out string strSheetName, out string strRow, out string strColumn)
        {
            Regex reg;
            if (!bR1C1)
                reg = Cell3DRegex;
            else
                reg = CellR1C13DRegex;

            Match m = reg.Match(strFormula);
            if (m.Success && m.Index == 0 && m.Length == strFormula.Length)
            {
                strSheetName = m.Groups["sheet"].Value;
                // The sheet name is passed through UnquoteSheetName before it is returned.
                strSheetName = FormulaUtil.UnquoteSheetName(strSheetName);
                strRow = m.Groups["row"].Value;
                strColumn = m.Groups["col"].Value;
                return true;
            }
            else
            {
                // On failure all three outputs are null, so callers must check the return value
                // before using them.
                strSheetName = null; strRow = null; strColumn = null;
                return false;
            }
        }
        #endregion CHECK WHETHER A CELL
    }

}

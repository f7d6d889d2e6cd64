/*
 * Locates keys by their first character in sorted arrays and sorted lists, converts and offsets
 * formula token arrays, and builds the tokens for a function call or parenthesised group while a
 * formula is parsed. ParseFormulaTokens turns the name before a parenthesis into a function token.
 * It parses each argument with ParseSubFormula and appends the function token after them, so
 * arguments come before their function. Names that are not built-in functions go through
 * TryResolveName, which may add an unknown name to the workbook's local names unless the workbook
 * is set to throw on unknown names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using System.Text.RegularExpressions;
using ParseFunctionInfo = DepthAttribute; // the function table's argument info: DepthAttribute (token type, depth per argument)

namespace MellaRio.Core.Spreadsheet
{
    public partial class FormulaUtil : XlsObject
    {
        #region Methods
        //find given token in token array and return token index, if not found -1
        private static int FindSortedIndex(string[] arrKeys, char cChar)
        {
            if (arrKeys == null)
                throw new ArgumentNullException("arrKeys");

            // Expects a non-empty array ordered by first character, with every key non-null and
            // non-empty; an empty array still enters the loop and reads index 0.
            int iStart = 0;
            int iEnd = arrKeys.Length - 1;
            string strEqual;

            // Invariant: iStart only moves onto keys whose first char is below cChar, and iEnd
            // onto keys at or above it. The loop stops when the two are equal or adjacent, so iEnd
            // is then the first candidate.
            while (iEnd != iStart)
            {
                int iCur = (iEnd + iStart) / 2;
                strEqual = arrKeys[iCur];
                if (strEqual == null)
                    throw new ArgumentNullException("arrKeys");
                char cIndex = strEqual[0];

                if (cIndex < cChar)
                {
                    if (iStart == iCur)
                        break;
                    iStart = iCur;
                }
                else
                {
                    if (iEnd == iCur)
                        break;
                    iEnd = iCur;
                }
            }

            // iStart is checked first because only index 0 can match there. Example:
            // {"A","B","B","C"} with 'B' ends with iStart 0 and iEnd 1, so it returns 1, the
            // lowest matching index.
            strEqual = arrKeys[iStart];
            if (strEqual == null)
                throw new ArgumentNullException();
            if (strEqual[0] == cChar)
                return iStart;

            strEqual = arrKeys[iEnd];
            if (strEqual == null)
                throw new ArgumentNullException();
            if (strEqual[0] != cChar)
                return -1;
            return iEnd;
        }

        /// <summary>
        /// Same search as FindSortedIndex, but over the keys of a SortedList, which must be strings
        /// ordered consistently with their first character; it returns the lowest index whose key
        /// starts with cChar, or -1.
        /// </summary>
        private static int FindSortedListIndex(SortedList arrKeys, char cChar)
        {
            if (arrKeys == null)
                throw new ArgumentNullException("arrKeys");

            int iStart = 0;
            int iEnd = arrKeys.Count - 1;
            string strEqual;

            while (iEnd != iStart)
            {
                int iCur = (iEnd + iStart) / 2;
                strEqual = (string)arrKeys.GetKey(iCur);
                if (strEqual == null)
                    throw new ArgumentNullException("arrKeys");
                char cIndex = strEqual[0];

                if (cIndex < cChar)
                {
                    if (iStart == iCur)
                        break;
                    iStart = iCur;
                }
                else
                {
                    if (iEnd == iCur)
                        break;
                    iEnd = iCur;
                }
            }

            strEqual = (string)arrKeys.GetKey(iStart);
            if (strEqual == null)
                throw new ArgumentNullException();
            if (strEqual[0] == cChar)
                return iStart;

            strEqual = (string)arrKeys.GetKey(iEnd);
            if (strEqual == null)
                throw new ArgumentNullException();
            if (strEqual[0] != cChar)
                return -1;
            return iEnd;
        }

        /// <summary>
        /// The &lt;= comparison lets iStart move onto keys equal to cChar, so this returns the
        /// highest index whose key starts with cChar. Example: {"A","B","B","C"} with 'B' stops at
        /// iStart 2 and returns 2, where FindSortedListIndex returns 1.
        /// </summary>
        private static int FindSortedListBoundary(SortedList arrKeys, char cChar)
        {
            if (arrKeys == null)
                throw new ArgumentNullException("arrKeys");

            int iStart = 0;
            int iEnd = arrKeys.Count - 1;
            string strEqual;

            while (iEnd != iStart)
            {
                int iCur = (iEnd + iStart) / 2;
                strEqual = (string)arrKeys.GetKey(iCur);
                if (strEqual == null)
                    throw new ArgumentNullException("arrKeys");
                char cIndex = strEqual[0];

                if (cIndex <= cChar)
                {
                    if (iStart == iCur)
                        break;
                    iStart = iCur;
                }
                else
                {
                    if (iEnd == iCur)
                        break;
                    iEnd = iCur;
                }
            }

            strEqual = (string)arrKeys.GetKey(iStart);
            if (strEqual == null)
                throw new ArgumentNullException();
            if (strEqual[0] == cChar)
                return iStart;

            strEqual = (string)arrKeys.GetKey(iEnd);
            if (strEqual == null)
                throw new ArgumentNullException();
            if (strEqual[0] != cChar)
                return -1;
            return iEnd;
        }

        /// <summary>
        /// Converts array formula tokens, containing operands to actual list of shared operands
        /// </summary>
        /// <param name="standardFormulaTokens">Shared formula record that holds the raw tokens</param>
        /// <param name="workbook">Book which this sheets owns</param>
        /// <param name="iFirstRow">First row in cell range</param>
        /// <param name="iFirstCol">First column in cell range</param>
        [CLSCompliant(false)]
        internal static Ptg[] ConvertSharedTokens(SharedFormulaRecord2 standardFormulaTokens, IWorkbook workbook,
            int iFirstRow, int iFirstCol)
        {
            if (standardFormulaTokens == null)
                throw new ArgumentNullException("standardFormulaTokens");

            // Each parsed token is converted with the range's first row and column, and the
            // results go into a new array of the same length and order.
            Ptg[] tokens = standardFormulaTokens.GetParsedTokens();
            int nCount = tokens.Length;
            Ptg[] arrReturn = new Ptg[nCount];

            for (int i = 0; i < nCount; i++)
                arrReturn[i] = tokens[i].ConvertSharedToken(workbook, iFirstRow, iFirstCol);
            return arrReturn;
        }

        /// <summary>
        /// Rewrites the array in place and returns that same array. startRow and startColumn are
        /// passed reduced by one; the removal flag each Offset call reports is overwritten by the
        /// next call and never read.
        /// </summary>
        internal Ptg[] OffsetTokensByRectangles(Ptg[] tokens, int nSheetIndex, int nExternSheetIndex,
            Rectangle originalRange, int iOrgStartIndex, Rectangle newRange,
            int startRow, int startColumn)
        {
            bool bRemove;
            for (int i = 0, nCount = tokens.Length; i < nCount; i++)
            {
                Ptg token = tokens[i];
                tokens[i] = token.Offset(nSheetIndex, startRow - 1, startColumn - 1, nExternSheetIndex, originalRange,
                    iOrgStartIndex, newRange, out bRemove, bayu);
            }

            return tokens;
        }

        /// <summary>
        /// Rewrites each token in place through its sheet-index form of Offset and returns the same
        /// array.
        /// </summary>
        internal Ptg[] OffsetTokensByRange(Ptg[] tokens, int nSheetIndex, int nExternSheetIndex)
        {
            for (int i = 0, nCount = tokens.Length; i < nCount; i++)
            {
                Ptg token = tokens[i];
                tokens[i] = token.Offset(nSheetIndex, nExternSheetIndex, bayu);
            }

            return tokens;
        }


        /// <summary>
        /// An AttrToken on top of the stack is popped and its text is prefixed to the operand, so
        /// at most one attribute is merged into the string that is pushed.
        /// </summary>
        public static void PushOperandToStack(Stack<Object> operands, string operand)
        {
            if (operands == null)
                throw new ArgumentNullException("operands");
            if (operand == null)
                throw new ArgumentNullException("operand");

            string strLeftOperand = operand;
            if (operands.Count > 0)
            {
                object operTop = operands.Peek();
                AttrToken lexemOper = operTop as AttrToken;
                if (lexemOper != null)
                {
                    operands.Pop();
                    strLeftOperand = lexemOper.ToString() + operand;
                }
            }

            operands.Push(strLeftOperand);
        }
       
        /// <summary>
        /// Converts parenthesis to corresponding Ptg's
        /// </summary>
        private Ptg[] ParseFormulaTokens(string strFormula, int iEndPos, IWorkbook wkbook,
            IWorksheet wSheet, Dictionary<Type, ParseFunctionInfo> dicTypes, int iExtIndex,
            Dictionary<string, string> dicSubFormula, ParseFormulaOptions options,
            int iFirstRow, int iFirstColumn)
        {
            List<Ptg> tokens = new List<Ptg>();
            // The text before iEndPos is the function or name in front of the opening parenthesis;
            // upper-casing makes the alias lookup case-insensitive.
            string strName = strFormula.Substring(0, iEndPos);
            string strUpper = strName.ToUpper();

            // With no name the parenthesis is a plain group and is handed to ParseFunctionTokens
            // using the variable-argument token type.
            int iType = ResolveArgumentCount(typeof(FunctionVarToken), 1, dicTypes, iExtIndex, options);
            if (strUpper == "")
                return ParseFunctionTokens(iType, strFormula, iEndPos, wkbook, wSheet,
                    dicSubFormula, options, iFirstRow, iFirstColumn);

            ExcelFunction idFunc;
            FormulaTokenBase function;
            // Known functions whose id has an entry in FunctionIdToParamCount get a fixed-argument
            // FunctionToken; others get a FunctionVarToken.
            if (FunctionAliasToId.ContainsKey(strUpper))
            {
                idFunc = FunctionAliasToId[strUpper];
                if (FunctionIdToParamCount.ContainsKey(idFunc))
                {
                    int iFuncType = ResolveArgumentCount(typeof(FunctionToken), 1, dicTypes, iExtIndex, options);
                    function = (FormulaTokenBase)CreatePtg(FunctionToken.FromIndex(iFuncType), idFunc);
                }
                else
                {
                    int iVarType = ResolveArgumentCount(typeof(FunctionVarToken), 1, dicTypes, iExtIndex, options);
                    function = (FormulaTokenBase)CreatePtg(FunctionVarToken.FromIndex(iVarType), idFunc);
                }
            }
            else
            {
                int offset;
                int indexExtern;
                // Names that fail to resolve raise ArgumentException. A resolved name with an
                // extern index goes to ParseExternFormula, and any other to ParseCustomFunction,
                // so neither case reaches the argument loop below.
                if (!TryResolveName(strName, wkbook, out offset, out indexExtern))
                    throw new ArgumentException("Invalid name:" + strUpper + " in formula " + strFormula);

                if (indexExtern != -1)
                    return ParseExternFormula(iType, strFormula, iEndPos, offset, indexExtern, wkbook, wSheet,
                        dicSubFormula, options, iFirstRow, iFirstColumn);

                return ParseCustomFunction(iType, strFormula, iEndPos, wkbook, wSheet,
                    dicSubFormula, options, iFirstRow, iFirstColumn);
            }

            // Functions listed in bayo get an attribute token with values 1 and 0 placed ahead of
            // their arguments.
            if (Array.IndexOf(bayo, idFunc) != -1)
                tokens.Add(CreatePtg(FormulaToken.tAttr, (ushort)1, (ushort)0));

            // ParseOperands splits the argument text and advances iEndPos past what it consumed.
            string[] arrParams = function.ParseOperands(strFormula, ref iEndPos, this);
            int paramIndex = 0;

            // Per-function type information is looked up by id; an id without an entry in bayi
            // throws from the dictionary indexer.
            Dictionary<Type, ParseFunctionInfo> typeDic = bayi[idFunc];
            ParseFormulaOptions parseParenthesisOptions = options;
            // Arguments are never parsed as root level and are always parsed as operands, whatever
            // the caller passed.
            if ((options & ParseFormulaOptions.RootLevel) != 0)
                parseParenthesisOptions &= ~ParseFormulaOptions.RootLevel;
            parseParenthesisOptions |= ParseFormulaOptions.ParseOperand;

            for (int i = 0, nCount = arrParams.Length; i < nCount; i++)
            {
                string param = arrParams[i];
                tokens.AddRange(ParseSubFormula(param, wkbook, wSheet, typeDic, paramIndex,
                    dicSubFormula, parseParenthesisOptions, iFirstRow, iFirstColumn));
                paramIndex++;
            }

            // The function token goes after all argument tokens, so it follows its operands.
            tokens.Add(function);
            return tokens.ToArray();
        }
        #endregion

        #region Helper

        /// <summary>
        /// Both out values start at -1 and stay so when false is returned. A null workbook yields
        /// false, while a workbook other than XlsWorkbook fails the cast.
        /// </summary>
        internal static bool TryResolveName(string strFormula, IWorkbook wkbook, out int offset, out int indexExtern)
        {
            if (strFormula == null)
                throw new ArgumentNullException("strFormula");
            if (strFormula.Length == 0)
                throw new ArgumentException(strFormula + " is not a valid Xls name");

            offset = -1;
            indexExtern = -1;
            if (wkbook == null)
                return false;

            XlsWorkbook book = (XlsWorkbook)wkbook;

            // The match counts only if it covers the whole name, not just a part of it.
            Match mtcRes = bayn.Match(strFormula); 

            bool bRes = false;
            // Order of attempts: full extern-reference pattern, then inner names that are
            // functions, then extern workbook names. A failed inner-name lookup may already have
            // written indexExtern before the extern lookup runs.
            if (mtcRes.Success && mtcRes.Value == strFormula)
                bRes = ParseExternReference(book, mtcRes, ref offset, ref indexExtern);
            else if (TryGetFunctionNameIndex(book, strFormula, ref indexExtern))
                bRes = true;
            else
                bRes = book.ExternWorkbooks.ContainsExternName(strFormula, ref offset, ref indexExtern);

            // When nothing matched and the workbook throws on unknown names, false goes back so
            // the caller raises its error.
            if (bRes || book.ThrowOnUnknownNames)
                return bRes;

            //search for local names
            INamedRange name = book.Names[strFormula];
            // An unknown name is added as a local name, so resolution then succeeds with
            // indexExtern set to that name's index and offset left at -1.
            if (name == null)
                name = book.Names.Add(strFormula);
            indexExtern = name.Index;
            return true;
        }
        /// <summary>
        /// Tries to find a function name among the workbook's inner names
        /// </summary>
        /// <param name="book">book to use</param>
        /// <param name="strFormula">supposed name</param>
        /// <param name="index">index of name, if found</param>
        /// <returns>true if the found name is a function</returns>
        private static bool TryGetFunctionNameIndex(XlsWorkbook book, string strFormula, ref int index)
        {
            if (book == null)
                throw new ArgumentNullException("book");
            if (strFormula == null)
                throw new ArgumentNullException("strFormula");
            if (strFormula.Length == 0)
                throw new ArgumentException(strFormula + " is not a valid Xls name");

            XlsName name = book.InnerNamesColection.GetByName(strFormula) as XlsName;
            if (name == null)
                return false;

            // index is written whenever the name exists, even when it is not a function and false
            // is returned.
            index = name.Index;
            return name.IsFunction;
        }

        #endregion
    }
}

/*
 * Converts formula operands between text, token arrays and bytes, and rewrites indexes inside
 * token arrays that already exist. ApplyTokens, MarkNameReferences and RemapNameIndexes walk a
 * token array and change or record references in place. SetSeparators renames the separator keys
 * in the bayx and bayy lookup tables and passes the new characters to Parser.
 * ParseFormulaTokenWithContext turns one operand string into one token by trying a fixed list of
 * forms, and the first form that matches wins. ReadTokens and ReadTokensWithOffset read a token
 * stream from a provider, and ToBytesWithLength writes one back; in both, array constant and
 * attribute data come after all token bytes.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

using Type = System.Type;

using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;

using bc = MellaRio.Core.Parser.Biff_Records;
using ParseFunctionInfo = DepthAttribute; // the function table's argument info: DepthAttribute (token type, depth per argument)

namespace MellaRio.Core.Spreadsheet
{
    public partial class FormulaUtil : XlsObject
    {
        #region Functions

        /// <summary>
        /// Returns true if any token was remapped. Null tokens return false before indexes is
        /// checked, so a null indexes array throws only when there are tokens.
        /// </summary>
        internal bool ApplyTokens(Ptg[] tokens, int[] indexes)
        {
            if (tokens == null)
                return (false);
            if (indexes == null)
                throw (new ArgumentNullException());

            bool result = false;
            // The non-short-circuit |= calls RemapReferenceToken on every token; with || the loop
            // would stop remapping after the first token that returned true.
            for (int i = 0; i < tokens.Length; i++)
                result |= RemapReferenceToken(tokens[i], indexes);
            return (result);
        }

        #endregion

        #region Loading

        /// <summary>
        /// Initializes parsing.
        /// </summary>
        /// <param name="operandsSeparator">Mathematical functions parameter separator.</param>
        /// <param name="arrayRowsSeparator">Array rows separator.</param>
        /// <exception cref="ArgumentException">operandsSeparator == arrayRowsSeparator.</exception>
        public void SetSeparators(char operandsSeparator, char arrayRowsSeparator)
        {
            string preSep = operandsSeparator.ToString();
            string rowSep = arrayRowsSeparator.ToString();

            // Nothing changes unless at least one separator differs from the stored value.
            // Example: if baza is "," and operandsSeparator is ';', the entries keyed "," are
            // moved to ";".
            if ((preSep != baza) || (rowSep != bayz))
            {
                string[] inds = new string[] { baza, bayz };
                string[] reps = new string[] { preSep, rowSep };
                RemapKeys(bayx, inds, reps);

                for (int i = 0; i < bayy.Length; i++)
                {
                    SortedList sl = bayy[i];
                    RemapKeys(sl, inds, reps);
                }
                // The new values are stored only after remapping, so a later call compares against
                // the keys now in the tables.
                baza = preSep;
                bayz = rowSep;
                Parser.AppendCharacter(operandsSeparator, arrayRowsSeparator);
            }
        }

        /// <summary>
        /// Removes every old key before it adds any new one, so the keys can be swapped: old {",",
        /// ";"} with new {";", ","} works, where one pass would add ";" while the old ";" key is
        /// still present. Old keys that are absent are skipped.
        /// </summary>
        private void RemapKeys(IDictionary dictionary, string[] oldKeys, string[] newKeys)
        {
            if (dictionary == null)
                throw (new ArgumentNullException());

            if (oldKeys == null)
                throw (new ArgumentNullException());

            if (newKeys == null)
                throw (new ArgumentNullException());

            int num = oldKeys.Length;
            if (newKeys.Length != num)
                throw (new ArgumentException());

            object[] objArray = new object[num];
            bool[] flagArray = new bool[num];
            for (int i = 0; i < num; i++)
            {
                string key = oldKeys[i];
                flagArray[i] = dictionary.Contains(key);
                if (flagArray[i])
                {
                    objArray[i] = dictionary[key];
                    dictionary.Remove(key);
                }
            }
            // IDictionary.Add throws if a new key already belongs to an entry that was not removed
            // in the first pass.
            for (int j = 0; j < num; j++)
            {
                if (flagArray[j])
                    dictionary.Add(newKeys[j], objArray[j]);
            }
        }

        #endregion

        #region Other

        /// <summary>
        /// Name indexes are 1-based and usedNames is 0-based, so NameIndex 3 sets usedNames[2];
        /// usedNames must be long enough for the highest index found.
        /// </summary>
        internal static void MarkNameReferences(Ptg[] tokens, bool[] usedNames)
        {
            if (tokens != null)
                for (int i = 0; i < tokens.Length; i++)
                {
                    NameToken reference = tokens[i] as NameToken;
                    if (reference != null)
                        usedNames[reference.NameIndex() - 1] = true;
                }
        }

        /// <summary>
        /// newIndexes maps old 0-based positions to new 0-based positions. Example: NameIndex 1
        /// gives oldIndex 0; if newIndexes[0] is 4, the token is set to 5. Returns true whenever a
        /// name token is present, even if its index ends up the same.
        /// </summary>
        internal static bool RemapNameIndexes(Ptg[] tokens, int[] newIndexes)
        {
            bool result = false;
            if (tokens != null)
                for (int i = 0; i < tokens.Length; i++)
                {
                    NameToken reference = tokens[i] as NameToken;
                    if (reference == null)
                        continue;
                    int oldIndex = reference.NameIndex() - 1;
                    int newIndex = newIndexes[oldIndex];
                    reference.SetNameIndex((ushort)(newIndex + 1));
                    result = true;
                }
            return (result);
        }

        /// <summary>
        /// Parses an operand at the top level, with no function argument info, level 0 and origin
        /// row and column 0.
        /// </summary>
        private Ptg ParseFormulaToken(string formula, IWorksheet sheet, Dictionary<string, string> sheetNameMap, ParseFormulaOptions options)
        {
            return (ParseFormulaTokenWithContext(formula, sheet, null, 0, sheetNameMap, options, 0, 0));
        }

        /// <summary>
        /// The forms are tried in this order: empty, string, array, range, cell, 3D range, 3D cell,
        /// defined name, number, boolean, and finally an unknown name. For references and names,
        /// the token variant comes from ResolveArgumentCount, which is given the token class,
        /// functionInfo and the nesting level.
        /// </summary>
        private Ptg ParseFormulaTokenWithContext(string formula, IWorksheet sheet, Dictionary<Type, ParseFunctionInfo> functionInfo, int level, Dictionary<string, string> sheetNameMap, ParseFormulaOptions options, int row, int column)
        {
            bool isR1C1 = (options & ParseFormulaOptions.UseR1C1) != 0;
            FormulaToken token;
            double number;
            bool parsed;
            string sheetName;
            string firstRow, firstColumn, lastRow, lastColumn;

            // An empty operand becomes a missing-argument token and not an error.
            if (formula.Length == 0)
                return CreatePtg(FormulaToken.tMissingArgument);

            // The first and last characters are dropped as the quotes, so "\"abc\"" yields abc;
            // the closing quote is not checked.
            if (formula[0] == '"')
                return CreatePtg(FormulaToken.tStringConstant, formula.Substring(1, formula.Length - 2));

            if (formula[0] == '{')
            {
                token = ArrayPtg.CalculateSeria(ResolveArgumentCount(typeof(ArrayPtg), 2, functionInfo, level, options));
                return CreatePtg(token, new object[] { formula, this });
            }

            if (ParseCellRange(formula, isR1C1, out firstRow, out firstColumn, out lastRow, out lastColumn))
            {
                token = AreaPtg.TokenFromAreaIndex(ResolveArgumentCount(typeof(AreaPtg), 0, functionInfo, level, options));
                return CreatePtg(token, row, column, firstRow, firstColumn, lastRow, lastColumn, isR1C1, bayu);
            }

            if (IsCell(formula, isR1C1, out firstRow, out firstColumn))
            {
                token = RelativeRefPtg.GetPtgType(ResolveArgumentCount(typeof(RelativeRefPtg), 0, functionInfo, level, options));
                return CreatePtg(token, row, column, firstRow, firstColumn, isR1C1);
            }

            if (IsCellRange3D(formula, isR1C1, out sheetName, out firstRow, out firstColumn, out lastRow, out lastColumn))
            {
                token = Area3DPtg.TokenFromCode(ResolveArgumentCount(typeof(Area3DPtg), 0, functionInfo, level, options));
                // The sheet name is translated through sheetNameMap before it is registered, so
                // the token stores the index that bayu.AddSheetReference returns for the mapped
                // name.
                if (sheetNameMap != null && sheetNameMap.ContainsKey(sheetName))
                    sheetName = sheetNameMap[sheetName];
                int sheetIndex = bayu.AddSheetReference(sheetName);
                return CreatePtg(token, new object[] { row, column, sheetIndex, firstRow, firstColumn, lastRow, lastColumn, isR1C1 });
            }

            if (IsCell3D(formula, isR1C1, out sheetName, out firstRow, out firstColumn))
            {
                token = Reference3dToken.ConvertToken(ResolveArgumentCount(typeof(Reference3dToken), 0, functionInfo, level, options));
                if (sheetNameMap != null && sheetNameMap.ContainsKey(sheetName))
                    sheetName = sheetNameMap[sheetName];
                int sheetIndex = bayu.AddSheetReference(sheetName);
                return CreatePtg(token, new object[] { row, column, sheetIndex, firstRow, firstColumn, isR1C1 });
            }

            if (IsNameDefined(formula, bayu, sheet))
            {
                token = NameToken.GetNameToken(ResolveArgumentCount(typeof(NameToken), 0, functionInfo, level, options));
                // Without a sheet, the name is created in the workbook-level form.
                if (sheet == null)
                    return CreatePtg(token, formula, bayu);
                return CreatePtg(token, new object[] { formula, bayu, sheet });
            }

            // Integer-style text in the range 0 to 65535 becomes tInteger. "70000" and "-5" parse
            // here but fall outside that range, so the second TryParse is skipped and they become
            // tNum. "1.5" fails here and is parsed again with NumberStyles.Any and bayt.
            parsed = double.TryParse(formula, NumberStyles.Integer, null, out number);
            if (parsed && number <= 65535d && number >= 0d)
                return CreatePtg(FormulaToken.tInteger, formula);
            if (!parsed)
                parsed = double.TryParse(formula, NumberStyles.Any, bayt, out number);
            if (parsed)
                return CreatePtg(FormulaToken.tNum, new object[] { number });

            try
            {
                // bool.Parse accepts "true" or "false" in any case; the token gets the original
                // text and not the parsed value.
                bool.Parse(formula);
                return CreatePtg(FormulaToken.tBoolean, formula);
            }
            catch (FormatException)
            {
            }
            // Text that matched nothing either throws or is added to bayu.Names and emitted as a
            // name token, depending on ThrowOnUnknownNames.
            if (bayu.ThrowOnUnknownNames)
                throw (new ArgumentException("Failed to parse formula: " + formula));

            bayu.Names.Add(formula);
            token = NameToken.GetNameToken(ResolveArgumentCount(typeof(NameToken), 0, functionInfo, level, options));
            return CreatePtg(token, formula, bayu);
        }

        /// <summary>
        /// Strips one pair of surrounding single quotes only when both are present: "'My Sheet'"
        /// gives My Sheet, while "'" and "Sheet1" come back unchanged.
        /// </summary>
        private static string UnquoteSheetName(string name)
        {
            if (name == null)
            {
                return (null);
            }
            int length = name.Length;
            if (length >= 2 && name[0] == '\'' && name[length - 1] == '\'')
            {
                return (name.Substring(1, length - 2));
            }
            return (name);
        }

        /// <summary>
        /// The offset is relative and starts at 0; each ReadToken call moves it past one token, and
        /// reading stops once it reaches length.
        /// </summary>
        internal static bc.Formula.Ptg[] ReadTokens(bc.DataProvider provider, int length, ExcelVersion version)
        {
            var tokens = new System.Collections.Generic.List<bc.Formula.Ptg>();
            int offset = 0;
            while (offset < length)
            {
                tokens.Add(ReadToken(provider, ref offset, version));
            }
            return tokens.ToArray();
        }

        /// <summary>
        /// The token stream ends at offset + length. The extra data for attribute tokens follows
        /// it, so each attribute token reads from finalOffset in token order and moves it forward;
        /// the returned finalOffset points past all of that data.
        /// </summary>
        internal static bc.Formula.Ptg[] ReadTokensWithOffset(bc.DataProvider provider, int offset, int length, out int finalOffset, ExcelVersion version)
        {
            var tokens = new System.Collections.Generic.List<bc.Formula.Ptg>();
            int end = offset + length;

            while (offset < end)
            {
                tokens.Add(ReadToken(provider, ref offset, version));
            }
            finalOffset = offset;
            for (int i = 0; i < tokens.Count; i++)
            {
                if (!(tokens[i] is AttributeToken))
                    continue;
                finalOffset = ((AttributeToken)tokens[i]).InfillPTG(provider, finalOffset);
            }
            return tokens.ToArray();
        }

        /// <summary>
        /// Unlike ToBytesWithLength, a null array returns null instead of throwing.
        /// </summary>
        internal static byte[] ToBytes(bc.Formula.Ptg[] tokens, ExcelVersion version)
        {
            if (tokens != null)
            {
                int length;
                return ToBytesWithLength(tokens, out length, version);
            }
            return null;
        }

        internal static byte[] ToBytesWithLength(bc.Formula.Ptg[] tokens, out int length, ExcelVersion version)
        {
            if (tokens == null)
                throw new ArgumentNullException();
            var buffer = new ByteBuffer(true);
            var count = tokens.Length;
            for (int i = 0; i < count; i++)
            {
                buffer.WriteBytes(tokens[i].ToByteArray(version));
            }
            // length counts only the token bytes; the array constant data written after it is left
            // out, which matches the layout ReadTokensWithOffset expects.
            length = buffer.Length();
            for (int i = 0; i < count; i++)
            {
                // Array data is appended in the same order as the array tokens, after the whole
                // token stream.
                if (tokens[i] is ArrayPtg)
                {
                    ByteBuffer arrayData = ((ArrayPtg)tokens[i]).Serialize();
                    buffer.WriteBuffer(arrayData);
                }
            }
            return buffer.GetBytes();
        }

        #endregion

        #region Utils

        #region Binary operations

        /// <summary>
        /// Gets left operand of a certain binary operation,
        /// based on the present operation's position.
        /// </summary>
        /// <param name="strFormula">Formula.</param>
        /// <param name="OpIndex">Position of the binary operation.</param>
        /// <returns>Left operand (value or cell reference).</returns>
        public static string GetLeftBinaryOperand(string strFormula, int OpIndex)
        {
            // Delegates to GetOperand with bayh and true; that method does the scanning.
            return GetOperand(strFormula, OpIndex, bayh, true);
        }

        #endregion

        /// <summary>
        /// Finds index of a bracket corresponding to a given one.
        /// </summary>
        /// <param name="strFormula">Formula.</param>
        /// <param name="BracketPos">Index of the given bracket.</param>
        /// <returns>Index of the corresponding bracket.</returns>
        /// <exception cref="ArgumentException">No corresponding bracket found.</exception>
        /// <exception cref="ArgumentOutOfRangeException">CharAt(<paramref name="BracketPos"/>) is neither open, nor close bracket.</exception>
        public static int FindCorrespondingBracket(string strFormula, int BracketPos)
        {
            int Dir;
            char[] origBr;

            // An opening bracket scans forward (Dir +1) and a closing one scans backward (Dir -1);
            // origBr is the set that holds the starting bracket. A BracketPos outside the string
            // throws from the indexer before any check.
            if (IndexOfChar(OpenBrackets, strFormula[BracketPos]) != -1)
            {
                origBr = OpenBrackets;
                Dir = +1;
            }
            else if (IndexOfChar(CloseBrackets, strFormula[BracketPos]) != -1)
            {
                origBr = CloseBrackets;
                Dir = -1;
            }
            else
                throw (new ArgumentOutOfRangeException());

            return (FormulaUtil.FindClosingBracket(strFormula, BracketPos, origBr, Dir));
        }

        #endregion
    }
}

/*
 * Registers formula function types by their attributes, builds lookup tables of operator levels,
 * parses formula text into Ptg token arrays and renders token arrays back into formula text.
 * Parsing overloads all funnel into Parser.ParseFormula with a ParseParameters built from the
 * sheet, name dictionary, R1C1 flag and position, then read the tokens from Parser.Ptgs. Rendering
 * walks a flattened token array in postfix order with an operand stack. BuildOperatorTables must
 * run before the operand helpers, because they read bayx and bayy. The remap methods rewrite
 * 1-based name indexes inside name tokens in place.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MellaRio.Core.Parser.Biff_Records.Formula;
using System.Globalization;
using MellaRio.Core;
using System.Collections;
using ParseFunctionInfo = DepthAttribute; // the function table's argument info: DepthAttribute (token type, depth per argument)

namespace MellaRio.Core.Spreadsheet
{
    public partial class FormulaUtil : XlsObject
    {
        /// <summary>
        /// Each type listed in UnitConverter.FunctionTypes is handed to RegisterFunctionType in
        /// array order.
        /// </summary>
        private static void InitializeFunctionTypes()
        {
            Type[] types = UnitConverter.FunctionTypes;
            int len = types.Length;
            for (int i = 0; i < len; i++)
            {
                RegisterFunctionType(types[i]);
            }
        }

        /// <summary>
        /// Fills three static tables from every RecordCodeAttribute2 on the type: name to
        /// constructor, code to name, and name to code in bayk.
        /// </summary>
        private static void RegisterFunctionType(Type feType)
        {
            // Passing false means only attributes declared directly on this type are read, not
            // ones inherited from base types.
            object[] attrs = feType.GetCustomAttributes(typeof(RecordCodeAttribute2), false);
            foreach (RecordCodeAttribute2 attr in attrs)
            {
                // GetConstructor returns null when the type has no public constructor taking a
                // single string, and that null is what gets stored for the name.
                ConstructorInfo ci = feType.GetConstructor(new Type[] { typeof(string) });
                ErrorNameToConstructor.Add(attr.Name, ci);
                ErrorCodeToText.Add(attr.Code, attr.Name);
                bayk.Add(attr.Name, attr.Code);
            }
        }

        /// <summary>
        /// Fills bayx with each operator's level index and bayy with one sorted table per level
        /// holding that level's operators plus those of every later level.
        /// </summary>
        private void BuildOperatorTables()
        {
            // If an operator appears in more than one level, the later level wins, because each
            // assignment overwrites the earlier entry in bayx.
            int count = bayw.Length;
            for (int i = 0; i < count; i++)
            {
                int len = bayw[i].Length;
                for (int j = 0; j < len; j++)
                {
                    bayx[bayw[i][j]] = i;
                }
            }

            // Walking levels from last to first lets each level reuse the array already built for
            // the level after it.
            int total = 0;
            int levelLength = 0;
            string[] previous = null;
            // Example with three levels of 2, 3 and 1 operators: level 2 gets 1 entry, level 1
            // gets its own 3 followed by that 1, and level 0 gets its own 2 followed by those 4,
            // giving 6.
            for (int level = count - 1; level >= 0; level--)
            {
                levelLength = bayw[level].Length;
                total += levelLength;
                string[] all = new string[total];
                // On the first pass previous is still null, so the copy is skipped; the guard is
                // what keeps the null array from being used.
                if (level < count - 1)
                    previous.CopyTo(all, levelLength);
                bayw[level].CopyTo(all, 0);
                bayy[level] = CreateOperatorTable(all);
                previous = all;
            }
        }

        /// <summary>
        /// Builds a SortedList keyed by operator string with null values, used only for key
        /// lookups; a null array throws ArgumentNullException.
        /// </summary>
        private static SortedList CreateOperatorTable(string[] operators)
        {
            if (operators == null)
                throw new ArgumentNullException("operators");

            int len = operators.Length;
            // StringComparer orders the keys, and Add throws if two operators compare equal.
            SortedList list = new SortedList(new StringComparer(), len);
            for (int i = 0; i < len; i++)
            {
                list.Add(operators[i], null);
            }
            return list;
        }

        /// <summary>
        /// Parses with no name dictionary at the origin position, then converts the tokens against
        /// the sheet's workbook at the given row and column.
        /// </summary>
        internal Ptg[] ParseFormula(string strFormula, int row, int column, IWorksheet sheet)
        {
            Dictionary<string, string> dic = null;
            Ptg[] arr = ParseFormula(strFormula, sheet, dic);
            IWorkbook book = sheet.Workbook;
            return ToNativeTokens(arr, row, column, book);
        }

        /// <summary>
        /// Converts tokens in place and returns the same array; a null array is returned unchanged.
        /// </summary>
        internal Ptg[] ToNativeTokens(Ptg[] arr, int row, int column, IWorkbook book)
        {
            if (arr == null)
                return arr;

            int len = arr.Length;
            for (int i = 0; i < len; i++)
            {
                ExternalReferencePtg external = arr[i] as ExternalReferencePtg;
                // External reference tokens are left as parsed; every other token is replaced by
                // what ConvertPtgToNPtg returns.
                if (external != null)
                    continue;

                // Row and column are passed one lower than received, so a caller passing 1 and 1
                // converts at 0 and 0.
                arr[i] = arr[i].ConvertPtgToNPtg(book, row - 1, column - 1);
            }
            return arr;
        }

        /// <summary>
        /// Parses with no sheet and no name dictionary, so the result depends only on the formula
        /// text.
        /// </summary>
        internal Ptg[] ParseFormulaString(string strFormula)
        {
            Dictionary<string, string> dic = null;
            return ParseFormula(strFormula, null, dic);
        }

        internal Ptg[] ParseFormula(string strFormula, IWorksheet sheet, Dictionary<string, string> dic)
        {
            return ParseFormulaWithOptions(strFormula, sheet, null, 0, dic, ParseFormulaOptions.RootLevel, 0, 0);
        }

        /// <summary>
        /// Same route as ParseFormulaWithOptions, but at root level with no function info table,
        /// and the R1C1 flag given as a bool is turned into the UseR1C1 option.
        /// </summary>
        internal Ptg[] ParseFormula(string strFormula, IWorksheet sheet, Dictionary<string, string> dic,
            int iRow, int iColumn, bool useR1C1Format)
        {
            ParseFormulaOptions options = ParseFormulaOptions.RootLevel;

            if (useR1C1Format)
                options = options | ParseFormulaOptions.UseR1C1;

            ParseParameters parameters = new ParseParameters(sheet, dic, useR1C1Format, iRow, iColumn, this, bayu);
            // The tokens are not returned by this call; they are read from Parser.Ptgs right after
            // it, so this depends on Parser keeping the last parse's tokens.
            Parser.ParseFormula(strFormula, null, 0, options, parameters);
            return Parser.Ptgs.ToArray();
        }

        /// <summary>
        /// Main parsing entry: the R1C1 flag comes from options, while level and functionInfos pass
        /// straight through to Parser.ParseFormula.
        /// </summary>
        internal Ptg[] ParseFormulaWithOptions(string strFormula, IWorksheet sheet,
            Dictionary<Type, ParseFunctionInfo> functionInfos, int level, Dictionary<string, string> dic,
            ParseFormulaOptions options, int iRow, int iColumn)
        {
            bool useR1C1Format = ((options & ParseFormulaOptions.UseR1C1) != 0);
            ParseParameters parameters = new ParseParameters(sheet, dic, useR1C1Format, iRow, iColumn, this, bayu);
            Parser.ParseFormula(strFormula, functionInfos, level, options, parameters);
            return Parser.Ptgs.ToArray();
        }

        /// <summary>
        /// Extracts operand of the given unary operator in the formula.  
        /// Right operand must be and left operand can be extracted.
        /// </summary>
        /// <param name="strFormula">Contains the formula</param>
        /// <param name="OpIndex">Position of the operator.</param>
        /// <returns>operand of the given unary operator.</returns>
        public string GetLeftUnaryOperand(string strFormula, int OpIndex)
        {
            // bayx holds every operator of every level, so the operand ends at the nearest
            // operator of any kind.
            return GetOperand(strFormula, OpIndex, bayx, true);
        }


        /// <summary>
        /// Extracts operand of the given unary operator in the formula.  
        /// Right operand must be and left operand can be extracted.
        /// </summary>
        /// <param name="strFormula">Contains the formula</param>
        /// <param name="OpIndex">Position of the operator.</param>
        /// <returns>operand of the given unary operator.</returns>
        public string GetRightUnaryOperand(string strFormula, int OpIndex)
        {
            // A trailing percent sign is moved to the front, so an operand of 5% comes back as %5.
            string operand = GetOperand(strFormula, OpIndex, bayx, false);
            int len = operand.Length;
            if(len > 0 && operand[len - 1] == '%')
            {
                operand = '%' + operand.Substring(0, len - 1);
            }
            return operand;
        }

        public string GetRightBinaryOperand(string strFormula, int iFirstChar, string operation)
        {
            // The operator must be a key in bayx; the cast unboxes its level index.
            int iOp = (int)bayx[operation];
            // Only operators at this operator's level or a later one stop the operand, and the
            // scan starts one character before iFirstChar.
            return GetOperand(strFormula, iFirstChar - 1, bayy[iOp], false);
        }

        /// <summary>
        /// Gets a function name, returns function operand
        /// </summary>
        /// <param name="strFormula">Contains the formula.</param>
        /// <param name="iFirstChar">Open brace position -1.</param>
        public string GetFunctionOperand(string strFormula, int iFirstChar)
        {
            // A fresh one-entry table holding OperandsSeparator is built on every call, so the
            // argument ends at the next separator.
            string[] s = new string[1];
            s[0] = OperandsSeparator;
            SortedList slOperands = CreateOperatorTable(s);
            return GetOperand(strFormula, iFirstChar, slOperands, false);
        }

        [CLSCompliant(false)]
        internal string ToFormulaString(FormulaRecord cellRecord)
        {
            return ToFormulaString(cellRecord, false);
        }

        [CLSCompliant(false)]
        internal string ToFormulaString(FormulaRecord cellRecord, bool IsColHeaderRowHeader)
        {
            // The formula record's FirstValue and Priority serve as the row and column that tokens
            // are rendered against.
            Ptg[] arr = cellRecord.Tokens();
            return ToFormulaString(arr, cellRecord.FirstValue, cellRecord.Priority,
                IsColHeaderRowHeader, false);
        }

        [CLSCompliant(false)]
        internal string ToFormulaString(ISizeSetter formulaArray)
        {
            // Renders at row and column 0 without header naming or shared-formula rendering.
            Ptg[] arr = formulaArray.Tokens();
            return ToFormulaString(arr, 0, 0, false, false);
        }

        [CLSCompliant(false)]
        internal string ToFormulaString(ISizeSetter formulaArray, int tokenRow, int tokenCol)
        {
            return ToFormulaString(formulaArray, tokenRow, tokenCol, false, false);
        }

        [CLSCompliant(false)]
        internal string ToFormulaString(ISizeSetter formulaArray, int tokenRow, int tokenCol,
            bool IsColHeaderRowHeader, bool IsShared)
        {
            Ptg[] arr = formulaArray.Tokens();
            return ToFormulaString(arr, tokenRow, tokenCol, IsColHeaderRowHeader, IsShared);
        }

        internal string ToFormulaString(Ptg[] arr)
        {
            if (arr == null)
                return null;
            return ToFormulaString(arr, 0, 0, false, false);
        }

        internal string ToFormulaString(Ptg[] arr, int tokenRow, int tokenCol,
            bool IsColHeaderRowHeader, bool IsShared)
        {
            return ToFormulaString(arr, tokenRow, tokenCol,
                IsColHeaderRowHeader, null, IsShared);
        }

        internal string ToFormulaString(Ptg[] arr, int tokenRow, int tokenCol,
            bool IsColHeaderRowHeader, NumberFormatInfo nfi, bool IsShared)
        {
            return ToFormulaString(arr, tokenRow, tokenCol,
            IsColHeaderRowHeader, nfi, false, IsShared, null);
        }

        /// <summary>
        /// Evaluates the tokens as postfix: each operand is rendered and pushed, and each operation
        /// combines operands on the stack; the top of the stack is the text, or an empty string if
        /// nothing was pushed.
        /// </summary>
        internal string ToFormulaString(Ptg[] arr, int tokenRow, int tokenCol,
            bool IsColHeaderRowHeader, NumberFormatInfo nfi, bool IsShared, bool ForceAbsolute, IWorksheet refPart)
        {
            if (arr == null)
                return null;

            // Without a caller format, bayt supplies the number formatting for constants.
            if (nfi == null)
                nfi = bayt;

            // Rendering works on the flattened array, not on the one passed in.
            arr = FlattenTokens(arr);
            string strFormula = string.Empty;
            Stack<Object> operands = new Stack<Object>();
            string str = null;

            for (int i = 0; i < arr.Length; i++)
            {
                Ptg p = arr[i];

                // Operation tokens pop their operands from the stack and push the combined text
                // through Calculate, so they produce no string here.
                if (p.IsOperation)
                {
                    FormulaTokenBase op = (FormulaTokenBase)(object)p;
                    op.Calculate(this, operands, ForceAbsolute);
                    continue;
                }

                IFormulaRenderer renderer = (object)p as IFormulaRenderer;
                // Only for shared formulas do tokens that implement IFormulaRenderer render
                // themselves; every other token uses its ToString overload with the full set of
                // options.
                if (IsShared && renderer != null)
                    str = renderer.RenderFormula(this, tokenRow, tokenCol, IsColHeaderRowHeader);
                else
                    str = p.ToString(this, tokenRow, tokenCol,
                        IsColHeaderRowHeader, nfi, ForceAbsolute, refPart);

                // A relative reference token with IsIER3D set is rendered with the #BAD! prefix
                // before its own text.
                if (p.IsIER3D && p is RelativeRefPtg)
                {
                    str = "#BAD!" + str;
                }

                PushOperandToStack(operands, str);
            }

            // get result string from stack
            if (operands.Count > 0)
            {
                // Only the top of the stack is used; anything left below it is dropped.
                strFormula += operands.Pop().ToString();
            }

            return strFormula;
        }

        /// <summary>
        /// Throws NotSupportedException on the first function token whose function
        /// IsReferenceFunction accepts, unless bayu.Version is Version2010; a null array passes.
        /// </summary>
        internal void ValidateTokens(Ptg[] arr)
        {
            if (arr == null)
                return;

            for (int i = 0; i < arr.Length; i++)
            {
                Ptg p = arr[i];
                FunctionToken st = (object)p as FunctionToken;
                if (st == null)
                    continue;
                if (!IsReferenceFunction(st.GetFunction()))
                    continue;

                if (bayu.Version != ExcelVersion.Version2010)
                    throw new NotSupportedException("MellaRio doesn't support converting 2010 Ptg token to 2007 "
                        + "or previous ones, while it can save the formula string correctly");
            }
        }

        /// <summary>
        /// Splits text on strSeparator using the same operand scan as the operator helpers; null
        /// text throws ArgumentNullException and empty text throws ArgumentException.
        /// </summary>
        public System.Collections.Generic.List<string> SplitArray(string strFormula,
            string strSeparator)
        {
            if (strFormula == null)
                throw new ArgumentNullException("strFormula");
            if (strFormula.Length == 0)
                throw new ArgumentException("strFormula");

            List<string> result = new List<string>();
            SortedList separators = new SortedList(1);
            separators.Add(strSeparator, null);
            // The scan starts at -1, and each step moves past the item plus one separator
            // character, ending once the index reaches the text length.
            int index = -1;
            int len = strFormula.Length;
            while (index < len)
            {
                string item = GetOperand(strFormula, index, separators, false);
                // Example: for A;B with separator ; the index goes from -1 to 0 after A, then from
                // 0 to 2 after B, which ends the loop.
                index += item.Length + 1;
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Name tokens store 1-based indexes while indexes is 0-based, so each index is shifted
        /// down before lookup and back up before storing; a null token returns false.
        /// </summary>
        internal bool RemapReferenceToken(Ptg p, int[] indexes)
        {
            if (p == null)
                return false;
            bool isConverted = false;

            if (IndexOfToken(bayq, p.TokenCode) != -1)
            {
                NameToken refP = (NameToken)(object)p;

                // Example: NameIndex 3 gives idx 2; if indexes[2] is 5, the token is set to 6. The
                // array must have an entry for every name index present, or the lookup throws.
                int idx = refP.NameIndex() - 1;
                int newIdx = indexes[idx];

                if (idx != newIdx)
                {
                    refP.SetNameIndex((ushort)(newIdx + 1));
                    isConverted = true;
                }
            }
            else if (IndexOfToken(bayp, p.TokenCode) != -1)
            {
                NameReferencePtg rToken = (NameReferencePtg)(object)p;
                // Name reference tokens are only remapped when bayu treats their identifier as a
                // local reference.
                if (bayu.IsLocalReference(rToken.Identifier))
                {
                    int idx = rToken.NameIndex - 1;
                    int newIdx = indexes[idx];

                    if (newIdx != idx)
                    {
                        rToken.NameIndex = (ushort)(newIdx + 1);
                        isConverted = true;
                    }
                }
            }
            return isConverted;
        }

        /// <summary>
        /// Like the array overload, but an index missing from the dictionary keeps its value, and a
        /// null token throws ArgumentNullException.
        /// </summary>
        internal bool RemapReferenceToken(Ptg p, IDictionary<int, int> indexes)
        {
            if (p == null)
                throw new System.ArgumentNullException();
            bool isConverted = false;

            if (IndexOfToken(bayq, p.TokenCode) != -1)
            {
                NameToken refP = (NameToken)(object)p;
                int idx = refP.NameIndex() - 1;
                // Example: NameIndex 4 gives idx 3; with no key 3 in indexes, newIdx stays 3 and
                // the token is left unchanged.
                int newIdx = indexes.ContainsKey(idx) ? indexes[idx] : idx;

                if (idx != newIdx)
                {
                    refP.SetNameIndex((ushort)(newIdx + 1));
                    isConverted = true;
                }
            }
            else if (IndexOfToken(bayp, p.TokenCode) != -1)
            {
                NameReferencePtg rToken = (NameReferencePtg)(object)p;

                if (bayu.IsLocalReference(rToken.Identifier))
                {
                    int idx = rToken.NameIndex - 1;
                    int newIdx = indexes.ContainsKey(idx) ? indexes[idx] : idx;

                    if (newIdx != idx)
                    {
                        rToken.NameIndex = (ushort)(newIdx + 1);
                        isConverted = true;
                    }
                }
            }
            return isConverted;
        }

        /// <summary>
        /// Remaps each token in order and reports whether any changed; a null array returns false
        /// before the null check on indexes.
        /// </summary>
        internal bool RemapReferenceTokens(Ptg[] arr, IDictionary<int, int> indexes)
        {
            if (arr == null)
                return false;
            if (indexes == null)
                throw new System.ArgumentNullException();
            bool converted = false;
            int len = arr.Length;
            for (int i = 0; i < len; i++)
            {
                // The bitwise or keeps the loop going after the first change, so every token is
                // remapped.
                converted |= RemapReferenceToken(arr[i], indexes);
            }
            return converted;
        }
    }
}

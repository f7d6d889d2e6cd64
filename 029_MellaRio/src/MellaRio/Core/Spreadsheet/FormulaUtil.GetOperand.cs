/*
 * Splits formula text around an operator and keeps the registries that map function names, ids,
 * parameter counts and PTG token classes. GetOperand walks from an operator position left or
 * right, jumps over nested bracket groups with FindCorrespondingBracket, and stops at an unmatched
 * bracket or at a break string found by FindKeyAt. The registration methods fill shared static
 * tables, so registering the same function id or alias twice depends on those tables accepting
 * duplicate keys. The private search helpers do linear or prefix-by-first-character lookups that
 * return -1 when nothing matches.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records.Formula;

namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Provides operations to work with excel formula
    /// </summary>
    public partial class FormulaUtil : XlsObject
    {
        #region Getting operands
        /// <summary>
        /// Gets left or right operand in dependence on IsLeft parameter starting from operation with index OpIndex in formula strFormula
        /// </summary>
        /// <param name="strFormula">Formula string</param>
        /// <param name="OpIndex">Index of operation in string (can be taken using Formula.IndexOf method)</param>
        /// <param name="IsLeft">true - if left opernad needs to be taken, else false</param>
        public static string GetOperand(string strFormula, int OpIndex, System.Collections.SortedList arrBreakStrings, bool IsLeft)
        {
            if (strFormula == null)
                throw new ArgumentNullException("formula");

            if (arrBreakStrings == null)
                throw new ArgumentNullException("arrBreakStrings");

            char[] arrBracketsToSkip;
            char[] arrSpecialZalnenor;
            int nFormulaLength;

            int nIdxChange;
            int nOpIdx;

            string strReturn;

            // Going left, a closing bracket opens a nested group to jump over and an opening
            // bracket ends the operand; going right, the roles swap.
            if (IsLeft)
            {
                arrBracketsToSkip = CloseBrackets;
                arrSpecialZalnenor = OpenBrackets;
                nIdxChange = -1;
            }
            else
            {
                arrBracketsToSkip = OpenBrackets;
                arrSpecialZalnenor = CloseBrackets;
                nIdxChange = 1;
            }

            // Scanning starts next to the operator, so the operator character itself is never part
            // of the operand.
            nOpIdx = OpIndex + nIdxChange;

            // A right operand that starts with an error literal is read whole, because its
            // characters could otherwise look like break strings.
            if (!IsLeft && strFormula[nOpIdx] == '#') //for #REF!
            {
                strReturn = GetErrorNameAt(strFormula, nOpIdx);
                nOpIdx += strReturn.Length;

                // The error literal is returned alone when it ends the formula or is followed
                // directly by a break string or a closing bracket; otherwise scanning goes on
                // after it.
                if (nOpIdx >= strFormula.Length)
                    return strReturn;

                if (FindKeyAt(strFormula, nOpIdx, arrBreakStrings) != -1)
                    return strReturn;

                if (IndexOfChar(arrSpecialZalnenor, strFormula[nOpIdx]) != -1)
                    return strReturn;
            }

            nFormulaLength = strFormula.Length;

            // Leading signs next to the operator are unary, so they are stepped over and belong to
            // the operand, as in the "-" of "2*-3".
            string[] arrPlusMinusArray = PlusMinusArray;
            while (nOpIdx >= 0 && nOpIdx < nFormulaLength &&
                FormulaUtil.IndexOf(arrPlusMinusArray, strFormula[nOpIdx].ToString()) != -1)
            {
                nOpIdx += nIdxChange;
            }

            while (nOpIdx >= 0 && nOpIdx < nFormulaLength)
            {
                if (IndexOfChar(arrBracketsToSkip, strFormula[nOpIdx]) != -1)
                {
                    // The index moves to the matching bracket and the step at the end of the loop
                    // moves past it, so text inside the group never stops the scan.
                    nOpIdx = FindCorrespondingBracket(strFormula, nOpIdx);
                }
                else if ((IndexOfChar(arrSpecialZalnenor, strFormula[nOpIdx]) != -1 && FindCorrespondingBracket(strFormula, nOpIdx) != -1)
                    || FindKeyAt(strFormula, nOpIdx, arrBreakStrings) != -1)
                {
                    if (IsLeft)
                    {
                        return strFormula.Substring(nOpIdx + 1, OpIndex - nOpIdx - 1);
                    }
                    else
                    {
                        return strFormula.Substring(OpIndex + 1, nOpIdx - OpIndex - 1);
                    }
                }

                nOpIdx += nIdxChange;
            }

            // With no stop found, the operand runs to the start or end of the formula.
            strReturn = IsLeft ? strFormula.Substring(0, OpIndex) : strFormula.Substring(OpIndex + 1);
            return strReturn;
        }
        #endregion

        #region Registering function/alias

        /// <summary>
        /// Associates function index with PTG type
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="ptgTypes">Types of PTG that represent this function</param>
        [System.CLSCompliant(false)]
        internal static void RegisterFunctionWithSpecs(string functionName, ExcelFunction index, DepthAttribute[] ptgTypes)
        {
            // A paramCount of -1 means no parameter count is recorded for the function.
            AddFunctionEntry(functionName, index, ptgTypes, -1);
        }

        [System.CLSCompliant(false)]
        internal static void AddFunctionEntry(string functionName, ExcelFunction index, DepthAttribute[] ptgTypes, int paramCount)
        {
            // Null and empty ptgTypes both end with the default map below; the dictionary is only
            // allocated when there is at least one entry to add.
            Dictionary<Type, DepthAttribute> dictPtgTypes = null;

            if (ptgTypes != null)
            {
                if (ptgTypes.Length != 0)
                {
                    dictPtgTypes = new Dictionary<Type, DepthAttribute>();
                }

                for (int i = 0; i < ptgTypes.Length; i++)
                    dictPtgTypes.Add(ptgTypes[i].TargetType, ptgTypes[i]);
            }

            if (dictPtgTypes == null)
            {
                dictPtgTypes = new Dictionary<Type, DepthAttribute>(1);
                // Functions registered without PTG specs default to RelativeRefPtg with depth 2.
                dictPtgTypes.Add(typeof(RelativeRefPtg), new DepthAttribute(2));
            }

            bayi.Add(index, dictPtgTypes);

            // The id and the name are stored in both directions, so the id can be looked up from
            // the name and the name from the id.
            FunctionIdToAlias.Add(index, functionName);
            FunctionAliasToId.Add(functionName, index);

            if (paramCount != -1)
                FunctionIdToParamCount.Add(index, paramCount);
        }

        /// <summary>
        /// Associates function index with PTG type
        /// </summary>
        /// <param name="index">Index</param>
        [System.CLSCompliant(false)]
        public static void RegisterFunction(string functionName, ExcelFunction index)
        {
            // Forwards -1, so no parameter count is stored.
            RegisterFunction(functionName, index, -1);
        }

        /// <summary>
        /// Associates function index with PTG type
        /// </summary>
        /// <param name="index">Index</param>
        [System.CLSCompliant(false)]
        public static void RegisterFunction(string functionName, ExcelFunction index, int paramCount)
        {
            // Passing null ptgTypes gives the function the default RelativeRefPtg mapping.
            AddFunctionEntry(functionName, index, null, paramCount);
        }

        #endregion

        public static void RaiseFormulaEvaluation(object sender, EvaluateEventArgs e)
        {
            if (evaluateHandler != null)
                evaluateHandler(sender, e);
        }

        /// <summary>
        /// Use this method to register custom PTG.
        /// </summary>
        /// <param name="type">PTG type</param>
        public static void RegisterTokenClass(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // Only subclasses of Ptg are accepted; types without a FormulaTokenAttribute are
            // ignored with no error.
            if (!type.IsSubclassOf(typeof(Ptg)))
                throw new ArgumentException();

            FormulaTokenAttribute[] ptgAttributes = (FormulaTokenAttribute[])type.GetCustomAttributes(typeof(FormulaTokenAttribute), false);
            if (ptgAttributes.Length == 0)
                return;

            // One factory and one default instance are created per type and shared by every token
            // code the type declares.
            PtgFactory ptgInfo = new PtgFactory(type);
            Ptg ptgWithTypeInfo = ptgInfo.CreateDefault();
            for (int i = 0; i < ptgAttributes.Length; i++)
            {
                FormulaToken token = ptgAttributes[i].Token;
                bayl.Add(ptgAttributes[i].Token, ptgInfo);

                baym.Add(token, ptgWithTypeInfo);
            }
        }


        #region Addtional alias

        /// <summary>
        /// Registers additional alias for the function
        /// This method can be used, for example, to treat older formulas correctly
        /// </summary>
        /// <param name="aliasName">Alias name</param>
        /// <param name="functionIndex">Function Id</param>
        [System.CLSCompliant(false)]
        public static void RegisterAdditionalAlias(string aliasName, ExcelFunction functionIndex)
        {
            if (aliasName == null)
                throw new ArgumentNullException("alias");

            if (aliasName.Length == 0)
                throw new ArgumentException("alias");

            // The check means an existing alias is never replaced, whether it came from
            // RegisterFunction or from an earlier call here.
            if (FunctionAliasToId.ContainsKey(aliasName))
                throw new ArgumentOutOfRangeException("alias", "Such alias is already registered");

            // Only the name-to-id direction is added, so the id keeps its original name when
            // formulas are written back.
            FunctionAliasToId.Add(aliasName, functionIndex);
        }

        #endregion

        #region updating Ptg
        /// <summary>
        /// Updates name index of a PTG object which references a name
        /// </summary>
        /// <param name="ptgToUpdate">PTG to update</param>
        /// <param name="iStart"></param>
        /// <param name="iOffset">Offset</param>
        internal static void AdjustTokenReference(Ptg ptgToUpdate, int iStart, int iOffset)
        {
            if (ptgToUpdate == null)
                throw new ArgumentNullException("ptgToUpdate");

            // The token code decides the cast, so the token codes in bayq and bayp must belong to
            // NameToken and NameReferencePtg objects.
            if (IndexOfToken(bayq, ptgToUpdate.TokenCode) != -1)
            {
                NameToken nameToken = (NameToken)ptgToUpdate;
                // Name indexes in the tokens are one-based, while iStart and iOffset are
                // zero-based. For example, with index 5, iStart 4 and iOffset 7, the token gets 8.
                if (nameToken.NameIndex() - 1 == iStart)
                    nameToken.SetNameIndex((ushort)(iOffset + 1));
            }
            else if (IndexOfToken(bayp, ptgToUpdate.TokenCode) != -1)
            {
                NameReferencePtg namePtg = (NameReferencePtg)ptgToUpdate;
                if (namePtg.NameIndex - 1 == iStart)
                    namePtg.NameIndex = (ushort)(iOffset + 1);
            }
        }
        #endregion


        #region Required

        /// <summary>
        /// Linear search by equality; returns the first matching position, or -1 when there is
        /// none.
        /// </summary>
        internal static int IndexOfToken(FormulaToken[] array, FormulaToken value)
        {
            if (array == null)
                throw new ArgumentNullException(" ");

            for (int i = 0, length = array.Length; i < length; i++)
            {
                if (array[i] == value)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Searches for the specified object in <see cref="Array"/> and returns the zero-based index.
        /// </summary>
        public static int IndexOf(string[] array, string value)
        {
            if (array == null)
                throw new ArgumentNullException(" ");

            for (int i = 0, length = array.Length; i < length; i++)
            {
                // The == operator compares string contents by ordinal value, not by reference.
                if (array[i] == value)
                    return i;
            }
            return -1;
        }

        [System.CLSCompliant(false)]
        public static int IndexOf(ExcelFunction[] array, ExcelFunction value)
        {
            if (array == null)
                throw new ArgumentNullException(" ");

            for (int i = 0, length = array.Length; i < length; i++)
            {
                if (array[i] == value)
                    return i;
            }
            return -1;
        }

        private static int IndexOfChar(char[] array, char value)
        {
            if (array == null)
                throw new ArgumentNullException(" ");

            for (int i = 0, length = array.Length; i < length; i++)
            {
                char item = array[i];
                if (value == item)
                    return i;
            }
            return -1;
        }

        private static int FindTokenAt(string formula, int startIndex, string[] words)
        {
            if (formula == null)
                throw new ArgumentNullException();

            if (words == null)
                throw new ArgumentNullException();

            int count = words.Length;
            if (count == 0)
                return -1;

            char c = formula[startIndex];

            // A negative result from FindSortedIndex means no word begins with the formula's
            // character at startIndex.
            int i = FindSortedIndex(words, c);

            if (i < 0)
            {
                return -1;
            }

            // Words are scanned forward from that index only while they share the first character,
            // so a shorter word that sorts first is returned before longer words with the same
            // start.
            for (int j = i; j < count; j++)
            {
                string str = words[j];
                int length = str.Length;

                if (str == null)
                    throw new ArgumentNullException();

                if (length == 0)
                    throw new ArgumentException();

                if (str[0] != c)
                    return -1;

                if (length == 1)
                    return j;

                // This compares the rest of the word against the formula text after startIndex,
                // using the culture-aware string.Compare overload.
                if (string.Compare(formula, startIndex + 1, str, 1, length - 1) == 0)
                    return j;
            }

            return -1;
        }

        private static int FindKeyAt(string formula, int startIndex, System.Collections.SortedList sl)
        {
            if (formula == null)
                throw new ArgumentNullException();

            if (sl == null)
                throw new ArgumentNullException();

            int count = sl.Count;
            if (count == 0)
                return -1;

            // The caller must pass a startIndex inside the formula, since indexing past the end
            // throws.
            char c = formula[startIndex];

            int i = FindSortedListBoundary(sl, c);

            if (i < 0)
            {
                return -1;
            }

            // Keys are scanned backward from the boundary while their first character matches.
            // Provided the boundary is the last key starting with c, longer keys such as "<=" are
            // tried before a one-character prefix key like "<", which would otherwise match at
            // once.
            for (int j = i; j >= 0; j--)
            {
                string str = (string)sl.GetKey(j);
                int length = str.Length;

                if (str == null)
                    throw new ArgumentNullException();

                if (length == 0)
                    throw new ArgumentException();

                if (str[0] != c)
                    return -1;

                // A one-character key matches on its first character alone, so it ends the search
                // at once.
                if (length == 1)
                    return j;

                if (string.Compare(formula, startIndex + 1, str, 1, length - 1) == 0)
                    return j;
            }

            return -1;
        }

        #endregion
    }
}

// FormulaUtil's static members under the names other renderings of its callers use, each forwarding to its member.
using MellaRio.Core.Parser.Biff_Records.Formula;
using bc = MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet
{
    public partial class FormulaUtil
    {
        internal static void baxs(Ptg[] tokens, bool[] usedNames)
        {
            MarkNameReferences(tokens, usedNames);
        }

        internal static void ckc(Ptg[] tokens, bool[] usedNames)
        {
            MarkNameReferences(tokens, usedNames);
        }

        internal static bool baxs(Ptg[] tokens, int[] newIndexes)
        {
            return RemapNameIndexes(tokens, newIndexes);
        }

        internal static bool ckc(Ptg[] tokens, int[] newIndexes)
        {
            return RemapNameIndexes(tokens, newIndexes);
        }

        internal static Ptg[] baxs(bc.DataProvider provider, int length, ExcelVersion version)
        {
            return ReadTokens(provider, length, version);
        }

        internal static Ptg[] ckc(bc.DataProvider provider, int length, ExcelVersion version)
        {
            return ReadTokens(provider, length, version);
        }

        internal static Ptg[] DecodeFormula(bc.DataProvider provider, int length, ExcelVersion version)
        {
            return ReadTokens(provider, length, version);
        }

        internal static Ptg[] baxs(bc.DataProvider provider, int offset, int length, out int finalOffset, ExcelVersion version)
        {
            return ReadTokensWithOffset(provider, offset, length, out finalOffset, version);
        }

        internal static Ptg[] ckc(bc.DataProvider provider, int offset, int length, out int finalOffset, ExcelVersion version)
        {
            return ReadTokensWithOffset(provider, offset, length, out finalOffset, version);
        }

        internal static byte[] baxs(Ptg[] tokens, ExcelVersion version)
        {
            return ToBytes(tokens, version);
        }

        internal static byte[] ckc(Ptg[] tokens, ExcelVersion version)
        {
            return ToBytes(tokens, version);
        }

        internal static byte[] baxs(Ptg[] tokens, out int length, ExcelVersion version)
        {
            return ToBytesWithLength(tokens, out length, version);
        }

        internal static Ptg baxs(FormulaToken token, string tokenString)
        {
            return CreatePtg(token, tokenString);
        }

        internal static Ptg baxs(FormulaToken token, string tokenString, IWorkbook book)
        {
            return CreatePtg(token, tokenString, book);
        }

        internal static Ptg baxs(FormulaToken token, params object[] args)
        {
            return CreatePtg(token, args);
        }

        internal static Ptg baxr(FormulaToken token)
        {
            return CreatePtg2(token);
        }

        internal static Ptg ckb(FormulaToken token)
        {
            return CreatePtg2(token);
        }
    }
}

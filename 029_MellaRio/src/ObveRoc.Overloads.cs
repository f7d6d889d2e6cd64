// Written from its callers. Rest of ObveRoc (src/ObveRoc.cs): the one name (pfc) its callers give to four of its
// members, told apart by their arguments; each forwards to the member that does the work, as the twin calls of
// FormulaTokenEncoder in CodecSelector (src/EncoderRouter.cs) show: IsValidRecord, IsValidReference, BuildRangeTokens,
// BuildFormulaTokens.
internal partial class ObveRoc
{
    // Whether the tokens are one string constant (CodecSelector.VerifyData).
    internal static bool pfc(byte[] data, int offset)
    {
        return IsSingleStringFormula(data, offset);
    }

    // Whether the text is a cell reference (FormulaDecoder3, FormulaEvaluator3.ResolveValue, the conditional-format decoder).
    internal static bool pfc(string text)
    {
        return IsCellReference(text);
    }

    // A reference list as tokens (CodecSelector.ReadPayload, RecordReferenceCodec).
    internal static byte[] pfc(WorkbookContext context, int sheetIndex, string text, bool addParentheses, bool allowNames, out bool success)
    {
        return EncodeReferenceList(context, sheetIndex, text, addParentheses, allowNames, out success);
    }

    // A reference as tokens (CodecSelector.ReadSecurePayload, RecordReferenceCodec).
    internal static byte[] pfc(WorkbookContext context, int sheetIndex, string text, bool isThreeD, bool allowNames, bool useNameData, out bool success)
    {
        return EncodeReference(context, sheetIndex, text, isThreeD, allowNames, useNameData, out success);
    }
}

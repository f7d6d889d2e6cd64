// Written from its callers: the messages CellFormulaCodec joins around a formula that fails to parse. A message
// holder held by no folder: its text is unknown, so "" like the holder's other fields (another partial) and
// like the emptied hidden strings the twin (src/mellario.wpf.2.2.cs) passes in the same places.
internal static partial class ExceptionMessages
{
    internal const string FormulaError = "";
    internal const string UnSupportCFForumla = "";
    internal const string ParseCF = "";
    internal const string RemovedCF = "";
    internal const string NotSupportCFForumla = "";
    internal const string UnSupportDVBlank = "";
}

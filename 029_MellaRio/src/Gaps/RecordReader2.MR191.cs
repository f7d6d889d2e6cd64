// Written from its callers (session 28, MR191) for FormulaDecoder2.5 (ParseTokens: the error-reference tokens 0x2a/0x2b, 0x3c/0x3d
// and their classes) and the override that already reads them, BiffFormulaReader.ReadErrorPtg.
internal abstract partial class RecordReader2
{
	/// <summary>
	/// Reads an error reference token (a reference or area, optionally on another sheet, that no longer points at cells).
	/// </summary>
	public abstract ErrorPtg ReadErrorPtg(ParseContext context);
}

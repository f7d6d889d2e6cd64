// Written from its caller: whether the text block holds rich text. The chart title writer (EntryIndexer.Nodes)
// writes a title only when it has plain text or rich text; the rich text is the block's character runs (the list CopyFrom
// copies when it is there and not empty, FormulaWriter.WriteRuns fills and ClearCharacterRuns drops).
internal partial class TextBlock2
{
	internal bool HasRichText()
	{
		return GetCharacterRuns() != null && GetCharacterRuns().Count > 0;
	}
}

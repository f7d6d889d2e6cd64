// Members of the docx reader (DocxReader) its pieces use and its field block (DocxReader.Fields) lacks, taken from the
// reader's twin block in WordXmlReader.20 (same order of fields and constructor), in the method form the pieces call.
// All of them stand in DocxReader.Fields under other names (twin declaration order) and are joined there; the callers' names:
// hasContent = formatRevisionEnabled; InFormatRevision = inHeaderFooter (the w:sectPrChange flag);
// fieldActive = fieldBegun; hasThemeFonts/hasEmbeddedFlag/hasSectionCount = HasPendingNode/IsCompatibilityMode/
// HasHeaderFooterSection; Comments()/CommentIndex()/CommentStack() = CommentsById/CommentsByName/OpenComments;
// FieldIndexes() = Counters; NestedFieldData() = NestedEntries.

internal partial class DocxReader
{
}

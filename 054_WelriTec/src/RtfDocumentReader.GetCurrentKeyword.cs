// Written from its callers (RtfDocumentReader.RebuildParagraphs paragraph end, the border test): the reader's second
// look-ahead. Every rendering of that method tests the next input there through another member than the list/style tests below
// it (RtfReader.17 ReadImageTypeNameLazy, DocumentConverter.17 whc, ListFormatter.18 wfh, RtfImporter.15 GetNextToken), and the
// reader's accessor pair (RtfDocumentReader.23 GetPendingText/GetNextText = nnr/nns) puts the second on the lexer's PeekNextChar.
internal partial class RtfDocumentReader
{
	// The next character of the input, peeked; nothing is read (the first look-ahead, PeekNextToken, reads a token ahead).
	private string GetCurrentKeyword() { return tokenizer.PeekNextChar(); }
}

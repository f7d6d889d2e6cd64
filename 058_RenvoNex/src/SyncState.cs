/// <summary>
/// What a markup token source reports on each read (SourceNode.ReadResult / BufferState.ReadResult / Codec.GetState): nothing
/// ready yet, end of input, a text run, an encoding change, a tag, and the nested-content markers. The numbers are the token
/// ids of Priority2 (the named twin HtmlTokenId: EndOfFile 1, Text 2, EncodingChange 3, Tag 4, Restart 5, OverlappedClose 6,
/// OverlappedReopen 7, InjectionBegin 8, InjectionEnd 9); BufferState casts 0, 1 and 3. The consumers name the same kinds
/// differently; the second names below are theirs, matched by what each case does: TextFormatWriter.cs Encode/PrepareCharset/
/// SetEncoding/EncodeOneWord, WordMarkupConverter Reference (the encoding change), TokenStreamReader EnterNested/LeaveNested
/// (the overlapped close/reopen count the Tokenizer emits as CloseNested/RemoveNested), and the Tokenizer's reads of the
/// lexer: Control = the end of input (it closes the open elements, then ends), Comment = the encoding change and Directive
/// = a restart (both passed on unchanged), EndOfStream = a restart too (checked before the others).
/// </summary>
internal enum SyncState
{
	None = 0,
	End = 1,
	Encode = End,
	Control = End,
	Text = 2,
	PrepareCharset = Text,
	Charset = 3,
	SetEncoding = Charset,
	Reference = Charset,
	Comment = Charset,
	Tag = 4,
	EncodeOneWord = Tag,
	Restart = 5,
	EndOfStream = Restart,
	Directive = Restart,
	EnterNested = 6,
	LeaveNested = 7,
	MarkerStart = 8,
	MarkerEnd = 9
}

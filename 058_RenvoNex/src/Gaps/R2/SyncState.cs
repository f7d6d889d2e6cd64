/// <summary>
/// What a markup token source reports on each read (SourceNode.Sync / BufferState.ReadResult): nothing ready yet, end of input,
/// a text run, an encoding change, a tag, and entering/leaving nested content; the HTML tokenizer's own reader also reports
/// control, comment and directive tokens. None/End/Text/Charset carry the numbers BufferState casts (NeedMoreData 0,
/// EndOfFile 1, EncodingChange 3; Text is PacketPump's state 2, handled between them in every consumer's switch). No copy
/// numbers the others: Tag, EnterNested, LeaveNested follow in TokenStreamReader.HandleToken's switch order, Control, Comment,
/// Directive in Tokenizer.Process's order after them. The consumers name the same kinds differently; the second names below
/// are theirs (spr1347 Encode/PrepareCharset/SetEncoding/EncodeOneWord, WordMarkupConverter Reference, the tokenizer's
/// EndOfStream), matched by what each case does.
/// </summary>
internal enum SyncState
{
	None = 0,
	End = 1,
	EndOfStream = End,
	Encode = End,
	Text = 2,
	PrepareCharset = Text,
	Charset = 3,
	SetEncoding = Charset,
	Reference = Charset,
	Tag = 4,
	EncodeOneWord = Tag,
	EnterNested = 5,
	LeaveNested = 6,
	Control = 7,
	Comment = 8,
	Directive = 9
}

/// <summary>
/// Writes footnote text as a subdocument chunk. MarkStartPosition records where a footnote begins,
/// AppendEndMarker records the end offset and that offset plus 3 before a closing carriage return,
/// and AdvanceFootnotePosition grows the footnote text length.
/// </summary>
[System.CLSCompliant(false)]
internal class FootnoteChunkWriter : ChunkWriterBase
{
	internal FootnoteChunkWriter(WriterContext A_0) : base(A_0)
	{
		subdocument = WelriTec.Core.WordSubdocument.Footnote;
	}

	public override void AppendEndMarker()
	{
		context.GetTables().FootnotePositions().Add(context.GetFileInfo().GetFootnoteTextLength());
		context.GetTables().FootnotePositions().Add(context.GetFileInfo().GetFootnoteTextLength() + 3);
		WriteChar('\r');
	}

	public override void MarkStartPosition()
	{
		context.GetTables().FootnotePositions().Add(context.GetFileInfo().GetFootnoteTextLength());
	}

	protected override void AdvanceFootnotePosition(int A_0)
	{
		FileInfoBlock info = context.GetFileInfo();
		info.SetFootnoteTextLength(info.GetFootnoteTextLength() + A_0);
	}
}

namespace WelriTec.Core
{
	/// <summary>
	/// The kinds of piece the binary document reader hands its walkers and the writer inserts: text and the
	/// special characters of a Word story (paragraph, cell and row ends, breaks, field marks, anchors of
	/// pictures, shapes, notes and comments), by the names the callers use.
	/// </summary>
	internal enum WordChunkType
	{
		Text = 0,
		Character,
		ParagraphEnd,
		SectionEnd,
		DocumentEnd,
		EndOfSubdocText,
		TableCell,
		TableRow,
		Table,
		Tab,
		LineBreak,
		PageBreak,
		ColumnBreak,
		FieldBeginMark,
		FieldSeparator,
		FieldEndMark,
		Image,
		Shape,
		Symbol,
		Footnote,
		Annotation,
		CurrentPageNumber
	}
}

/// <summary>
/// Walks paragraph runs by reading 32-bit positions from the paragraph table. That table is placed
/// after the header, the style sheet, the piece, font and character tables, and the character data.
/// SeekPosition jumps to a run and loads it. MoveNext advances the index as the caller's position
/// passes each run's end.
/// </summary>
[System.CLSCompliant(false)]
internal class ParagraphRunIterator: FileStructure
{
	internal ParagraphRunIterator(CompoundFileWriter writer): base(writer) {}

	internal override int SeekPosition (int index) {
		currentIndex = index;
		int tableOffset = DocumentReader.Document.HeaderSize () + DocumentReader.Document.StyleSheetSize () + DocumentReader.Document.PieceTableSize () + DocumentReader.Document.FontTableSize () + DocumentReader.Document.CharacterTableSize () + DocumentReader.Document.CharacterDataSize ();

		// A zero tableStart counts as unread, so the table bounds are fetched on the first seek.
		if (tableStart == 0) {
			tableStart = (int) DocumentReader.StreamMap.ReadUInt32 ((uint) tableOffset);
			tableEnd = (int) DocumentReader.StreamMap.ReadUInt32 ((uint) (tableOffset + DocumentReader.Document.ParagraphTableSize ()));
		} // if

		runStart = (int) DocumentReader.StreamMap.ReadUInt32 ((uint) (tableOffset + DocumentReader.StreamMap.ParagraphTable ().GetOffset (true, currentIndex)));
		runEnd = (int) DocumentReader.StreamMap.ReadUInt32 ((uint) (tableOffset + DocumentReader.StreamMap.ParagraphTable ().GetOffset (true, currentIndex + 1)));
		LoadCurrentRun ();
		return runStart;
	} // SeekPosition

	internal override bool MoveNext (long position) {
		// A position equal to runEnd already lies past the run, so only smaller positions stay in
		// it.
		if (position < runEnd) {
			return false;
		} // if

		uint tableOffset = (uint) (DocumentReader.Document.HeaderSize () + DocumentReader.Document.StyleSheetSize () + DocumentReader.Document.PieceTableSize () + DocumentReader.Document.FontTableSize () + DocumentReader.Document.CharacterTableSize ());
		tableOffset += (uint) DocumentReader.Document.CharacterDataSize ();
		currentIndex++;
		// The new run ends at the position stored for the following index.
		runEnd = (int) DocumentReader.StreamMap.ReadUInt32 ((uint) (tableOffset + DocumentReader.StreamMap.ParagraphTable ().GetOffset (true, currentIndex + 1)));
		return true;
	} // MoveNext
} // ParagraphRunIterator

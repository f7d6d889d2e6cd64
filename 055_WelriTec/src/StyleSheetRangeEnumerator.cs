/// <summary>
/// Walks character runs by reading 32-bit positions from the character table, placed after the
/// header, the style sheet, and the font and piece tables. SeekPosition sets the index, the table
/// bounds and the current run. MoveNext steps to the next run once the position reaches runEnd.
/// </summary>
[System.CLSCompliant(false)]
internal class StyleSheetRangeEnumerator: FileStructure
{
	internal StyleSheetRangeEnumerator(CompoundFileWriter writer) : base(writer) {}

	internal override int SeekPosition (int index) {
		currentIndex = index;
		int tableOffset = DocumentReader.Document.HeaderSize () + DocumentReader.Document.StyleSheetSize () + DocumentReader.Document.FontTableSize () + DocumentReader.Document.PieceTableSize ();

		// The table bounds are read once, on the first seek while tableStart is still zero.
		if (tableStart == 0) {
			tableStart = (int) DocumentReader.StreamMap.ReadUInt32 ((uint) tableOffset);
			tableEnd = (int) DocumentReader.StreamMap.ReadUInt32 ((uint) (tableOffset + DocumentReader.Document.CharacterTableSize ()));
		} // if

		runStart = (int) DocumentReader.StreamMap.ReadUInt32 ((uint) (tableOffset + DocumentReader.StreamMap.CharacterTable ().GetOffset (currentIndex)));
		runEnd = (int) DocumentReader.StreamMap.ReadUInt32 ((uint) (tableOffset + DocumentReader.StreamMap.CharacterTable ().GetOffset (currentIndex + 1)));
		LoadCurrentRun ();
		return runStart;
	} // SeekPosition

	internal override bool MoveNext (long position) {
		if (position >= runEnd) {
			uint tableOffset = (uint) (DocumentReader.Document.HeaderSize () + DocumentReader.Document.StyleSheetSize () + DocumentReader.Document.FontTableSize () + DocumentReader.Document.PieceTableSize ());
			currentIndex++;
			// The new run ends at the position stored for the following index.
			runEnd = (int) DocumentReader.StreamMap.ReadUInt32 ((uint) (tableOffset + DocumentReader.StreamMap.CharacterTable ().GetOffset (currentIndex + 1)));
			return true;
		} // if

		return false;
	} // MoveNext
} // class StyleSheetRangeEnumerator

// Fields of the HTML writer (CharacterFormatSerializer) its pieces use and its field block (CharacterFormatSerializer.cs) lacks.
internal partial class CharacterFormatSerializer
{
	// The pieces pass EmptyValue where the markup literal was blanked; it stays empty.
	private const string EmptyValue = "";

	// The list level of the list being written; -1 while no list is open.
	private int currentListIndex = -1;

	// Whether footnotes or endnotes have been written (CharacterFormatSerializer.cs sets it, .2 tests and clears it).
	private bool hasWrittenNotes;
}

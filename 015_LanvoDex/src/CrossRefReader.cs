/// <summary>
/// Finds objects by scanning the whole stream byte by byte for the text pattern "number generation
/// obj", with no use of any stored table. It builds a map from object number to a Normal entry that
/// holds the byte offset where the number starts. The stream must be seekable: the scan starts at
/// offset zero and puts the caller's position back when it ends. The small character tests define
/// what counts as whitespace, delimiters and digits for this scan.
/// </summary>
internal class CrossRefReader
{
	private System.IO.Stream stream;
	private CrossReferenceTable2 table;
	public CrossRefReader(System.IO.Stream stream, CrossReferenceTable2 table)
	{
		this.stream = stream;
		this.table = table;
	}

	private bool IsWhitespace(int value)
	{
		char ch = (char)value;
		return ch == '\0' || ch == ' ' || ch == '\t' || ch == '\n' || ch == '\f' || ch == '\r';
	}

	private bool IsDelimiter(int value)
	{
		char ch = (char)value;
		// Whitespace, '<' or '[' may directly follow "obj", so "1 0 obj<<" still matches.
		return IsWhitespace(ch) || ch == '<' || ch == '[';
	}

	private bool IsDigit(int value)
	{
		char ch = (char)value;
		return ch >= '0' && ch <= '9';
	}

	private bool IsSpaceOrTab(int value)
	{
		char ch = (char)value;
		return ch == '\t' || ch == ' ';
	}

	internal System.Collections.Generic.Dictionary<long, CrossReferenceTable2.XRefEntry> ReadObjectOffsets()
	{
		// Saved so the full rescan from the start does not disturb the caller's position.
		long position = stream.Position;
		System.Collections.Generic.Dictionary<long, CrossReferenceTable2.XRefEntry> offsets = new System.Collections.Generic.Dictionary<long, CrossReferenceTable2.XRefEntry>();
		stream.Seek(0L, System.IO.SeekOrigin.Begin);
		int previous = stream.ReadByte();
		int current = stream.ReadByte();
		while (previous >= 0 && current >= 0)
		{
			// Skips ahead until a digit follows whitespace, so digits inside words or longer
			// numbers never start a match.
			while (previous > 0 && current > 0 && !(IsWhitespace(previous) && IsDigit(current)))
			{
				previous = current;
				current = stream.ReadByte();
			}
			if (IsDigit(current))
			{
				// Position has already moved past the digit just read, so subtracting one gives
				// that digit's own offset.
				long objectOffset = stream.Position - 1L;
				string number = ((char)current).ToString();
				previous = current;
				current = stream.ReadByte();
				while (IsDigit(current))
				{
					number += (char)current;
					previous = current;
					current = stream.ReadByte();
				}
				// A number too large for int fails TryParse, and that candidate is dropped.
				if (IsSpaceOrTab(current) && int.TryParse(number, out int objectNumber))
				{
					previous = current;
					current = stream.ReadByte();
					while (IsSpaceOrTab(current))
					{
						previous = current;
						current = stream.ReadByte();
					}
					// Each loop round tries to treat the current number pair as "object
					// generation". For "\n12 0 obj<<", 12 is the object and 0 is the generation,
					// and the entry points at the '1'.
					while (IsDigit(current))
					{
						long generationOffset = stream.Position - 1L;
						number = ((char)current).ToString();
						previous = current;
						current = stream.ReadByte();
						while (IsDigit(current))
						{
							number += (char)current;
							previous = current;
							current = stream.ReadByte();
						}
						if (!IsSpaceOrTab(current) || !int.TryParse(number, out int generation))
						{
							break;
						}
						previous = current;
						current = stream.ReadByte();
						while (IsSpaceOrTab(current))
						{
							previous = current;
							current = stream.ReadByte();
						}
						// The three extra reads use up bytes even when the test fails.
						if (current == 'o' && (char)stream.ReadByte() == 'b' && (char)stream.ReadByte() == 'j' && IsDelimiter((char)stream.ReadByte()))
						{
							// A later match for the same object number replaces the earlier one.
							// Only the offset is stored, and the generation is not kept.
							offsets[objectNumber] = new CrossReferenceTable2.XRefEntry(CrossReferenceTable2.ObjectType.Normal, objectOffset, null, table);
							break;
						}
						// On a miss the generation becomes the new object candidate, so in "5 1 0
						// obj" the match is object 1 at the offset of '1'.
						objectOffset = generationOffset;
						objectNumber = generation;
					}
				}
			}
			previous = current;
			current = (char)stream.ReadByte();
		}
		stream.Seek(position, System.IO.SeekOrigin.Begin);
		return offsets;
	}
}

/*
 * Unpacks a fixed-layout binary record of document settings. Read walks the stream in strict
 * order: it splits 16-bit words into boolean flags with TestBit and into small unsigned fields
 * with ExtractBits, and reads counts, times and keys as plain integers or raw bytes. Every read
 * advances the reader, so the order of the reads defines the layout.
 */
using System.IO;

internal partial class BitFlagsRecord : SerializableBase {
	/// <summary>
	/// Returns whether the bit at position bit is set; for value 0x0005 and bit 2 the mask is 4,
	/// and 5 &amp; 4 = 4, so the result is true.
	/// </summary>
	internal static bool TestBit(uint value, int bit) {
		return !(((long)(ulong)value & 1 << bit) == 0L);
	}

	/// <summary>
	/// Shifts the wanted field down and masks it to count bits, so the result ranges from 0 to
	/// 2^count - 1; for value 0x0018, shift 3 and count 2, 0x18 &gt;&gt; 3 = 3, and masking with 3
	/// gives 3.
	/// </summary>
	internal static long ExtractBits(uint value, int shift, int count) {
		return value >> shift & (1 << count) - 1;
	}

	protected override void Read(BinaryReader reader) {
		// BinaryReader reads little-endian; bits 7 to 15 of this first word go to no field and are
		// dropped.
		uint word = reader.ReadUInt16();
		facingPages = TestBit(word, 0);
		widowControl = TestBit(word, 1);
		mailMergeMainDocument = TestBit(word, 2);
		suppression = (short)ExtractBits(word, 3, 2);
		footnotePosition = (short)ExtractBits(word, 5, 2);
		word = reader.ReadUInt16();
		footnoteRestart = (short)ExtractBits(word, 0, 2);
		footnoteStart = (int)ExtractBits(word, 2, 14);
		word = reader.ReadUInt16();
		outlineDirtySave = TestBit(word, 0);
		onlyMacPictures = TestBit(word, 8);
		onlyWindowsPictures = TestBit(word, 9);
		labelDocument = TestBit(word, 10);
		hyphenateCapitals = TestBit(word, 11);
		autoHyphenate = TestBit(word, 12);
		formNoFields = TestBit(word, 13);
		linkStyles = TestBit(word, 14);
		revisionMarking = TestBit(word, 15);
		word = reader.ReadUInt16();
		backup = TestBit(word, 0);
		exactWordCount = TestBit(word, 1);
		paginateHidden = TestBit(word, 2);
		paginateResults = TestBit(word, 3);
		lockAnnotations = TestBit(word, 4);
		mirrorMargins = TestBit(word, 5);
		defaultTrueType = TestBit(word, 7);
		suppressTopSpacingOnPage = TestBit(word, 8);
		protectionEnabled = TestBit(word, 9);
		displayFormFieldSelection = TestBit(word, 10);
		revisionView = TestBit(word, 11);
		lockRevisions = TestBit(word, 14);
		embedFonts = TestBit(word, 15);
		word = reader.ReadUInt16();
		noTabForIndent = TestBit(word, 0);
		noSpaceRaiseLower = TestBit(word, 1);
		suppressSpaceAfterPageBreak = TestBit(word, 2);
		wrapTrailingSpaces = TestBit(word, 3);
		mapPrintTextColor = TestBit(word, 4);
		noColumnBalance = TestBit(word, 5);
		convertMailMergeEscape = TestBit(word, 6);
		suppressTopSpacing = TestBit(word, 7);
		originalTableRules = TestBit(word, 8);
		transparentMetafiles = TestBit(word, 9);
		showBreaksInFrames = TestBit(word, 10);
		swapBordersOnFacingPages = TestBit(word, 11);
		defaultTabWidth = reader.ReadUInt16();
		// This word, and the one read after consecutiveHyphenLimit, are read only to advance the
		// stream; removing either would shift every later field.
		reader.ReadUInt16();
		hotZone = reader.ReadUInt16();
		consecutiveHyphenLimit = reader.ReadUInt16();
		reader.ReadUInt16();
		// The three times are kept as raw 4-byte arrays with no conversion.
		createdTime = reader.ReadBytes(4);
		revisedTime = reader.ReadBytes(4);
		lastPrintTime = reader.ReadBytes(4);
		revisionNumber = reader.ReadInt16();
		editingTime = reader.ReadInt32();
		wordCount = reader.ReadInt32();
		characterCount = reader.ReadInt32();
		pageCount = reader.ReadInt16();
		paragraphCount = reader.ReadInt32();
		word = reader.ReadUInt16();
		endnoteRestart = (short)ExtractBits(word, 0, 2);
		endnoteStart = (int)ExtractBits(word, 2, 14);
		word = reader.ReadUInt16();
		endnotePosition = (short)ExtractBits(word, 0, 2);
		footnoteNumberFormat = (short)ExtractBits(word, 2, 4);
		endnoteNumberFormat = (short)ExtractBits(word, 6, 4);
		printFormData = TestBit(word, 10);
		saveFormData = TestBit(word, 11);
		shadeFormData = TestBit(word, 12);
		countFootnotesAndEndnotes = TestBit(word, 15);
		lineCount = reader.ReadInt32();
		footnoteWordCount = reader.ReadInt32();
		footnoteCharacterCount = reader.ReadInt32();
		footnotePageCount = reader.ReadInt16();
		footnoteParagraphCount = reader.ReadInt32();
		footnoteLineCount = reader.ReadInt32();
		protectionKey = reader.ReadInt32();
		word = reader.ReadUInt16();
		viewKind = (short)ExtractBits(word, 0, 3);
		// Nine bits give zoomPercent a range of 0 to 511.
		zoomPercent = (short)ExtractBits(word, 3, 9);
		zoomType = (short)ExtractBits(word, 12, 2);
		rotateFonts = TestBit(word, 14);
		gutterPosition = TestBit(word, 15);
	}

	public BitFlagsRecord(
		) {
	}
}

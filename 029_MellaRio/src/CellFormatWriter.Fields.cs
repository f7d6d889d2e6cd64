using System.Text.RegularExpressions;

// Written from their uses: the field half of the partial class CellFormatWriter (the text section writer,
// src/CellFormatWriter.cs), held by no folder. ParseFormat sets the first five, FormatText/CopySection the write cursor, and
// FormatGeneral (static) the digit mapper. The B twin NumberFormatter4.cs:10-16 (out) declares the first seven in this order:
// Pieces = sections, LengthForParamsCount = totalLength, Positions = sectionIndexes, Lengths = offsets, Indexes = columnIndexes,
// CurPieceLength = writePosition, curIndex = markerIndex.
internal partial class CellFormatWriter
{
	// The literal text between the '@' placeholders.
	private char[][] sections;

	// The length of all sections together.
	private int totalLength;

	// Per fill/padding marker ('*' or '_'), the section it stands in, its offset there, and its packed cell value.
	private int[] sectionIndexes;

	private int[] offsets;

	private int[] columnIndexes;

	// The write position in the output buffer and the next marker while the sections are copied.
	private int writePosition;

	private int markerIndex;

	// MapDigit as an evaluator, made once on first use.
	private static MatchEvaluator digitEvaluator;
}

/*
 * Decodes a sampled matrix symbol into text, and separately samples such a symbol out of an image.
 * ToText looks up the table entry matching the grid's row and column counts and strips the
 * one-module frame around every data region into mappingBits. BuildStream then reads codewords
 * along a diagonal placement walk, splits them into interleaved blocks, passes each block to
 * ReedSolomonBase.Decode and concatenates the data codewords for DecodedBitStreamParser.
 * ExtractRegion works on the image: it counts modules along two edges of a rectangle, votes over
 * shifted scan lines when the counts disagree, and samples module centres through the mapping
 * MatrixFactory.FromQuadMapping builds. The fields version, mappingBits and readMarks are set by
 * Initialize and consumed by ReadCodewords and ReadModule, so Initialize must run before
 * BuildStream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

/// <summary>
/// Reads the codewords of a matrix symbol and turns them into text.
/// </summary>
internal class RouteFactory
{
	/// <summary>
	/// Data modules of all regions packed together without their frames; filled by
	/// ExtractDataRegion and read by ReadModule during ReadCodewords.
	/// </summary>
	private BitGrid mappingBits;
	/// <summary>
	/// Marks every module ReadModule has consumed, so the sweeps in ReadCodewords skip an anchor
	/// already taken by a corner codeword or a wrapped read; Initialize creates a new one on each
	/// ToText.
	/// </summary>
	private BitGrid readMarks;
	/// <summary>
	/// Table entry for the current symbol size; it drives the mapping size, the capacity and the
	/// block layout.
	/// </summary>
	private RouteFactory.VersionInfo version;
	/// <summary>
	/// Source image, used only by ExtractRegion for the threshold, the edge scans and the sampling.
	/// </summary>
	private ImageBinarizer2 image;

	/// <summary>Gets the converted string.</summary>
	/// <returns>The converted string.</returns>
	/// <param name="bits">Sampled symbol.</param>
	internal StringBuilder ToText(BitGrid bits)
	{
		// Must come first, because BuildStream reads the version, mappingBits and readMarks that
		// this sets.
		Initialize(bits);
		BitStreamReader stream = this.BuildStream();
		DecodedBitStreamParser parser = new DecodedBitStreamParser();
		// CollectDataCodewords has already rewound the stream, so the parser starts at the first
		// data codeword.
		return parser.Decode(stream);
	}

	/// <summary>Initializes a new instance of the <see cref="RouteFactory"/> class.</summary>
	/// <param name="image">Image.</param>
	public RouteFactory(ImageBinarizer2 image)
	{
		this.image = image;
	}

	#region helper

	/// <summary>Writes the data codewords of all blocks in reading order.</summary>
	private static BitStreamReader CollectDataCodewords(DataBlock[] blocks, VersionInfo version)
	{
		BitStreamReader stream = new BitStreamReader();
		int blockCount = blocks.Length;
		// With one block there is no interleaving, so the first DataCount codewords are the data
		// in order.
		if (blockCount == 1)
		{
			stream.Write(blocks[0].Codewords, 0, blocks[0].DataCount);
		}
		else
		{
			int blockLength = blocks[0].Codewords.Length;
			// GetBlockCount returns the correction count per block, so this is the data length of
			// the first block, which is a longest one.
			int dataLength = blockLength - version.GetBlockCount();
			// Every block holds at least dataLength - 1 data codewords, written round-robin: the
			// first codeword of each block, then the second of each, and so on.
			int commonLength = dataLength - 1;
			for (int i = 0; i < commonLength; i++)
			{
				for (int j = 0; j < blockCount; j++)
				{
					stream.WriteByte(blocks[j].Codewords[i]);
				}
			}

			// Table index 23 (144 by 144) is the only entry with two groups: its first eight
			// blocks hold 156 data codewords and the last two hold 155, so only those eight have a
			// final data codeword. All other entries have equal blocks, and each of them gets one.
			bool isLargest = version.GetVersion() == 23;
			int longBlocks = isLargest ? 8 : blockCount;
			for (int j = 0; j < longBlocks; j++)
			{
				stream.WriteByte(blocks[j].Codewords[dataLength - 1]);
			}
		}
		// Rewinds so that the parser reads from the first written byte.
		stream.Seek(0L, SeekOrigin.Begin);
		return stream;
	}

	/// <summary>Corrects the errors of one block.</summary>
	/// <param name="codewords">Codewords of the block.</param>
	/// <param name="ecCount">Number of error correction codewords.</param>
	/// <returns>The corrected codewords.</returns>
	private static byte[] CorrectErrors(byte[] codewords, int ecCount)
	{
		// Widens to ints for the decoder, which is given the correction count; the result is
		// narrowed back to bytes at the same length.
		int[] values = new int[codewords.Length];
		for (int i = 0; i < codewords.Length; i++)
		{
			values[i] = codewords[i];
		}
		GaloisField field = new GaloisField(301, 256);
		ReedSolomonBase decoder = new ReedSolomonBase(field);
		values = decoder.Decode(values, ecCount);
		byte[] corrected = new byte[codewords.Length];
		for (int i = 0; i < codewords.Length; i++)
		{
			corrected[i] = (byte)values[i];
		}
		return corrected;
	}

	/// <summary>Splits the interleaved codewords into blocks.</summary>
	private static DataBlock[] GetDataBlocks(byte[] rawCodewords, VersionInfo version)
	{
		// Entry 7 + 2g is the number of blocks in group g and entry 8 + 2g its data codewords per
		// block; the 144 by 144 entry gives 8 + 2 = 10 blocks.
		int totalBlocks = 0;
		int groupCount = version.GetPairCount();
		for (int i = 0; i < groupCount; i++)
		{
			totalBlocks += version.GetPairDataCount(i);
		}

		DataBlock[] blocks = new DataBlock[totalBlocks];
		int blockIndex = 0;
		for (int group = 0; group < groupCount; group++)
		{
			for (int i = 0; i < version.GetPairDataCount(group); i++)
			{
				// Despite its name, GetPairEcCount yields the data codewords per block; the block
				// length adds the correction count, e.g. 156 + 62 = 218.
				int dataCount = version.GetPairEcCount(group);
				int blockLength = version.GetBlockCount() + dataCount;
				blocks[blockIndex++] = new DataBlock(dataCount, new byte[blockLength]);
			}
		}

		// blocks[0] belongs to the first group and is a longest block, so dataLength is the
		// largest data count.
		int longestLength = blocks[0].Codewords.Length;
		int dataLength = longestLength - version.GetBlockCount();
		int shortDataLength = dataLength - 1;
		int offset = 0;
		// Mirrors CollectDataCodewords: raw codewords are dealt to each block in turn, one
		// position at a time.
		for (int i = 0; i < shortDataLength; i++)
		{
			for (int j = 0; j < blockIndex; j++)
			{
				blocks[j].Codewords[i] = rawCodewords[offset++];
			}
		}

		// Only blocks of the first group have the final data position; for single-group entries
		// that is every block.
		int longBlocks = version.GetPairDataCount(0);
		for (int j = 0; j < longBlocks; j++)
		{
			blocks[j].Codewords[dataLength - 1] = rawCodewords[offset++];
		}

		int maxLength = blocks[0].Codewords.Length;
		// Correction codewords come last, also round-robin. Blocks after the eighth exist only in
		// the 144 by 144 entry and are one codeword shorter, so their index shifts down by one: at
		// i = 156, block 8 gets position 155, its first correction codeword.
		for (int i = dataLength; i < maxLength; i++)
		{
			for (int j = 0; j < blockIndex; j++)
			{
				int index = i;
				if (j > 7)
				{
					index--;
				}
				blocks[j].Codewords[index] = rawCodewords[offset++];
			}
		}
		return blocks;
	}

	#endregion
	#region private

	/// <summary>Prepares the version and the mapping matrix.</summary>
	private void Initialize(BitGrid bits)
	{
		// Order matters: ExtractDataRegion reads the version field set here.
		version = ReadVersion(bits);
		mappingBits = this.ExtractDataRegion(bits);
		readMarks = new BitGrid(mappingBits.ColumnCount());
	}

	/// <summary>Finds the version from the symbol size.</summary>
	private static VersionInfo ReadVersion(BitGrid bits)
	{
		int rows = bits.RowCount();
		int columns = bits.ColumnCount();
		return VersionInfo.Lookup(rows, columns);
	}

	/// <summary>Reads the codewords in placement order.</summary>
	private byte[] ReadCodewords()
	{
		// Capacity is the sum of data and correction codewords over all blocks; each Utah or
		// corner read fills the next byte.
		byte[] result = new byte[version.GetCapacity()];
		int offset = 0;
		// The walk starts at row 4, column 0. Up-right sweeps step by (-2, +2) and down-left
		// sweeps by (+2, -2); the turns between them move the start by (+1, +3) and (+3, +1).
		int row = 4;
		int column = 0;
		int numRows = mappingBits.RowCount();
		int numColumns = mappingBits.ColumnCount();
		bool corner1Read = false;
		bool corner2Read = false;
		bool corner3Read = false;
		bool corner4Read = false;

		// For the 8 by 8 mapping of the first entry no corner branch fires: the sweeps read
		// anchors (4,0), (2,2), (0,4), (1,7), (3,5), (5,3), (7,1) and (6,6), eight codewords
		// covering all 64 modules, which equals its capacity. The loop ends once both row and
		// column have reached the size.
		do
		{
			// Each corner branch fires only when the walk's start lands at its particular position
			// and the column count meets its modulo test, and each flag limits its corner to one
			// read. After a corner the walk goes on as if one diagonal step had been taken.
			if (row == numRows && column == 0 && !corner1Read)
			{
				result[offset++] = (byte)ReadCorner1(numRows, numColumns);
				row -= 2;
				column += 2;
				corner1Read = true;
			}
			else if (row == numRows - 2 && column == 0 && (numColumns & 3) != 0 && !corner2Read)
			{
				result[offset++] = (byte)ReadCorner2(numRows, numColumns);
				row -= 2;
				column += 2;
				corner2Read = true;
			}
			else if (row == numRows + 4 && column == 2 && (numColumns & 7) == 0 && !corner3Read)
			{
				result[offset++] = (byte)ReadCorner3(numRows, numColumns);
				row -= 2;
				column += 2;
				corner3Read = true;
			}
			else if (row == numRows - 2 && column == 0 && (numColumns & 7) == 4 && !corner4Read)
			{
				result[offset++] = (byte)ReadCorner4(numRows, numColumns);
				row -= 2;
				column += 2;
				corner4Read = true;
			}
			else
			{
				do
				{
					// Only the anchor is checked: anchors outside the grid are skipped while the
					// walk continues, and modules past the top or left edge are reached through
					// ReadModule's wrapping.
					if (row < numRows && column >= 0 && !readMarks.GetBit(row, column))
					{
						result[offset++] = (byte)ReadUtah(row, column, numRows, numColumns);
					}
					row -= 2;
					column += 2;
				}
				while (row >= 0 && column < numColumns);
				// Moves from the end of an up-right sweep to the start of the next down-left
				// sweep.
				row += 1;
				column += 3;

				do
				{
					if (row >= 0 && column < numColumns && !readMarks.GetBit(row, column))
					{
						result[offset++] = (byte)ReadUtah(row, column, numRows, numColumns);
					}
					row += 2;
					column -= 2;
				}
				while (row < numRows && column >= 0);
				row += 3;
				column += 1;
			}
		}
		while (row < numRows || column < numColumns);

		return result;
	}

	/// <summary>Reads, corrects and joins the codeword blocks.</summary>
	internal BitStreamReader BuildStream()
	{
		// Uses the version and the grids that Initialize set.
		byte[] rawCodewords = this.ReadCodewords();
		DataBlock[] blocks = GetDataBlocks(rawCodewords, version);
		for (int i = 0; i < blocks.Length; i++)
		{
			DataBlock block = blocks[i];
			byte[] codewords = block.Codewords;
			// Each block is corrected whole, data and correction codewords together, with the
			// table's correction count; the DataBlock is rebuilt and stored back because it is a
			// value type.
			byte[] corrected = CorrectErrors(codewords, version.GetBlockCount());
			block = new DataBlock(block.DataCount, corrected);
			blocks[i] = block;
		}
		return CollectDataCodewords(blocks, version);
	}

	/// <summary>Reads one module, wrapping around the edges.</summary>
	private bool ReadModule(int row, int column, int numRows, int numColumns)
	{
		// Modules off the top or the left wrap to the opposite edge with a shift. With 10 rows,
		// (row -1, column 5) becomes (9, 3), because 4 - ((10 + 4) & 7) = -2; with 8 rows the
		// shift is 0.
		if (row < 0)
		{
			row += numRows;
			column += 4 - ((numRows + 4) & 7);
		}
		if (column < 0)
		{
			column += numColumns;
			row += 4 - ((numColumns + 4) & 7);
		}
		// Marks the final position so that no later sweep starts another codeword there.
		readMarks.SetBit(row, column);
		return mappingBits.GetBit(row, column);
	}

	/// <summary>Reads the eight modules of a standard codeword.</summary>
	private int ReadUtah(int row, int column, int numRows, int numColumns)
	{
		// Packs eight modules, most significant bit first: two at row - 2 (columns - 2 and - 1),
		// then three at row - 1 and three at the anchor row, each ending at the anchor column. All
		// offsets go up or left, so ReadModule only has to wrap negative positions.
		int currentByte = 0;
		if (ReadModule(row - 2, column - 2, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(row - 2, column - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(row - 1, column - 2, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(row - 1, column - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(row - 1, column, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(row, column - 2, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(row, column - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(row, column, numRows, numColumns))
		{
			currentByte |= 1;
		}
		return currentByte;
	}

	/// <summary>Reads the codeword of the first corner case.</summary>
	private int ReadCorner1(int numRows, int numColumns)
	{
		// Fixed positions, most significant bit first: three modules at the left of the bottom
		// row, two at the right end of the top row, then three down the last column from row 1.
		int currentByte = 0;
		if (ReadModule(numRows - 1, 0, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(numRows - 1, 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(numRows - 1, 2, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(0, numColumns - 2, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(0, numColumns - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(1, numColumns - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(2, numColumns - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(3, numColumns - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		return currentByte;
	}

	/// <summary>Reads the codeword of the second corner case.</summary>
	private int ReadCorner2(int numRows, int numColumns)
	{
		// Three modules up the bottom of the first column, then four at the right end of the top
		// row, then the module just below the top-right corner.
		int currentByte = 0;
		if (ReadModule(numRows - 3, 0, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(numRows - 2, 0, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(numRows - 1, 0, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(0, numColumns - 4, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(0, numColumns - 3, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(0, numColumns - 2, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(0, numColumns - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(1, numColumns - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		return currentByte;
	}

	/// <summary>Reads the codeword of the third corner case.</summary>
	private int ReadCorner3(int numRows, int numColumns)
	{
		// The bottom-left and bottom-right modules, then a 2 by 3 block at the top-right corner,
		// read row by row.
		int currentByte = 0;
		if (ReadModule(numRows - 1, 0, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(numRows - 1, numColumns - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(0, numColumns - 3, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(0, numColumns - 2, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(0, numColumns - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(1, numColumns - 3, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(1, numColumns - 2, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(1, numColumns - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		return currentByte;
	}

	/// <summary>Reads the codeword of the fourth corner case.</summary>
	private int ReadCorner4(int numRows, int numColumns)
	{
		// Three modules up the bottom of the first column, then two at the right end of the top
		// row, then three down the last column from row 1.
		int currentByte = 0;
		if (ReadModule(numRows - 3, 0, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(numRows - 2, 0, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(numRows - 1, 0, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(0, numColumns - 2, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(0, numColumns - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(1, numColumns - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(2, numColumns - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		currentByte <<= 1;
		if (ReadModule(3, numColumns - 1, numRows, numColumns))
		{
			currentByte |= 1;
		}
		return currentByte;
	}

	/// <summary>Removes the finder and timing patterns of every data region.</summary>
	private BitGrid ExtractDataRegion(BitGrid bits)
	{
		// The getters return table columns 1 to 4, whatever their names say: symbol rows, symbol
		// columns, region rows and region columns.
		int symbolRows = version.GetTotalCodewords();
		int symbolColumns = version.GetDataCodewords();
		int regionRows = version.GetEcPerBlock();
		int regionColumns = version.GetAlignmentCount();
		// Each region is framed by one module on every side, so a symbol holds n * (region + 2)
		// modules. Integer division recovers n, e.g. 32 / 14 = 2 for the 32 by 32 entry, which
		// gives a 28 by 28 mapping.
		int regionsPerColumn = symbolRows / regionRows;
		int regionsPerRow = symbolColumns / regionColumns;
		int mappedRows = regionsPerColumn * regionRows;
		int mappedColumns = regionsPerRow * regionColumns;
		BitGrid result = new BitGrid(mappedColumns, mappedRows);

		for (int regionRow = 0; regionRow < regionsPerColumn; regionRow++)
		{
			int rowOffset = regionRow * regionRows;
			for (int regionColumn = 0; regionColumn < regionsPerRow; regionColumn++)
			{
				int columnOffset = regionColumn * regionColumns;
				for (int i = 0; i < regionRows; i++)
				{
					// Skips the frame: region r starts at r * (regionRows + 2) + 1. For the 32 by
					// 32 entry rows 1 to 14 and 17 to 30 are copied, and rows 0, 15, 16 and 31 are
					// dropped.
					int sourceRow = regionRow * (regionRows + 2) + 1 + i;
					int targetRow = rowOffset + i;
					for (int j = 0; j < regionColumns; j++)
					{
						int sourceColumn = regionColumn * (regionColumns + 2) + 1 + j;
						if (bits.GetBit(sourceRow, sourceColumn))
						{
							int targetColumn = columnOffset + j;
							result.SetBit(targetRow, targetColumn);
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>Builds a rectangle from two corners.</summary>
	private Rectangle ToRectangle(int x1, int y1, int x2, int y2)
	{
		// ExtractRegion passes minimum and maximum coordinates, so the width and height are not
		// negative.
		return new Rectangle(x1, y1, x2 - x1, y2 - y1);
	}

	#endregion

	#region Detector Points

	/// <summary>Samples the symbol inside the given bounds.</summary>
	/// <param name="x1">Left.</param>
	/// <param name="y1">Top.</param>
	/// <param name="x2">Right.</param>
	/// <param name="y2">Bottom.</param>
	/// <param name="maxShift">Number of shifted scan lines tried when the edges disagree.</param>
	/// <param name="corners">The corners of the symbol.</param>
	/// <returns>The sampled modules.</returns>
	internal BitGrid ExtractRegion(int x1, int y1, int x2, int y2, int maxShift, out Point[] corners)
	{
		// The threshold is computed over the normalized rectangle, so it does not depend on the
		// order of the input coordinates.
		int threshold = ((ImageBinarizer)image).ComputeRegionThreshold(this.ToRectangle(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2)));
		if (x1 > x2)
		{
			int swap = x1;
			x1 = x2;
			x2 = swap;
		}
		if (y1 > y2)
		{
			int swap = y1;
			y1 = y2;
			y2 = swap;
		}

		Point topLeft = new Point(x1, y1);
		Point topRight = new Point(x2, y1);
		Point bottomLeft = new Point(x1, y2);
		Point bottomRight = new Point(x2, y2);

		ShapeElement edge = new ShapeElement(topLeft.X, topLeft.Y, topRight.X, topRight.Y, (ImageBinarizer)image, (ScanOptions2)null, (Border)null);
		// The top edge, left to right, gives the column count; the right edge, bottom to top,
		// gives the row count.
		int columns = this.CountModules(edge.ComputeRow(threshold));
		edge = new ShapeElement(bottomRight.X, bottomRight.Y, topRight.X, topRight.Y, (ImageBinarizer)image, (ScanOptions2)null, (Border)null);
		int rows = this.CountModules(edge.ComputeRow(threshold));

		// Unequal or odd counts start a vote over scan lines moved 1 to maxShift pixels inward,
		// the top edge downward and the right edge leftward. With maxShift below 1 the lists stay
		// empty and the first counts are kept.
		if (columns != rows || columns % 2 != 0)
		{
			IntList2 columnCounts = new IntList2();
			IntList2 rowCounts = new IntList2();
			for (int shift = 1; shift <= maxShift; shift++)
			{
				ShapeElement line = new ShapeElement(topLeft.X, topLeft.Y + shift, topRight.X, topRight.Y + shift, (ImageBinarizer)image, (ScanOptions2)null, (Border)null);
				IntList runs = line.ComputeRow(threshold);
				// Here the run count itself is used after merging single-pixel runs, without
				// CountModules trimming the ends.
				runs = MergeRuns(runs);
				int columnCount = runs.Count;

				line = new ShapeElement(bottomRight.X - shift, bottomRight.Y, topRight.X - shift, topRight.Y, (ImageBinarizer)image, (ScanOptions2)null, (Border)null);
				runs = line.ComputeRow(threshold);
				runs = MergeRuns(runs);
				int rowCount = runs.Count;

				columnCounts.Add(columnCount);
				rowCounts.Add(rowCount);
			}

			if (columnCounts.Count > 0)
			{
				// The most frequent count wins; e.g. shifted column counts 18, 20, 20 give 20.
				columns = MostFrequent(columnCounts);
			}
			if (rowCounts.Count > 0)
			{
				rows = MostFrequent(rowCounts);
			}
		}

		// Corners are returned clockwise from the top left.
		Point[] found = new Point[4];
		found[0] = topLeft;
		found[1] = topRight;
		found[2] = bottomRight;
		found[3] = bottomLeft;
		corners = found;
		// The column count becomes the sampled width and the row count the height.
		return WarpImage((ImageBinarizer)image, topLeft, bottomLeft, bottomRight, columns, rows, threshold);
	}

	/// <summary>Counts the modules along an edge, leaving out runs that are much too short or too long at both ends.</summary>
	private int CountModules(IntList runs)
	{
		// Ends are tested against the mean run length. Runs 1, 5, 5, 5, 12 have mean 5.6: the
		// first is below 2.8 and the last above 11.2, so the count is 5 - 2 = 3. Inner runs always
		// count.
		float average = (float)runs.Sum() / (float)runs.Count;
		int count = runs.Count;
		if (runs.GetAt(0) < average / 2f || runs.GetAt(0) > average * 2f)
		{
			count--;
		}
		if (runs.GetAt(runs.Size() - 1) < average / 2f || runs.GetAt(runs.Size() - 1) > average * 2f)
		{
			count--;
		}
		return count;
	}

	/// <summary>Gets the value that occurs most often.</summary>
	private static int MostFrequent(IntList2 values)
	{
		Dictionary<int, int> occurrences = new Dictionary<int, int>();
		foreach (int value in values)
		{
			if (!occurrences.ContainsKey(value))
			{
				occurrences[value] = 1;
			}
			else
			{
				occurrences[value] = occurrences[value] + 1;
			}
		}

		// Only a strictly larger count replaces the best, so on a tie the key enumerated first
		// stays; with no values the result is 0.
		int bestCount = 0;
		int bestValue = 0;
		foreach (int key in occurrences.Keys)
		{
			int count = occurrences[key];
			if (count > bestCount)
			{
				bestCount = count;
				bestValue = key;
			}
		}
		return bestValue;
	}

	/// <summary>Drops single-pixel runs at the ends and merges inner ones into their neighbours.</summary>
	private static IntList MergeRuns(IntList runs)
	{
		// The list is changed in place and returned.
		if (runs.Count <= 1)
		{
			return runs;
		}

		// Strips length-1 runs from both ends until neither end is 1.
		while (runs.GetAt(0) == 1 || runs.GetAt(runs.Count - 1) == 1)
		{
			if (runs.GetAt(0) == 1)
			{
				runs.RemoveAt(0);
			}
			if (runs.GetAt(runs.Count - 1) == 1)
			{
				runs.RemoveAt(runs.Count - 1);
			}
		}

		// An inner length-1 run and its two neighbours become one run of the neighbours' sum. i
		// steps back so that, after the increment, the run now at position i is checked. E.g. 1,
		// 4, 1, 3, 5, 1 becomes 4, 1, 3, 5 after trimming, then 7, 5.
		for (int i = 1; i < runs.Count - 1; i++)
		{
			if (runs.GetAt(i) == 1)
			{
				int merged = runs.GetAt(i - 1) + runs.GetAt(i + 1);
				runs.SetAt(i - 1, merged);
				runs.RemoveAt(i);
				runs.RemoveAt(i);
				i--;
			}
		}
		return runs;
	}

	/// <summary>Samples the symbol through a perspective transform; dark is below the threshold.</summary>
	internal static BitGrid WarpImage(ImageBinarizer source, Point topLeft, Point bottomLeft, Point bottomRight, int width, int height, int threshold)
	{
		// Completes the fourth corner as a parallelogram, top-right = bottom-right - bottom-left +
		// top-left; for ExtractRegion's rectangle this is (x2, y1).
		float topRightX = bottomRight.X - bottomLeft.X + topLeft.X;
		float topRightY = bottomRight.Y - bottomLeft.Y + topLeft.Y;
		// Grid corner (0,0) maps to top-left, (width,0) to top-right, (width,height) to
		// bottom-right and (0,height) to bottom-left.
		CoordinateScaler scaler = new CoordinateScaler(MatrixFactory.FromQuadMapping(0f, 0f, (float)width, 0f, (float)width, (float)height, 0f, (float)height, (float)topLeft.X, (float)topLeft.Y, topRightX, topRightY, (float)bottomRight.X, (float)bottomRight.Y, (float)bottomLeft.X, (float)bottomLeft.Y));
		Rectangle bounds = source.ImageBounds();
		scaler.SetScale((float)bounds.Width, (float)bounds.Height);
		BitGrid result = new BitGrid(width, height);
		// Only the length of samples is used: x runs 0, 2, ..., 2 * width - 2, so x >> 1 visits
		// every column once.
		float[] samples = new float[width << 1];

		for (int y = 0; y < height; y++)
		{
			int max = samples.Length;
			float rowCenter = y + 0.5f;
			for (int x = 0; x < max; x += 2)
			{
				// Samples the centre of module (x >> 1, y).
				PointF point = scaler.GetPoint((x >> 1) + 0.5f, rowCenter);
				int pixelX = (int)point.X;
				int roundedX = (int)Math.Round((double)point.X);
				int pixelY = (int)point.Y;
				int roundedY = (int)Math.Round((double)point.Y);
				// The coordinate is truncated unless it lies about 0.5001 or more past an integer,
				// in which case the next integer is taken. 12.7 goes to 13, but 12.5 stays 12
				// because Math.Round rounds halves to even, and 13.5 stays 13 because the gap of
				// 0.5 is too large.
				if (roundedX > point.X && roundedX - point.X <= 0.4999)
				{
					pixelX = roundedX;
				}
				if (roundedY > point.Y && roundedY - point.Y <= 0.4999)
				{
					pixelY = roundedY;
				}
				// Pixels strictly below the threshold count as dark and set the bit at row y,
				// column x >> 1.
				if (source.GetPixel(pixelX, pixelY) < threshold)
				{
					result.SetBit(y, x >> 1);
				}
			}
		}
		return result;
	}

	/// <summary>Samples the symbol through a perspective transform; dark is at or below the threshold.</summary>
	internal static BitGrid WarpImageSimple(ImageBinarizer source, Point topLeft, Point bottomLeft, Point bottomRight, int width, int height, int threshold)
	{
		// Same sampling as WarpImage, except that a pixel equal to the threshold also counts as
		// dark.
		float topRightX = bottomRight.X - bottomLeft.X + topLeft.X;
		float topRightY = bottomRight.Y - bottomLeft.Y + topLeft.Y;
		CoordinateScaler scaler = new CoordinateScaler(MatrixFactory.FromQuadMapping(0f, 0f, (float)width, 0f, (float)width, (float)height, 0f, (float)height, (float)topLeft.X, (float)topLeft.Y, topRightX, topRightY, (float)bottomRight.X, (float)bottomRight.Y, (float)bottomLeft.X, (float)bottomLeft.Y));
		Rectangle bounds = source.ImageBounds();
		scaler.SetScale((float)bounds.Width, (float)bounds.Height);
		BitGrid result = new BitGrid(width, height);
		float[] samples = new float[width << 1];

		for (int y = 0; y < height; y++)
		{
			int max = samples.Length;
			float rowCenter = y + 0.5f;
			for (int x = 0; x < max; x += 2)
			{
				PointF point = scaler.GetPoint((x >> 1) + 0.5f, rowCenter);
				int pixelX = (int)point.X;
				int roundedX = (int)Math.Round((double)point.X);
				int pixelY = (int)point.Y;
				int roundedY = (int)Math.Round((double)point.Y);
				if (roundedX > point.X && roundedX - point.X <= 0.4999)
				{
					pixelX = roundedX;
				}
				if (roundedY > point.Y && roundedY - point.Y <= 0.4999)
				{
					pixelY = roundedY;
				}
				if (source.GetPixel(pixelX, pixelY) <= threshold)
				{
					result.SetBit(y, x >> 1);
				}
			}
		}
		return result;
	}

	/// <summary>Orders three corner points so that the one at the right angle is in the middle.</summary>
	private void OrderCorners(Point[] points)
	{
		// The point opposite the longest side goes in the middle; when sides are equal, the
		// earlier branch wins.
		float zeroOne = this.Distance(points[0], points[1]);
		float oneTwo = this.Distance(points[1], points[2]);
		float zeroTwo = this.Distance(points[0], points[2]);
		Point pointA;
		Point pointB;
		Point pointC;

		if (oneTwo >= zeroOne && oneTwo >= zeroTwo)
		{
			pointB = points[0];
			pointA = points[1];
			pointC = points[2];
		}
		else if (zeroTwo >= oneTwo && zeroTwo >= zeroOne)
		{
			pointB = points[1];
			pointA = points[0];
			pointC = points[2];
		}
		else
		{
			pointB = points[2];
			pointA = points[0];
			pointC = points[1];
		}

		// The outer two are then ordered by the sign of the cross product. With B = (0,0), A =
		// (0,10), C = (10,0) the value is 10 * 10 - 0 * 0 = 100 and nothing swaps; with A =
		// (10,0), C = (0,10) it is -100 and A and C are swapped.
		if (this.CrossProductZ(pointA, pointB, pointC) < 0f)
		{
			Point swap = pointA;
			pointA = pointC;
			pointC = swap;
		}

		points[0] = pointA;
		points[1] = pointB;
		points[2] = pointC;
	}

	/// <summary>Gets the distance between two points.</summary>
	private float Distance(Point first, Point second)
	{
		int dx = first.X - second.X;
		int dy = first.Y - second.Y;
		return (float)Math.Sqrt((double)(dx * dx + dy * dy));
	}

	/// <summary>Gets the z component of the cross product of the vectors from B to A and from B to C.</summary>
	private float CrossProductZ(Point pointA, Point pointB, Point pointC)
	{
		int bX = pointB.X;
		int bY = pointB.Y;
		// Both products are formed in integers before they are converted to float.
		return (float)((pointC.X - bX) * (pointA.Y - bY)) - (float)((pointC.Y - bY) * (pointA.X - bX));
	}

	#endregion

	#region nested types

	/// <summary>Size and block layout of one symbol version.</summary>
	private class VersionInfo
	{
		/// <summary>
		/// Row of the table this instance was built from; GetVersion returns it, so version 23 in
		/// CollectDataCodewords means the 144 by 144 row.
		/// </summary>
		private int index;
		private int[] entry;
		/// <summary>
		/// Sum of data and correction codewords over all blocks, computed once in the constructor.
		/// </summary>
		private int totalCodewords;
		/// <summary>
		/// From column 1 onward each row holds symbol rows, symbol columns, region rows, region
		/// columns, correction codewords per block and the group count, then for each group its
		/// block count and its data codewords per block. Only the 144 by 144 row has two groups.
		/// </summary>
		private static int[][] table = new int[][]
		{
			new int[] { 1, 10, 10, 8, 8, 5, 1, 1, 3 },
			new int[] { 2, 12, 12, 10, 10, 7, 1, 1, 5 },
			new int[] { 3, 14, 14, 12, 12, 10, 1, 1, 8 },
			new int[] { 4, 16, 16, 14, 14, 12, 1, 1, 12 },
			new int[] { 5, 18, 18, 16, 16, 14, 1, 1, 18 },
			new int[] { 6, 20, 20, 18, 18, 18, 1, 1, 22 },
			new int[] { 7, 22, 22, 20, 20, 20, 1, 1, 30 },
			new int[] { 8, 24, 24, 22, 22, 24, 1, 1, 36 },
			new int[] { 9, 26, 26, 24, 24, 28, 1, 1, 44 },
			new int[] { 10, 32, 32, 14, 14, 36, 1, 1, 62 },
			new int[] { 11, 36, 36, 16, 16, 42, 1, 1, 86 },
			new int[] { 12, 40, 40, 18, 18, 48, 1, 1, 114 },
			new int[] { 13, 44, 44, 20, 20, 56, 1, 1, 144 },
			new int[] { 14, 48, 48, 22, 22, 68, 1, 1, 174 },
			new int[] { 15, 52, 52, 24, 24, 42, 1, 2, 102 },
			new int[] { 16, 64, 64, 14, 14, 56, 1, 2, 140 },
			new int[] { 17, 72, 72, 16, 16, 36, 1, 4, 92 },
			new int[] { 18, 80, 80, 18, 18, 48, 1, 4, 114 },
			new int[] { 19, 88, 88, 20, 20, 56, 1, 4, 144 },
			new int[] { 20, 96, 96, 22, 22, 68, 1, 4, 174 },
			new int[] { 21, 104, 104, 24, 24, 56, 1, 6, 136 },
			new int[] { 22, 120, 120, 18, 18, 68, 1, 6, 175 },
			new int[] { 23, 132, 132, 20, 20, 62, 1, 8, 163 },
			new int[] { 24, 144, 144, 22, 22, 62, 2, 8, 156, 2, 155 },
			new int[] { 25, 8, 18, 6, 16, 7, 1, 1, 5 },
			new int[] { 26, 8, 32, 6, 14, 11, 1, 1, 10 },
			new int[] { 27, 12, 26, 10, 24, 14, 1, 1, 16 },
			new int[] { 28, 12, 36, 10, 16, 18, 1, 1, 22 },
			new int[] { 29, 16, 36, 14, 16, 24, 1, 1, 32 },
			new int[] { 30, 16, 48, 14, 22, 28, 1, 1, 49 }
		};

		/// <summary>
		/// For the first row, one block of 3 data and 5 correction codewords gives 8, which is its
		/// 8 by 8 mapping of 64 modules divided by 8. The 144 by 144 row gives 8 * 218 + 2 * 217 =
		/// 2178.
		/// </summary>
		private VersionInfo(int index)
		{
			this.index = index;
			entry = table[index];
			int total = 0;
			int ecCount = GetBlockCount();
			int groupCount = GetPairCount();
			for (int i = 0; i < groupCount; i++)
			{
				total += GetPairDataCount(i) * (this.GetPairEcCount(i) + ecCount);
			}
			totalCodewords = total;
		}

		public int GetPairCount()
		{
			return entry[6];
		}

		public int GetBlockCount()
		{
			// Correction codewords per block, despite the name.
			return entry[5];
		}

		public int GetPairDataCount(int group)
		{
			// Number of blocks in the given group.
			return entry[6 + group * 2 + 1];
		}

		public int GetPairEcCount(int group)
		{
			// Data codewords per block in the given group.
			return entry[6 + group * 2 + 2];
		}

		public int GetVersion()
		{
			return index;
		}

		public int GetTotalCodewords()
		{
			return entry[1];
		}

		public int GetDataCodewords()
		{
			return entry[2];
		}

		public int GetEcPerBlock()
		{
			return entry[3];
		}

		public int GetAlignmentCount()
		{
			return entry[4];
		}

		public int GetCapacity()
		{
			return totalCodewords;
		}

		/// <summary>Finds the version for a symbol size.</summary>
		public static RouteFactory.VersionInfo Lookup(int rows, int columns)
		{
			// Odd sizes are rejected with ArgumentException before the search, and a size no row
			// matches throws DecodeException. Rectangular rows match only with rows and columns in
			// this order, e.g. 8 rows by 18 columns.
			if ((rows & 1) != 0 || (columns & 1) != 0)
			{
				throw new ArgumentException();
			}
			int count = table.GetLength(0);
			for (int i = 0; i < count; i++)
			{
				if (table[i][1] == rows && table[i][2] == columns)
				{
					return new RouteFactory.VersionInfo(i);
				}
			}
			throw new DecodeException();
		}
	}

	/// <summary>Codewords of one block and the number of data codewords in it.</summary>
	private struct DataBlock
	{
		/// <summary>
		/// Number of leading data codewords in Codewords; the rest are correction codewords.
		/// </summary>
		internal int DataCount;
		internal byte[] Codewords;

		internal DataBlock(int dataCount, byte[] codewords)
		{
			DataCount = dataCount;
			Codewords = codewords;
		}
	}

	/// <summary>A scan line together with its runs.</summary>
	private struct PathSegment
	{
		internal ShapeElement Path;
		internal IntList Vertices;

		internal PathSegment(ShapeElement path, IntList vertices)
		{
			Path = path;
			Vertices = vertices;
		}

		/// <summary>Compares segments by their number of runs.</summary>
		internal class LengthComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				// Orders ascending by Vertices.Count; anything other than a boxed PathSegment
				// makes the cast throw.
				return ((RouteFactory.PathSegment)x).Vertices.Count - ((RouteFactory.PathSegment)y).Vertices.Count;
			}

			public LengthComparer()
			{
			}
		}
	}

	#endregion
}

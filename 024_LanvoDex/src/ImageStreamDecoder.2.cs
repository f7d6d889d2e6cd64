/*
 * Decodes one segment of data blocks. Decode calls ReadHeader first, which fills the code arrays
 * and sets columnCount and rowCount. Decode then collects the tiles of earlier decoders of kind 0.
 * After those it reads rowCount new blocks in groups of equal height, using either fixed tables or
 * the entropy reader. It ends by choosing, through alternating run lengths, which blocks go into
 * tiles. Later decoders read tiles and columnCount, and the horizontalRef and verticalRef chains
 * may advance once per call.
 */
using System;
using System.Linq;


partial class ImageStreamDecoder : DecoderBase
{
	/// <summary>
	/// Number of columns.
	/// </summary>
	internal int ColumnCount
	{
		get { return columnCount; }
		set { columnCount = value; }
	}
	/// <summary>
	/// Reads from Trace in a fixed order: a two-entry code word turned into flags, optional primary
	/// pairs, optional secondary pairs, then four-entry column and row counts.
	/// </summary>
	private void ReadHeader()
	{
		int nameKey = 16;

		// Code word and flag table.
		short[] code = new short[2];
		Trace.Read(code);
		int flagRef = codeTable.ReadFlags(code);
		flags.setFlags(flagRef);
		int primaryDefault = flags.GetFlagValue("BlackIs1");
		int primarySingle = flags.GetFlagValue("EndOfBlock");

		// Primary code and length pairs follow only when the "BlackIs1" flag value is 0. A nonzero
		// "EndOfBlock" value gives one pair, otherwise four pairs fill the arrays.
		if (primaryDefault == 0)
		{
			if (primarySingle != 0)
			{
				primaryCodes[0] = ReadCode();
				primaryLengths[0] = ReadCode();
			}
			else
			{
				for (int count = 0; count < 4; ++count)
				{
					primaryCodes[count] = ReadCode();
					primaryLengths[count] = ReadCode();
				}
			}
		}

		int secondaryPresent = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeName("", nameKey));
		int secondaryDefault = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeName("", nameKey));
		// Otherwise the secondary arrays keep their previous contents, which are zeros just after
		// construction.
		if (secondaryPresent != 0 && secondaryDefault == 0)
		{
			for (int count = 0; count < 2; ++count)
			{
				secondaryCodes[count] = ReadCode();
				secondaryLengths[count] = ReadCode();
			}
		}

		short[] columnBytes = new short[4];
		Trace.Read(columnBytes);
		// columnCount is the number of blocks this decoder will export into tiles, and later
		// decoders add it to their baseCount.
		columnCount = codeTable.ReadValue(columnBytes);

		short[] rowBytes = new short[4];
		Trace.Read(rowBytes);
		rowCount = codeTable.ReadValue(rowBytes);
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="ImageStreamDecoder"/> class.
	/// </summary>
	public ImageStreamDecoder(BitmapContext imageParameters) : base(imageParameters)
	{
		flags = new BitFlagSet();
		tables = new ReferenceTables();
		codeTable = new CodeTable();
		matrixFactory = new MatrixFactory();

		// Sizes four and two match the most pairs ReadHeader can read into each array.
		primaryCodes = new short[4];
		primaryLengths = new short[4];
		secondaryCodes = new short[2];
		secondaryLengths = new short[2];
	}
	/// <summary>
	/// Decodes the input.
	/// </summary>
	public override void Decode()
	{
		int nameKey = 6;

		ReadHeader();

		// Count the blocks offered by the referenced decoders.
		int baseCount = 0;
		// Only referenced decoders whose kind is 0 count. Each is cast to ImageStreamDecoder, and
		// its columnCount adds to baseCount.
		int decoderCount = ExecutionLimits.GetCount();
		int[] decoderIds = ExecutionLimits.GetIndices();
		for (int decoderIndex = 0; decoderIndex < decoderCount; decoderIndex++)
		{
			DecoderBase decoder = Trace.GetDecoder(decoderIds[decoderIndex]);
			if (decoder.ExecutionLimits.GetKind() == 0)
			{
				baseCount += ((ImageStreamDecoder)decoder).columnCount;
			}
		}

		// indexBits is the fewest bits that can address every block. For example, 5 blocks give
		// limit 1, 2, 4, 8 and so 3 bits, while 0 or 1 block gives 0 bits.
		int indexBits = 0;
		for (int limit = 1; limit < baseCount + rowCount; limit <<= 1)
		{
			indexBits++;
		}

		// Slots below baseCount hold inherited tiles in decoder order, and slots from baseCount
		// hold the new blocks by position. previous ends as the last kind-0 decoder, whose tiles
		// must already be filled.
		DataBlock[] blocks = new DataBlock[baseCount + rowCount];
		int blockIndex = 0;
		ImageStreamDecoder previous = null;
		for (int decoderIndex = 0; decoderIndex < decoderCount; decoderIndex++)
		{
			DecoderBase decoder = Trace.GetDecoder(decoderIds[decoderIndex]);
			if (decoder.ExecutionLimits.GetKind() == 0)
			{
				previous = (ImageStreamDecoder)decoder;
				for (int tile = 0; tile < previous.columnCount; tile++)
				{
					blocks[blockIndex++] = previous.tiles[tile];
				}
			}
		}

		int[][] groupTable = null;
		int[][] sizeTable = null;
		int[][] fillTable = null;
		int[][] modeTable = null;
		bool useTables = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeName("", nameKey)) != 0;
		int groupSelector = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeName("", nameKey));
		int sizeSelector = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeName("", nameKey));
		int fillSelector = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeName("", nameKey));
		int modeSelector = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeName("", nameKey));

		// Selector 0 picks the short table and 1 the long one. Any other value leaves that table
		// null.
		if (useTables)
		{
			if (groupSelector == 0)
			{
				groupTable = tables.ShortGroupTable;
			}
			else if (groupSelector == 1)
			{
				groupTable = tables.LongGroupTable;
			}

			if (sizeSelector == 0)
			{
				sizeTable = tables.ShortSizeTable;
			}
			else if (sizeSelector == 1)
			{
				sizeTable = tables.LongSizeTable;
			}

			if (fillSelector == 0)
			{
				fillTable = tables.FlagTable;
			}

			if (modeSelector == 0)
			{
				modeTable = tables.FlagTable;
			}
		}

		int horizontalFlag = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeName("", nameKey));
		int horizontalIndex = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeName("", nameKey));
		if (!useTables)
		{
			// The previous decoder's reference is used only when the flag is set and some kind-0
			// decoder exists. Otherwise a null reference is passed.
			if (horizontalFlag != 0 && previous != null)
			{
				entropyReader.Read(horizontalIndex, previous.horizontalRef);
			}
			else
			{
				entropyReader.Read(horizontalIndex, (BufferRef)null);
			}
			entropyReader.Read(indexBits);
			entropyReader.Flush();
		}

		int refineFlag = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeName("", nameKey));
		int verticalIndex = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeName("", nameKey));
		if (refineFlag != 0)
		{
			if (horizontalFlag != 0 && previous != null)
			{
				entropyReader.Lookup(verticalIndex, previous.verticalRef);
			}
			else
			{
				entropyReader.Lookup(verticalIndex, (BufferRef)null);
			}
		}

		// Decode the new blocks group by group.
		int[] widths = new int[rowCount];
		int totalHeight = 0;
		int position = 0;
		// Each group begins with a height delta added to the running total, so deltas 10 and 3
		// give groups 10 and 13 tall. The inner loop reads width deltas until the cursor reports
		// no more.
		while (position < rowCount)
		{
			int heightDelta = useTables
				? tableReader.Open(groupTable).Next()
				: entropyReader.Lookup(entropyReader.GroupTable()).Next();
			totalHeight += heightDelta;
			int width = 0;
			int rowWidth = 0;
			int groupStart = position;

			while (true)
			{
				SampleCursor cursor = useTables
					? tableReader.Open(sizeTable)
					: entropyReader.Lookup(entropyReader.Lookup());
				if (!cursor.HasNext())
				{
					break;
				}
				width += cursor.Next();

				// In table mode without refinement only widths are recorded, and they are cut
				// later from one collective block. When refineFlag is not 1, a direct block with
				// the primary codes is built. Otherwise a mode value is read per block.
				if (useTables && refineFlag == 0)
				{
					widths[position] = width;
					rowWidth += width;
				}
				else if (refineFlag != 1)
				{
					DataBlock block = new DataBlock(width, totalHeight, entropyReader, tableReader, sampleSink);
					block.Configure(false, horizontalIndex, false, false, (DataBlock)null, primaryCodes, primaryLengths, 0);
					blocks[baseCount + position] = block;
				}
				else
				{
					int mode = useTables
						? tableReader.Open(modeTable).Next()
						: entropyReader.Lookup(entropyReader.ModeTable()).Next();
					// Mode 1 builds a block refined against an earlier block with offsets. Any
					// other mode uses the long Configure with the secondary codes and all earlier
					// blocks.
					if (mode != 1)
					{
						DataBlock block = new DataBlock(width, totalHeight, entropyReader, tableReader, sampleSink);
						block.Configure(useTables, true, mode, 0, baseCount + position, (int[][])null, indexBits, blocks, 0, 0, false, 1, 0,
							tables.DeltaWidthTable, tables.DeltaHeightTable, tables.SizeTable,
							tables.OffsetTable, tables.OffsetTable, tables.OffsetTable, tables.OffsetTable,
							tables.FlagTable, verticalIndex, secondaryCodes, secondaryLengths, Trace);
						blocks[baseCount + position] = block;
					}
					else
					{
						int referenceIndex;
						int offsetX;
						int offsetY;
						if (useTables)
						{
							// In table mode the index comes as raw bits from Trace, followed by
							// alignment and a flush before decoding continues.
							referenceIndex = Trace.ReadBits(indexBits);
							offsetX = tableReader.Open(tables.OffsetTable).Next();
							offsetY = tableReader.Open(tables.OffsetTable).Next();
							Trace.Align();
							entropyReader.Flush();
						}
						else
						{
							referenceIndex = (int)entropyReader.Read((long)indexBits, entropyReader.DefaultContext());
							offsetX = entropyReader.Lookup(entropyReader.OffsetXTable()).Next();
							offsetY = entropyReader.Lookup(entropyReader.OffsetYTable()).Next();
						}
						// referenceIndex may name an inherited block or a new block decoded
						// earlier in this call.
						DataBlock reference = blocks[referenceIndex];
						DataBlock block = new DataBlock(width, totalHeight, entropyReader, tableReader, sampleSink);
						block.Configure(verticalIndex, false, reference, offsetX, offsetY, secondaryCodes, secondaryLengths);
						blocks[baseCount + position] = block;
					}
				}
				position++;
			}

			// After each group, table mode without refinement fills one collective block, rowWidth
			// wide and totalHeight tall, and slices it.
			if (useTables && refineFlag == 0)
			{
				int fillMode = tableReader.Open(fillTable).Next();
				Trace.Align();
				DataBlock collective = new DataBlock(rowWidth, totalHeight, entropyReader, tableReader, sampleSink);
				// A nonzero fillMode goes to Configure. A zero value means the bitmap follows as
				// uncompressed bytes.
				if (fillMode != 0)
				{
					collective.Configure(true, 0, false, false, (DataBlock)null, (short[])null, (short[])null, fillMode);
				}
				else
				{
					int tailBits = rowWidth % 8;
					int bytesPerRow = (int)Math.Ceiling(rowWidth / 8d);
					// Each row takes (rowWidth + 7) >> 3 bytes, which is the same as bytesPerRow.
					// Bits are read most significant first.
					short[] raw = new short[totalHeight * (rowWidth + 7 >> 3)];
					Trace.Read(raw);
					short[][] rows = matrixFactory.Create(totalHeight, bytesPerRow);

					int rawIndex = 0;
					for (int row = 0; row < totalHeight; row++)
					{
						for (int column = 0; column < bytesPerRow; column++)
						{
							rows[row][column] = raw[rawIndex];
							rawIndex++;
						}
					}

					int pixelRow = 0;
					int pixelColumn = 0;
					for (int row = 0; row < totalHeight; row++)
					{
						for (int column = 0; column < bytesPerRow; column++)
						{
							short value = rows[row][column];
							if (column != bytesPerRow - 1)
							{
								for (int bit = 7; bit >= 0; bit--)
								{
									short bitMask = (short)(1 << bit);
									collective.Configure(pixelColumn, pixelRow, (value & bitMask) >> bit);
									pixelColumn++;
								}
							}
							else
							{
								// The last byte of a row stops at tailBits. It then starts the
								// next pixel row at column 0.
								for (int bit = 7; bit >= tailBits; bit--)
								{
									short bitMask = (short)(1 << bit);
									collective.Configure(pixelColumn, pixelRow, (value & bitMask) >> bit);
									pixelColumn++;
								}
								pixelRow++;
								pixelColumn = 0;
							}
						}
					}
				}

				int offset = 0;
				// Each block of the group becomes a slice at the running offset. For example,
				// widths 4 and 6 give slices at offsets 0 and 4.
				for (; groupStart < position; groupStart++)
				{
					blocks[baseCount + groupStart] = collective.Configure(offset, 0, widths[groupStart], totalHeight);
					offset += widths[groupStart];
				}
			}
		}

		// Select the exported blocks.
		tiles = new DataBlock[columnCount];
		int tileIndex = 0;
		bool exported = false;
		position = 0;
		// Run lengths alternate between skip and copy, beginning with skip, over all blocks. For
		// example, runs 2 then 3 skip two blocks and copy the next three into tiles.
		while (position < baseCount + rowCount)
		{
			int runLength = useTables
				? tableReader.Open(tables.FlagTable).Next()
				: entropyReader.Lookup(entropyReader.RunTable()).Next();
			if (exported)
			{
				for (int run = 0; run < runLength; run++)
				{
					tiles[tileIndex++] = blocks[position++];
				}
			}
			else
			{
				position += runLength;
			}
			exported = !exported;
		}

		int advanceFlag = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeName("", nameKey));
		// The reference chains advance only in entropy mode when the flag equals 1. verticalRef
		// also advances only when refinement was used.
		if (!useTables && advanceFlag == 1)
		{
			horizontalRef = horizontalRef.Next();
			if (refineFlag == 1)
			{
				verticalRef = verticalRef.Next();
			}
		}

		// Leaves Trace aligned for whatever reads after this segment.
		Trace.Align();
	}

	/// <summary>
	/// Returns the array itself, not a copy. It is null until Decode has run.
	/// </summary>
	public DataBlock[] GetTiles()
	{
		return this.tiles;
	}
}

/*
 * Decodes one dictionary segment into symbol bitmaps and keeps the exported ones for later
 * segments. ReadHeader runs first and loads the flag word, the template offsets and the exported
 * and new symbol counts. DecodeTiles then gathers the exported symbols of each referred
 * dictionary. It decodes the new symbols one height class at a time with either the arithmetic or
 * the Huffman decoder, then reads alternating skip and export runs over the combined list. A later
 * dictionary reads this one's blockCount, tiles and statistics fields directly, so those fields
 * are the state shared between instances.
 */
using System;
using LanvoDex.Actions;

// Decodes a symbol dictionary segment and keeps the exported symbol bitmaps
internal partial class TileDecoder : ByteCodeReader
{
	/// <summary>
	/// Number of symbols this dictionary exports, set by ReadHeader; a dictionary that refers to
	/// this one adds it to its imported count and copies that many entries of tiles.
	/// </summary>
	internal int BlockCount {
		get { return blockCount; }
		set { blockCount = value; }
	}

	/// <summary>
	/// The template arrays are sized for the four and two offset pairs that ReadHeader can fill.
	/// </summary>
	public TileDecoder(DecodeContext context) : base(context) {
		flags = new FlagReader();
		tables = new SegmentTable();
		byteConverter = new ChecksumProvider();
		gridAllocator = new GridAllocator();
		templateX = new short[4];
		templateY = new short[4];
		refinementTemplateX = new short[2];
		refinementTemplateY = new short[2];
	}

	public override void DecodeTiles() {
		const int key = 7;
		int i;

		// The header must be read before anything below, because the counts and the template
		// offsets used later come from it.
		ReadHeader();

		int referredCount = segmentHeader.GetReferredCount();
		int[] referredSegments = segmentHeader.GetReferredSegments();

		// count the symbols imported from referred dictionaries
		int importedCount = 0;
		// Only referred segments of type 0 count, and each adds its exported count rather than its
		// total, since only exported symbols are kept in tiles.
		for (int e = 0; e < referredCount; e++) {
			ByteCodeReader segment = reader.GetSegment(referredSegments[e]);
			if (segment.segmentHeader.GetSegmentType() == 0)
				importedCount += ((TileDecoder)segment).blockCount;
		}

		// The last test keeps importedCount + newCount from overflowing int.
		if (newCount < 0 || blockCount < 0 || newCount > int.MaxValue - importedCount)
			throw new InvalidOperationException("Invalid symbol dictionary symbol count");

		int totalCount = importedCount + newCount;
		if (blockCount > totalCount)
			throw new InvalidOperationException("Invalid symbol dictionary export count");
		// codeLength is the bit width of a symbol ID, the smallest n with 2^n >= totalCount: for 5
		// symbols i goes 1, 2, 4, 8, giving 3; for 0 or 1 symbols it stays 0.
		int codeLength = 0;
		for (i = 1; i < totalCount; i <<= 1)
			codeLength++;

		// all holds the imported symbols first, in referral order, then the new ones at
		// importedCount + their index; refinement references and text-region codes index into it.
		Canvas2[] all = new Canvas2[totalCount];
		int count = 0;
		// Ends as the last referred dictionary, whose statistics are reused below when the
		// context-used flag is set.
		TileDecoder lastDictionary = null;
		for (i = 0; i < referredCount; i++) {
			ByteCodeReader segment = reader.GetSegment(referredSegments[i]);
			if (segment.segmentHeader.GetSegmentType() == 0) {
				lastDictionary = (TileDecoder)segment;
				for (int p = 0; p < lastDictionary.blockCount; p++)
					all[count++] = lastDictionary.tiles[p];
			}
		}

		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] sizeTable = null;
		int[][] aggregateTable = null;
		bool useHuffman = flags.GetFlagValue(PdfNamedAction.DecodeString("", key)) != 0;
		int heightSelection = flags.GetFlagValue(PdfNamedAction.DecodeString("", key));
		int widthSelection = flags.GetFlagValue(PdfNamedAction.DecodeString("", key));
		int sizeSelection = flags.GetFlagValue(PdfNamedAction.DecodeString("", key));
		int aggregateSelection = flags.GetFlagValue(PdfNamedAction.DecodeString("", key));

		// Table selection matters only in Huffman mode; the arithmetic path uses the decoder's own
		// contexts instead.
		if (useHuffman) {
			if (heightSelection == 0)
				heightTable = tables.TableB4;
			else if (heightSelection == 1)
				heightTable = tables.TableB5;

			if (widthSelection == 0)
				widthTable = tables.TableB2;
			else if (widthSelection == 1)
				widthTable = tables.TableB3;

			if (sizeSelection == 0)
				sizeTable = tables.TableB1;

			if (aggregateSelection == 0)
				aggregateTable = tables.TableB1;
		}

		int contextUsed = flags.GetFlagValue(PdfNamedAction.DecodeString("", key));
		int genericTemplate = flags.GetFlagValue(PdfNamedAction.DecodeString("", key));

		// In arithmetic mode the generic statistics are reset, either seeded from the previous
		// dictionary or fresh, and the decoder must be started before any integer is read.
		if (!useHuffman) {
			if (contextUsed != 0 && lastDictionary != null)
				arithmeticDecoder.ResetGenericStats(genericTemplate, lastDictionary.genericStats);
			else
				arithmeticDecoder.ResetGenericStats(genericTemplate, null);
			arithmeticDecoder.SetIdCodeLength(codeLength);
			arithmeticDecoder.Start();
		}

		int refinementAggregate = flags.GetFlagValue(PdfNamedAction.DecodeString("", key));
		int refinementTemplate = flags.GetFlagValue(PdfNamedAction.DecodeString("", key));

		// Refinement statistics are needed only when symbols can be refinements or aggregates.
		if (refinementAggregate != 0) {
			if (contextUsed != 0 && lastDictionary != null)
				arithmeticDecoder.ResetRefinementStats(refinementTemplate, lastDictionary.refinementStats);
			else
				arithmeticDecoder.ResetRefinementStats(refinementTemplate, null);
		}

		// widths is filled only in Huffman mode without refinement, where a whole class shares one
		// collective bitmap and each symbol is cut out of it afterwards.
		int[] widths = new int[newCount];
		int height = 0;
		i = 0;

		// decode the new symbols, one height class at a time
		while (i < newCount) {
			int heightDelta;
			if (!useHuffman)
				heightDelta = arithmeticDecoder.DecodeInteger(arithmeticDecoder.HeightContext()).IntValue();
			else
				heightDelta = huffmanDecoder.Decode(heightTable).IntValue();

			// Heights are delta-coded across classes: deltas 5 then 2 give classes of height 5 and
			// 7, and a negative running height is rejected.
			height += heightDelta;
			if (height < 0)
				throw new InvalidOperationException("Invalid symbol height");
			int width = 0;
			int classWidth = 0;
			int classStart = i;

			while (true) {
				ByteReader result;
				if (!useHuffman)
					result = arithmeticDecoder.DecodeInteger(arithmeticDecoder.WidthContext());
				else
					result = huffmanDecoder.Decode(widthTable);

				// An invalid result marks the end of the current height class; widths inside a
				// class are delta-coded starting from 0.
				if (!result.IsValid())
					break;

				width += result.IntValue();

				// Checked only after the end marker, so a class may end exactly at newCount but
				// cannot add a symbol past it.
				if (i >= newCount)
					throw new InvalidOperationException("Invalid symbol dictionary symbol count");
				if (width < 0)
					throw new InvalidOperationException("Invalid symbol width");

				if (useHuffman && refinementAggregate == 0) {
					widths[i] = width;
					classWidth += width;
				} else if (refinementAggregate != 1) {
					Canvas2 generic = new Canvas2(width, height, arithmeticDecoder, huffmanDecoder, decodeSettings);
					generic.DecodeGeneric(false, genericTemplate, false, false, null, templateX, templateY, 0);
					all[importedCount + i] = generic;
				} else {
					int aggregateCount;
					if (!useHuffman)
						aggregateCount = arithmeticDecoder.DecodeInteger(arithmeticDecoder.AggregateCountContext()).IntValue();
					else
						aggregateCount = huffmanDecoder.Decode(aggregateTable).IntValue();

					// A count other than 1 composes the symbol from several earlier symbols
					// through DecodeText.
					if (aggregateCount != 1) {
						Canvas2 aggregate = new Canvas2(width, height, arithmeticDecoder, huffmanDecoder, decodeSettings);
						aggregate.DecodeText(useHuffman, true, aggregateCount, 0, importedCount + i, null, codeLength, all,
							0, 0, false, 1, 0,
							tables.TableB6, tables.TableB8, tables.TableB11,
							tables.TableB15, tables.TableB15, tables.TableB15, tables.TableB15,
							tables.TableB1, refinementTemplate, refinementTemplateX, refinementTemplateY, reader);
						all[importedCount + i] = aggregate;
					} else {
						// With exactly one instance, the symbol is a refinement of one earlier
						// symbol shifted by dx and dy.
						int referenceId;
						int dx;
						int dy;
						if (!useHuffman) {
							referenceId = (int)arithmeticDecoder.DecodeId(codeLength, arithmeticDecoder.IdContext());
							dx = arithmeticDecoder.DecodeInteger(arithmeticDecoder.RefinementDxContext()).IntValue();
							dy = arithmeticDecoder.DecodeInteger(arithmeticDecoder.RefinementDyContext()).IntValue();
						} else {
							referenceId = reader.ReadBits(codeLength);
							dx = huffmanDecoder.Decode(tables.TableB15).IntValue();
							dy = huffmanDecoder.Decode(tables.TableB15).IntValue();
							// The refinement bitmap is decoded by the arithmetic decoder even in
							// Huffman mode, so the reader is byte-aligned and that decoder is
							// restarted there.
							reader.AlignToByte();
							arithmeticDecoder.Start();
						}

						// The reference must already be decoded, either as an imported symbol or
						// as a new one before index i.
						if (referenceId < 0 || referenceId >= importedCount + i)
							throw new InvalidOperationException("Invalid refinement symbol reference");
						Canvas2 reference = all[referenceId];
						Canvas2 refined = new Canvas2(width, height, arithmeticDecoder, huffmanDecoder, decodeSettings);
						refined.DecodeRefinement(refinementTemplate, false, reference, dx, dy, refinementTemplateX, refinementTemplateY);
						all[importedCount + i] = refined;
					}
				}

				i++;
			}

			// In Huffman mode without refinement, the class is one bitmap classWidth wide;
			// bitmapSize 0 means raw bytes follow, and any other value is the encoded length
			// handed to DecodeGeneric.
			if (useHuffman && refinementAggregate == 0) {
				int bitmapSize = huffmanDecoder.Decode(sizeTable).IntValue();
				reader.AlignToByte();
				Canvas2 collective = new Canvas2(classWidth, height, arithmeticDecoder, huffmanDecoder, decodeSettings);

				if (bitmapSize != 0) {
					collective.DecodeGeneric(true, 0, false, false, null, null, null, bitmapSize);
				} else {
					// the collective bitmap is stored uncompressed
					int lastBits = classWidth % 8;
					// Each row occupies whole bytes: a class 16 pixels wide gives bytesPerRow 2
					// and size height * 2.
					int bytesPerRow = (int)Math.Ceiling(classWidth / 8d);
					int size = height * (classWidth + 7 >> 3);
					short[] data = new short[size];
					reader.ReadBytes(data);

					short[][] rows = gridAllocator.Allocate(height, bytesPerRow);
					int index = 0;
					for (int row = 0; row < height; row++) {
						for (int col = 0; col < bytesPerRow; col++) {
							rows[row][col] = data[index];
							index++;
						}
					}

					int pixelY = 0;
					int pixelX = 0;
					// Pixels are unpacked most significant bit first; after a row's last byte,
					// pixelX resets and pixelY advances to the next row.
					for (int row = 0; row < height; row++) {
						for (int col = 0; col < bytesPerRow; col++) {
							if (col != bytesPerRow - 1) {
								short value = rows[row][col];
								for (int bit = 7; bit >= 0; bit--) {
									short mask = (short)(1 << bit);
									collective.SetPixel(pixelX, pixelY, (value & mask) >> bit);
									pixelX++;
								}
							} else {
								short value = rows[row][col];
								for (int bit = 7; bit >= lastBits; bit--) {
									short mask = (short)(1 << bit);
									collective.SetPixel(pixelX, pixelY, (value & mask) >> bit);
									pixelX++;
								}
								pixelY++;
								pixelX = 0;
							}
						}
					}
				}

				// Symbols are cut left to right from the collective bitmap: widths 3 and 5 give
				// crops at x 0 and x 3.
				int offset = 0;
				for (int ch = classStart; ch < i; ch++) {
					all[importedCount + ch] = collective.Crop(offset, 0, widths[ch], height);
					offset += widths[ch];
				}
			}
		}

		// pick the exported symbols from alternating runs
		tiles = new Canvas2[blockCount];
		int exported = 0;
		i = 0;
		bool exporting = false;
		while (i < totalCount) {
			int run;
			if (!useHuffman)
				run = arithmeticDecoder.DecodeInteger(arithmeticDecoder.ExportContext()).IntValue();
			else
				run = huffmanDecoder.Decode(tables.TableB1).IntValue();

			// A run must fit in the symbols still left, and an export run must also fit in the
			// export slots left; a zero run only flips the mode.
			if (run < 0 || run > totalCount - i)
				throw new InvalidOperationException("Invalid symbol export run");
			if (exporting && run > blockCount - exported)
				throw new InvalidOperationException("Invalid symbol export run");

			if (!exporting) {
				i += run;
			} else {
				for (int k = 0; k < run; k++)
					tiles[exported++] = all[i++];
			}

			exporting = !exporting;
		}

		// When statistics are retained, the fields are replaced by their copies, and a later
		// dictionary with the context-used flag set receives these through lastDictionary.
		int contextRetained = flags.GetFlagValue(PdfNamedAction.DecodeString("", key));
		if (!useHuffman && contextRetained == 1) {
			genericStats = genericStats.Copy();
			if (refinementAggregate == 1)
				refinementStats = refinementStats.Copy();
		}

		// Leaves the reader on a byte boundary for the next segment.
		reader.AlignToByte();
	}

	/// <summary>
	/// Reads the 2-byte flag word, then whatever template offsets the flags call for, then the
	/// 4-byte exported and new symbol counts, in that order.
	/// </summary>
	private void ReadHeader() {
		const int key = 6;

		short[] flagBytes = new short[2];
		reader.ReadBytes(flagBytes);
		int flagValue = byteConverter.ToInt16(flagBytes);
		flags.setFlags(flagValue);

		int huffman = flags.GetFlagValue(PdfNamedAction.DecodeString("", key));
		int template = flags.GetFlagValue(PdfNamedAction.DecodeString("", key));

		// Offsets are present only in arithmetic mode: template 0 takes four (x, y) pairs, and any
		// other template takes one pair.
		if (huffman == 0) {
			if (template == 0) {
				templateX[0] = ReadSignedByte();
				templateY[0] = ReadSignedByte();
				templateX[1] = ReadSignedByte();
				templateY[1] = ReadSignedByte();
				templateX[2] = ReadSignedByte();
				templateY[2] = ReadSignedByte();
				templateX[3] = ReadSignedByte();
				templateY[3] = ReadSignedByte();
			} else {
				templateX[0] = ReadSignedByte();
				templateY[0] = ReadSignedByte();
			}
		}

		int refinement = flags.GetFlagValue(PdfNamedAction.DecodeString("", key));
		int refinementTemplate = flags.GetFlagValue(PdfNamedAction.DecodeString("", key));

		// The two refinement offset pairs are present only when refinement is on and its template
		// is 0.
		if (refinement != 0 && refinementTemplate == 0) {
			refinementTemplateX[0] = ReadSignedByte();
			refinementTemplateY[0] = ReadSignedByte();
			refinementTemplateX[1] = ReadSignedByte();
			refinementTemplateY[1] = ReadSignedByte();
		}

		short[] exportedBytes = new short[4];
		reader.ReadBytes(exportedBytes);
		blockCount = byteConverter.ToInt32(exportedBytes);

		short[] newBytes = new short[4];
		reader.ReadBytes(newBytes);
		newCount = byteConverter.ToInt32(newBytes);
	}

	/// <summary>
	/// Exported symbols in export order, as filled by DecodeTiles; other dictionaries read the
	/// tiles field directly instead.
	/// </summary>
	public Canvas2[] GetTiles() {
		return tiles;
	}
}

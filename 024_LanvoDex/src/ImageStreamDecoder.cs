/*
 * Decodes a symbol dictionary segment into BlockTile bitmaps, combining the tiles exported by
 * referred dictionaries with newly decoded ones and then choosing which of them to export.
 * DecodeImage first calls ReadHeader, which loads the flags into qcj, fills the template
 * coordinate pairs and reads the exported count (qcg) and new count (qch). It then gathers the
 * imported tiles and decodes the new symbols one height class at a time, through ktw with tables
 * when the Huffman flag is set and through ktx otherwise. Finally it reads alternating skip and
 * export runs into qci. Later dictionaries read this one's qcg, qci, qck and qcl, so its
 * DecodeImage has to finish before theirs runs.
 */
using System;
using System.IO;

internal partial class ImageStreamDecoder : ItemRecord
{
	/// <summary>
	/// The exported symbol count, which ReadHeader sets; DecodeImage sizes qci from it, so setting
	/// it between those two calls changes the export array length.
	/// </summary>
	internal int BlockCount
	{
		get
		{
			return qcg;
		}
		set
		{
			qcg = value;
		}
	}

	/// <summary>
	/// qcp/qcq get four entries and qcr/qcs two, the most that ReadHeader ever writes into them.
	/// </summary>
	public ImageStreamDecoder(ExecutionContext context)
		: base(context)
	{
		qcj = new spr4611();
		qcm = new RowTable();
		qcn = new BitEncoder();
		qco = new GridBuilder();
		qcp = new short[4];
		qcq = new short[4];
		qcr = new short[2];
		qcs = new short[2];
	}

	public override void DecodeImage()
	{
		const int flagKey = 10;
		int[][] heightTable = null, widthTable = null, sizeTable = null, aggregateTable = null;

		// This must run first, because every later flag read, count and template pair depends on
		// it.
		ReadHeader();

		int importedCount = 0;
		// First pass: totals the exported counts of the referred segments whose ktv.nij() is 0, so
		// the symbol array can be sized before any tiles are copied.
		int referredCount = ktv.nil();
		int[] referredIds = ktv.nim();
		for (int e = 0; e < referredCount; e++)
		{
			ItemRecord referred = ktz.aphw(referredIds[e]);
			if (referred.ktv.nij() == 0)
			{
				importedCount += ((ImageStreamDecoder)referred).qcg;
			}
		}

		// The sum is widened to long so that an int overflow cannot hide a bad count, and the
		// export count may not exceed the imported plus new symbols.
		if ((long)importedCount + qch > int.MaxValue || qcg > importedCount + qch)
		{
			throw new InvalidDataException("Invalid symbol dictionary symbol count.");
		}

		int codeLength = 0;
		int index;
		// Finds the bits needed to index every symbol, the smallest n with 2^n ≥ total; 5 symbols
		// gives 1, 2, 4, 8 and so codeLength 3, and a total of 0 or 1 gives 0.
		for (index = 1; index < importedCount + qch; index <<= 1)
		{
			codeLength++;
		}

		BlockTile[] symbols = new BlockTile[importedCount + qch];
		int symbolIndex = 0;
		ImageStreamDecoder lastDictionary = null;
		// Second pass: imported tiles take the front of the array in referred order, and
		// lastDictionary ends as the last such segment, whose contexts may be reused below.
		for (index = 0; index < referredCount; index++)
		{
			ItemRecord referred = ktz.aphw(referredIds[index]);
			if (referred.ktv.nij() == 0)
			{
				lastDictionary = (ImageStreamDecoder)referred;
				for (int p = 0; p < lastDictionary.qcg; p++)
				{
					symbols[symbolIndex++] = lastDictionary.qci[p];
				}
			}
		}

		bool useHuffman = qcj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) != 0;
		int heightSelector = qcj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
		int widthSelector = qcj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
		int sizeSelector = qcj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
		int aggregateSelector = qcj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));

		// Only selectors 0 and 1 map a height or width table, and only 0 maps a size or aggregate
		// table; any other value leaves that table null.
		if (useHuffman)
		{
			if (heightSelector == 0)
			{
				heightTable = qcm.ahwk;
			}
			else if (heightSelector == 1)
			{
				heightTable = qcm.ahwl;
			}

			if (widthSelector == 0)
			{
				widthTable = qcm.ahwi;
			}
			else if (widthSelector == 1)
			{
				widthTable = qcm.ahwj;
			}

			if (sizeSelector == 0)
			{
				sizeTable = qcm.ahwh;
			}

			if (aggregateSelector == 0)
			{
				aggregateTable = qcm.ahwh;
			}
		}

		int contextUsed = qcj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
		int template = qcj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
		if (!useHuffman)
		{
			// On the arithmetic path the coding state is set up, optionally from the previous
			// dictionary's retained qck, before any symbol is decoded.
			if (contextUsed != 0 && lastDictionary != null)
			{
				ktx.abvg(template, lastDictionary.qck);
			}
			else
			{
				ktx.abvg(template, (RenderTarget)null);
			}
			ktx.abvg(codeLength);
			ktx.abvh();
		}

		int refineAggregate = qcj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
		int refinementTemplate = qcj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
		if (refineAggregate != 0)
		{
			if (contextUsed != 0 && lastDictionary != null)
			{
				ktx.abut(refinementTemplate, lastDictionary.qcl);
			}
			else
			{
				ktx.abut(refinementTemplate, (RenderTarget)null);
			}
		}

		int[] symbolWidths = new int[qch];
		int classHeight = 0;
		index = 0;
		// Each outer pass is one height class: a height delta moves classHeight, then width deltas
		// follow until the decoder's abvq() returns false.
		while (index < qch)
		{
			int heightDelta;
			if (useHuffman)
			{
				heightDelta = ktw.ahww(heightTable).abvp();
			}
			else
			{
				heightDelta = ktx.abut(ktx.abus()).abvp();
			}
			classHeight += heightDelta;

			int symbolWidth = 0;
			int totalWidth = 0;
			int firstInClass = index;
			while (true)
			{
				spr3017 widthDecoder;
				if (useHuffman)
				{
					widthDecoder = ktw.ahww(widthTable);
				}
				else
				{
					widthDecoder = ktx.abut(ktx.abut());
				}
				if (!widthDecoder.abvq())
				{
					break;
				}

				// A width after all qch new symbols have been read means the stream declares more
				// symbols than the header.
				if (index >= qch)
				{
					throw new InvalidDataException("Invalid symbol dictionary symbol count.");
				}

				int widthDelta = widthDecoder.abvp();
				symbolWidth += widthDelta;

				// Huffman without refinement only records widths here; the whole class's bitmap is
				// read after the loop and then split.
				if (useHuffman && refineAggregate == 0)
				{
					symbolWidths[index] = symbolWidth;
					totalWidth += symbolWidth;
				}
				else if (refineAggregate != 1)
				{
					BlockTile generic = new BlockTile(symbolWidth, classHeight, ktx, ktw, kty);
					generic.anon(false, template, false, false, (BlockTile)null, qcp, qcq, 0);
					symbols[importedCount + index] = generic;
				}
				else
				{
					int instanceCount;
					if (useHuffman)
					{
						instanceCount = ktw.ahww(aggregateTable).abvp();
					}
					else
					{
						instanceCount = ktx.abut(ktx.abuv()).abvp();
					}

					// A count other than 1 decodes an aggregate built from several existing
					// symbols; exactly 1 refines a single reference symbol shifted by refDx and
					// refDy.
					if (instanceCount != 1)
					{
						BlockTile aggregate = new BlockTile(symbolWidth, classHeight, ktx, ktw, kty);
						aggregate.anon(useHuffman, true, instanceCount, 0, importedCount + index, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, qcm.ahwm, qcm.ahwo, qcm.ahwr, qcm.ahwv, qcm.ahwv, qcm.ahwv, qcm.ahwv, qcm.ahwh, refinementTemplate, qcr, qcs, ktz);
						symbols[importedCount + index] = aggregate;
					}
					else
					{
						int referenceId;
						int refDx;
						int refDy;
						if (useHuffman)
						{
							referenceId = ktz.aphv(codeLength);
							refDx = ktw.ahww(qcm.ahwv).abvp();
							refDy = ktw.ahww(qcm.ahwv).abvp();
							ktz.aphu();
							ktx.abvh();
						}
						else
						{
							referenceId = (int)ktx.abvg((long)codeLength, ktx.abvf());
							refDx = ktx.abut(ktx.abva()).abvp();
							refDy = ktx.abut(ktx.abvb()).abvp();
						}

						// A reference may only point at a symbol already filled in, imported or
						// decoded earlier in this dictionary.
						if (referenceId < 0 || referenceId >= importedCount + index)
						{
							throw new InvalidDataException("Invalid symbol dictionary reference.");
						}
						BlockTile reference = symbols[referenceId];
						BlockTile refined = new BlockTile(symbolWidth, classHeight, ktx, ktw, kty);
						refined.anon(refinementTemplate, false, reference, refDx, refDy, qcr, qcs);
						symbols[importedCount + index] = refined;
					}
				}
				index++;
			}

			if (useHuffman && refineAggregate == 0)
			{
				int bitmapSize = ktw.ahww(sizeTable).abvp();
				ktz.aphu();
				BlockTile collective = new BlockTile(totalWidth, classHeight, ktx, ktw, kty);
				// A nonzero size means a coded collective bitmap; zero means uncompressed rows
				// follow, each padded to whole bytes.
				if (bitmapSize != 0)
				{
					collective.anon(true, 0, false, false, (BlockTile)null, (short[])null, (short[])null, bitmapSize);
				}
				else
				{
					int lastBit = totalWidth % 8;
					// For totalWidth 10 and classHeight 3, rowBytes is 2 and byteCount is 6.
					int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
					int byteCount = classHeight * (totalWidth + 7 >> 3);
					short[] raw = new short[byteCount];
					ktz.aphs(raw);
					short[][] rows = qco.qce(classHeight, rowBytes);
					int rawIndex = 0;
					for (int row = 0; row < classHeight; row++)
					{
						for (int column = 0; column < rowBytes; column++)
						{
							rows[row][column] = raw[rawIndex];
							rawIndex++;
						}
					}

					int x = 0;
					int y = 0;
					for (int row = 0; row < classHeight; row++)
					{
						for (int column = 0; column < rowBytes; column++)
						{
							short pixels = rows[row][column];
							bool lastColumn = column == rowBytes - 1;
							int lowestBit = lastColumn ? lastBit : 0;
							for (int bit = 7; bit >= lowestBit; bit--)
							{
								short mask = (short)(1 << bit);
								int pixel = (pixels & mask) >> bit;
								collective.anon(x, y, pixel);
								x++;
							}
							if (lastColumn)
							{
								y++;
								x = 0;
							}
						}
					}
				}

				// Cuts the collective bitmap into symbols side by side; widths 3 and 5 give
				// offsets 0 and 3.
				int offset = 0;
				for (int k = firstInClass; k < index; k++)
				{
					symbols[importedCount + k] = collective.anon(offset, 0, symbolWidths[k], classHeight);
					offset += symbolWidths[k];
				}
			}
		}

		qci = new BlockTile[qcg];
		int exportIndex = 0;
		bool exportFlag = false;
		index = 0;
		// Runs alternate, starting with a skip: over 5 symbols, runs 2 and 3 skip symbols 0 and 1
		// and export symbols 2 to 4.
		while (index < importedCount + qch)
		{
			int runLength;
			if (useHuffman)
			{
				runLength = ktw.ahww(qcm.ahwh).abvp();
			}
			else
			{
				runLength = ktx.abut(ktx.abuu()).abvp();
			}

			// A run may not pass the end of the symbols, and an export run may not overflow the
			// qcg slots of qci.
			if (runLength < 0 || runLength > importedCount + qch - index || (exportFlag && runLength > qcg - exportIndex))
			{
				throw new InvalidDataException("Invalid symbol dictionary export run.");
			}

			if (exportFlag)
			{
				for (int n = 0; n < runLength; n++)
				{
					qci[exportIndex++] = symbols[index++];
				}
			}
			else
			{
				index += runLength;
			}
			exportFlag = !exportFlag;
		}

		int contextRetained = qcj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
		// When contexts are kept, qck (and qcl if refinement was used) is replaced with abvm()'s
		// result, for a later dictionary to pick up.
		if (!useHuffman && contextRetained == 1)
		{
			qck = qck.abvm();
			if (refineAggregate == 1)
			{
				qcl = qcl.abvm();
			}
		}
		ktz.aphu();
	}

	private void ReadHeader()
	{
		const int flagKey = 17;

		// Two header entries give the flag word, which qcn.qdz combines and qcj then stores for
		// every GetFlagValue call after it.
		short[] flagBytes = new short[2];
		ktz.aphs(flagBytes);
		int flags = qcn.qdz(flagBytes);
		qcj.setFlags(flags);

		int huffman = qcj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
		int template = qcj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
		// Template pairs exist only on the arithmetic path: a nonzero template reads one pair, and
		// template 0 reads four.
		if (huffman == 0)
		{
			if (template != 0)
			{
				qcp[0] = kuc();
				qcq[0] = kuc();
			}
			else
			{
				qcp[0] = kuc();
				qcq[0] = kuc();
				qcp[1] = kuc();
				qcq[1] = kuc();
				qcp[2] = kuc();
				qcq[2] = kuc();
				qcp[3] = kuc();
				qcq[3] = kuc();
			}
		}

		int refineAggregate = qcj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
		int refinementTemplate = qcj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
		// Refinement pairs are read only when refinement is on and its template is 0.
		if (refineAggregate != 0 && refinementTemplate == 0)
		{
			qcr[0] = kuc();
			qcs[0] = kuc();
			qcr[1] = kuc();
			qcs[1] = kuc();
		}

		short[] exportedBytes = new short[4];
		ktz.aphs(exportedBytes);
		qcg = qcn.qdy(exportedBytes);

		short[] newBytes = new short[4];
		ktz.aphs(newBytes);
		qch = qcn.qdy(newBytes);

		// Each count is read from four entries through qdy, and a negative result rejects the
		// segment before any array is sized from it.
		if (qcg < 0 || qch < 0)
		{
			throw new InvalidDataException("Invalid symbol dictionary symbol count.");
		}
	}

	/// <summary>
	/// Returns the array the export pass filled, itself rather than a copy.
	/// </summary>
	public BlockTile[] GetTiles()
	{
		return qci;
	}
}

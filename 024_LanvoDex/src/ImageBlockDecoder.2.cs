/*
 * Decodes a symbol dictionary: ReadHeader reads a flag word, template pixel pairs and the exported
 * and new symbol counts. Decode then gathers the symbols exported by earlier dictionaries it
 * refers to and decodes the new symbols one height class at a time. Last, it copies the exported
 * subset into rfu, which GetTiles returns. Each new symbol comes from table-driven reads through
 * gco or from context reads through gcp: built directly, refined or aggregated from earlier
 * symbols, or cut from one collective bitmap per height class. Referred dictionaries must already
 * be decoded, since their rfs, rfu, rfw and rfx are read here.
 */
using System;
using System.IO;


internal partial class ImageBlockDecoder : DecoderBase
{
	/// <summary>
	/// Accessor for rfs, the number of symbols this dictionary exports, as set by ReadHeader.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetCount()
	{
		return rfs;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCount(int count)
	{
		rfs = count;
	}

	/// <summary>
	/// The pixel arrays are sized for the most pairs ReadHeader can fill: four primary and two
	/// secondary.
	/// </summary>
	public ImageBlockDecoder(DecoderContext context) : base(context)
	{
		flagReader = new FlagReader();
		tables = new SourceTables();
		bitUnpacker = new BitUnpacker();
		gridAllocator = new GridAllocator();
		primaryValues = new short[4];
		primaryMasks = new short[4];
		secondaryValues = new short[2];
		secondaryMasks = new short[2];
	}

	public override void Decode()
	{
		int stringKey = 3;
		// ReadHeader must run first: it loads the flags read below through flagReader and sets rfs
		// and rft, which size every array here.
		ReadHeader();
		int inputCount = 0;
		// Only referred segments whose type is 0 contribute; their exported counts add up to
		// inputCount.
		int referredCount = gcn.sob();
		int[] referredSegments = gcn.soc();
		for (int index = 0; index < referredCount; index++)
		{
			DecoderBase referred = gcr.aegx(referredSegments[index]);
			int segmentType = referred.gcn.snz();
			if (segmentType == 0)
			{
				inputCount += ((ImageBlockDecoder)referred).rfs;
			}
		}

		// The long cast stops inputCount + rft from overflowing, and the export count may not
		// exceed all symbols available, e.g. 10 inputs + 5 new allows at most 15 exports.
		if ((long)inputCount + rft > int.MaxValue || rfs > inputCount + rft)
		{
			throw new InvalidDataException("Invalid symbol dictionary data.");
		}

		// codeLength becomes the bit count needed to index every symbol: for 5 symbols, limit goes
		// 1, 2, 4, 8, giving 3; for 0 or 1 symbols it stays 0.
		int codeLength = 0;
		int limit = 1;
		while (limit < inputCount + rft)
		{
			codeLength++;
			limit <<= 1;
		}

		// Input symbols fill the front of this array in referral order, and new symbols go after
		// them at inputCount + decoded.
		CacheEntry[] symbols = new CacheEntry[inputCount + rft];
		int symbolIndex = 0;
		// Keeps the last referred dictionary, whose saved contexts can be reused below when
		// contextUsed is set.
		ImageBlockDecoder lastDictionary = null;
		for (int index = 0; index < referredCount; index++)
		{
			DecoderBase referred = gcr.aegx(referredSegments[index]);
			if (referred.gcn.snz() == 0)
			{
				lastDictionary = (ImageBlockDecoder)referred;
				for (int k = 0; k < lastDictionary.rfs; k++)
				{
					symbols[symbolIndex++] = lastDictionary.rfu[k];
				}
			}
		}

		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] bitmapSizeTable = null;
		int[][] aggregateTable = null;
		bool useHuffman = flagReader.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey)) != 0;
		int heightSelection = flagReader.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
		int widthSelection = flagReader.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
		int bitmapSizeSelection = flagReader.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
		int aggregateSelection = flagReader.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
		if (useHuffman)
		{
			if (heightSelection == 0)
			{
				heightTable = tables.vqq;
			}
			else if (heightSelection == 1)
			{
				heightTable = tables.vqr;
			}
			else
			{
				heightTable = null;
			}

			if (widthSelection == 0)
			{
				widthTable = tables.vqo;
			}
			else if (widthSelection == 1)
			{
				widthTable = tables.vqp;
			}
			else
			{
				widthTable = null;
			}

			if (bitmapSizeSelection == 0)
			{
				bitmapSizeTable = tables.vqn;
			}
			else
			{
				bitmapSizeTable = null;
			}

			if (aggregateSelection == 0)
			{
				aggregateTable = tables.vqn;
			}
			else
			{
				aggregateTable = null;
			}
		}

		int contextUsed = flagReader.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
		int template = flagReader.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
		// In context mode the decoder in gcp is set up with the generic template, either reusing
		// the last dictionary's retained state or starting fresh, and then with the symbol-index
		// code length.
		if (!useHuffman)
		{
			if (contextUsed != 0 && lastDictionary != null)
			{
				gcp.nru(template, lastDictionary.rfw);
			}
			else
			{
				gcp.nru(template, (PageWriter)null);
			}
			gcp.nru(codeLength);
			gcp.nrv();
		}

		int refinementAggregate = flagReader.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
		int refinementTemplate = flagReader.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
		if (refinementAggregate != 0)
		{
			if (contextUsed != 0 && lastDictionary != null)
			{
				gcp.nrh(refinementTemplate, lastDictionary.rfx);
			}
			else
			{
				gcp.nrh(refinementTemplate, (PageWriter)null);
			}
		}

		int[] widths = new int[rft];
		int symbolHeight = 0;
		int decoded = 0;
		// Each outer pass is one height class: the height delta adds to the running height, then
		// widths are read until the width read reports no value.
		while (decoded < rft)
		{
			int heightDelta;
			if (useHuffman)
			{
				heightDelta = gco.vrc(heightTable).nsd();
			}
			else
			{
				heightDelta = gcp.nrh(gcp.nrg()).nsd();
			}
			symbolHeight += heightDelta;
			int symbolWidth = 0;
			int totalWidth = 0;
			int firstInClass = decoded;

			while (true)
			{
				ContextEntry widthResult;
				if (useHuffman)
				{
					widthResult = gco.vrc(widthTable);
				}
				else
				{
					widthResult = gcp.nrh(gcp.nrh());
				}
				if (!widthResult.nse())
				{
					break;
				}
				// Widths are cumulative within a class, e.g. deltas 3 and 2 give widths 3 and 5.
				symbolWidth += widthResult.nsd();

				// Guards against a class that lists more symbols than the header's new count.
				if (decoded >= rft)
				{
					throw new InvalidDataException("Invalid symbol dictionary data.");
				}

				// Table mode without refinement only records widths here; the pixels come later
				// from one collective bitmap for the whole class.
				if (useHuffman && refinementAggregate == 0)
				{
					widths[decoded] = symbolWidth;
					totalWidth += symbolWidth;
				}
				else if (refinementAggregate != 1)
				{
					CacheEntry genericSymbol = new CacheEntry(symbolWidth, symbolHeight, gcp, gco, gcq);
					genericSymbol.zie(false, template, false, false, (CacheEntry)null, primaryValues, primaryMasks, 0);
					symbols[inputCount + decoded] = genericSymbol;
				}
				else
				{
					int instanceCount;
					if (useHuffman)
					{
						instanceCount = gco.vrc(aggregateTable).nsd();
					}
					else
					{
						instanceCount = gcp.nrh(gcp.nrj()).nsd();
					}

					// A count other than 1 decodes the symbol as an aggregate that may draw on any
					// earlier symbol; a count of 1 refines a single referenced symbol, shifted by
					// deltaX and deltaY.
					if (instanceCount != 1)
					{
						CacheEntry aggregateSymbol = new CacheEntry(symbolWidth, symbolHeight, gcp, gco, gcq);
						aggregateSymbol.zie(useHuffman, true, instanceCount, 0, inputCount + decoded, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, tables.vqs, tables.vqu, tables.vqx, tables.vrb, tables.vrb, tables.vrb, tables.vrb, tables.vqn, refinementTemplate, secondaryValues, secondaryMasks, gcr);
						symbols[inputCount + decoded] = aggregateSymbol;
					}
					else
					{
						int referenceId;
						int deltaX;
						int deltaY;
						if (useHuffman)
						{
							referenceId = gcr.aegw(codeLength);
							deltaX = gco.vrc(tables.vrb).nsd();
							deltaY = gco.vrc(tables.vrb).nsd();
							gcr.aegv();
							gcp.nrv();
						}
						else
						{
							referenceId = (int)gcp.nru((long)codeLength, gcp.nrt());
							deltaX = gcp.nrh(gcp.nro()).nsd();
							deltaY = gcp.nrh(gcp.nrp()).nsd();
						}
						// A reference may only point to an input symbol or a new symbol already
						// decoded, never to itself or later ones.
						if (referenceId < 0 || referenceId >= inputCount + decoded)
						{
							throw new InvalidDataException("Invalid symbol dictionary data.");
						}
						CacheEntry reference = symbols[referenceId];
						CacheEntry refinedSymbol = new CacheEntry(symbolWidth, symbolHeight, gcp, gco, gcq);
						refinedSymbol.zie(refinementTemplate, false, reference, deltaX, deltaY, secondaryValues, secondaryMasks);
						symbols[inputCount + decoded] = refinedSymbol;
					}
				}
				decoded++;
			}

			// After a table-mode class ends, a size of 0 means the collective bitmap is stored as
			// raw bytes; any other size means it is decoded from that many bytes.
			if (useHuffman && refinementAggregate == 0)
			{
				int bitmapSize = gco.vrc(bitmapSizeTable).nsd();
				gcr.aegv();
				CacheEntry collective = new CacheEntry(totalWidth, symbolHeight, gcp, gco, gcq);
				if (bitmapSize != 0)
				{
					collective.zie(true, 0, false, false, (CacheEntry)null, (short[])null, (short[])null, bitmapSize);
				}
				else
				{
					int padding = totalWidth % 8;
					int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
					// Rows are padded to whole bytes, e.g. totalWidth 10 and height 2 need 2 * 2 =
					// 4 bytes.
					int byteCount = symbolHeight * (totalWidth + 7 >> 3);
					short[] rawBytes = new short[byteCount];
					gcr.aegt(rawBytes);
					short[][] rows = gridAllocator.rfq(symbolHeight, bytesPerRow);
					int byteIndex = 0;
					for (int row = 0; row < symbolHeight; row++)
					{
						for (int column = 0; column < bytesPerRow; column++)
						{
							rows[row][column] = rawBytes[byteIndex];
							byteIndex++;
						}
					}

					int x = 0;
					int y = 0;
					// Bits are taken from the most significant end of each byte; after a row's
					// last byte x goes back to 0 and y moves down one row.
					for (int row = 0; row < symbolHeight; row++)
					{
						for (int column = 0; column < bytesPerRow; column++)
						{
							if (column == bytesPerRow - 1)
							{
								short lastByte = rows[row][column];
								for (int bit = 7; bit >= padding; bit--)
								{
									short mask = (short)(1 << bit);
									int value = (lastByte & mask) >> bit;
									collective.zie(x, y, value);
									x++;
								}
								y++;
								x = 0;
							}
							else
							{
								short currentByte = rows[row][column];
								for (int bit = 7; bit >= 0; bit--)
								{
									short mask = (short)(1 << bit);
									int value = (currentByte & mask) >> bit;
									collective.zie(x, y, value);
									x++;
								}
							}
						}
					}
				}

				// Each symbol of the class is cut from the collective bitmap side by side, e.g.
				// widths 3 and 5 start at offsets 0 and 3.
				int offset = 0;
				for (int k = firstInClass; k < decoded; k++)
				{
					symbols[inputCount + k] = collective.zie(offset, 0, widths[k], symbolHeight);
					offset += widths[k];
				}
			}
		}

		// The export flags are read as alternating run lengths over all symbols, starting with a
		// run that is skipped: for 5 symbols, runs 1, 3, 1 skip one, export three, skip one.
		rfu = new CacheEntry[rfs];
		int exportIndex = 0;
		int symbolPosition = 0;
		bool exporting = false;
		while (symbolPosition < inputCount + rft)
		{
			int runLength;
			if (useHuffman)
			{
				runLength = gco.vrc(tables.vqn).nsd();
			}
			else
			{
				runLength = gcp.nrh(gcp.nri()).nsd();
			}

			// Each run must fit in the symbols left and, when exporting, in the free export slots;
			// a zero run only flips the mode.
			if (runLength < 0 || runLength > inputCount + rft - symbolPosition)
			{
				throw new InvalidDataException("Invalid symbol dictionary data.");
			}

			if (exporting)
			{
				if (runLength > rfs - exportIndex)
				{
					throw new InvalidDataException("Invalid symbol dictionary data.");
				}
				for (int k = 0; k < runLength; k++)
				{
					rfu[exportIndex++] = symbols[symbolPosition++];
				}
			}
			else
			{
				symbolPosition += runLength;
			}
			exporting = !exporting;
		}

		int contextRetained = flagReader.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
		// Retained contexts are saved in rfw and rfx so that a later dictionary referring to this
		// one can reuse them when its contextUsed flag is set.
		if (!useHuffman && contextRetained == 1)
		{
			rfw = rfw.nsa();
			if (refinementAggregate == 1)
			{
				rfx = rfx.nsa();
			}
		}
		gcr.aegv();
	}

	private void ReadHeader()
	{
		int stringKey = 6;
		short[] flagBytes = new short[2];
		gcr.aegt(flagBytes);
		// The two flag bytes are unpacked into one flag word, and every later GetFlagValue call in
		// this class reads fields from it.
		int flags = bitUnpacker.uct(flagBytes);
		flagReader.setFlags(flags);
		int huffman = flagReader.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
		int template = flagReader.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
		// Template pixel pairs are read only in context mode: one pair for a non-zero template,
		// four pairs for template 0.
		if (huffman == 0)
		{
			if (template != 0)
			{
				primaryValues[0] = gcu();
				primaryMasks[0] = gcu();
			}
			else
			{
				primaryValues[0] = gcu();
				primaryMasks[0] = gcu();
				primaryValues[1] = gcu();
				primaryMasks[1] = gcu();
				primaryValues[2] = gcu();
				primaryMasks[2] = gcu();
				primaryValues[3] = gcu();
				primaryMasks[3] = gcu();
			}
		}

		int refinementAggregate = flagReader.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
		int refinementTemplate = flagReader.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
		// Two refinement pixel pairs are read only when refinement is on and the refinement
		// template is 0.
		if (refinementAggregate != 0 && refinementTemplate == 0)
		{
			secondaryValues[0] = gcu();
			secondaryMasks[0] = gcu();
			secondaryValues[1] = gcu();
			secondaryMasks[1] = gcu();
		}

		short[] exportedBytes = new short[4];
		gcr.aegt(exportedBytes);
		// rfs is set before the sign check, so it may already hold a negative value when the
		// exception is thrown.
		int exportedCount = bitUnpacker.ucs(exportedBytes);
		rfs = exportedCount;
		short[] newBytes = new short[4];
		gcr.aegt(newBytes);
		int newCount = bitUnpacker.ucs(newBytes);
		if (exportedCount < 0 || newCount < 0)
		{
			throw new InvalidDataException("Invalid symbol dictionary data.");
		}
		rft = newCount;
	}

	public CacheEntry[] GetTiles()
	{
		return rfu;
	}
}

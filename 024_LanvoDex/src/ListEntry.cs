/*
 * Decodes a dictionary of small bitmap symbols from a segment and keeps the ones it exports for
 * later segments to use. ReadHeader must run first: it loads the flag word, the template offset
 * pairs and the exported and new symbol counts. DecodeImage then gathers the symbols exported by
 * referred dictionaries of type 0, and decodes each new symbol as a generic bitmap, a refinement
 * of an earlier symbol, an aggregate, or a slice of one shared bitmap per height class. Finally it
 * reads alternating skip and export run lengths to fill tiles. A later dictionary that names this
 * one reuses its tiles, and may reuse its stored contexts.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class ListEntry : LoopInstructionBase
{
	/// <summary>
	/// Holds the exported symbol count from ReadHeader; other dictionaries add it to their input
	/// count and copy this many tiles.
	/// </summary>
	private int segmentCount;
	private int newSymbolCount;
	/// <summary>
	/// The symbols this dictionary exports, filled by the run-length pass at the end of
	/// DecodeImage.
	/// </summary>
	private ImageData[] tiles;
	private spr4616 flags;
	private ResultSink genericContext;
	private ResultSink refinementContext;
	private CodeTable codeTable;
	private BitReader bitReader;
	private TableBuilder tableBuilder;
	private short[] atX;
	/// <summary>
	/// Four offset pairs are read for template 0, and only the first pair for any other template.
	/// </summary>
	private short[] atY;
	private short[] refinementAtX;
	private short[] refinementAtY;

	internal int GetSegmentCount()
	{
		return this.segmentCount;
	}

	internal void SetSegmentCount(int count)
	{
		this.segmentCount = count;
	}

	public ListEntry(DecoderContext context) : base(context)
	{
		this.flags = new spr4616();
		this.codeTable = new CodeTable();
		this.bitReader = new BitReader();
		this.tableBuilder = new TableBuilder();
		this.atX = new short[4];
		this.atY = new short[4];
		this.refinementAtX = new short[2];
		this.refinementAtY = new short[2];
	}

	/// <summary>
	/// Input symbols fill the front of symbols in referred order, and new symbol i goes to
	/// inputSymbolCount + i, so refinements can point at any earlier entry.
	/// </summary>
	public override void DecodeImage()
	{
		int key = 3;
		int i;
		this.ReadHeader();
		IList tables = new ArrayList();
		int inputSymbolCount = 0;
		int referredCount = this.Limits.njb();
		int[] referredSegments = this.Limits.njc();
		for (int e = 0; e < referredCount; e++)
		{
			LoopInstructionBase segment = this.Diagnostics.apiv(referredSegments[e]);
			int segmentType = segment.Limits.niz();
			if (segmentType == 0)
			{
				inputSymbolCount += ((ListEntry)segment).segmentCount;
			}
			else if (segmentType == 53)
			{
				tables.Add(segment);
			}
		}

		long totalSymbolCount = (long)inputSymbolCount + this.newSymbolCount;
		// Rejects negative counts, a total above int.MaxValue, and exporting more symbols than
		// exist.
		if (inputSymbolCount < 0 || this.newSymbolCount < 0 || this.segmentCount < 0 || totalSymbolCount > int.MaxValue || this.segmentCount > totalSymbolCount)
		{
			throw new InvalidDataException("Invalid symbol dictionary segment.");
		}

		int codeLength = 0;
		// Finds the smallest codeLength with 2^codeLength >= total; for a total of 5, bound runs
		// 1, 2, 4, so codeLength is 3, and a total of 1 gives 0.
		for (long bound = 1; bound < totalSymbolCount; bound <<= 1)
		{
			codeLength++;
		}

		ImageData[] symbols = new ImageData[inputSymbolCount + this.newSymbolCount];
		int symbolIndex = 0;
		// Ends up as the last type-0 dictionary referred to; only its stored contexts can be
		// reused below.
		ListEntry lastDictionary = null;
		for (i = 0; i < referredCount; i++)
		{
			LoopInstructionBase referred = this.Diagnostics.apiv(referredSegments[i]);
			if (referred.Limits.niz() == 0)
			{
				lastDictionary = (ListEntry)referred;
				for (int p = 0; p < lastDictionary.segmentCount; p++)
				{
					symbols[symbolIndex++] = lastDictionary.tiles[p];
				}
			}
		}

		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] bitmapSizeTable = null;
		int[][] aggregateTable = null;
		bool useHuffman = this.flags.GetFlagValue(PdfNamedAction.b("", key)) != 0;
		int heightSelection = this.flags.GetFlagValue(PdfNamedAction.b("", key));
		int widthSelection = this.flags.GetFlagValue(PdfNamedAction.b("", key));
		int bitmapSizeSelection = this.flags.GetFlagValue(PdfNamedAction.b("", key));
		int aggregateSelection = this.flags.GetFlagValue(PdfNamedAction.b("", key));
		// Selections 0 and 1 map to fixed code tables; any other value leaves the table null.
		if (useHuffman)
		{
			if (heightSelection == 0)
			{
				heightTable = this.codeTable.ahxe;
			}
			else if (heightSelection == 1)
			{
				heightTable = this.codeTable.ahxf;
			}
			else
			{
				heightTable = null;
			}

			if (widthSelection == 0)
			{
				widthTable = this.codeTable.ahxc;
			}
			else if (widthSelection == 1)
			{
				widthTable = this.codeTable.ahxd;
			}
			else
			{
				widthTable = null;
			}

			if (bitmapSizeSelection == 0)
			{
				bitmapSizeTable = this.codeTable.ahxb;
			}
			else
			{
				bitmapSizeTable = null;
			}

			if (aggregateSelection == 0)
			{
				aggregateTable = this.codeTable.ahxb;
			}
			else
			{
				aggregateTable = null;
			}
		}

		int contextUsed = this.flags.GetFlagValue(PdfNamedAction.b("", key));
		int template = this.flags.GetFlagValue(PdfNamedAction.b("", key));
		if (!useHuffman)
		{
			if (contextUsed != 0 && lastDictionary != null)
			{
				this.kuk.abvt(template, lastDictionary.genericContext);
			}
			else
			{
				this.kuk.abvt(template, (ResultSink)null);
			}
			this.kuk.abvt(codeLength);
			this.kuk.abvu();
		}

		int refineAggregate = this.flags.GetFlagValue(PdfNamedAction.b("", key));
		int refineTemplate = this.flags.GetFlagValue(PdfNamedAction.b("", key));
		if (refineAggregate != 0)
		{
			if (contextUsed != 0 && lastDictionary != null)
			{
				this.kuk.abvg(refineTemplate, lastDictionary.refinementContext);
			}
			else
			{
				this.kuk.abvg(refineTemplate, (ResultSink)null);
			}
		}

		int[] widths = new int[this.newSymbolCount];
		int height = 0;
		i = 0;
		// Each pass of the outer loop is one height class: a height delta, then width deltas until
		// the end marker.
		while (i < this.newSymbolCount)
		{
			int heightDelta = 0;
			if (useHuffman)
			{
				heightDelta = this.kuj.ahxq(heightTable).abwc();
			}
			else
			{
				heightDelta = this.kuk.abvg(this.kuk.abvf()).abwc();
			}
			height += heightDelta;
			int width = 0;
			int totalWidth = 0;
			int firstInClass = i;
			while (true)
			{
				int widthDelta = 0;
				spr3022 deltaResult;
				if (useHuffman)
				{
					deltaResult = this.kuj.ahxq(widthTable);
				}
				else
				{
					deltaResult = this.kuk.abvg(this.kuk.abvg());
				}
				if (deltaResult.abwd())
				{
					break;
				}
				// A new symbol beyond newSymbolCount means the data claims too many, so decoding
				// stops here.
				if (i >= this.newSymbolCount)
				{
					throw new InvalidDataException("Invalid symbol dictionary segment.");
				}
				widthDelta = deltaResult.abwc();
				width += widthDelta;
				// Huffman mode without refinement only records widths, because the whole class is
				// read later as one bitmap.
				if (useHuffman && refineAggregate == 0)
				{
					widths[i] = width;
					totalWidth += width;
				}
				else if (refineAggregate != 1)
				{
					ImageData symbol = new ImageData(width, height, this.kuk, this.kuj, this.kul);
					symbol.anpm(false, template, false, false, (ImageData)null, this.atX, this.atY, 0);
					symbols[inputSymbolCount + i] = symbol;
				}
				else
				{
					int instanceCount = 0;
					if (useHuffman)
					{
						instanceCount = this.kuj.ahxq(aggregateTable).abwc();
					}
					else
					{
						instanceCount = this.kuk.abvg(this.kuk.abvi()).abwc();
					}

					// A count other than 1 decodes an aggregate built from earlier symbols; a
					// count of exactly 1 refines a single earlier symbol.
					if (instanceCount != 1)
					{
						ImageData aggregate = new ImageData(width, height, this.kuk, this.kuj, this.kul);
						aggregate.anpm(useHuffman, true, instanceCount, 0, inputSymbolCount + i, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, this.codeTable.ahxg, this.codeTable.ahxi, this.codeTable.ahxl, this.codeTable.ahxp, this.codeTable.ahxp, this.codeTable.ahxp, this.codeTable.ahxp, this.codeTable.ahxb, refineTemplate, this.refinementAtX, this.refinementAtY, this.Diagnostics);
						symbols[inputSymbolCount + i] = aggregate;
					}
					else
					{
						int symbolId = 0;
						int dx = 0;
						int dy = 0;
						if (useHuffman)
						{
							symbolId = this.Diagnostics.apiu(codeLength);
							dx = this.kuj.ahxq(this.codeTable.ahxp).abwc();
							dy = this.kuj.ahxq(this.codeTable.ahxp).abwc();
							this.Diagnostics.apit();
							this.kuk.abvu();
						}
						else
						{
							symbolId = (int)this.kuk.abvt((long)codeLength, this.kuk.abvs());
							dx = this.kuk.abvg(this.kuk.abvn()).abwc();
							dy = this.kuk.abvg(this.kuk.abvo()).abwc();
						}
						// The reference must already be decoded, which means an input symbol or a
						// new symbol before this one.
						if (symbolId < 0 || symbolId >= inputSymbolCount + i)
						{
							throw new InvalidDataException("Invalid symbol dictionary segment.");
						}
						ImageData reference = symbols[symbolId];
						ImageData refined = new ImageData(width, height, this.kuk, this.kuj, this.kul);
						refined.anpm(refineTemplate, false, reference, dx, dy, this.refinementAtX, this.refinementAtY);
						symbols[inputSymbolCount + i] = refined;
					}
				}
				i++;
			}

			if (useHuffman && refineAggregate == 0)
			{
				int bitmapSize = this.kuj.ahxq(bitmapSizeTable).abwc();
				this.Diagnostics.apit();
				ImageData collective = new ImageData(totalWidth, height, this.kuk, this.kuj, this.kul);
				// A nonzero size is handed to anpm; a size of zero means the class bitmap is
				// stored as plain packed rows.
				if (bitmapSize != 0)
				{
					collective.anpm(true, 0, false, false, (ImageData)null, (short[])null, (short[])null, bitmapSize);
				}
				else
				{
					// For totalWidth 13, rowBytes is 2 and paddingBits is 3, so the last byte
					// gives bits 7 down to 3, which is 5 pixels, and each row holds 13 pixels.
					int paddingBits = (8 - totalWidth % 8) % 8;
					int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
					int size = height * (totalWidth + 7 >> 3);
					short[] data = new short[size];
					this.Diagnostics.apir(data);
					short[][] rows = this.tableBuilder.qcv(height, rowBytes);
					int offset = 0;
					for (int row = 0; row < height; row++)
					{
						for (int col = 0; col < rowBytes; col++)
						{
							rows[row][col] = data[offset];
							offset++;
						}
					}

					int y = 0;
					int x = 0;
					for (int row = 0; row < height; row++)
					{
						for (int col = 0; col < rowBytes; col++)
						{
							// Only the final byte of a row drops its padding bits and moves on to
							// the next row.
							if (col != rowBytes - 1)
							{
								short value = rows[row][col];
								for (int bit = 7; bit >= 0; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.anpm(x, y, pixel);
									x++;
								}
							}
							else
							{
								short value = rows[row][col];
								for (int bit = 7; bit >= paddingBits; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.anpm(x, y, pixel);
									x++;
								}
								y++;
								x = 0;
							}
						}
					}
				}

				int offsetX = 0;
				// Cuts the class bitmap into one symbol per width from left to right; widths 5 and
				// 8 give offsets 0 and 5.
				for (int k = firstInClass; k < i; k++)
				{
					symbols[inputSymbolCount + k] = collective.anpm(offsetX, 0, widths[k], height);
					offsetX += widths[k];
				}
			}
		}

		this.tiles = new ImageData[this.segmentCount];
		int exportIndex = i = 0;
		bool exporting = false;
		// Runs alternate, starting with a skip run; over 5 symbols, runs 1, 3, 1 skip symbol 0,
		// export symbols 1 to 3 and skip symbol 4.
		while (i < inputSymbolCount + this.newSymbolCount)
		{
			int runLength = 0;
			if (useHuffman)
			{
				runLength = this.kuj.ahxq(this.codeTable.ahxb).abwc();
			}
			else
			{
				runLength = this.kuk.abvg(this.kuk.abvh()).abwc();
			}

			// A run may not pass the end of the symbols, and an export run may not overflow tiles.
			if (runLength < 0 || runLength > inputSymbolCount + this.newSymbolCount - i || (exporting && runLength > this.segmentCount - exportIndex))
			{
				throw new InvalidDataException("Invalid symbol dictionary segment.");
			}

			if (exporting)
			{
				for (int n = 0; n < runLength; n++)
				{
					this.tiles[exportIndex++] = symbols[i++];
				}
			}
			else
			{
				i += runLength;
			}
			exporting = !exporting;
		}

		int contextRetained = this.flags.GetFlagValue(PdfNamedAction.b("", key));
		// Keeps the contexts on this entry, so a later dictionary that names it can pass them to
		// abvt and abvg through lastDictionary.
		if (!useHuffman && contextRetained == 1)
		{
			this.genericContext = this.genericContext.abvz();
			if (refineAggregate == 1)
			{
				this.refinementContext = this.refinementContext.abvz();
			}
		}
		this.Diagnostics.apit();
	}

	/// <summary>
	/// The fields are read in the order they sit in the stream, so moving any read shifts every
	/// value after it.
	/// </summary>
	private void ReadHeader()
	{
		int key = 8;
		short[] flagBytes = new short[2];
		this.Diagnostics.apir(flagBytes);
		// The two bytes are combined into one flag word that every later GetFlagValue call reads.
		int headerFlags = this.bitReader.qen(flagBytes);
		this.flags.setFlags(headerFlags);
		int huffmanFlag = this.flags.GetFlagValue(PdfNamedAction.b("", key));
		int templateFlag = this.flags.GetFlagValue(PdfNamedAction.b("", key));
		if (huffmanFlag == 0)
		{
			if (templateFlag == 0)
			{
				this.atX[0] = this.kup();
				this.atY[0] = this.kup();
				this.atX[1] = this.kup();
				this.atY[1] = this.kup();
				this.atX[2] = this.kup();
				this.atY[2] = this.kup();
				this.atX[3] = this.kup();
				this.atY[3] = this.kup();
			}
			else
			{
				this.atX[0] = this.kup();
				this.atY[0] = this.kup();
			}
		}

		int refineFlag = this.flags.GetFlagValue(PdfNamedAction.b("", key));
		int refineTemplateFlag = this.flags.GetFlagValue(PdfNamedAction.b("", key));
		// Refinement offsets are present only when refinement is on and its template is 0.
		if (refineFlag != 0 && refineTemplateFlag == 0)
		{
			this.refinementAtX[0] = this.kup();
			this.refinementAtY[0] = this.kup();
			this.refinementAtX[1] = this.kup();
			this.refinementAtY[1] = this.kup();
		}

		short[] exportedBytes = new short[4];
		this.Diagnostics.apir(exportedBytes);
		// The exported count is stored in segmentCount, which is what other dictionaries read.
		int exported = this.bitReader.qem(exportedBytes);
		this.segmentCount = exported;
		short[] newBytes = new short[4];
		this.Diagnostics.apir(newBytes);
		int newCount = this.bitReader.qem(newBytes);
		this.newSymbolCount = newCount;
	}

	public ImageData[] GetTiles()
	{
		return this.tiles;
	}
}

/*
 * Decodes a symbol dictionary segment. Encode first calls ReadHeader for flags, template offsets
 * and the exported and new counts. It then gathers the exported blocks of each referred type 0
 * segment and decodes pgp new blocks after them, one height class at a time. Finally, alternating
 * skip and export runs fill pgq. One flag chooses between the Huffman path through kin and pgu
 * tables and the kio path. GetBlocks returns pgq, which is null until Encode has run.
 */
using System;
using System.Windows.Forms;

using LanvoDex;

internal partial class PageDecoder : CodecBase
{
	/// <summary>
	/// Exported block count; ReadHeader sets it, and dictionaries referring to this one add it to
	/// their input count.
	/// </summary>
	internal int BlockCount
	{
		get
		{
			return pgo;
		}
		set
		{
			pgo = value;
		}
	}

	/// <summary>
	/// The offset arrays hold four x/y pairs for the generic template and two for refinement;
	/// ReadHeader fills them.
	/// </summary>
	public PageDecoder(DecodeContext context)
		: base(context)
	{
		pgr = new FlagSet2();
		pgu = new CodeTables();
		pgv = new FlagCoder();
		pgw = new BlockMap();
		pgx = new short[4];
		pgy = new short[4];
		pgz = new short[2];
		pha = new short[2];
	}

	public override void Encode()
	{
		ReadHeader();
		int inputCount = 0;
		// This first pass only counts the blocks exported by referred type 0 segments, so the
		// symbol array can be sized before anything is copied.
		int segmentCount = kim.msa();
		int[] referredSegments = kim.msb();
		for (int j = 0; j < segmentCount; j++)
		{
			CodecBase segment = kiq.alys(referredSegments[j]);
			int segmentType = segment.kim.mry();
			if (segmentType == 0)
			{
				inputCount += ((PageDecoder)segment).pgo;
			}
		}

		// The counts are checked before allocation. The long cast keeps the sum from overflowing,
		// and exports may not exceed input plus new blocks.
		if (pgp < 0 || pgo < 0 || inputCount < 0 || (long)inputCount + pgp > int.MaxValue || pgo > inputCount + pgp)
		{
			throw new InvalidOperationException("Invalid symbol dictionary counts.");
		}

		// This gives the bits needed to index any symbol, the smallest n with 2^n >= total. For 5
		// symbols, limit runs 1, 2, 4, giving 3; for 0 or 1 symbols it stays 0.
		int codeLength = 0;
		for (long limit = 1; limit < (long)inputCount + pgp; limit <<= 1)
		{
			codeLength++;
		}

		CodeBlock[] symbols = new CodeBlock[inputCount + pgp];
		int symbolIndex = 0;
		// Ends as the last referred type 0 segment, whose saved pgs and pgt may be reused below.
		PageDecoder lastDictionary = null;
		for (int j = 0; j < segmentCount; j++)
		{
			CodecBase segment = kiq.alys(referredSegments[j]);
			if (segment.kim.mry() == 0)
			{
				lastDictionary = (PageDecoder)segment;
				for (int k = 0; k < lastDictionary.pgo; k++)
				{
					symbols[symbolIndex++] = lastDictionary.pgq[k];
				}
			}
		}

		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] sizeTable = null;
		int[][] aggregateTable = null;

		bool useHuffman = (pgr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) != 0);
		int heightSelection = pgr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		int widthSelection = pgr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		int sizeSelection = pgr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		int aggregateSelection = pgr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));

		// Selections 0 and 1 pick fixed pgu tables for heights and widths; the size and aggregate
		// tables are set only for selection 0.
		if (useHuffman)
		{
			if (heightSelection == 0)
			{
				heightTable = pgu.affj;
			}
			else if (heightSelection == 1)
			{
				heightTable = pgu.affk;
			}

			if (widthSelection == 0)
			{
				widthTable = pgu.affh;
			}
			else if (widthSelection == 1)
			{
				widthTable = pgu.affi;
			}

			if (sizeSelection == 0)
			{
				sizeTable = pgu.affg;
			}

			if (aggregateSelection == 0)
			{
				aggregateTable = pgu.affg;
			}
		}

		int contextUsed = pgr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		int template = pgr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));

		if (!useHuffman)
		{
			// The last dictionary's saved context is passed only when the reuse flag is set and
			// such a dictionary exists; otherwise null is passed.
			BitSink previousContext = (contextUsed != 0 && lastDictionary != null) ? lastDictionary.pgs : null;
			kio.zsu(template, previousContext);
			kio.zsu(codeLength);
			kio.zsv();
		}

		int refineAggregate = pgr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		int refineTemplate = pgr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));

		if (refineAggregate != 0)
		{
			BitSink previousRefinement = (contextUsed != 0 && lastDictionary != null) ? lastDictionary.pgt : null;
			kio.zsh(refineTemplate, previousRefinement);
		}

		int[] widths = new int[pgp];
		int height = 0;
		int i = 0;
		// Each outer pass decodes one height class: a height delta, then width deltas until
		// reader.zte() is false.
		while (i < pgp)
		{
			int deltaHeight;
			if (useHuffman)
			{
				deltaHeight = kin.affv(heightTable).ztd();
			}
			else
			{
				deltaHeight = kio.zsh(kio.zsg()).ztd();
			}
			// Heights accumulate across classes, while width restarts at 0 in each class; height
			// deltas 3 then 2 give heights 3 and 5.
			height += deltaHeight;

			int width = 0;
			int totalWidth = 0;
			int classStart = i;
			while (true)
			{
				ValueReader reader;
				if (useHuffman)
				{
					reader = kin.affv(widthTable);
				}
				else
				{
					reader = kio.zsh(kio.zsh());
				}

				if (!reader.zte())
				{
					break;
				}

				// A width arriving after all pgp new blocks are filled means the stream holds more
				// symbols than declared.
				if (i >= pgp)
				{
					throw new InvalidOperationException("Invalid symbol dictionary counts.");
				}

				int deltaWidth = reader.ztd();
				width += deltaWidth;

				// Huffman without refinement only records widths for one shared bitmap, decoded
				// after the class. With refinement on, each block is built from existing symbols.
				// Otherwise each block is decoded directly with pgx/pgy.
				if (useHuffman && refineAggregate == 0)
				{
					widths[i] = width;
					totalWidth += width;
				}
				else if (refineAggregate == 1)
				{
					int instanceCount;
					if (useHuffman)
					{
						instanceCount = kin.affv(aggregateTable).ztd();
					}
					else
					{
						instanceCount = kio.zsh(kio.zsj()).ztd();
					}

					// A count other than 1 builds an aggregate of existing symbols; exactly 1
					// refines one referenced symbol shifted by deltaX and deltaY.
					if (instanceCount != 1)
					{
						CodeBlock aggregate = new CodeBlock(width, height, kio, kin, kip);
						aggregate.akmj(useHuffman, true, instanceCount, 0, inputCount + i, null, codeLength, symbols, 0, 0, false, 1, 0, pgu.affl, pgu.affn, pgu.affq, pgu.affu, pgu.affu, pgu.affu, pgu.affu, pgu.affg, refineTemplate, pgz, pha, kiq);
						symbols[inputCount + i] = aggregate;
					}
					else
					{
						int referenceIndex;
						int deltaX;
						int deltaY;
						if (useHuffman)
						{
							referenceIndex = kiq.alyr(codeLength);
							deltaX = kin.affv(pgu.affu).ztd();
							deltaY = kin.affv(pgu.affu).ztd();
							kiq.alyq();
							kio.zsv();
						}
						else
						{
							referenceIndex = (int)kio.zsu((long)codeLength, kio.zst());
							deltaX = kio.zsh(kio.zso()).ztd();
							deltaY = kio.zsh(kio.zsp()).ztd();
						}

						// Only input symbols, or new ones already decoded (indices below
						// inputCount + i), may be referenced.
						if (referenceIndex < 0 || referenceIndex >= inputCount + i)
						{
							throw new InvalidOperationException("Invalid symbol reference.");
						}

						CodeBlock refined = new CodeBlock(width, height, kio, kin, kip);
						refined.akmj(refineTemplate, false, symbols[referenceIndex], deltaX, deltaY, pgz, pha);
						symbols[inputCount + i] = refined;
					}
				}
				else
				{
					CodeBlock direct = new CodeBlock(width, height, kio, kin, kip);
					direct.akmj(false, template, false, false, null, pgx, pgy, 0);
					symbols[inputCount + i] = direct;
				}

				i++;
			}

			// After the class, the shared bitmap is read, either coded when bitmapSize is non-zero
			// or as raw bytes, and then cut into the class's blocks.
			if (useHuffman && refineAggregate == 0)
			{
				int bitmapSize = kin.affv(sizeTable).ztd();
				kiq.alyq();
				CodeBlock collective = new CodeBlock(totalWidth, height, kio, kin, kip);
				if (bitmapSize != 0)
				{
					collective.akmj(true, 0, false, false, null, null, null, bitmapSize);
				}
				else
				{
					// Rows are byte-padded: for totalWidth 13, rowBytes is 2 and dataLength is
					// height * 2.
					int remainder = totalWidth % 8;
					int rowBytes = (int)System.Math.Ceiling(totalWidth / 8d);
					int dataLength = height * ((totalWidth + 7) >> 3);
					short[] data = new short[dataLength];
					kiq.alyo(data);
					short[][] rows = pgw.pgm(height, rowBytes);
					int position = 0;
					for (int row = 0; row < height; row++)
					{
						for (int col = 0; col < rowBytes; col++)
						{
							rows[row][col] = data[position];
							position++;
						}
					}

					int y = 0;
					int x = 0;
					for (int row = 0; row < height; row++)
					{
						for (int col = 0; col < rowBytes; col++)
						{
							short value = rows[row][col];
							if (col != rowBytes - 1)
							{
								for (int bit = 7; bit >= 0; bit--)
								{
									int pixel = (value & (1 << bit)) >> bit;
									collective.akmj(x, y, pixel);
									x++;
								}
							}
							else
							{
								for (int bit = 7; bit >= remainder; bit--)
								{
									int pixel = (value & (1 << bit)) >> bit;
									collective.akmj(x, y, pixel);
									x++;
								}
								y++;
								x = 0;
							}
						}
					}
				}

				// Each block in the class is the next widths[k]-wide slice of the shared bitmap;
				// widths 4 and 6 give slices at x 0 and 4.
				int offset = 0;
				for (int k = classStart; k < i; k++)
				{
					symbols[inputCount + k] = collective.akmj(offset, 0, widths[k], height);
					offset += widths[k];
				}
			}
		}

		pgq = new CodeBlock[pgo];
		int exportIndex = 0;
		bool exporting = false;
		i = 0;
		// Runs over all input and new symbols start with a skip run and then alternate. Each run
		// must fit both the remaining symbols and the remaining export slots.
		while (i < inputCount + pgp)
		{
			int runLength;
			if (useHuffman)
			{
				runLength = kin.affv(pgu.affg).ztd();
			}
			else
			{
				runLength = kio.zsh(kio.zsi()).ztd();
			}

			if (runLength < 0 || runLength > inputCount + pgp - i || (exporting && runLength > pgo - exportIndex))
			{
				throw new InvalidOperationException("Invalid symbol export run.");
			}

			if (exporting)
			{
				for (int k = 0; k < runLength; k++)
				{
					pgq[exportIndex++] = symbols[i++];
				}
			}
			else
			{
				i += runLength;
			}
			exporting = !exporting;
		}

		int retainContext = pgr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		// With the kio path and the retain flag set, pgs (and pgt when refining) are replaced by
		// zta() results, which a later dictionary picks up at its reuse step.
		if (!useHuffman && retainContext == 1)
		{
			pgs = pgs.zta();
			if (refineAggregate == 1)
			{
				pgt = pgt.zta();
			}
		}

		kiq.alyq();
	}

	/// <summary>
	/// Reads two flag bytes, then offsets as the coding flags require, then the exported and new
	/// counts from four bytes each.
	/// </summary>
	private void ReadHeader()
	{
		short[] flagBytes = new short[2];
		kiq.alyo(flagBytes);
		int flags = pgv.pig(flagBytes);
		pgr.setFlags(flags);
		int useHuffman = pgr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));
		int template = pgr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));

		// Only the non-Huffman path reads generic offsets: template 0 reads four x/y pairs and any
		// other template reads one.
		if (useHuffman == 0)
		{
			if (template == 0)
			{
				pgx[0] = kit();
				pgy[0] = kit();
				pgx[1] = kit();
				pgy[1] = kit();
				pgx[2] = kit();
				pgy[2] = kit();
				pgx[3] = kit();
				pgy[3] = kit();
			}
			else
			{
				pgx[0] = kit();
				pgy[0] = kit();
			}
		}

		int refineAggregate = pgr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));
		int refineTemplate = pgr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));

		if (refineAggregate != 0 && refineTemplate == 0)
		{
			pgz[0] = kit();
			pha[0] = kit();
			pgz[1] = kit();
			pha[1] = kit();
		}

		short[] exportedBytes = new short[4];
		kiq.alyo(exportedBytes);
		pgo = pgv.pif(exportedBytes);

		short[] newBytes = new short[4];
		kiq.alyo(newBytes);
		pgp = pgv.pif(newBytes);
	}

	/// <summary>
	/// Null until Encode has run.
	/// </summary>
	public CodeBlock[] GetBlocks()
	{
		return pgq;
	}
}

/*
 * Decodes a symbol dictionary segment into an array of BlockRecord symbols. ReadHeader reads the
 * flags, the pfe/pff and pfg/pfh value pairs, and the exported and new symbol counts (pev and
 * pew). Load then collects the symbols that referred type-0 segments exported, and decodes pew new
 * symbols one height class at a time, either through kio with tables from pfb or through kip. It
 * finally reads alternating skip and export runs to fill pex, which GetEntries returns. Load calls
 * ReadHeader itself, so pev and pew are valid only after Load has started.
 */
using System;
using System.Collections;

internal partial class PageCache : ElementBase
{
	/// <summary>
	/// Count of exported symbols taken from the header; Load sizes pex by it, and other
	/// dictionaries read it to count their input symbols.
	/// </summary>
	internal int EntryCount
	{
		get
		{
			return this.pev;
		}
		set
		{
			this.pev = value;
		}
	}

	/// <summary>
	/// The arrays get four and two entries because ReadHeader fills at most pfe/pff[0..3] and
	/// pfg/pfh[0..1].
	/// </summary>
	public PageCache(ExecutionContext context) : base(context)
	{
		this.pey = new FlagStore();
		this.pfb = new ReferenceTable();
		this.pfc = new FlagCodec();
		this.pfd = new ArrayPartitioner();
		this.pfe = new short[4];
		this.pff = new short[4];
		this.pfg = new short[2];
		this.pfh = new short[2];
	}

	public override void Load()
	{
		this.ReadHeader();
		ArrayList refinements = new ArrayList();
		int inputCount = 0;
		// Only referred elements whose mry() type is 0 add input symbols; type-53 elements are
		// collected separately.
		int referredCount = this.kin.msa();
		int[] referred = this.kin.msb();
		for (int r = 0; r < referredCount; r++)
		{
			ElementBase element = this.kir.alif(referred[r]);
			int type = element.kin.mry();
			if (type == 0)
			{
				inputCount += ((PageCache)element).pev;
			}
			else if (type == 53)
			{
				refinements.Add(element);
			}
		}

		// Rejects totals that would overflow int, and more exports than the input plus new symbols
		// could supply.
		if (inputCount < 0 || inputCount > int.MaxValue - this.pew || this.pev > inputCount + this.pew)
		{
			throw new InvalidOperationException("Symbol dictionary counts are out of range.");
		}

		// codeLength is the bit count needed to index every symbol, ceil(log2(total)); for a total
		// of 5, n goes 1, 2, 4 and ends at 3, while a total of 0 or 1 gives 0.
		int codeLength = 0;
		for (int n = 1; n < inputCount + this.pew; n <<= 1)
		{
			codeLength++;
		}

		// Input symbols fill the first inputCount slots in referral order, and new symbol i is
		// stored at inputCount + i.
		BlockRecord[] blocks = new BlockRecord[inputCount + this.pew];
		int filled = 0;
		// Ends as the last referred type-0 dictionary, whose pez and pfa values are reused below.
		PageCache lastInput = null;
		for (int r = 0; r < referredCount; r++)
		{
			ElementBase element = this.kir.alif(referred[r]);
			if (element.kin.mry() == 0)
			{
				lastInput = (PageCache)element;
				for (int p = 0; p < lastInput.pev; p++)
				{
					blocks[filled++] = lastInput.pex[p];
				}
			}
		}

		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] sizeTable = null;
		int[][] aggregateTable = null;
		bool huffman = this.pey.GetFlagValue("AIS") != 0;
		int heightSelection = this.pey.GetFlagValue("EarlyChange");
		int widthSelection = this.pey.GetFlagValue("Predictor");
		int sizeSelection = this.pey.GetFlagValue("Product");
		int aggregateSelection = this.pey.GetFlagValue("SubType");
		// Selection values other than those handled here leave the matching table null.
		if (huffman)
		{
			if (heightSelection == 0)
			{
				heightTable = this.pfb.aexq;
			}
			else if (heightSelection == 1)
			{
				heightTable = this.pfb.aexr;
			}
			else
			{
				heightTable = null;
			}

			if (widthSelection == 0)
			{
				widthTable = this.pfb.aexo;
			}
			else if (widthSelection == 1)
			{
				widthTable = this.pfb.aexp;
			}
			else
			{
				widthTable = null;
			}

			sizeTable = sizeSelection == 0 ? this.pfb.aexn : null;
			aggregateTable = aggregateSelection == 0 ? this.pfb.aexn : null;
		}

		int contextUsed = this.pey.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		int contextTemplate = this.pey.GetFlagValue("Colors");
		// With the flag off, kip is set up with the template and either the previous dictionary's
		// pez or null, and then with codeLength.
		if (!huffman)
		{
			if (contextUsed != 0 && lastInput != null)
			{
				this.kip.zne(contextTemplate, lastInput.pez);
			}
			else
			{
				this.kip.zne(contextTemplate, (ColorPalette2)null);
			}
			this.kip.zne(codeLength);
			this.kip.znf();
		}

		int refinement = this.pey.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		int refinementTemplate = this.pey.GetFlagValue("BPC");
		if (refinement != 0)
		{
			if (contextUsed != 0 && lastInput != null)
			{
				this.kip.zmr(refinementTemplate, lastInput.pfa);
			}
			else
			{
				this.kip.zmr(refinementTemplate, (ColorPalette2)null);
			}
		}

		int[] sizes = new int[this.pew];
		int height = 0;
		int i = 0;
		// Each pass decodes one height class; height accumulates deltas, so deltas 10 then 2 give
		// classes of height 10 and 12.
		while (i < this.pew)
		{
			int heightDelta;
			if (huffman)
			{
				heightDelta = this.kio.aeyc(heightTable).znn();
			}
			else
			{
				heightDelta = this.kip.zmr(this.kip.zmq()).znn();
			}
			height += heightDelta;
			int width = 0;
			int totalWidth = 0;
			int firstIndex = i;
			// Width deltas are read until reader.zno() reports false, which closes the current
			// height class.
			while (true)
			{
				BitReader reader;
				if (huffman)
				{
					reader = this.kio.aeyc(widthTable);
				}
				else
				{
					reader = this.kip.zmr(this.kip.zmr());
				}
				if (!reader.zno())
				{
					break;
				}
				// A further width after all pew symbols is treated as corrupt input.
				if (i >= this.pew)
				{
					throw new InvalidOperationException("Symbol dictionary contains more symbols than declared.");
				}
				width += reader.znn();
				// In this mode only widths are recorded here; the bitmaps come from one shared
				// collective bitmap decoded after the class.
				if (huffman && refinement == 0)
				{
					sizes[i] = width;
					totalWidth += width;
				}
				else if (refinement != 1)
				{
					BlockRecord record = new BlockRecord(width, height, this.kip, this.kio, this.kiq);
					record.ajwa(false, contextTemplate, false, false, (BlockRecord)null, this.pfe, this.pff, 0);
					blocks[inputCount + i] = record;
				}
				else
				{
					int instances;
					if (huffman)
					{
						instances = this.kio.aeyc(aggregateTable).znn();
					}
					else
					{
						instances = this.kip.zmr(this.kip.zmt()).znn();
					}
					// A count other than 1 decodes the symbol through the many-argument ajwa
					// overload; exactly 1 refines a single existing symbol at an offset.
					if (instances != 1)
					{
						BlockRecord record = new BlockRecord(width, height, this.kip, this.kio, this.kiq);
						record.ajwa(huffman, true, instances, 0, inputCount + i, (int[][])null, codeLength, blocks, 0, 0, false, 1, 0, this.pfb.aexs, this.pfb.aexu, this.pfb.aexx, this.pfb.aeyb, this.pfb.aeyb, this.pfb.aeyb, this.pfb.aeyb, this.pfb.aexn, refinementTemplate, this.pfg, this.pfh, this.kir);
						blocks[inputCount + i] = record;
					}
					else
					{
						int referenceIndex;
						int offsetX;
						int offsetY;
						if (huffman)
						{
							referenceIndex = this.kir.alie(codeLength);
							offsetX = this.kio.aeyc(this.pfb.aeyb).znn();
							offsetY = this.kio.aeyc(this.pfb.aeyb).znn();
							this.kir.alid();
							this.kip.znf();
						}
						else
						{
							referenceIndex = (int)this.kip.zne((long)codeLength, this.kip.znd());
							offsetX = this.kip.zmr(this.kip.zmy()).znn();
							offsetY = this.kip.zmr(this.kip.zmz()).znn();
						}
						// The reference index must fall inside blocks, which holds both input
						// symbols and new ones.
						if (referenceIndex < 0 || referenceIndex >= blocks.Length)
						{
							throw new InvalidOperationException("Symbol reference index is out of range.");
						}
						BlockRecord reference = blocks[referenceIndex];
						BlockRecord record = new BlockRecord(width, height, this.kip, this.kio, this.kiq);
						record.ajwa(refinementTemplate, false, reference, offsetX, offsetY, this.pfg, this.pfh);
						blocks[inputCount + i] = record;
					}
				}
				i++;
			}

			// After a height class, a stored size of 0 means the collective bitmap is read as raw
			// bytes; any other value is passed to ajwa with that size.
			if (huffman && refinement == 0)
			{
				int storedSize = this.kio.aeyc(sizeTable).znn();
				this.kir.alid();
				BlockRecord collective = new BlockRecord(totalWidth, height, this.kip, this.kio, this.kiq);
				if (storedSize != 0)
				{
					collective.ajwa(true, 0, false, false, (BlockRecord)null, (short[])null, (short[])null, storedSize);
				}
				else
				{
					int padding = totalWidth % 8;
					// rowBytes rounds up, so a totalWidth of 13 gives 2 bytes per row, the same
					// value used to size data.
					int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
					short[] data = new short[height * ((totalWidth + 7) >> 3)];
					this.kir.alib(data);
					short[][] rows = this.pfd.pet(height, rowBytes);
					int position = 0;
					for (int row = 0; row < height; row++)
					{
						for (int col = 0; col < rowBytes; col++)
						{
							rows[row][col] = data[position];
							position++;
						}
					}

					int line = 0;
					int column = 0;
					for (int row = 0; row < height; row++)
					{
						for (int col = 0; col < rowBytes; col++)
						{
							short value = rows[row][col];
							// Every byte except the last in a row yields 8 pixels; the last stops
							// at bit padding and then moves to the next line.
							if (col != rowBytes - 1)
							{
								for (int bit = 7; bit >= 0; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.ajwa(column, line, pixel);
									column++;
								}
							}
							else
							{
								for (int bit = 7; bit >= padding; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.ajwa(column, line, pixel);
									column++;
								}
								line++;
								column = 0;
							}
						}
					}
				}

				// The collective bitmap is cut into consecutive slices by width; widths 3 and 5
				// give slices starting at x = 0 and x = 3.
				int offset = 0;
				for (int k = firstIndex; k < i; k++)
				{
					blocks[inputCount + k] = collective.ajwa(offset, 0, sizes[k], height);
					offset += sizes[k];
				}
			}
		}

		// Runs alternate, starting with a skip; over 5 symbols, runs of 2 and 3 skip the first two
		// and export the last three.
		this.pex = new BlockRecord[this.pev];
		int exported = 0;
		i = 0;
		bool exporting = false;
		while (i < inputCount + this.pew)
		{
			int runLength;
			if (huffman)
			{
				runLength = this.kio.aeyc(this.pfb.aexn).znn();
			}
			else
			{
				runLength = this.kip.zmr(this.kip.zms()).znn();
			}
			// A run may not go past the end of blocks; a zero run just flips between skipping and
			// exporting.
			if (runLength < 0 || runLength > inputCount + this.pew - i)
			{
				throw new InvalidOperationException("Symbol export run length is out of range.");
			}
			if (exporting)
			{
				// Keeps exports within the pev slots declared in the header.
				if (runLength > this.pex.Length - exported)
				{
					throw new InvalidOperationException("Symbol dictionary exports more symbols than declared.");
				}
				for (int k = 0; k < runLength; k++)
				{
					this.pex[exported++] = blocks[i++];
				}
			}
			else
			{
				i += runLength;
			}
			exporting = !exporting;
		}

		int retainContext = this.pey.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		// When this flag is 1, pez, and pfa when refinement is 1, are replaced with their znk()
		// results so a later dictionary can reuse them through lastInput.
		if (!huffman && retainContext == 1)
		{
			this.pez = this.pez.znk();
			if (refinement == 1)
			{
				this.pfa = this.pfa.znk();
			}
		}
		this.kir.alid();
	}

	/// <summary>
	/// Reads two flag bytes into pey, then the value pairs the flags call for, then two 4-byte
	/// counts.
	/// </summary>
	private void ReadHeader()
	{
		short[] flagBytes = new short[2];
		this.kir.alib(flagBytes);
		int flags = this.pfc.pgk(flagBytes);
		this.pey.setFlags(flags);
		int columns = this.pey.GetFlagValue("Columns");
		int rows = this.pey.GetFlagValue("Rows");
		// A zero "Columns" value reads one pfe/pff pair when "Rows" is nonzero, otherwise four
		// pairs.
		if (columns == 0)
		{
			if (rows != 0)
			{
				this.pfe[0] = this.kiu();
				this.pff[0] = this.kiu();
			}
			else
			{
				this.pfe[0] = this.kiu();
				this.pff[0] = this.kiu();
				this.pfe[1] = this.kiu();
				this.pff[1] = this.kiu();
				this.pfe[2] = this.kiu();
				this.pff[2] = this.kiu();
				this.pfe[3] = this.kiu();
				this.pff[3] = this.kiu();
			}
		}

		int refinementFlag = this.pey.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
		int refinementTemplate = this.pey.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
		if (refinementFlag != 0 && refinementTemplate == 0)
		{
			this.pfg[0] = this.kiu();
			this.pfh[0] = this.kiu();
			this.pfg[1] = this.kiu();
			this.pfh[1] = this.kiu();
		}

		short[] countBytes = new short[4];
		this.kir.alib(countBytes);
		int exportedCount = this.pfc.pgj(countBytes);
		// pev is assigned before the sign check, so it holds the read value even when the header
		// is then rejected.
		this.pev = exportedCount;
		countBytes = new short[4];
		this.kir.alib(countBytes);
		int newCount = this.pfc.pgj(countBytes);
		if (exportedCount < 0 || newCount < 0)
		{
			throw new InvalidOperationException("Symbol dictionary counts are out of range.");
		}
		this.pew = newCount;
	}

	/// <summary>
	/// Returns the array Load builds; its length equals EntryCount.
	/// </summary>
	public BlockRecord[] GetEntries()
	{
		return this.pex;
	}
}

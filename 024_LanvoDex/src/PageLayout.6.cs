/*
 * Decodes a symbol dictionary segment. ReadHeader reads the flag bytes, template values and the
 * exported and new symbol counts; Decode then gathers symbols from referred input dictionaries,
 * decodes new symbols one height class at a time with either Huffman tables or the arithmetic
 * decoder, and picks the exported symbols through alternating run lengths. Exported symbols land
 * in qbk, which GetBlocks returns and which later dictionaries read together with qbi. When the
 * retain flag is set, the contexts kept in qbm and qbn can be reused by a later segment.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class PageLayout : ImageSection
{
	/// <summary>
	/// Number of exported symbols, set by ReadHeader and used as the length of qbk.
	/// </summary>
	internal int PageCount
	{
		get
		{
			return this.qbi;
		}
		set
		{
			this.qbi = value;
		}
	}

	public PageLayout(DecodeContext context)
		: base(context)
	{
		// ReadHeader fills qbr and qbs with up to four values each, and qbt and qbu with two each.
		this.qbl = new FlagStore();
		this.qbo = new TableSet();
		this.qbp = new BitCodec();
		this.qbq = new GridBuilder();
		this.qbr = new short[4];
		this.qbs = new short[4];
		this.qbt = new short[2];
		this.qbu = new short[2];
	}

	public override void Decode()
	{
		// The header must come first, because it sets the flags in qbl and the counts qbi and qbj
		// that every later step uses.
		this.ReadHeader();

		int inputCount = 0;
		// Only referred sections whose nhk() is 0 count as inputs, and each must be a PageLayout
		// or the cast throws; checked turns an overflowing sum into OverflowException.
		int numberOfItems = this.Counter.nhm();
		int[] numItemsArray = this.Counter.nhn();
		for (int index = 0; index < numberOfItems; ++index)
		{
			ImageSection section = this.Tracer.aphf(numItemsArray[index]);
			if (section.Counter.nhk() == 0)
				inputCount = checked(inputCount + ((PageLayout)section).qbi);
		}

		// Rejects negative counts, totals above int.MaxValue and exporting more than exist, for
		// example inputCount 10, qbj 5 and qbi 20 fails because 20 > 15.
		long symbolCount = (long)inputCount + this.qbj;
		if (inputCount < 0 || this.qbj < 0 || this.qbi < 0 || symbolCount > int.MaxValue || this.qbi > symbolCount)
			throw new InvalidDataException("Invalid symbol count in symbol dictionary segment.");

		// symbolBits is the bit width of a symbol index: for 15 symbols, size runs 1, 2, 4, 8, 16
		// and symbolBits ends at 4; for 0 or 1 symbols it stays 0.
		int symbolBits = 0;
		for (long size = 1; size < symbolCount; size <<= 1)
			++symbolBits;

		// Input symbols fill indices from 0 in referral order, and new symbols go after them at
		// inputCount + i.
		RenderCanvas[] symbols = new RenderCanvas[inputCount + this.qbj];
		int symbolIndex = 0;
		// Ends as the last input dictionary, whose saved contexts qbm and qbn may be reused below.
		PageLayout lastInput = null;
		for (int index = 0; index < numberOfItems; ++index)
		{
			ImageSection section = this.Tracer.aphf(numItemsArray[index]);
			if (section.Counter.nhk() != 0)
				continue;
			lastInput = (PageLayout)section;
			for (int k = 0; k < lastInput.qbi; ++k)
				symbols[symbolIndex++] = lastInput.qbk[k];
		}

		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] bitmapSizeTable = null;
		int[][] aggregateTable = null;
		// In Huffman mode these selections pick prebuilt tables from qbo; a selection with no
		// matching branch leaves that table null.
		bool huffman = this.qbl.GetFlagValue(PdfNamedAction.b("", 5)) != 0;
		int heightSelection = this.qbl.GetFlagValue(PdfNamedAction.b("", 5));
		int widthSelection = this.qbl.GetFlagValue(PdfNamedAction.b("", 5));
		int bitmapSizeSelection = this.qbl.GetFlagValue(PdfNamedAction.b("", 5));
		int aggregateSelection = this.qbl.GetFlagValue(PdfNamedAction.b("", 5));
		if (huffman)
		{
			if (heightSelection == 0)
				heightTable = this.qbo.ahvs;
			else if (heightSelection == 1)
				heightTable = this.qbo.ahvt;

			if (widthSelection == 0)
				widthTable = this.qbo.ahvq;
			else if (widthSelection == 1)
				widthTable = this.qbo.ahvr;

			if (bitmapSizeSelection == 0)
				bitmapSizeTable = this.qbo.ahvp;

			if (aggregateSelection == 0)
				aggregateTable = this.qbo.ahvp;
		}

		int contextUsed = this.qbl.GetFlagValue(PdfNamedAction.b("", 5));
		int template = this.qbl.GetFlagValue(PdfNamedAction.b("", 5));
		// The arithmetic decoder gets the template and either the last input's saved context or
		// none, then symbolBits.
		if (!huffman)
		{
			if (contextUsed != 0 && lastInput != null)
				this.ksu.abul(template, lastInput.qbm);
			else
				this.ksu.abul(template, (Callback)null);
			this.ksu.abul(symbolBits);
			this.ksu.abum();
		}

		int refinement = this.qbl.GetFlagValue(PdfNamedAction.b("", 5));
		int refinementTemplate = this.qbl.GetFlagValue(PdfNamedAction.b("", 5));
		// Refinement contexts are taken from the last input the same way, only when the context
		// flag is set.
		if (refinement != 0)
		{
			if (contextUsed != 0 && lastInput != null)
				this.ksu.abty(refinementTemplate, lastInput.qbn);
			else
				this.ksu.abty(refinementTemplate, (Callback)null);
		}

		int[] widths = new int[this.qbj];
		int height = 0;
		int i = 0;
		// Each outer pass decodes one height class: a height delta, then width deltas until the
		// class ends.
		while (i < this.qbj)
		{
			int heightDelta;
			if (huffman)
				heightDelta = this.kst.ahwe(heightTable).abuu();
			else
				heightDelta = this.ksu.abty(this.ksu.abtx()).abuu();
			// Heights accumulate, so deltas 3 then 2 give classes of height 3 and 5.
			height += heightDelta;

			int width = 0;
			int totalWidth = 0;
			int firstInClass = i;
			while (true)
			{
				ByteCursor cursor;
				if (huffman)
					cursor = this.kst.ahwe(widthTable);
				else
					cursor = this.ksu.abty(this.ksu.abty());
				// A false abuv() ends the class before i advances, so the symbol count check below
				// covers only real symbols.
				if (!cursor.abuv())
					break;
				if (i >= this.qbj)
					throw new InvalidDataException("Too many symbols in symbol dictionary segment.");

				// Widths also accumulate within a class, so deltas 4 then 1 give widths 4 and 5.
				width += cursor.abuu();
				// Huffman without refinement only records widths for one collective bitmap;
				// refinement other than 1 decodes each symbol directly; refinement 1 decodes
				// aggregates or refined symbols.
				if (huffman && refinement == 0)
				{
					widths[i] = width;
					totalWidth += width;
				}
				else if (refinement != 1)
				{
					RenderCanvas symbol = new RenderCanvas(width, height, this.ksu, this.kst, this.ksv);
					symbol.annw(false, template, false, false, (RenderCanvas)null, this.qbr, this.qbs, 0);
					symbols[inputCount + i] = symbol;
				}
				else
				{
					int instanceCount;
					if (huffman)
						instanceCount = this.kst.ahwe(aggregateTable).abuu();
					else
						instanceCount = this.ksu.abty(this.ksu.abua()).abuu();

					// A count other than 1 builds the symbol from that many instances of earlier
					// symbols; exactly 1 reads one reference and its offsets.
					if (instanceCount != 1)
					{
						RenderCanvas symbol = new RenderCanvas(width, height, this.ksu, this.kst, this.ksv);
						symbol.annw(huffman, true, instanceCount, 0, inputCount + i, (int[][])null, symbolBits, symbols, 0, 0, false, 1, 0, this.qbo.ahvu, this.qbo.ahvw, this.qbo.ahvz, this.qbo.ahwd, this.qbo.ahwd, this.qbo.ahwd, this.qbo.ahwd, this.qbo.ahvp, refinementTemplate, this.qbt, this.qbu, this.Tracer);
						symbols[inputCount + i] = symbol;
					}
					else
					{
						int referenceId;
						int offsetX;
						int offsetY;
						if (huffman)
						{
							referenceId = this.Tracer.aphe(symbolBits);
							offsetX = this.kst.ahwe(this.qbo.ahwd).abuu();
							offsetY = this.kst.ahwe(this.qbo.ahwd).abuu();
							this.Tracer.aphd();
							this.ksu.abum();
						}
						else
						{
							referenceId = (int)this.ksu.abul((long)symbolBits, this.ksu.abuk());
							offsetX = this.ksu.abty(this.ksu.abuf()).abuu();
							offsetY = this.ksu.abty(this.ksu.abug()).abuu();
						}
						// A reference may name only an input symbol or a new one already decoded,
						// so its index must be below inputCount + i.
						if (referenceId < 0 || referenceId >= inputCount + i)
							throw new InvalidDataException("Invalid symbol reference in symbol dictionary segment.");
						RenderCanvas reference = symbols[referenceId];
						RenderCanvas symbol = new RenderCanvas(width, height, this.ksu, this.kst, this.ksv);
						symbol.annw(refinementTemplate, false, reference, offsetX, offsetY, this.qbt, this.qbu);
						symbols[inputCount + i] = symbol;
					}
				}
				++i;
			}

			// The whole class is held as one bitmap of totalWidth by height, later cut into one
			// slice per symbol.
			if (huffman && refinement == 0)
			{
				int bitmapSize = this.kst.ahwe(bitmapSizeTable).abuu();
				this.Tracer.aphd();
				RenderCanvas collective = new RenderCanvas(totalWidth, height, this.ksu, this.kst, this.ksv);
				// A nonzero size has annw decode that many bytes; zero means the bitmap is read as
				// raw packed rows.
				if (bitmapSize != 0)
				{
					collective.annw(true, 0, false, false, (RenderCanvas)null, (short[])null, (short[])null, bitmapSize);
				}
				else
				{
					// Each row is padded to whole bytes, so totalWidth 13 gives rowBytes 2 and a
					// buffer of height * 2 entries.
					int paddingBits = totalWidth % 8;
					int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
					short[] data = new short[height * (totalWidth + 7 >> 3)];
					this.Tracer.aphb(data);
					// Copies the flat buffer into rows in order, row by row.
					short[][] rows = this.qbq.qbg(height, rowBytes);
					int position = 0;
					for (int row = 0; row < height; ++row)
					{
						for (int col = 0; col < rowBytes; ++col)
							rows[row][col] = data[position++];
					}

					int y = 0;
					int x = 0;
					for (int row = 0; row < height; ++row)
					{
						for (int col = 0; col < rowBytes; ++col)
						{
							short value = rows[row][col];
							bool lastByte = col == rowBytes - 1;
							int lowestBit = lastByte ? paddingBits : 0;
							// Bits are taken from the most significant down, so bit 7 is the
							// leftmost pixel; after a row's last byte, x resets and y advances.
							for (int bit = 7; bit >= lowestBit; --bit)
							{
								short mask = (short)(1 << bit);
								int pixel = (value & mask) >> bit;
								collective.annw(x, y, pixel);
								++x;
							}
							if (lastByte)
							{
								++y;
								x = 0;
							}
						}
					}
				}

				// Slices are cut left to right in decode order, so widths 4 and 5 start at x 0 and
				// x 4.
				int offset = 0;
				for (int k = firstInClass; k < i; ++k)
				{
					symbols[inputCount + k] = collective.annw(offset, 0, widths[k], height);
					offset += widths[k];
				}
			}
		}

		// Runs alternate between skip and export, starting with skip, over inputs and new symbols
		// together: with 5 symbols, runs 2 then 3 skip indices 0 and 1 and export 2 to 4.
		this.qbk = new RenderCanvas[this.qbi];
		int exported = 0;
		i = 0;
		bool export = false;
		while (i < inputCount + this.qbj)
		{
			int runLength;
			if (huffman)
				runLength = this.kst.ahwe(this.qbo.ahvp).abuu();
			else
				runLength = this.ksu.abty(this.ksu.abtz()).abuu();

			// Stops a run from passing the end of all symbols or overfilling qbk.
			if (runLength < 0 || runLength > inputCount + this.qbj - i || (export && runLength > this.qbi - exported))
				throw new InvalidDataException("Invalid export run in symbol dictionary segment.");

			if (export)
			{
				for (int k = 0; k < runLength; ++k)
					this.qbk[exported++] = symbols[i++];
			}
			else
			{
				i += runLength;
			}
			export = !export;
		}

		// With retain 1 in arithmetic mode, qbm and qbn are replaced by abur() results so a later
		// dictionary can pick them up.
		int retain = this.qbl.GetFlagValue(PdfNamedAction.b("", 5));
		if (!huffman && retain == 1)
		{
			this.qbm = this.qbm.abur();
			if (refinement == 1)
				this.qbn = this.qbn.abur();
		}
		this.Tracer.aphd();
	}

	/// <summary>
	/// Reads in stream order: two flag bytes, then template values whose count depends on the
	/// flags, then the four-byte exported and new counts.
	/// </summary>
	private void ReadHeader()
	{
		short[] flagBytes = new short[2];
		this.Tracer.aphb(flagBytes);
		int flags = this.qbp.qcy(flagBytes);
		this.qbl.setFlags(flags);
		int huffman = this.qbl.GetFlagValue(PdfNamedAction.b("", 17));
		int template = this.qbl.GetFlagValue(PdfNamedAction.b("", 17));
		// Arithmetic mode only: template 0 reads four pairs into qbr and qbs, any other template
		// reads one pair.
		if (huffman == 0)
		{
			if (template != 0)
			{
				this.qbr[0] = this.ksz();
				this.qbs[0] = this.ksz();
			}
			else
			{
				this.qbr[0] = this.ksz();
				this.qbs[0] = this.ksz();
				this.qbr[1] = this.ksz();
				this.qbs[1] = this.ksz();
				this.qbr[2] = this.ksz();
				this.qbs[2] = this.ksz();
				this.qbr[3] = this.ksz();
				this.qbs[3] = this.ksz();
			}
		}

		int refinement = this.qbl.GetFlagValue(PdfNamedAction.b("", 17));
		int refinementTemplate = this.qbl.GetFlagValue(PdfNamedAction.b("", 17));
		// Two extra pairs into qbt and qbu are read only when refinement is on with refinement
		// template 0.
		if (refinement != 0 && refinementTemplate == 0)
		{
			this.qbt[0] = this.ksz();
			this.qbu[0] = this.ksz();
			this.qbt[1] = this.ksz();
			this.qbu[1] = this.ksz();
		}

		short[] exportedBytes = new short[4];
		this.Tracer.aphb(exportedBytes);
		// qbi must be read before qbj, as both come from consecutive four-byte fields.
		this.qbi = this.qbp.qcx(exportedBytes);
		short[] newBytes = new short[4];
		this.Tracer.aphb(newBytes);
		this.qbj = this.qbp.qcx(newBytes);
	}

	/// <summary>
	/// Returns the array held in qbk, not a copy, which stays null until Decode has run.
	/// </summary>
	public RenderCanvas[] GetBlocks()
	{
		return this.qbk;
	}
}

/*
 * Decodes one region built from symbol instances. ReadRegionFlags runs first and fills the two
 * flag holders and, under one condition, the channel pairs. The main method then reads an instance
 * count and gathers glyphs from referred type-0 segments. It builds per-symbol code lengths either
 * from a run-length coded list or from a fixed bit width, and hands every setting to Glyph.ajvd.
 * When isEnabled is set, the result is combined into a page bitmap; otherwise it is tagged and
 * passed to khl.alhe.
 */
using System.Collections;
using System.IO;

internal class TableDecoder : BaseDecoder
{
	public TableDecoder(Context context, bool isEnabled)
		: base(context)
	{
		this.flagsPrimary = new BitSource();
		this.flagsSecondary = new BitSink();
		this.channelsA = new short[2];
		this.channelsB = new short[2];
		this.tables = new TableProvider();
		this.hasher = new BitReader();
		this.tableBuilder = new PlaneBufferPool();
		this.isEnabled = isEnabled;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		// This must run after the base call and before the instance count is read, because both
		// fill their buffers from khl in sequence.
		this.ReadRegionFlags();
		short[] buffer = new short[4];
		this.khl.alhe(buffer);
		this.instanceCount = this.hasher.pfe(buffer);
		int referredCount = this.khh.mqu();
		int[] referredSegments = this.khh.mqv();

		IList codeTables = new ArrayList();
		IList dictionaries = new ArrayList();
		int symbolCount = 0;
		for (int index = 0; index < referredCount; index++)
		{
			DecoderBase segment = this.khl.alhi(referredSegments[index]);
			int segmentType = segment.khh.mqs();
			if (segmentType == 0)
			{
				dictionaries.Add(segment);
				// symbolCount is the sum of the column counts of every type-0 segment, and it
				// sizes the glyph array and the code table below.
				symbolCount += ((ImageTileDecoder)segment).ColumnCount();
			}
			else if (segmentType == 53)
			{
				codeTables.Add(segment);
			}
		}

		// This is the smallest n with 2^n at least symbolCount. For 5 symbols, count goes 1, 2, 4,
		// 8 and the width is 3; for 0 or 1 symbols it stays 0.
		int symbolCodeLength = 0;
		int count = 1;
		while (count < symbolCount)
		{
			symbolCodeLength++;
			count <<= 1;
		}

		int symbolIndex = 0;
		Glyph[] symbols = new Glyph[symbolCount];
		IEnumerator enumerator = dictionaries.GetEnumerator();
		while (enumerator.MoveNext())
		{
			DecoderBase dictionary = (DecoderBase)enumerator.Current;
			if (dictionary.khh.mqs() == 0)
			{
				Glyph[] blocks = ((ImageTileDecoder)dictionary).GetBlocks();
				// Glyphs are copied in dictionary order, and copying stops once symbolCount slots
				// are filled.
				for (int i = 0; i < blocks.Length && symbolIndex < symbolCount; i++)
				{
					symbols[symbolIndex] = blocks[i];
					symbolIndex++;
				}
			}
		}

		int[][] firstSTable = null;
		int[][] deltaSTable = null;
		int[][] deltaTTable = null;
		int[][] refWidthTable = null;
		int[][] refHeightTable = null;
		int[][] refXTable = null;
		int[][] refYTable = null;
		int[][] refSizeTable = null;
		// When this is set, each table is chosen by a value from the secondary flags, and any
		// value not listed leaves that table null.
		bool useHuffman = this.flagsPrimary.GetFlagValue("jhkl") != 0;
		if (useHuffman)
		{
			int firstSSelection = this.flagsSecondary.GetFlagValue("jhkl");
			if (firstSSelection == 0)
			{
				firstSTable = this.tables.aews;
			}
			else if (firstSSelection == 1)
			{
				firstSTable = this.tables.aewt;
			}
			int deltaSSelection = this.flagsSecondary.GetFlagValue("jhkl");
			if (deltaSSelection == 0)
			{
				deltaSTable = this.tables.aewu;
			}
			else if (deltaSSelection == 1)
			{
				deltaSTable = this.tables.aewv;
			}
			else if (deltaSSelection == 2)
			{
				deltaSTable = this.tables.aeww;
			}
			int deltaTSelection = this.flagsSecondary.GetFlagValue("jhkl");
			if (deltaTSelection == 0)
			{
				deltaTTable = this.tables.aewx;
			}
			else if (deltaTSelection == 1)
			{
				deltaTTable = this.tables.aewy;
			}
			else if (deltaTSelection == 2)
			{
				deltaTTable = this.tables.aewz;
			}
			int refWidthSelection = this.flagsSecondary.GetFlagValue("jhkl");
			if (refWidthSelection == 0)
			{
				refWidthTable = this.tables.aexa;
			}
			else if (refWidthSelection == 1)
			{
				refWidthTable = this.tables.aexb;
			}
			int refHeightSelection = this.flagsSecondary.GetFlagValue("jhkl");
			if (refHeightSelection == 0)
			{
				refHeightTable = this.tables.aexa;
			}
			else if (refHeightSelection == 1)
			{
				refHeightTable = this.tables.aexb;
			}
			int refXSelection = this.flagsSecondary.GetFlagValue("jhkl");
			if (refXSelection == 0)
			{
				refXTable = this.tables.aexa;
			}
			else if (refXSelection == 1)
			{
				refXTable = this.tables.aexb;
			}
			int refYSelection = this.flagsSecondary.GetFlagValue("jhkl");
			if (refYSelection == 0)
			{
				refYTable = this.tables.aexa;
			}
			else if (refYSelection == 1)
			{
				refYTable = this.tables.aexb;
			}
			int refSizeSelection = this.flagsSecondary.GetFlagValue("jhkl");
			if (refSizeSelection == 0)
			{
				refSizeTable = this.tables.aewn;
			}
		}

		// runLengthCodes needs 36 rows: 32 plain lengths, three run codes and a final row.
		// symbolCodes has one spare row for its own final entry.
		int[][] runLengthCodes = this.tableBuilder.pdj(36, 4);
		int[][] symbolCodes = this.tableBuilder.pdj(symbolCount + 1, 4);
		if (useHuffman)
		{
			this.khl.alhg();
			for (int i = 0; i < 32; i++)
			{
				int[] code = new int[4];
				code[0] = i;
				code[1] = this.khl.alhh(4);
				runLengthCodes[i] = code;
			}
			// The decode loop below treats any value above 512 as a run of zero lengths, and any
			// value from 257 to 512 as a run repeating the previous length.
			runLengthCodes[32] = new int[] { 259, this.khl.alhh(4), 2, 0 };
			runLengthCodes[33] = new int[] { 515, this.khl.alhh(4), 3, 0 };
			runLengthCodes[34] = new int[] { 523, this.khl.alhh(4), 7, 0 };
			int[] lastCode = new int[3];
			lastCode[2] = this.tables.aewm;
			// The last row carries the aewm marker in slot 2, and aexc is given 35 as the row
			// count before it.
			runLengthCodes[35] = lastCode;
			runLengthCodes = this.tables.aexc(runLengthCodes, 35);

			for (int i = 0; i < symbolCount; i++)
			{
				int[] code = new int[4];
				code[0] = i;
				symbolCodes[i] = code;
			}

			int position = 0;
			while (position < symbolCount)
			{
				int runValue = this.khi.aexc(runLengthCodes).zmp();
				// For example, a decoded 515 sets the next three lengths to zero, while 259 copies
				// the previous length three times. Every run is cut short at symbolCount.
				if (runValue > 512)
				{
					runValue -= 512;
					while (runValue != 0 && position < symbolCount)
					{
						symbolCodes[position++][1] = 0;
						runValue--;
					}
				}
				else if (runValue > 256)
				{
					if (position == 0)
					{
						// A repeat needs a length before it, so a repeat at position 0 is
						// rejected.
						throw new InvalidDataException("Repeat of previous code length at position 0.");
					}
					runValue -= 256;
					while (runValue != 0 && position < symbolCount)
					{
						symbolCodes[position][1] = symbolCodes[position - 1][1];
						position++;
						runValue--;
					}
				}
				else
				{
					// Any value of 256 or less is taken directly as the current symbol's length.
					symbolCodes[position++][1] = runValue;
				}
			}
			// The spare row gets length 0 and the aewm marker, matching the final row of
			// runLengthCodes.
			symbolCodes[symbolCount][1] = 0;
			symbolCodes[symbolCount][2] = this.tables.aewm;
			symbolCodes = this.tables.aexc(symbolCodes, symbolCount);
			this.khl.alhg();
		}
		else
		{
			// Without the flag, no table is built, and khj is set up with the fixed width
			// symbolCodeLength instead.
			symbolCodes = null;
			this.khj.zmg(symbolCodeLength);
			this.khj.zmh();
		}

		bool refine = this.flagsPrimary.GetFlagValue("jhkl") != 0;
		int logStrips = this.flagsPrimary.GetFlagValue("jhkl");
		int defaultPixel = this.flagsPrimary.GetFlagValue("jhkl");
		int combinationOperator = this.flagsPrimary.GetFlagValue("jhkl");
		bool transposed = this.flagsPrimary.GetFlagValue("jhkl") != 0;
		int referenceCorner = this.flagsPrimary.GetFlagValue("jhkl");
		int offset = this.flagsPrimary.GetFlagValue("jhkl");
		int refinementTemplate = this.flagsPrimary.GetFlagValue("jhkl");
		if (refine)
		{
			// The refinement template is passed to khj only when refinement is on.
			this.khj.zlt(refinementTemplate, (Callback)null);
		}

		Glyph region = new Glyph(this.pet, this.peu, this.khj, this.khi, this.khk);
		region.ajvd(useHuffman, refine, this.instanceCount, logStrips, symbolCount, symbolCodes, symbolCodeLength, symbols, defaultPixel, combinationOperator, transposed, referenceCorner, offset, firstSTable, deltaSTable, deltaTTable, refWidthTable, refHeightTable, refXTable, refYTable, refSizeTable, refinementTemplate, this.channelsA, this.channelsB, this.khl);
		if (this.isEnabled)
		{
			// The region is combined into the bitmap of the page node chosen by khh.mqw(), at pev
			// and pew, using the combination value read from pex.
			Node page = this.khl.alhd(this.khh.mqw());
			Glyph pageBitmap = page.sfs();
			int combination = this.pex.GetFlagValue("jhkl");
			pageBitmap.ajvd(region, this.pev, this.pew, (long)combination);
		}
		else
		{
			// Otherwise the region is tagged with khh.mqq() and stored through khl.alhe for later
			// use.
			region.ajvb = this.khh.mqq();
			this.khl.alhe(region);
		}
		this.khl.alhg();
	}

	/// <summary>
	/// This reads the primary flag word first and the secondary word only when the primary flags
	/// ask for it. The channel pairs are read only when refinement is on with template 0, so the
	/// later reads from khl depend on this order.
	/// </summary>
	private void ReadRegionFlags()
	{
		short[] flagBytes = new short[2];
		this.khl.alhe(flagBytes);
		int flags = this.hasher.pff(flagBytes);
		this.flagsPrimary.setFlags(flags);
		bool useHuffman = this.flagsPrimary.GetFlagValue("jhkl") != 0;
		if (useHuffman)
		{
			short[] huffmanBytes = new short[2];
			this.khl.alhe(huffmanBytes);
			flags = this.hasher.pff(huffmanBytes);
			this.flagsSecondary.setFlags(flags);
		}
		bool refine = this.flagsPrimary.GetFlagValue("jhkl") != 0;
		int refinementTemplate = this.flagsPrimary.GetFlagValue("jhkl");
		if (refine && refinementTemplate == 0)
		{
			// The channel values are read interleaved as A0, B0, A1, B1, in the same order they
			// come from kho.
			this.channelsA[0] = this.kho();
			this.channelsB[0] = this.kho();
			this.channelsA[1] = this.kho();
			this.channelsB[1] = this.kho();
		}
	}

	private BitSource flagsPrimary;
	private BitSink flagsSecondary;
	private int instanceCount;
	private bool isEnabled;
	private short[] channelsA;
	private short[] channelsB;
	private TableProvider tables;
	private BitReader hasher;
	private PlaneBufferPool tableBuilder;
}

/*
 * Decodes a text region from symbols supplied by referenced segments. It reads the region flags,
 * gathers symbol bitmaps, and, when the Huffman flag is set, picks code tables from tll and
 * decodes run-length coded symbol code lengths. Otherwise it gives kce a fixed code length.
 * Finally it builds a BitmapBuffer and either hands it to Engine.akwt or combines it into a
 * context table's bitmap.
 */
#region System

using System.Collections;
using LanvoDex.Actions;

#endregion

internal partial class TextRegionDecoder : BaseSource
{
	/// <summary>
	/// useContextTable decides where the finished region goes at the end of decoding.
	/// </summary>
	public TextRegionDecoder(DecodeContext context, bool useContextTable) : base(context)
	{
		tlf = new FlagStore();
		tlg = new AltFlagStore();
		tlj = new short[2];
		tlk = new short[2];
		tll = new TableSet();
		tlm = new CodecHelper();
		tln = new GridBuilder();
		tli = useContextTable;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		int key = 0;
		// The base read must come first. ReadRegionFlags then fills tlf and tlg, and every later
		// flag read in this method depends on them.
		base.__n5feceb66ffc86f38d952786c();
		ReadRegionFlags();
		short[] array = new short[4];
		Engine.akwt(array);
		this.tlh = this.tlm.ozy(array);
		// Only referenced segments whose Limits.mlo() is 0 contribute symbols. Their PrimaryCount
		// values sum to symbolCount.
		int segmentCount = this.Limits.mlq();
		int[] segmentIds = this.Limits.mlr();
		IList symbolSources = new ArrayList();
		int symbolCount = 0;
		for (int index = 0; index < segmentCount; index++)
		{
			DecoderBase segment = this.Engine.akwx(segmentIds[index]);
			if (segment.Limits.mlo() == 0)
			{
				symbolSources.Add(segment);
				symbolCount += ((SegmentDecoder)segment).PrimaryCount;
			}
		}
		int codeLength = 0;
		// codeLength is the smallest n with 2^n >= symbolCount. For 5 symbols, limit runs 1, 2, 4
		// and the result is 3. For 0 or 1 symbol it stays 0.
		for (int limit = 1; limit < symbolCount; limit <<= 1)
		{
			codeLength++;
		}
		int symbolIndex = 0;
		BitmapBuffer[] symbols = new BitmapBuffer[symbolCount];
		IEnumerator enumerator = symbolSources.GetEnumerator();
		while (enumerator.MoveNext())
		{
			DecoderBase source = (DecoderBase)enumerator.Current;
			if (source.Limits.mlo() == 0)
			{
				// Bitmaps are copied in the same order as symbolSources, so a symbol's index is
				// its position across all contributing segments.
				BitmapBuffer[] segments = ((SegmentDecoder)source).GetSegments();
				for (int i = 0; i < segments.Length; i++)
				{
					symbols[symbolIndex++] = segments[i];
				}
			}
		}
		int[][] firstTable = null;
		int[][] deltaSTable = null;
		int[][] deltaTTable = null;
		int[][] refWidthTable = null;
		int[][] refHeightTable = null;
		int[][] refXTable = null;
		int[][] refYTable = null;
		int[][] refSizeTable = null;
		// Each selection value picks a table from tll. A value with no matching case leaves that
		// table null; for example, selection 3 leaves firstTable null.
		bool huffman = this.tlf.GetFlagValue(PdfNamedAction.b("", key)) != 0;
		if (huffman)
		{
			int selection = this.tlg.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0)
			{
				firstTable = this.tll.aejt;
			}
			else if (selection == 1)
			{
				firstTable = this.tll.aeju;
			}
			selection = this.tlg.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0)
			{
				deltaSTable = this.tll.aejv;
			}
			else if (selection == 1)
			{
				deltaSTable = this.tll.aejw;
			}
			else if (selection == 2)
			{
				deltaSTable = this.tll.aejx;
			}
			selection = this.tlg.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0)
			{
				deltaTTable = this.tll.aejy;
			}
			else if (selection == 1)
			{
				deltaTTable = this.tll.aejz;
			}
			else if (selection == 2)
			{
				deltaTTable = this.tll.aeka;
			}
			selection = this.tlg.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0)
			{
				refWidthTable = this.tll.aekb;
			}
			else if (selection == 1)
			{
				refWidthTable = this.tll.aekc;
			}
			selection = this.tlg.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0)
			{
				refHeightTable = this.tll.aekb;
			}
			else if (selection == 1)
			{
				refHeightTable = this.tll.aekc;
			}
			selection = this.tlg.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0)
			{
				refXTable = this.tll.aekb;
			}
			else if (selection == 1)
			{
				refXTable = this.tll.aekc;
			}
			selection = this.tlg.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0)
			{
				refYTable = this.tll.aekb;
			}
			else if (selection == 1)
			{
				refYTable = this.tll.aekc;
			}
			selection = this.tlg.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0)
			{
				refSizeTable = this.tll.aejo;
			}
		}
		int[][] codeTable = this.tln.oyc(36, 4);
		int[][] symbolCodes = this.tln.oyc(symbolCount + 1, 4);
		if (huffman)
		{
			this.Engine.akwv();
			for (int i = 0; i < 32; i++)
			{
				// Rows 0 to 31 map literal values 0 to 31, each with a value from Engine.akww(4).
				// Rows 32 to 34 are run codes with bases 259, 515 and 523 and extra values 2, 3
				// and 7. Row 35 is a terminator carrying tll.aejn.
				codeTable[i] = new int[] { i, this.Engine.akww(4), 0, 0 };
			}
			codeTable[32] = new int[] { 259, this.Engine.akww(4), 2, 0 };
			codeTable[33] = new int[] { 515, this.Engine.akww(4), 3, 0 };
			codeTable[34] = new int[] { 523, this.Engine.akww(4), 7, 0 };
			codeTable[35] = new int[] { 0, 0, this.tll.aejn };
			codeTable = this.tll.aekd(codeTable, 35);
			for (int i = 0; i < symbolCount; i++)
			{
				symbolCodes[i] = new int[] { i, 0, 0, 0 };
			}
			int position = 0;
			while (position < symbolCount)
			{
				// Codes up to 256 set the current symbol's value. Codes 257 to 512 copy the
				// previous symbol's value code-256 times, so 259 copies it 3 times. Codes above
				// 512 write code-512 zeros. Every run is clipped at symbolCount.
				int code = this.kcd.aekd(codeTable).zbn();
				if (code <= 512)
				{
					if (code <= 256)
					{
						symbolCodes[position++][1] = code;
					}
					else
					{
						code -= 256;
						while (code != 0 && position < symbolCount)
						{
							symbolCodes[position][1] = symbolCodes[position - 1][1];
							position++;
							code--;
						}
					}
				}
				else
				{
					code -= 512;
					while (code != 0 && position < symbolCount)
					{
						symbolCodes[position++][1] = 0;
						code--;
					}
				}
			}
			// An extra terminator row at index symbolCount, like row 35 of codeTable, is added
			// before aekd builds the table.
			symbolCodes[symbolCount][1] = 0;
			symbolCodes[symbolCount][2] = this.tll.aejn;
			symbolCodes = this.tll.aekd(symbolCodes, symbolCount);
			this.Engine.akwv();
		}
		else
		{
			// Without Huffman coding there is no symbol code table, and kce is set up with the
			// fixed codeLength instead.
			symbolCodes = null;
			this.kce.zbe(codeLength);
			this.kce.zbf();
		}
		bool refine = this.tlf.GetFlagValue(PdfNamedAction.b("", key)) != 0;
		int logStrips = this.tlf.GetFlagValue(PdfNamedAction.b("", key));
		int referenceCorner = this.tlf.GetFlagValue(PdfNamedAction.b("", key));
		int transposed = this.tlf.GetFlagValue(PdfNamedAction.b("", key));
		bool combinationFlag = this.tlf.GetFlagValue(PdfNamedAction.b("", key)) != 0;
		int defaultPixel = this.tlf.GetFlagValue(PdfNamedAction.b("", key));
		int offsetValue = this.tlf.GetFlagValue(PdfNamedAction.b("", key));
		int refinementTemplate = this.tlf.GetFlagValue(PdfNamedAction.b("", key));
		if (refine)
		{
			// The refinement template is passed to kce only when refinement is on.
			this.kce.zar(refinementTemplate, (DecodeCallback)null);
		}
		BitmapBuffer region = new BitmapBuffer(this.ozn, this.ozo, this.kce, this.kcd, this.kcf);
		// tlj and tlk are filled only when ReadRegionFlags saw refinement with template 0.
		// Otherwise they keep the zeros from the constructor.
		region.ajkw(huffman, refine, this.tlh, logStrips, symbolCount, symbolCodes, codeLength, symbols, referenceCorner, transposed, combinationFlag, defaultPixel, offsetValue, firstTable, deltaSTable, deltaTTable, refWidthTable, refHeightTable, refXTable, refYTable, refSizeTable, refinementTemplate, this.tlj, this.tlk, this.Engine);
		if (!this.tli)
		{
			region.ajku = this.Limits.mlm();
			this.Engine.akwt(region);
		}
		else
		{
			// The context-table path fetches the table named by Limits.mls() and combines the
			// region into its bitmap at ozp, ozq, using the operation read from ozr.
			ContextTable table = this.Engine.akws(this.Limits.mls());
			BitmapBuffer target = table.rvv();
			int operation = this.ozr.GetFlagValue(PdfNamedAction.b("", key));
			target.ajkw(region, this.ozp, this.ozq, (long)operation);
		}
		this.Engine.akwv();
	}

	/// <summary>
	/// Reads a two-short flag word into tlf. When the Huffman flag is set, it reads a second flag
	/// word into tlg, which the table selections later read. Four kcj values are read only when
	/// refinement is on with template 0, stored as tlj[0], tlk[0], tlj[1], tlk[1] in that order.
	/// </summary>
	private void ReadRegionFlags()
	{
		int key = 12;
		short[] array = new short[2];
		Engine.akwt(array);
		int flags = this.tlm.ozz(array);
		this.tlf.setFlags(flags);
		bool huffman = this.tlf.GetFlagValue(PdfNamedAction.b("", key)) != 0;
		if (huffman)
		{
			short[] array2 = new short[2];
			Engine.akwt(array2);
			flags = this.tlm.ozz(array2);
			this.tlg.setFlags(flags);
		}
		bool refine = this.tlf.GetFlagValue(PdfNamedAction.b("", key)) != 0;
		int template = this.tlf.GetFlagValue(PdfNamedAction.b("", key));
		if (refine && template == 0)
		{
			this.tlj[0] = this.kcj();
			this.tlk[0] = this.kcj();
			this.tlj[1] = this.kcj();
			this.tlk[1] = this.kcj();
		}
	}
}

internal partial class PageTreeLoader : DecoderStateBase
{
	/// <summary>
	/// Allocates the flag stores, decoders and the two-element mxd/mxe arrays; useCodec decides at
	/// the end of decoding whether the region goes to gti or into a codec target.
	/// </summary>
	public PageTreeLoader(DocumentContext context, bool useCodec)
		: base(context)
	{
		mwz = new FlagStore();
		mxa = new StreamFlagStore();
		mxd = new short[2];
		mxe = new short[2];
		mxf = new TableSet();
		mxg = new CodeDecoder();
		mxh = new PixelMapper();
		mxc = useCodec;
	}

	/// <summary>
	/// Reads the header flags and a value built from four shorts, then gathers symbols from
	/// referenced dictionaries and builds optional code tables, and finally reads the region
	/// parameters and hands the built region Block on.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		ReadFlags();
		short[] data = new short[4];
		gti.abep(data);
		mxb = mxg.kdj(data);
		int referenceCount = gte.hxb();
		int[] references = gte.hxc();
		System.Collections.IList tables = new System.Collections.ArrayList();
		System.Collections.IList dictionaries = new System.Collections.ArrayList();
		int symbolCount = 0;
		// Referenced decoders of kind 0 supply symbols and add to the count; kind 53 goes into a
		// separate list.
		for (int i = 0; i < referenceCount; i++)
		{
			DecoderBase referenced = gti.abet(references[i]);
			int kind = referenced.gte.hwz();
			if (kind == 0)
			{
				dictionaries.Add(referenced);
				symbolCount += ((TileSetDecoder)(object)referenced).GetCount();
			}
			else if (kind == 53)
			{
				tables.Add(referenced);
			}
		}

		// codeLength becomes the smallest n with 2^n >= symbolCount: for 5 symbols range goes 1,
		// 2, 4, 8, giving 3; with 0 or 1 symbols it stays 0.
		int codeLength = 0;
		int range = 1;
		while (range < symbolCount)
		{
			codeLength++;
			range <<= 1;
		}

		// Tiles are concatenated in reference order, and the array size comes from GetCount, so
		// each dictionary's GetTiles must match its count.
		int symbolIndex = 0;
		Block[] symbols = new Block[symbolCount];
		System.Collections.IEnumerator enumerator = dictionaries.GetEnumerator();
		while (enumerator.MoveNext())
		{
			DecoderBase dictionary = (DecoderBase)enumerator.Current;
			if (dictionary.gte.hwz() != 0)
			{
				continue;
			}
			Block[] tiles = ((TileSetDecoder)(object)dictionary).GetTiles();
			for (int t = 0; t < tiles.Length; t++)
			{
				symbols[symbolIndex] = tiles[t];
				symbolIndex++;
			}
		}

		int[][] firstTable = null;
		int[][] deltaSTable = null;
		int[][] deltaTTable = null;
		int[][] widthTable = null;
		int[][] heightTable = null;
		int[][] xTable = null;
		int[][] yTable = null;
		int[][] sizeTable = null;
		// When this flag is set, eight table selections follow from mxa, and a value with no
		// matching branch leaves that table null; width, height, x and y all choose from the same
		// pair vse/vsf.
		bool huffman = mwz.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3)) != 0;
		if (huffman)
		{
			int selection = mxa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
			if (selection == 0)
			{
				firstTable = mxf.vrw;
			}
			else if (selection == 1)
			{
				firstTable = mxf.vrx;
			}

			selection = mxa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
			if (selection == 0)
			{
				deltaSTable = mxf.vry;
			}
			else if (selection == 1)
			{
				deltaSTable = mxf.vrz;
			}
			else if (selection == 2)
			{
				deltaSTable = mxf.vsa;
			}

			selection = mxa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
			if (selection == 0)
			{
				deltaTTable = mxf.vsb;
			}
			else if (selection == 1)
			{
				deltaTTable = mxf.vsc;
			}
			else if (selection == 2)
			{
				deltaTTable = mxf.vsd;
			}

			selection = mxa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
			if (selection == 0)
			{
				widthTable = mxf.vse;
			}
			else if (selection == 1)
			{
				widthTable = mxf.vsf;
			}

			selection = mxa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
			if (selection == 0)
			{
				heightTable = mxf.vse;
			}
			else if (selection == 1)
			{
				heightTable = mxf.vsf;
			}

			selection = mxa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
			if (selection == 0)
			{
				xTable = mxf.vse;
			}
			else if (selection == 1)
			{
				xTable = mxf.vsf;
			}

			selection = mxa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
			if (selection == 0)
			{
				yTable = mxf.vse;
			}
			else if (selection == 1)
			{
				yTable = mxf.vsf;
			}

			selection = mxa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
			if (selection == 0)
			{
				sizeTable = mxf.vrr;
			}
		}

		int[][] runCodeTable = mxh.kbo(36, 4);
		int[][] symbolCodeTable = mxh.kbo(symbolCount + 1, 4);
		if (huffman)
		{
			gti.aber();
			// Rows 0–31 hold the values 0–31, each with a 4-bit length read from gti.
			for (int i = 0; i < 32; i++)
			{
				int[] entry = new int[4];
				entry[0] = i;
				entry[1] = gti.abes(4);
				runCodeTable[i] = entry;
			}

			// Rows 32–34 are the special codes 259, 515 and 523 with third fields 2, 3 and 7; row
			// 35 is a shorter terminator carrying mxf.vrq, and mxf.vsg gets 35 as the count.
			int[] repeatEntry = new int[4];
			repeatEntry[0] = 259;
			repeatEntry[1] = gti.abes(4);
			repeatEntry[2] = 2;
			runCodeTable[32] = repeatEntry;
			int[] shortZeroEntry = new int[4];
			shortZeroEntry[0] = 515;
			shortZeroEntry[1] = gti.abes(4);
			shortZeroEntry[2] = 3;
			runCodeTable[33] = shortZeroEntry;
			int[] longZeroEntry = new int[4];
			longZeroEntry[0] = 523;
			longZeroEntry[1] = gti.abes(4);
			longZeroEntry[2] = 7;
			runCodeTable[34] = longZeroEntry;
			int[] lastEntry = new int[3];
			lastEntry[2] = mxf.vrq;
			runCodeTable[35] = lastEntry;
			runCodeTable = mxf.vsg(runCodeTable, 35);

			for (int i = 0; i < symbolCount; i++)
			{
				int[] entry = new int[4];
				entry[0] = i;
				symbolCodeTable[i] = entry;
			}

			// Decoded values up to 256 are stored as the next symbol's length, 257–512 repeat the
			// previous length (value − 256) times, and values above 512 write (value − 512) zero
			// lengths. Both runs stop at symbolCount, so 259 repeats 3 times and 515 writes 3
			// zeros.
			int position = 0;
			while (position < symbolCount)
			{
				int code = gtf.vsg(runCodeTable).rdd();
				if (code <= 256)
				{
					symbolCodeTable[position++][1] = code;
				}
				else if (code <= 512)
				{
					code -= 256;
					while (code != 0 && position < symbolCount)
					{
						symbolCodeTable[position][1] = symbolCodeTable[position - 1][1];
						position++;
						code--;
					}
				}
				else
				{
					code -= 512;
					while (code != 0 && position < symbolCount)
					{
						symbolCodeTable[position++][1] = 0;
						code--;
					}
				}
			}

			// The extra row gets length 0 and mxf.vrq, mirroring row 35 of the run table.
			symbolCodeTable[symbolCount][1] = 0;
			symbolCodeTable[symbolCount][2] = mxf.vrq;
			symbolCodeTable = mxf.vsg(symbolCodeTable, symbolCount);
			gti.aber();
		}
		else
		{
			// Without the flag no symbol table is built, and the code length goes to gtg instead.
			symbolCodeTable = null;
			gtg.rcu(codeLength);
			gtg.rcv();
		}

		// Eight region parameters are read from mwz in this order, and the template goes to gtg
		// only when refinement is on.
		bool refine = mwz.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3)) != 0;
		int stripLog = mwz.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
		int corner = mwz.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
		int option = mwz.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
		bool transposed = mwz.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3)) != 0;
		int combination = mwz.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
		int offset = mwz.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
		int template = mwz.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
		if (refine)
		{
			gtg.rch(template, (RenderTarget)null);
		}

		// mxd and mxe hold values only if ReadFlags read them; otherwise they stay zero.
		Block region = new Block(kcy, kcz, gtg, gtf, gth);
		region.aaad(huffman, refine, mxb, stripLog, symbolCount, symbolCodeTable, codeLength, symbols, corner, option, transposed, combination, offset, firstTable, deltaSTable, deltaTTable, widthTable, heightTable, xTable, yTable, sizeTable, template, mxd, mxe, gti);
		// Without the codec, the region takes gte.hwx() and goes to gti.abep; otherwise it is
		// passed into the codec's target with kda, kdb and an operation read from kdc.
		if (!mxc)
		{
			region.aaab = gte.hwx();
			gti.abep(region);
		}
		else
		{
			Codec codec = gti.abeo(gte.hxd());
			Block target = codec.lqe();
			int operation = kdc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 3));
			target.aaad(region, kda, kdb, (long)operation);
		}
		gti.aber();
	}

	private void ReadFlags()
	{
		// Two shorts become the main flags in mwz, and when the tested flag is set two more shorts
		// fill mxa, which the table selections read.
		short[] data = new short[2];
		gti.abep(data);
		int flags = mxg.kdk(data);
		mwz.setFlags(flags);
		if (mwz.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15)) != 0)
		{
			short[] data2 = new short[2];
			gti.abep(data2);
			int flags2 = mxg.kdk(data2);
			mxa.setFlags(flags2);
		}
		bool refine = mwz.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15)) != 0;
		int template = mwz.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15));
		// Only refinement with template 0 reads four gtl values, alternating into mxd and mxe.
		if (refine && template == 0)
		{
			mxd[0] = gtl();
			mxe[0] = gtl();
			mxd[1] = gtl();
			mxe[1] = gtl();
		}
	}
}

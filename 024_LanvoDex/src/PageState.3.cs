internal partial class PageState : BitmapGeneratorBase
{
	/// <summary>
	/// The two short arrays are filled later by ReadHeaderFlags, and enabled decides at the end of
	/// decoding whether the built block is handed to kfn or drawn into a referenced page's block.
	/// </summary>
	public PageState(DecodeContext context, bool enabled)
		: base(context)
	{
		primaryFlags = new FlagSet();
		secondaryFlags = new FlagSetAlt();
		shortsFirst = new short[2];
		shortsSecond = new short[2];
		tableSource = new CoefficientTables();
		encoder = new CodeBuilder();
		bucketFactory = new BandIndex();
		isEnabled = enabled;
	}

	/// <summary>
	/// Steps run in a fixed order: the base step, header flags, a four-short header, the symbol
	/// pool, optional code tables, the remaining flag values and then building the block; the flag
	/// lookups use identical argument expressions, so which field each result feeds depends only on
	/// its place in the sequence.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
	{
		int key = 2;
		base.__n5feceb66ffc86f38d952786c();
		// This has to run before any primaryFlags or secondaryFlags lookup, since it is what loads
		// both flag sets.
		ReadHeaderFlags();

		short[] header = new short[4];
		kfn.alep(header);
		encodedKey = encoder.pdg(header);

		int sourceCount = kfj.mow();
		int[] sourceIds = kfj.mox();
		System.Collections.IList tileSources = new System.Collections.ArrayList();
		int symbolCount = 0;
		// Only referenced sources whose kfj.mou() is 0 are used; each is cast to TileDecoder, so
		// such a source of another type throws, and its TileCount is added to symbolCount.
		for (int index = 0; index < sourceCount; index++)
		{
			DecoderBase source = kfn.alet(sourceIds[index]);
			if (source.kfj.mou() == 0)
			{
				tileSources.Add(source);
				symbolCount += ((TileDecoder)source).TileCount;
			}
		}

		int symbolCodeLength = 0;
		// This gives the bits needed to index symbolCount symbols, rounded up: for 5 symbols the
		// limit takes 1, 2 and 4, giving 3 bits, and 0 or 1 symbols give 0 bits.
		for (int limit = 1; limit < symbolCount; limit <<= 1)
		{
			symbolCodeLength++;
		}

		PageBlock[] symbols = new PageBlock[symbolCount];
		int symbolIndex = 0;
		foreach (DecoderBase source in tileSources)
		{
			if (source.kfj.mou() != 0)
			{
				continue;
			}
			PageBlock[] entries = ((TileDecoder)source).GetEntries();
			// Symbols are joined in source order, and this fills the array exactly only if each
			// GetEntries result has TileCount items.
			for (int entry = 0; entry < entries.Length; entry++)
			{
				symbols[symbolIndex++] = entries[entry];
			}
		}

		int[][] firstTable = null;
		int[][] deltaTable = null;
		int[][] stripTable = null;
		int[][] widthTable = null;
		int[][] heightTable = null;
		int[][] offsetXTable = null;
		int[][] offsetYTable = null;
		int[][] sizeTable = null;

		bool useHuffman = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		// Each table slot is chosen by a selector read from secondaryFlags; a selector value not
		// listed leaves that slot null, and the width, height and both offset slots choose from
		// the same pair of tables.
		if (useHuffman)
		{
			int selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selection == 0)
			{
				firstTable = tableSource.aeun;
			}
			else if (selection == 1)
			{
				firstTable = tableSource.aeuo;
			}

			selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selection == 0)
			{
				deltaTable = tableSource.aeup;
			}
			else if (selection == 1)
			{
				deltaTable = tableSource.aeuq;
			}
			else if (selection == 2)
			{
				deltaTable = tableSource.aeur;
			}

			selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selection == 0)
			{
				stripTable = tableSource.aeus;
			}
			else if (selection == 1)
			{
				stripTable = tableSource.aeut;
			}
			else if (selection == 2)
			{
				stripTable = tableSource.aeuu;
			}

			selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selection == 0)
			{
				widthTable = tableSource.aeuv;
			}
			else if (selection == 1)
			{
				widthTable = tableSource.aeuw;
			}

			selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selection == 0)
			{
				heightTable = tableSource.aeuv;
			}
			else if (selection == 1)
			{
				heightTable = tableSource.aeuw;
			}

			selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selection == 0)
			{
				offsetXTable = tableSource.aeuv;
			}
			else if (selection == 1)
			{
				offsetXTable = tableSource.aeuw;
			}

			selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selection == 0)
			{
				offsetYTable = tableSource.aeuv;
			}
			else if (selection == 1)
			{
				offsetYTable = tableSource.aeuw;
			}

			selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selection == 0)
			{
				sizeTable = tableSource.aeui;
			}
		}

		// Each table has one row more than its entries, and that last row gets tableSource.aeuh
		// before aeux is called with that row's index.
		int[][] runCodes = bucketFactory.pbk(36, 4);
		int[][] symbolCodes = bucketFactory.pbk(symbolCount + 1, 4);
		if (useHuffman)
		{
			kfn.aler();
			// Rows 0 to 31 carry the values 0 to 31, which the loop below stores as they are, and
			// rows 32 to 34 carry 259, 515 and 523 with third fields 2, 3 and 7; each row takes a
			// 4-bit value from kfn.ales(4).
			for (int index = 0; index < 32; index++)
			{
				runCodes[index] = new int[] { index, kfn.ales(4), 0, 0 };
			}
			runCodes[32] = new int[] { 259, kfn.ales(4), 2, 0 };
			runCodes[33] = new int[] { 515, kfn.ales(4), 3, 0 };
			runCodes[34] = new int[] { 523, kfn.ales(4), 7, 0 };
			runCodes[35] = new int[] { 0, 0, tableSource.aeuh };
			runCodes = tableSource.aeux(runCodes, 35);

			for (int index = 0; index < symbolCount; index++)
			{
				symbolCodes[index] = new int[] { index, 0, 0, 0 };
			}

			int position = 0;
			while (position < symbolCount)
			{
				// A value above 512 writes value minus 512 zeros, a value from 257 to 512 copies
				// the previous entry value minus 256 times, and any other value is stored as it
				// is; for example 515 writes three zeros and 259 copies the previous entry three
				// times, with both runs stopping at symbolCount.
				int code = kfk.aeux(runCodes).zkq();
				if (code > 512)
				{
					code -= 512;
					while (code != 0 && position < symbolCount)
					{
						symbolCodes[position++][1] = 0;
						code--;
					}
				}
				else if (code > 256)
				{
					code -= 256;
					while (code != 0 && position < symbolCount)
					{
						symbolCodes[position][1] = symbolCodes[position - 1][1];
						position++;
						code--;
					}
				}
				else
				{
					symbolCodes[position++][1] = code;
				}
			}

			symbolCodes[symbolCount][1] = 0;
			symbolCodes[symbolCount][2] = tableSource.aeuh;
			symbolCodes = tableSource.aeux(symbolCodes, symbolCount);
			kfn.aler();
		}
		else
		{
			// Without the code tables, symbolCodes stays null and kfl is given symbolCodeLength
			// instead.
			symbolCodes = null;
			kfl.zkh(symbolCodeLength);
			kfl.zki();
		}

		bool refine = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		int stripParameter = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int cornerParameter = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int offsetParameter = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		bool transposed = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		int operatorParameter = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int pixelParameter = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int refinementTemplate = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		// refinementTemplate is passed to kfl only when refine is set.
		if (refine)
		{
			kfl.zju(refinementTemplate, (ActionTarget)null);
		}

		PageBlock block = new PageBlock(pcv, pcw, kfl, kfk, kfm);
		block.ajso(useHuffman, refine, encodedKey, stripParameter, symbolCount, symbolCodes, symbolCodeLength, symbols, cornerParameter, offsetParameter, transposed, operatorParameter, pixelParameter, firstTable, deltaTable, stripTable, widthTable, heightTable, offsetXTable, offsetYTable, sizeTable, refinementTemplate, shortsFirst, shortsSecond, kfn);
		// When isEnabled is false the block is tagged with kfj.mos() and passed to kfn.alep;
		// otherwise it is drawn into the block of the page source from kfj.moy(), at pcx and pcy,
		// with a value read from pcz.
		if (!isEnabled)
		{
			block.ajsm = kfj.mos();
			kfn.alep(block);
		}
		else
		{
			PageSource pageSource = kfn.aleo(kfj.moy());
			PageBlock target = pageSource.sdt();
			int offset = pcz.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			target.ajso(block, pcx, pcy, (long)offset);
		}
		kfn.aler();
	}

	/// <summary>
	/// secondaryFlags is loaded only when the primary flag calls for it and otherwise keeps its
	/// earlier state; the four kfq() values are read only when refine is set and template is 0, and
	/// they alternate between the arrays as first[0], second[0], first[1], second[1].
	/// </summary>
	private void ReadHeaderFlags()
	{
		int key = 6;
		short[] buffer = new short[2];
		kfn.alep(buffer);
		int flags = encoder.pdh(buffer);
		primaryFlags.setFlags(flags);
		bool hasSecondary = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		if (hasSecondary)
		{
			short[] secondary = new short[2];
			kfn.alep(secondary);
			flags = encoder.pdh(secondary);
			secondaryFlags.setFlags(flags);
		}

		bool refine = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		int template = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		if (refine && template == 0)
		{
			shortsFirst[0] = kfq();
			shortsSecond[0] = kfq();
			shortsFirst[1] = kfq();
			shortsSecond[1] = kfq();
		}
	}
}

internal partial class CodeTableBuilder : CodeTableBase
{
	/// <summary>
	/// Every helper object is created fresh here, and the two short arrays hold exactly two
	/// entries, which ReadHeaderFlags fills. useFlag decides at the end of Decode whether the
	/// finished block is stored as a new block (false) or merged into a block held by another
	/// segment (true).
	/// </summary>
	public CodeTableBuilder(DecodeContext context, bool useFlag) : base(context)
	{
		primaryFlags = new FlagSet();
		secondaryFlags = new FlagRegister();
		codesA = new short[2];
		codesB = new short[2];
		tableSource = new CodeTables();
		packer = new FlagCoder();
		rangeBuilder = new BlockMap();
		this.useFlag = useFlag;
	}

	/// <summary>
	/// The steps run in a fixed order. The base decode and ReadHeaderFlags must run first because
	/// every later flag lookup reads primaryFlags or secondaryFlags. Then the packed header, the
	/// referred blocks, the optional code tables and the layout settings are read, and all of them
	/// feed one CodeBlock.
	/// </summary>
	public override void Decode()
	{
		int keyIndex = 8;
		base.Decode();
		ReadHeaderFlags();
		short[] header = new short[4];
		kiq.alyo(header);
		txs = packer.pif(header);
		// Only referred segments whose type is 0 are kept, and symbolCount is the sum of their
		// BlockCount values.
		int segmentCount = kim.msa();
		int[] segmentNumbers = kim.msb();
		System.Collections.IList symbolSegments = new System.Collections.ArrayList();
		int symbolCount = 0;
		for (int segmentIndex = 0; segmentIndex < segmentCount; segmentIndex++)
		{
			CodecBase segment = kiq.alys(segmentNumbers[segmentIndex]);
			int segmentType = segment.kim.mry();
			if (segmentType == 0)
			{
				symbolSegments.Add(segment);
				symbolCount += ((PageDecoder)(object)segment).BlockCount;
			}
		}
		// codeLength is the smallest n with 2^n >= symbolCount. For symbolCount 5, power goes 1,
		// 2, 4, 8, so codeLength is 3; a count of 0 or 1 gives 0.
		int codeLength = 0;
		int power = 1;
		while (power < symbolCount)
		{
			codeLength++;
			power <<= 1;
		}
		int symbolIndex = 0;
		CodeBlock[] symbols = new CodeBlock[symbolCount];
		// The symbols array is sized from the BlockCount totals, so each GetBlocks result must
		// have exactly that many entries. Blocks are copied in segment order.
		foreach (CodecBase referred in symbolSegments)
		{
			if (referred.kim.mry() == 0)
			{
				CodeBlock[] blocks = ((PageDecoder)(object)referred).GetBlocks();
				for (int blockIndex = 0; blockIndex < blocks.Length; blockIndex++)
				{
					symbols[symbolIndex] = blocks[blockIndex];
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
		// Each secondary selection picks one predefined table. A selection value that no branch
		// lists leaves that table null.
		bool useTables = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) != 0;
		if (useTables)
		{
			int firstSSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
			if (firstSSelection == 0)
			{
				firstSTable = tableSource.affl;
			}
			else if (firstSSelection == 1)
			{
				firstSTable = tableSource.affm;
			}
			int deltaSSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
			if (deltaSSelection == 0)
			{
				deltaSTable = tableSource.affn;
			}
			else if (deltaSSelection == 1)
			{
				deltaSTable = tableSource.affo;
			}
			else if (deltaSSelection == 2)
			{
				deltaSTable = tableSource.affp;
			}
			int deltaTSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
			if (deltaTSelection == 0)
			{
				deltaTTable = tableSource.affq;
			}
			else if (deltaTSelection == 1)
			{
				deltaTTable = tableSource.affr;
			}
			else if (deltaTSelection == 2)
			{
				deltaTTable = tableSource.affs;
			}
			int refWidthSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
			if (refWidthSelection == 0)
			{
				refWidthTable = tableSource.afft;
			}
			else if (refWidthSelection == 1)
			{
				refWidthTable = tableSource.affu;
			}
			int refHeightSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
			if (refHeightSelection == 0)
			{
				refHeightTable = tableSource.afft;
			}
			else if (refHeightSelection == 1)
			{
				refHeightTable = tableSource.affu;
			}
			int refXSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
			if (refXSelection == 0)
			{
				refXTable = tableSource.afft;
			}
			else if (refXSelection == 1)
			{
				refXTable = tableSource.affu;
			}
			int refYSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
			if (refYSelection == 0)
			{
				refYTable = tableSource.afft;
			}
			else if (refYSelection == 1)
			{
				refYTable = tableSource.affu;
			}
			int refSizeSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
			if (refSizeSelection == 0)
			{
				refSizeTable = tableSource.affg;
			}
		}
		// symbolCodeTable gets one row more than symbolCount; the extra row is filled as a
		// terminator below.
		int[][] runCodeTable = rangeBuilder.pgj(36, 4);
		int[][] symbolCodeTable = rangeBuilder.pgj(symbolCount + 1, 4);
		if (useTables)
		{
			int index;
			kiq.alyq();
			// Rows 0 to 31 pair their own index with a value read by alyr(4). Rows 32 to 34 carry
			// the values 259, 515 and 523 with third fields 2, 3 and 7. Row 35 is a shorter
			// terminator row holding afff, and affv is given 35 as the row count.
			for (index = 0; index < 32; index++)
			{
				runCodeTable[index] = new int[] { index, kiq.alyr(4), 0, 0 };
			}
			runCodeTable[32] = new int[] { 259, kiq.alyr(4), 2, 0 };
			runCodeTable[33] = new int[] { 515, kiq.alyr(4), 3, 0 };
			runCodeTable[34] = new int[] { 523, kiq.alyr(4), 7, 0 };
			runCodeTable[35] = new int[] { 0, 0, tableSource.afff };
			runCodeTable = tableSource.affv(runCodeTable, 35);
			for (index = 0; index < symbolCount; index++)
			{
				symbolCodeTable[index] = new int[] { index, 0, 0, 0 };
			}
			index = 0;
			// Each decoded runCode fills symbols in order. A value up to 256 is stored directly
			// for one symbol. A value from 257 to 512 copies the previous symbol's value
			// runCode-256 times, so 259 copies it 3 times. A value above 512 writes zeros
			// runCode-512 times. Runs stop early once all symbolCount entries are filled.
			while (index < symbolCount)
			{
				int runCode = kin.affv(runCodeTable).ztd();
				if (runCode <= 512)
				{
					if (runCode <= 256)
					{
						symbolCodeTable[index++][1] = runCode;
					}
					else
					{
						runCode -= 256;
						while (runCode != 0 && index < symbolCount)
						{
							symbolCodeTable[index][1] = symbolCodeTable[index - 1][1];
							index++;
							runCode--;
						}
					}
				}
				else
				{
					runCode -= 512;
					while (runCode != 0 && index < symbolCount)
					{
						symbolCodeTable[index++][1] = 0;
						runCode--;
					}
				}
			}
			// The extra row ends the table with a zero value and afff in its third field.
			symbolCodeTable[symbolCount][1] = 0;
			symbolCodeTable[symbolCount][2] = tableSource.afff;
			symbolCodeTable = tableSource.affv(symbolCodeTable, symbolCount);
			kiq.alyq();
		}
		else
		{
			// Without tables no symbol code table is built, and only codeLength is passed on.
			symbolCodeTable = null;
			kio.zsu(codeLength);
			kio.zsv();
		}
		// These settings are read only after the table section, in a fixed order, and all of them
		// go to akmj.
		bool refinement = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) != 0;
		int stripSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
		int cornerSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
		int combineSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
		bool transposed = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) != 0;
		int offsetSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
		int pixelSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
		int refinementTemplate = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
		if (refinement)
		{
			kio.zsh(refinementTemplate, (BitSink)null);
		}
		CodeBlock block = new CodeBlock(pht, phu, kio, kin, kip);
		block.akmj(useTables, refinement, txs, stripSetting, symbolCount, symbolCodeTable, codeLength, symbols, cornerSetting, combineSetting, transposed, offsetSetting, pixelSetting, firstSTable, deltaSTable, deltaTTable, refWidthTable, refHeightTable, refXTable, refYTable, refSizeTable, refinementTemplate, codesA, codesB, kiq);
		// The standalone block gets the value from kim.mrw() before it is handed to kiq. In the
		// merge case, the host comes from kim.msc(), and the offset read from phx places this
		// block inside the host's block.
		if (!useFlag)
		{
			block.akmh = kim.mrw();
			kiq.alyo(block);
		}
		else
		{
			SegmentHost host = kiq.alyn(kim.msc());
			CodeBlock target = host.sht();
			int offset = phx.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
			target.akmj(block, phv, phw, (long)offset);
		}
		kiq.alyq();
	}

	/// <summary>
	/// When the secondary flag is clear, no second header is read and secondaryFlags keeps whatever
	/// state it already had. The four codes are read only when hasCodes is set and codeMode is 0,
	/// and they are read alternately into A and B.
	/// </summary>
	private void ReadHeaderFlags()
	{
		int keyIndex = 11;
		short[] header = new short[2];
		kiq.alyo(header);
		int flags = packer.pig(header);
		primaryFlags.setFlags(flags);
		bool hasSecondary = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) != 0;
		if (hasSecondary)
		{
			short[] secondaryHeader = new short[2];
			kiq.alyo(secondaryHeader);
			flags = packer.pig(secondaryHeader);
			secondaryFlags.setFlags(flags);
		}
		bool hasCodes = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) != 0;
		int codeMode = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
		if (hasCodes && codeMode == 0)
		{
			codesA[0] = kit();
			codesB[0] = kit();
			codesA[1] = kit();
			codesB[1] = kit();
		}
	}
}

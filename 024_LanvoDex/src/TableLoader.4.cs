internal partial class TableLoader : CodeEncoderBase
{
	/// <summary>
	/// Sets up the flag stores, the two 2-element short arrays that ReadHeaderFlags may fill, and
	/// the helpers. The embedded argument decides at the end of decoding whether the region is
	/// stored on its own or combined into an existing holder.
	/// </summary>
	public TableLoader(CodeOptions options, bool embedded)
		: base(options)
	{
		tqk = new FlagStore();
		tql = new FlagSet();
		tqo = new short[2];
		tqp = new short[2];
		tqq = new TableSource();
		tqr = new BitPatternReader();
		tqs = new TableBuilder();
		tqn = embedded;
	}

	/// <summary>
	/// Runs the base decode, reads the header flags and a 4-short header, gathers rows from the
	/// referenced handles, and chooses code tables. It then builds the symbol code table, reads the
	/// region parameters and hands all of them to MatrixCell.ajqf.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
	{
		int key = 5;
		base.__n5feceb66ffc86f38d952786c();
		ReadHeaderFlags();
		short[] header = new short[4];
		kcu.alcg(header);
		tqm = tqr.pam(header);
		int handleCount = kcq.mme();
		int[] handleIds = kcq.mmf();
		System.Collections.IList symbolHandles = new System.Collections.ArrayList();
		int symbolCount = 0;
		// Only handles whose kcq.mmc() is 0 contribute, and symbolCount is the sum of their sample
		// counts.
		for (int i = 0; i < handleCount; i++)
		{
			DataHandle handle = kcu.alck(handleIds[i]);
			if (handle.kcq.mmc() == 0)
			{
				symbolHandles.Add(handle);
				symbolCount += ((RowDecoder)handle).GetSampleCount();
			}
		}
		int symbolCodeLength = 0;
		// Gives the bits needed to index symbolCount entries, rounded up. With 5 symbols, size
		// goes 1, 2, 4 and stops at 8, giving 3; with 0 or 1 symbols it gives 0.
		for (int size = 1; size < symbolCount; size <<= 1)
		{
			symbolCodeLength++;
		}
		int symbolIndex = 0;
		// The array is sized from GetSampleCount, so each handle's GetRows length must match its
		// count. Rows are copied in handle order.
		MatrixCell[] symbols = new MatrixCell[symbolCount];
		foreach (DataHandle handle in symbolHandles)
		{
			if (handle.kcq.mmc() != 0)
			{
				continue;
			}
			MatrixCell[] rows = ((RowDecoder)handle).GetRows();
			for (int j = 0; j < rows.Length; j++)
			{
				symbols[symbolIndex++] = rows[j];
			}
		}
		int[][] fsTable = null;
		int[][] dsTable = null;
		int[][] dtTable = null;
		int[][] rdwTable = null;
		int[][] rdhTable = null;
		int[][] rdxTable = null;
		int[][] rdyTable = null;
		int[][] rsizeTable = null;
		// When this flag is set, each switch picks a predefined table from tqq by the next
		// selection value. A value with no matching case leaves that table null.
		bool useHuffman = tqk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		if (useHuffman)
		{
			switch (tql.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
			case 0:
				fsTable = tqq.aerz;
				break;
			case 1:
				fsTable = tqq.aesa;
				break;
			}
			switch (tql.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
			case 0:
				dsTable = tqq.aesb;
				break;
			case 1:
				dsTable = tqq.aesc;
				break;
			case 2:
				dsTable = tqq.aesd;
				break;
			}
			switch (tql.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
			case 0:
				dtTable = tqq.aese;
				break;
			case 1:
				dtTable = tqq.aesf;
				break;
			case 2:
				dtTable = tqq.aesg;
				break;
			}
			switch (tql.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
			case 0:
				rdwTable = tqq.aesh;
				break;
			case 1:
				rdwTable = tqq.aesi;
				break;
			}
			switch (tql.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
			case 0:
				rdhTable = tqq.aesh;
				break;
			case 1:
				rdhTable = tqq.aesi;
				break;
			}
			switch (tql.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
			case 0:
				rdxTable = tqq.aesh;
				break;
			case 1:
				rdxTable = tqq.aesi;
				break;
			}
			switch (tql.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
			case 0:
				rdyTable = tqq.aesh;
				break;
			case 1:
				rdyTable = tqq.aesi;
				break;
			}
			if (tql.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 0)
			{
				rsizeTable = tqq.aeru;
			}
		}
		// runCodeTable has 36 rows of 4 ints. symbolCodeTable has one row per symbol plus one
		// extra row used as a terminator.
		int[][] runCodeTable = tqs.oys(36, 4);
		int[][] symbolCodeTable = tqs.oys(symbolCount + 1, 4);
		if (useHuffman)
		{
			kcu.alci();
			// Rows 0 to 31 stand for the values 0 to 31, and rows 32 to 34 for 259, 515 and 523.
			// Each of these rows takes its second entry from kcu.alcj(4). Row 35 is built from
			// tqq.aert.
			for (int i = 0; i < 32; i++)
			{
				runCodeTable[i] = new int[] { i, kcu.alcj(4), 0, 0 };
			}
			runCodeTable[32] = new int[] { 259, kcu.alcj(4), 2, 0 };
			runCodeTable[33] = new int[] { 515, kcu.alcj(4), 3, 0 };
			runCodeTable[34] = new int[] { 523, kcu.alcj(4), 7, 0 };
			runCodeTable[35] = new int[] { 0, 0, tqq.aert };
			runCodeTable = tqq.aesj(runCodeTable, 35);
			for (int i = 0; i < symbolCount; i++)
			{
				symbolCodeTable[i] = new int[] { i, 0, 0, 0 };
			}
			int index = 0;
			while (index < symbolCount)
			{
				// Decoded values fall into three ranges. Above 512 writes (code − 512) zeros, so
				// 515 gives 3. Above 256 copies the previous entry (code − 256) times, so 259
				// copies it 3 times. Anything else is stored as it is. Both runs stop at
				// symbolCount.
				int code = kcr.aesj(runCodeTable).zhs();
				if (code > 512)
				{
					code -= 512;
					while (code != 0 && index < symbolCount)
					{
						symbolCodeTable[index++][1] = 0;
						code--;
					}
				}
				else if (code > 256)
				{
					code -= 256;
					while (code != 0 && index < symbolCount)
					{
						symbolCodeTable[index][1] = symbolCodeTable[index - 1][1];
						index++;
						code--;
					}
				}
				else
				{
					symbolCodeTable[index++][1] = code;
				}
			}
			// The extra row is set before the table goes to tqq.aesj together with symbolCount.
			symbolCodeTable[symbolCount][1] = 0;
			symbolCodeTable[symbolCount][2] = tqq.aert;
			symbolCodeTable = tqq.aesj(symbolCodeTable, symbolCount);
			kcu.alci();
		}
		else
		{
			// Without the flag no table is built, and kcs receives symbolCodeLength instead.
			symbolCodeTable = null;
			kcs.zhj(symbolCodeLength);
			kcs.zhk();
		}
		bool refine = tqk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		int logStrips = tqk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int referenceCorner = tqk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int transposed = tqk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		bool defaultPixel = tqk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		int combinationOperator = tqk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int dsOffset = tqk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int refineTemplate = tqk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		// kcs is configured with the refinement template only when refinement is enabled.
		if (refine)
		{
			kcs.zgw(refineTemplate, (BlendParams)null);
		}
		MatrixCell region = new MatrixCell(pab, pac, kcs, kcr, kct);
		region.ajqf(useHuffman, refine, tqm, logStrips, symbolCount, symbolCodeTable, symbolCodeLength, symbols, referenceCorner, transposed, defaultPixel, combinationOperator, dsOffset, fsTable, dsTable, dtTable, rdwTable, rdhTable, rdxTable, rdyTable, rsizeTable, refineTemplate, tqo, tqp, kcu);
		// When not embedded, the region takes kcq.mma() and is passed to kcu.alcg. Otherwise it is
		// combined into the MatrixCell of the holder found through kcq.mmg(), using pad, pae and
		// an operation read from paf.
		if (!tqn)
		{
			region.ajqd = kcq.mma();
			kcu.alcg(region);
		}
		else
		{
			MatrixHolder holder = kcu.alcf(kcq.mmg());
			MatrixCell target = holder.saz();
			int operation = paf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			target.ajqf(region, pad, pae, (long)operation);
		}
		kcu.alci();
	}

	/// <summary>
	/// Reads two shorts into tqk. A second pair goes into tql only when the tested flag is set;
	/// otherwise tql keeps its previous flags.
	/// </summary>
	private void ReadHeaderFlags()
	{
		int key = 1;
		short[] flagBytes = new short[2];
		kcu.alcg(flagBytes);
		tqk.setFlags(tqr.pan(flagBytes));
		if (tqk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0)
		{
			short[] tableFlagBytes = new short[2];
			kcu.alcg(tableFlagBytes);
			tql.setFlags(tqr.pan(tableFlagBytes));
		}
		bool refine = tqk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		int refineTemplate = tqk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		// Four kcx() values are stored alternately into tqo and tqp, only when refinement is on
		// with template 0. In every other case both arrays keep their current contents.
		if (refine && refineTemplate == 0)
		{
			tqo[0] = kcx();
			tqp[0] = kcx();
			tqo[1] = kcx();
			tqp[1] = kcx();
		}
	}
}

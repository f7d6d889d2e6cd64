/*
 * Decodes one bitmap region from the stream held by `kba`. It reads header flags, then gathers the
 * bitmaps of referenced decoders whose kind is 0 into one numbered array. When the `huffman` flag
 * is set, it picks code tables from the secondary flags and reads a per-symbol code-length table.
 * Everything is passed to `BitRow.ajiv`. In compact mode the result is then combined into an
 * existing target bitmap; otherwise the region is stored as a new result.
 */
using System.Collections;
using LanvoDex.Actions;

internal partial class TableBuilder : ReaderBase
{
	/// <summary>
	/// `compact` selects at the end of decoding between merging into a referenced bitmap and
	/// storing a new region.
	/// </summary>
	public TableBuilder(ExecutionContext context, bool compact)
		: base(context)
	{
		primaryFlags = new PrimaryFlags();
		secondaryFlags = new SecondaryFlags();
		pairsFirst = new short[2];
		pairsSecond = new short[2];
		tableSource = new ReferenceTable();
		codec = new CodeCodec();
		matrixBuilder = new MatrixBuilder();
		isCompact = compact;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		// Must run before any flag query below, because it fills `primaryFlags` and
		// `secondaryFlags`.
		ReadHeaderFlags();
		short[] codeWords = new short[4];
		kba.akur(codeWords);
		pageCode = codec.oyc(codeWords);
		int decoderCount = kaw.mkj();
		int[] decoderIds = kaw.mkk();
		IList tileDecoders = new ArrayList();
		int symbolCount = 0;
		// Only decoders of kind 0 are kept, and their counts are summed into `symbolCount`.
		for (int g = 0; g < decoderCount; g++)
		{
			ContextualOperationBase decoder = kba.akuv(decoderIds[g]);
			int kind = decoder.kaw.mkh();
			if (kind == 0)
			{
				tileDecoders.Add(decoder);
				symbolCount += ((TileDecoder)decoder).GetCount();
			}
		}

		// Finds the smallest `codeLength` with 2^`codeLength` >= `symbolCount`. For 5 symbols,
		// `limit` goes 1, 2, 4, 8, giving 3. For 0 or 1 symbols it stays 0.
		int codeLength = 0;
		int limit = 1;
		while (limit < symbolCount)
		{
			codeLength++;
			limit <<= 1;
		}

		int position = 0;
		BitRow[] symbols = new BitRow[symbolCount];
		// Concatenates entries in decoder order, so a bitmap's index in `symbols` is its symbol
		// number.
		foreach (ContextualOperationBase current in tileDecoders)
		{
			if (current.kaw.mkh() != 0)
			{
				continue;
			}
			BitRow[] entries = ((TileDecoder)current).GetEntries();
			for (int t = 0; t < entries.Length; t++)
			{
				symbols[position] = entries[t];
				position++;
			}
		}

		int[][] table1 = null;
		int[][] table2 = null;
		int[][] table3 = null;
		int[][] table4 = null;
		int[][] table5 = null;
		int[][] table6 = null;
		int[][] table7 = null;
		int[][] table8 = null;
		bool huffman = primaryFlags.GetFlagValue(PdfNamedAction.b("", 2)) != 0;
		if (huffman)
		{
			// Each switch maps a flag value to a table; values without a case leave that table
			// null.
			switch (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 2)))
			{
			case 0:
				table1 = tableSource.aehm;
				break;
			case 1:
				table1 = tableSource.aehn;
				break;
			}
			switch (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 2)))
			{
			case 0:
				table2 = tableSource.aeho;
				break;
			case 1:
				table2 = tableSource.aehp;
				break;
			case 2:
				table2 = tableSource.aehq;
				break;
			}
			switch (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 2)))
			{
			case 0:
				table3 = tableSource.aehr;
				break;
			case 1:
				table3 = tableSource.aehs;
				break;
			case 2:
				table3 = tableSource.aeht;
				break;
			}
			switch (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 2)))
			{
			case 0:
				table4 = tableSource.aehu;
				break;
			case 1:
				table4 = tableSource.aehv;
				break;
			}
			switch (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 2)))
			{
			case 0:
				table5 = tableSource.aehu;
				break;
			case 1:
				table5 = tableSource.aehv;
				break;
			}
			switch (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 2)))
			{
			case 0:
				table6 = tableSource.aehu;
				break;
			case 1:
				table6 = tableSource.aehv;
				break;
			}
			switch (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 2)))
			{
			case 0:
				table7 = tableSource.aehu;
				break;
			case 1:
				table7 = tableSource.aehv;
				break;
			}
			if (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 2)) == 0)
			{
				table8 = tableSource.aehh;
			}
		}

		int[][] lengthTable = matrixBuilder.owi(36, 4);
		int[][] codeTable = matrixBuilder.owi(symbolCount + 1, 4);
		if (!huffman)
		{
			codeTable = null;
			kay.yyw(codeLength);
			kay.yyx();
		}
		else
		{
			kba.akut();
			// Rows 0-31 carry values 0-31 directly. Rows 32-34 carry 259, 515 and 523, which the
			// loop below treats as runs. Each row's second field is a 4-bit value read from `kba`.
			for (int i = 0; i < 32; i++)
			{
				lengthTable[i] = new int[] { i, kba.akuu(4), 0, 0 };
			}
			lengthTable[32] = new int[] { 259, kba.akuu(4), 2, 0 };
			lengthTable[33] = new int[] { 515, kba.akuu(4), 3, 0 };
			lengthTable[34] = new int[] { 523, kba.akuu(4), 7, 0 };
			lengthTable[35] = new int[] { 0, 0, tableSource.aehg };
			lengthTable = tableSource.aehw(lengthTable, 35);
			for (int i = 0; i < symbolCount; i++)
			{
				codeTable[i] = new int[] { i, 0, 0, 0 };
			}
			int index = 0;
			while (index < symbolCount)
			{
				int length = kax.aehw(lengthTable).yzf();
				// Values above 512 are tested first, since they also exceed 256. For example, 515
				// writes 3 zero lengths, while 259 copies the previous length 3 times. Runs stop
				// at `symbolCount`.
				if (length > 512)
				{
					length -= 512;
					while (length != 0 && index < symbolCount)
					{
						codeTable[index++][1] = 0;
						length--;
					}
				}
				else if (length > 256)
				{
					length -= 256;
					while (length != 0 && index < symbolCount)
					{
						codeTable[index][1] = codeTable[index - 1][1];
						index++;
						length--;
					}
				}
				else
				{
					codeTable[index++][1] = length;
				}
			}
			// One extra row past the last symbol is filled with 0 and `tableSource.aehg` before
			// the table is handed to `aehw` with `symbolCount`.
			codeTable[symbolCount][1] = 0;
			codeTable[symbolCount][2] = tableSource.aehg;
			codeTable = tableSource.aehw(codeTable, symbolCount);
			kba.akut();
		}

		bool refinement = primaryFlags.GetFlagValue(PdfNamedAction.b("", 2)) != 0;
		int firstSetting = primaryFlags.GetFlagValue(PdfNamedAction.b("", 2));
		int secondSetting = primaryFlags.GetFlagValue(PdfNamedAction.b("", 2));
		int thirdSetting = primaryFlags.GetFlagValue(PdfNamedAction.b("", 2));
		bool enabled = primaryFlags.GetFlagValue(PdfNamedAction.b("", 2)) != 0;
		int fourthSetting = primaryFlags.GetFlagValue(PdfNamedAction.b("", 2));
		int fifthSetting = primaryFlags.GetFlagValue(PdfNamedAction.b("", 2));
		int sixthSetting = primaryFlags.GetFlagValue(PdfNamedAction.b("", 2));
		if (refinement)
		{
			kay.yyj(sixthSetting, (PdfFormField)null);
		}

		BitRow region = new BitRow(oxr, oxs, kay, kax, kaz);
		region.ajiv(huffman, refinement, pageCode, firstSetting, symbolCount, codeTable, codeLength, symbols, secondSetting, thirdSetting, enabled, fourthSetting, fifthSetting, table1, table2, table3, table4, table5, table6, table7, table8, sixthSetting, pairsFirst, pairsSecond, kba);
		// Compact mode merges `region` into the bitmap behind handle `kaw.mkl()`, using a flag
		// from `oxv` and the offsets `oxt` and `oxu`. Otherwise the region gets `kaw.mkf()` and is
		// written to `kba`.
		if (isCompact)
		{
			Handle handle = kba.akuq(kaw.mkl());
			BitRow target = handle.rtw();
			int combination = oxv.GetFlagValue(PdfNamedAction.b("", 2));
			target.ajiv(region, oxt, oxu, (long)combination);
		}
		else
		{
			region.ajit = kaw.mkf();
			kba.akur(region);
		}
		kba.akut();
	}

	/// <summary>
	/// Reads two words as the primary flags, and two more as secondary flags only when that flag is
	/// set. When the pair flag is on and the template value is 0, it then reads four values
	/// alternating into `pairsFirst` and `pairsSecond`.
	/// </summary>
	private void ReadHeaderFlags()
	{
		short[] words = new short[2];
		kba.akur(words);
		int flags = codec.oyd(words);
		primaryFlags.setFlags(flags);
		bool hasSecondary = primaryFlags.GetFlagValue(PdfNamedAction.b("", 11)) != 0;
		if (hasSecondary)
		{
			short[] secondaryWords = new short[2];
			kba.akur(secondaryWords);
			flags = codec.oyd(secondaryWords);
			secondaryFlags.setFlags(flags);
		}
		bool usesPairs = primaryFlags.GetFlagValue(PdfNamedAction.b("", 11)) != 0;
		int template = primaryFlags.GetFlagValue(PdfNamedAction.b("", 11));
		if (usesPairs && template == 0)
		{
			pairsFirst[0] = kbd();
			pairsSecond[0] = kbd();
			pairsFirst[1] = kbd();
			pairsSecond[1] = kbd();
		}
	}
}

/*
 * Decodes one segment from the stream and produces a PageRecord from it. The constructor allocates
 * the flag stores, the two-slot level arrays, the table set, the codec and the table builder. The
 * decode method first runs the base read and then ReadFlags, because every later choice depends on
 * those flags. It gathers the symbols from the referenced kind-0 segments into one array and picks
 * code tables by flag. Next it either reads a per-symbol code-length table or falls back to a
 * fixed code length. Finally it fills a PageRecord with aabj and either merges it into an existing
 * record, when the loader is compressed, or stores it through gsj.
 */
using System.Collections;
using System.IO;

internal partial class PageCacheLoader : ColorMapBase
{
	public PageCacheLoader(CacheContext context, bool compressed) : base(context)
	{
		headerFlags = new FlagStore();
		pageFlags = new PageFlagStore();
		levelOffsets = new short[2];
		levelSizes = new short[2];
		tableSource = new TableSet();
		codec = new Codec();
		tableBuilder = new RunLengthTable();
		isCompressed = compressed;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		ReadFlags();

		short[] countWords = new short[4];
		gsj.abfx(countWords);
		mwg = codec.kci(countWords);

		int segmentCount = gsf.hwc();
		int[] segmentIds = gsf.hwd();
		IList tableSegments = new ArrayList();
		IList symbolSegments = new ArrayList();
		int symbolCount = 0;
		// Only kind 0 and kind 53 segments are kept, and kind 0 segments add their tile count to
		// symbolCount.
		for (int index = 0; index < segmentCount; index++)
		{
			BitmapHandle handle = gsj.abgb(segmentIds[index]);
			object segment = handle;
			int kind = handle.gsf.hwa();
			if (kind == 0)
			{
				symbolSegments.Add(handle);
				int tileCount = ((BitmapTileReader)segment).Count();
				if (tileCount < 0)
				{
					throw new InvalidDataException("Invalid symbol count.");
				}
				// checked makes an oversized total throw OverflowException instead of wrapping.
				symbolCount = checked(symbolCount + tileCount);
			}
			else if (kind == 53)
			{
				tableSegments.Add(handle);
			}
		}

		// This gives the smallest n with 2^n >= symbolCount. For 5 symbols, limit runs 1, 2 and 4,
		// so n is 3. For 0 or 1 symbols, n is 0.
		int symbolCodeLength = 0;
		for (int limit = 1; limit < symbolCount; limit <<= 1)
		{
			symbolCodeLength++;
		}

		int position = 0;
		PageRecord[] symbols = new PageRecord[symbolCount];
		foreach (object segment in symbolSegments)
		{
			BitmapHandle handle = (BitmapHandle)segment;
			if (handle.gsf.hwa() != 0)
			{
				continue;
			}
			PageRecord[] tiles = ((BitmapTileReader)segment).GetTiles();
			for (int tile = 0; tile < tiles.Length; tile++)
			{
				// This stops GetTiles from returning more tiles than Count reported and writing
				// past the array.
				if (position >= symbolCount)
				{
					throw new InvalidDataException("Symbol list exceeds declared count.");
				}
				symbols[position] = tiles[tile];
				position++;
			}
		}

		int[][] fsTable = null;
		int[][] dsTable = null;
		int[][] dtTable = null;
		int[][] rdwTable = null;
		int[][] rdhTable = null;
		int[][] rdxTable = null;
		int[][] rdyTable = null;
		int[][] sizeTable = null;
		// The eight tables are chosen only when this flag is nonzero; otherwise they all stay
		// null.
		bool useHuffman = headerFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) != 0;
		if (useHuffman)
		{
			switch (pageFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)))
			{
				case 0:
					fsTable = tableSource.vsv;
					break;
				case 1:
					fsTable = tableSource.vsw;
					break;
			}
			switch (pageFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)))
			{
				case 0:
					dsTable = tableSource.vsx;
					break;
				case 1:
					dsTable = tableSource.vsy;
					break;
				case 2:
					dsTable = tableSource.vsz;
					break;
			}
			switch (pageFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)))
			{
				case 0:
					dtTable = tableSource.vta;
					break;
				case 1:
					dtTable = tableSource.vtb;
					break;
				case 2:
					dtTable = tableSource.vtc;
					break;
			}
			switch (pageFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)))
			{
				case 0:
					rdwTable = tableSource.vtd;
					break;
				case 1:
					rdwTable = tableSource.vte;
					break;
			}
			switch (pageFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)))
			{
				case 0:
					rdhTable = tableSource.vtd;
					break;
				case 1:
					rdhTable = tableSource.vte;
					break;
			}
			switch (pageFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)))
			{
				case 0:
					rdxTable = tableSource.vtd;
					break;
				case 1:
					rdxTable = tableSource.vte;
					break;
			}
			switch (pageFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)))
			{
				case 0:
					rdyTable = tableSource.vtd;
					break;
				case 1:
					rdyTable = tableSource.vte;
					break;
			}
			if (pageFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) == 0)
			{
				sizeTable = tableSource.vsq;
			}
		}

		// The run table has 36 rows: 32 for the literal values 0–31, three for the run codes, and
		// row 35 as the terminator passed to vtf.
		int[][] runCodeTable = tableBuilder.kap(36, 4);
		int[][] symbolCodeTable = tableBuilder.kap(symbolCount + 1, 4);
		if (useHuffman)
		{
			gsj.abfz();
			for (int code = 0; code < 32; code++)
			{
				runCodeTable[code] = new int[] { code, gsj.abga(4), 0, 0 };
			}
			// Rows 32–34 hold the run values 259, 515 and 523, with 2, 3 and 7 in the third
			// column.
			runCodeTable[32] = new int[] { 259, gsj.abga(4), 2, 0 };
			runCodeTable[33] = new int[] { 515, gsj.abga(4), 3, 0 };
			runCodeTable[34] = new int[] { 523, gsj.abga(4), 7, 0 };
			runCodeTable[35] = new int[] { 0, 0, tableSource.vsp };
			runCodeTable = tableSource.vtf(runCodeTable, 35);

			for (int symbol = 0; symbol < symbolCount; symbol++)
			{
				symbolCodeTable[symbol] = new int[] { symbol, 0, 0, 0 };
			}

			int filled = 0;
			// Each decoded value fills one or more code lengths. A value above 512 writes
			// value−512 zeros, so 515 gives three zeros. A value from 257 to 512 repeats the
			// previous length value−256 times, so 259 copies it three times. Any other value is
			// taken as a literal length. Runs are cut off at symbolCount.
			while (filled < symbolCount)
			{
				int run = gsg.vtf(runCodeTable).rek();
				if (run > 512)
				{
					run -= 512;
					while (run != 0 && filled < symbolCount)
					{
						symbolCodeTable[filled][1] = 0;
						filled++;
						run--;
					}
				}
				else if (run > 256)
				{
					// A repeat needs an earlier length to copy, so it cannot come first.
					if (filled == 0)
					{
						throw new InvalidDataException("Repeat run without a preceding code length.");
					}
					run -= 256;
					while (run != 0 && filled < symbolCount)
					{
						symbolCodeTable[filled][1] = symbolCodeTable[filled - 1][1];
						filled++;
						run--;
					}
				}
				else
				{
					symbolCodeTable[filled][1] = run;
					filled++;
				}
			}
			// The extra row at index symbolCount is the terminator that is passed to vtf.
			symbolCodeTable[symbolCount][1] = 0;
			symbolCodeTable[symbolCount][2] = tableSource.vsp;
			symbolCodeTable = tableSource.vtf(symbolCodeTable, symbolCount);
			gsj.abfz();
		}
		else
		{
			// Without Huffman coding, no table is used, and gsh is set to read fixed-width symbol
			// codes of symbolCodeLength bits.
			symbolCodeTable = null;
			gsh.rdz(symbolCodeLength);
			gsh.rea();
		}

		bool useRefinement = headerFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) != 0;
		int stripSizeLog = headerFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
		int referenceCorner = headerFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
		int transposition = headerFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
		bool defaultPixel = headerFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) != 0;
		int combinationOperator = headerFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
		int stripOffset = headerFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
		int refinementTemplate = headerFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
		if (useRefinement)
		{
			CacheOptions options = null;
			gsh.rdm(refinementTemplate, options);
		}

		PageRecord record = new PageRecord(kbx, kby, gsh, gsg, gsi);
		record.aabj(useHuffman, useRefinement, mwg, stripSizeLog, symbolCount, symbolCodeTable, symbolCodeLength, symbols,
			referenceCorner, transposition, defaultPixel, combinationOperator, stripOffset,
			fsTable, dsTable, dtTable, rdwTable, rdhTable, rdxTable, rdyTable, sizeTable,
			refinementTemplate, levelOffsets, levelSizes, gsj);
		// When compressed, the new record is passed into the record reached through the cursor
		// from gsf.hwe(). Otherwise it is tagged with gsf.hvy() and handed to gsj.abfx.
		if (isCompressed)
		{
			PageCursor cursor = gsj.abfw(gsf.hwe());
			PageRecord target = cursor.lpd();
			long flagValue = kcb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
			target.aabj(record, kbz, kca, flagValue);
		}
		else
		{
			record.aabh = gsf.hvy();
			gsj.abfx(record);
		}
		gsj.abfz();
	}

	/// <summary>
	/// Reads two words that codec.kcj combines into the header flags. If a flag is set, it reads
	/// two more words for the page flags. When refinement is on with template 0, it reads four gsm
	/// values in the order offset 0, size 0, offset 1, size 1, and that order must match the
	/// stream.
	/// </summary>
	private void ReadFlags()
	{
		short[] flagWords = new short[2];
		gsj.abfx(flagWords);
		int flags = codec.kcj(flagWords);
		headerFlags.setFlags(flags);
		if (headerFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 14)) != 0)
		{
			short[] tableWords = new short[2];
			gsj.abfx(tableWords);
			flags = codec.kcj(tableWords);
			pageFlags.setFlags(flags);
		}
		bool useRefinement = headerFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 14)) != 0;
		int refinementTemplate = headerFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 14));
		if (useRefinement && refinementTemplate == 0)
		{
			levelOffsets[0] = gsm();
			levelSizes[0] = gsm();
			levelOffsets[1] = gsm();
			levelSizes[1] = gsm();
		}
	}
}

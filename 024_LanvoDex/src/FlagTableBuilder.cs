internal partial class FlagTableBuilder : FlagTableBase {
	/// <summary>
	/// The compressed flag decides, at the end of __n5feceb66ffc86f38d952786c, whether the built
	/// entry is handed to kix.angp or merged into a target entry supplied by a writer.
	/// </summary>
	public FlagTableBuilder(LayoutContext context, bool compressed)
	 : base(context) {
		primaryFlags = new FlagStore();
		secondaryFlags = new FlagRegistry();
		// Both sample arrays start as two zeros. ReadFlags fills them only when the refined flag
		// is set and the template value is 0.
		sampleX = new short[2];
		sampleY = new short[2];
		tableSource = new AggregateSource();
		checksummer = new BitCoder();
		tableBuilder = new GridFactory();
		isCompressed = compressed;
	}

	public override void __n5feceb66ffc86f38d952786c() {
		base.__n5feceb66ffc86f38d952786c();
		// ReadFlags must run first because it loads primaryFlags and, in the coded case,
		// secondaryFlags, and every later GetFlagValue call reads from these.
		ReadFlags();
		short[] header = new short[4];
		kix.angp(header);
		// ugv is derived from the four shorts read right after the flags and is passed on to
		// entry.alre.
		ugv = checksummer.pkh(header);
		int layoutCount = kit.mta();
		int[] layoutIds = kit.mtb();
		System.Collections.IList specialLayouts = new System.Collections.ArrayList();
		System.Collections.IList layouts = new System.Collections.ArrayList();
		// tomiteTro is the sum of GetLevel over every layout of kind 0. It sizes both the entries
		// array and the symbol table; layouts of kind 53 are only collected.
		int tomiteTro = 0;
		for (int index = 0; index < layoutCount; index++) {
			LayoutBase layout = kix.angt(layoutIds[index]);
			int kind = layout.kit.msy();
			if (kind == 0) {
				layouts.Add(layout);
				tomiteTro += ((LayoutNode)layout).GetLevel();
			} else if (kind == 53) {
				specialLayouts.Add(layout);
			}
		}
		// This finds the smallest bitCount with 2^bitCount >= tomiteTro. For example, 5 steps
		// capacity through 1, 2, 4 and 8 and gives bitCount 3, while 0 or 1 gives 0.
		int bitCount = 0;
		int capacity = 1;
		while (capacity < tomiteTro) {
			bitCount++;
			capacity <<= 1;
		}
		int entryIndex = 0;
		// Items from each kind-0 layout are copied in layout order, so their counts together must
		// not exceed tomiteTro.
		RecordEntry[] entries = new RecordEntry[tomiteTro];
		foreach (LayoutBase node in layouts) {
			if (node.kit.msy() != 0) {
				continue;
			}
			RecordEntry[] items = ((LayoutNode)node).GetItems();
			for (int itemIndex = 0; itemIndex < items.Length; itemIndex++) {
				entries[entryIndex] = items[itemIndex];
				entryIndex++;
			}
		}
		int[][] firstSTable = null;
		int[][] deltaSTable = null;
		int[][] deltaTTable = null;
		int[][] refinementWidthTable = null;
		int[][] refinementHeightTable = null;
		int[][] refinementXTable = null;
		int[][] refinementYTable = null;
		int[][] refinementSizeTable = null;
		// The eight tables are chosen only in the coded case. A selection value with no matching
		// branch leaves its table null, and without coding all eight stay null.
		bool huffmanCoded = !(primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) == 0);
		if (huffmanCoded) {
			int firstSSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
			if (firstSSelection == 0) {
				firstSTable = tableSource.aggj;
			} else if (firstSSelection == 1) {
				firstSTable = tableSource.aggk;
			}
			int deltaSSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
			if (deltaSSelection == 0) {
				deltaSTable = tableSource.aggl;
			} else if (deltaSSelection == 1) {
				deltaSTable = tableSource.aggm;
			} else if (deltaSSelection == 2) {
				deltaSTable = tableSource.aggn;
			}
			int deltaTSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
			if (deltaTSelection == 0) {
				deltaTTable = tableSource.aggo;
			} else if (deltaTSelection == 1) {
				deltaTTable = tableSource.aggp;
			} else if (deltaTSelection == 2) {
				deltaTTable = tableSource.aggq;
			}
			int widthSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
			if (widthSelection == 0) {
				refinementWidthTable = tableSource.aggr;
			} else if (widthSelection == 1) {
				refinementWidthTable = tableSource.aggs;
			}
			int heightSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
			if (heightSelection == 0) {
				refinementHeightTable = tableSource.aggr;
			} else if (heightSelection == 1) {
				refinementHeightTable = tableSource.aggs;
			}
			int xSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
			if (xSelection == 0) {
				refinementXTable = tableSource.aggr;
			} else if (xSelection == 1) {
				refinementXTable = tableSource.aggs;
			}
			int ySelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
			if (ySelection == 0) {
				refinementYTable = tableSource.aggr;
			} else if (ySelection == 1) {
				refinementYTable = tableSource.aggs;
			}
			int sizeSelection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
			if (sizeSelection == 0) {
				refinementSizeTable = tableSource.agge;
			}
		}
		// runTable has 36 rows: 32 indexed rows, three further rows and a closing row. symbolTable
		// has one extra row at index tomiteTro for its own closing row.
		int[][] runTable = tableBuilder.pil(36, 4);
		int[][] symbolTable = tableBuilder.pil(tomiteTro + 1, 4);
		if (huffmanCoded) {
			kix.angr();
			// Rows 0 to 31 hold their own index in column 0 and a value from kix.angs(4) in column
			// 1.
			for (int index = 0; index < 32; index++) {
				int[] row = new int[4];
				row[0] = index;
				row[1] = kix.angs(4);
				runTable[index] = row;
			}
			int[] repeatRow = new int[4];
			repeatRow[0] = 259;
			repeatRow[1] = kix.angs(4);
			repeatRow[2] = 2;
			runTable[32] = repeatRow;
			int[] shortZeroRow = new int[4];
			shortZeroRow[0] = 515;
			shortZeroRow[1] = kix.angs(4);
			shortZeroRow[2] = 3;
			runTable[33] = shortZeroRow;
			int[] longZeroRow = new int[4];
			longZeroRow[0] = 523;
			longZeroRow[1] = kix.angs(4);
			longZeroRow[2] = 7;
			runTable[34] = longZeroRow;
			int[] lastRow = new int[3];
			lastRow[2] = tableSource.aggd;
			runTable[35] = lastRow;
			// aggt receives the table together with 35, which is the index of the closing row
			// whose column 2 is tableSource.aggd.
			runTable = tableSource.aggt(runTable, 35);
			for (int index = 0; index < tomiteTro; index++) {
				int[] row = new int[4];
				row[0] = index;
				symbolTable[index] = row;
			}
			// Each symbol gets one value decoded with runTable. Codes up to 256 are stored
			// directly, codes 257 to 512 repeat the previous symbol's value code-256 times, and
			// codes above 512 write code-512 zeros. For example, 5, 258 and 514 give 5, 5, 5, 0,
			// 0.
			int symbol = 0;
			while (symbol < tomiteTro) {
				int code = kiu.aggt(runTable).aamt();
				if (code <= 512) {
					if (code <= 256) {
						symbolTable[symbol++][1] = code;
					} else {
						code -= 256;
						// The symbol < tomiteTro check stops an over-long run at the last real
						// row.
						while (code != 0 && symbol < tomiteTro) {
							symbolTable[symbol][1] = symbolTable[symbol - 1][1];
							symbol++;
							code--;
						}
					}
				} else {
					code -= 512;
					while (code != 0 && symbol < tomiteTro) {
						symbolTable[symbol++][1] = 0;
						code--;
					}
				}
			}
			// This closing row mirrors runTable[35], with column 2 set to tableSource.aggd before
			// aggt is applied.
			symbolTable[tomiteTro][1] = 0;
			symbolTable[tomiteTro][2] = tableSource.aggd;
			symbolTable = tableSource.aggt(symbolTable, tomiteTro);
			kix.angr();
		} else {
			// Without coding, no symbol table is built and kiv.aamk receives bitCount instead.
			symbolTable = null;
			kiv.aamk(bitCount);
			kiv.aaml();
		}
		// These settings are read from primaryFlags after the table step, and all of them go into
		// entry.alre below.
		bool refined = !(primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) == 0);
		int stripSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		int cornerSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		int transposeSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		bool combineFlag = !(primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) == 0);
		int pixelSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		int offsetSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		int templateSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		// In the refined case, kiv.aalx receives the template setting and a null element slot.
		if (refined) {
			kiv.aalx(templateSetting, (ElementSlot)null);
		}
		RecordEntry entry = new RecordEntry(pjw, pjx, kiv, kiu, kiw);
		entry.alre(huffmanCoded, refined, ugv, stripSetting, tomiteTro, symbolTable, bitCount, entries, cornerSetting, transposeSetting, combineFlag, pixelSetting, offsetSetting, firstSTable, deltaSTable, deltaTTable, refinementWidthTable, refinementHeightTable, refinementXTable, refinementYTable, refinementSizeTable, templateSetting, sampleX, sampleY, kix);
		// When uncompressed, the entry gets kit.msw() in alrc and is passed to kix.angp. When
		// compressed, the writer obtained through kit.mtc() supplies a target entry, which merges
		// the new entry together with pjy, pjz and a pka flag value widened to long.
		if (!isCompressed) {
			entry.alrc = kit.msw();
			kix.angp(entry);
		} else {
			EntryWriter writer = kix.ango(kit.mtc());
			RecordEntry target = writer.smm();
			int value = pka.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
			target.alre(entry, pjy, pjz, (long)value);
		}
		kix.angr();
	}

	/// <summary>
	/// ReadFlags reads two shorts and combines them through checksummer.pki into the primary flag
	/// word. A second pair is read for secondaryFlags only in the coded case, so how far the stream
	/// advances depends on these flags.
	/// </summary>
	private void ReadFlags() {
		short[] regionFlags = new short[2];
		kix.angp(regionFlags);
		int flags = checksummer.pki(regionFlags);
		primaryFlags.setFlags(flags);
		bool huffmanCoded = !(primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) == 0);
		if (huffmanCoded) {
			short[] tableFlags = new short[2];
			kix.angp(tableFlags);
			flags = checksummer.pki(tableFlags);
			secondaryFlags.setFlags(flags);
		}
		bool refined = !(primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) == 0);
		int template = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
		// The four sample values are read in the order x0, y0, x1, y1, and only when refined with
		// template 0. Otherwise they keep their zero starting values.
		if (refined && template == 0) {
			sampleX[0] = kja();
			sampleY[0] = kja();
			sampleX[1] = kja();
			sampleY[1] = kja();
		}
	}
}

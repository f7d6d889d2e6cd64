/*
 * Decodes a region built from symbol images taken from the referred dictionary segments, then
 * either stores it or merges it into a page image. ReadFlags must run first, since it fills the
 * flag stores and the tms/tmt offsets read later. The symbols are gathered next, then the
 * symbol-number coding is built: a Huffman table from run-length code lengths, or a fixed bit
 * width. The remaining parameters follow, and everything goes to ImageRow.ajma.
 */
using System.Collections;
using LanvoDex.Actions;

internal partial class PageTreeBuilder : FilterBase {
	/// <summary>
	/// immediate picks, at the end, whether the region is stored through keg or merged straight
	/// into the page.
	/// </summary>
	public PageTreeBuilder(DecodeContext context, bool immediate) : base(context) {
		tmo = new FlagStore();
		tmp = new TableFlags();
		tms = new short[2];
		tmt = new short[2];
		tmu = new CodeTables();
		tmv = new BitSelector();
		tmw = new ArrayBuilder();
		tmr = immediate;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		int key = 3;

		base.__n5feceb66ffc86f38d952786c();
		ReadFlags();
		short[] header = new short[4];
		keg.akxw(header);
		tmq = tmv.pbl(header);
		int referredCount = kec.mnp();
		int[] referredSegments = kec.mnq();
		IList dictionaries = new ArrayList();
		int symbolCount = 0;
		// Only referred segments whose kec.mnn() is zero count as dictionaries; their column
		// counts sum to symbolCount, which sizes the symbol array and the code table.
		for (int g = 0; g < referredCount; g++) {
			DecoderBase segment = keg.akya(referredSegments[g]);
			if (segment.kec.mnn() == 0) {
				dictionaries.Add(segment);
				symbolCount += ((ImageRowDecoder)segment).GetColumnCount();
			}
		}

		// Smallest n with 2^n >= symbolCount: 5 symbols step limit through 1, 2, 4, 8, giving
		// codeLength 3, while 0 or 1 symbols give 0.
		int codeLength = 0;
		int limit = 1;
		while (limit < symbolCount) {
			codeLength++;
			limit <<= 1;
		}

		int index = 0;
		ImageRow[] symbols = new ImageRow[symbolCount];
		IEnumerator enumerator = dictionaries.GetEnumerator();
		while (enumerator.MoveNext()) {
			DecoderBase dictionary = (DecoderBase)enumerator.Current;
			if (dictionary.kec.mnn() == 0) {
				ImageRow[] rows = ((ImageRowDecoder)dictionary).GetRows();
				// Rows are copied in referral order, so a symbol's number is its position across
				// all dictionaries combined.
				for (int t = 0; t < rows.Length && index < symbols.Length; t++) {
					symbols[index] = rows[t];
					index++;
				}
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
		// Each table slot takes the table selected by the value read at that point; a value with
		// no branch leaves it null.
		bool huffman = tmo.GetFlagValue(PdfNamedAction.b("", key)) != 0;
		if (huffman) {
			int selection = tmp.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0) {
				fsTable = tmu.aekn;
			} else if (selection == 1) {
				fsTable = tmu.aeko;
			}
			selection = tmp.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0) {
				dsTable = tmu.aekp;
			} else if (selection == 1) {
				dsTable = tmu.aekq;
			} else if (selection == 2) {
				dsTable = tmu.aekr;
			}
			selection = tmp.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0) {
				dtTable = tmu.aeks;
			} else if (selection == 1) {
				dtTable = tmu.aekt;
			} else if (selection == 2) {
				dtTable = tmu.aeku;
			}
			selection = tmp.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0) {
				rdwTable = tmu.aekv;
			} else if (selection == 1) {
				rdwTable = tmu.aekw;
			}
			selection = tmp.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0) {
				rdhTable = tmu.aekv;
			} else if (selection == 1) {
				rdhTable = tmu.aekw;
			}
			selection = tmp.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0) {
				rdxTable = tmu.aekv;
			} else if (selection == 1) {
				rdxTable = tmu.aekw;
			}
			selection = tmp.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0) {
				rdyTable = tmu.aekv;
			} else if (selection == 1) {
				rdyTable = tmu.aekw;
			}
			selection = tmp.GetFlagValue(PdfNamedAction.b("", key));
			if (selection == 0) {
				sizeTable = tmu.aeki;
			}
		}

		int[][] runCodes = tmw.ozo(36, 4);
		int[][] symbolCodes = tmw.ozo(symbolCount + 1, 4);
		if (huffman) {
			keg.akxy();
			int j;
			// Entries 0 to 31 are literal lengths, 32 to 34 the run codes the loop below handles,
			// and 35 ends the table; each of the first 35 gets a 4-bit prefix length.
			for (j = 0; j < 32; j++) {
				int[] entry = new int[4];
				entry[0] = j;
				entry[1] = keg.akxz(4);
				runCodes[j] = entry;
			}
			runCodes[32] = new int[] { 259, keg.akxz(4), 2, 0 };
			runCodes[33] = new int[] { 515, keg.akxz(4), 3, 0 };
			runCodes[34] = new int[] { 523, keg.akxz(4), 7, 0 };
			int[] last = new int[3];
			last[2] = tmu.aekh;
			runCodes[35] = last;
			runCodes = tmu.aekx(runCodes, 35);

			for (j = 0; j < symbolCount; j++) {
				int[] entry = new int[4];
				entry[0] = j;
				symbolCodes[j] = entry;
			}

			j = 0;
			while (j < symbolCount) {
				// Above 512 sets run-512 lengths to zero, and above 256 repeats the previous
				// length run-256 times. Anything else is the next length. For example, 515 zeroes
				// three lengths and 259 copies the previous one three times, copying nothing at
				// the first symbol.
				int run = ked.aekx(runCodes).zck();
				if (run > 512) {
					run -= 512;
					while (run != 0 && j < symbolCount) {
						symbolCodes[j++][1] = 0;
						run--;
					}
				} else if (run > 256) {
					run -= 256;
					while (run != 0 && j > 0 && j < symbolCount) {
						symbolCodes[j][1] = symbolCodes[j - 1][1];
						j++;
						run--;
					}
				} else {
					symbolCodes[j++][1] = run;
				}
			}
			symbolCodes[symbolCount][1] = 0;
			symbolCodes[symbolCount][2] = tmu.aekh;
			symbolCodes = tmu.aekx(symbolCodes, symbolCount);
			keg.akxy();
		} else {
			// Fixed-width symbol numbers: only codeLength is passed to kee.
			symbolCodes = null;
			kee.zcb(codeLength);
			kee.zcc();
		}

		bool refine = tmo.GetFlagValue(PdfNamedAction.b("", key)) != 0;
		int stripLog = tmo.GetFlagValue(PdfNamedAction.b("", key));
		int corner = tmo.GetFlagValue(PdfNamedAction.b("", key));
		int transposition = tmo.GetFlagValue(PdfNamedAction.b("", key));
		bool defaultPixel = tmo.GetFlagValue(PdfNamedAction.b("", key)) != 0;
		int combination = tmo.GetFlagValue(PdfNamedAction.b("", key));
		int offset = tmo.GetFlagValue(PdfNamedAction.b("", key));
		int refinementTemplate = tmo.GetFlagValue(PdfNamedAction.b("", key));
		if (refine) {
			kee.zbo(refinementTemplate, (ContentSink)null);
		}

		ImageRow region = new ImageRow(pba, pbb, kee, ked, kef);
		region.ajma(huffman, refine, tmq, stripLog, symbolCount, symbolCodes, codeLength, symbols, corner, transposition, defaultPixel, combination, offset, fsTable, dsTable, dtTable, rdwTable, rdhTable, rdxTable, rdyTable, sizeTable, refinementTemplate, tms, tmt, keg);
		// A stored region is tagged with kec.mnl(); a merged one lands at pbc, pbd using the
		// operation value read from pbe.
		if (!tmr) {
			region.ajly = kec.mnl();
			keg.akxw(region);
		} else {
			ObjectHandle page = keg.akxv(kec.mnr());
			ImageRow pageImage = page.rxf();
			int operation = pbe.GetFlagValue(PdfNamedAction.b("", key));
			pageImage.ajma(region, pbc, pbd, (long)operation);
		}
		keg.akxy();
	}

	private void ReadFlags()
	{
		int key = 2;

		short[] buffer = new short[2];
		keg.akxw(buffer);
		int b = tmv.pbm(buffer);
		tmo.setFlags(b);
		bool flag2 = tmo.GetFlagValue(PdfNamedAction.b("", key)) != 0;
		if (flag2) {
			short[] buffer2 = new short[2];
			keg.akxw(buffer2);
			b = tmv.pbm(buffer2);
			tmp.setFlags(b);
		}
		// tms and tmt are read only when the first value is set and the second is zero; otherwise
		// they stay zero.
		bool flag = tmo.GetFlagValue(PdfNamedAction.b("", key)) != 0;
		int num = tmo.GetFlagValue(PdfNamedAction.b("", key));
		if (flag && num == 0) {
			tms[0] = kej();
			tmt[0] = kej();
			tms[1] = kej();
			tmt[1] = kej();
		}
	}
}

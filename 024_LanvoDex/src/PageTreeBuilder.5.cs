/*
 * Decodes one region segment. ReadFlags fills tkb and tkc first. The main read then collects the
 * segments of every referred block of kind 0. When the huffman flag is set it builds coded tables
 * from the stream, and it passes everything to Segment.ajjz. The constructor's attach flag decides
 * whether the resulting region is merged into an existing segment or pushed through ActionRunner.
 */
using System;

internal partial class PageTreeBuilder : BaseTableWriter
{
	/// <summary>
	/// attach is stored in tke and read only at the end of the main read; tkf and tkg are filled by
	/// ReadFlags.
	/// </summary>
	public PageTreeBuilder(ExecutionContext context, bool attach) : base(context)
	{
		tkb = new FlagStore();
		tkc = new FlagRegister();
		tkf = new System.Int16[2];
		tkg = new System.Int16[2];
		tkh = new TableEditor();
		tki = new BitPacker();
		tkj = new GridBuilder();
		tke = attach;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		int key = 12;
		base.__n5feceb66ffc86f38d952786c();
		// ReadFlags must come first, since every tkb and tkc lookup below depends on the flags it
		// loads.
		ReadFlags();
		System.Int16[] header = new System.Int16[4];
		ActionRunner.akvv(header);
		tkd = tki.oyy(header);
		System.Int32 count = CountSource.mld();
		System.Int32[] ids = CountSource.mle();
		System.Collections.IList blocks = new System.Collections.ArrayList();
		System.Int32 total = 0;

		for (int index = 0; index < count; index++)
		{
			Block block = ActionRunner.akvz(ids[index]);
			int kind = block.CountSource.mlb();
			// Only blocks of kind 0 are kept; their summed heights become total, which sizes both
			// segments and the symbol table.
			if (kind == 0)
			{
				blocks.Add(block);
				total += ((EntryCollection)(object)block).GetHeight();
			}
		}

		// bits is the smallest n with 2^n >= total: for total 5, limit goes 1, 2, 4, 8 and bits
		// ends at 3; a total of 0 or 1 gives 0.
		int bits = 0;
		int limit = 1;
		while (limit < total)
		{
			bits++;
			limit <<= 1;
		}

		int position = 0;
		Segment[] segments = new Segment[total];
		foreach (Block entry in blocks)
		{
			if (entry.CountSource.mlb() != 0)
			{
				continue;
			}
			// The copy relies on each block's GetSegments length matching its GetHeight, because
			// segments holds exactly total entries.
			Segment[] parts = ((EntryCollection)(object)entry).GetSegments();
			for (int part = 0; part < parts.Length; part++)
			{
				segments[position] = parts[part];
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
		bool huffman = tkb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;

		// Each selector picks one of tkh's predefined tables; an unlisted selector value leaves
		// that table null, and all eight stay null when huffman is off.
		if (huffman)
		{
			int selector = tkc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selector == 0)
			{
				table1 = tkh.aeim;
			}
			else if (selector == 1)
			{
				table1 = tkh.aein;
			}

			selector = tkc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selector == 0)
			{
				table2 = tkh.aeio;
			}
			else if (selector == 1)
			{
				table2 = tkh.aeip;
			}
			else if (selector == 2)
			{
				table2 = tkh.aeiq;
			}

			selector = tkc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selector == 0)
			{
				table3 = tkh.aeir;
			}
			else if (selector == 1)
			{
				table3 = tkh.aeis;
			}
			else if (selector == 2)
			{
				table3 = tkh.aeit;
			}

			selector = tkc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selector == 0)
			{
				table4 = tkh.aeiu;
			}
			else if (selector == 1)
			{
				table4 = tkh.aeiv;
			}

			selector = tkc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selector == 0)
			{
				table5 = tkh.aeiu;
			}
			else if (selector == 1)
			{
				table5 = tkh.aeiv;
			}

			selector = tkc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selector == 0)
			{
				table6 = tkh.aeiu;
			}
			else if (selector == 1)
			{
				table6 = tkh.aeiv;
			}

			selector = tkc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selector == 0)
			{
				table7 = tkh.aeiu;
			}
			else if (selector == 1)
			{
				table7 = tkh.aeiv;
			}

			selector = tkc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (selector == 0)
			{
				table8 = tkh.aeih;
			}
		}

		int[][] runTable = tkj.oxc(36, 4);
		int[][] symbolTable = tkj.oxc(total + 1, 4);

		if (huffman)
		{
			ActionRunner.akvx();
			int index;
			// Rows 0 to 31 each take a value from akvy(4); rows 32 to 34 add codes 259, 515 and
			// 523 with third fields 2, 3 and 7; row 35 is a three-field terminator holding
			// tkh.aeig.
			for (index = 0; index < 32; index++)
			{
				runTable[index] = new int[4] { index, ActionRunner.akvy(4), 0, 0 };
			}
			runTable[32] = new int[4] { 259, ActionRunner.akvy(4), 2, 0 };
			runTable[33] = new int[4] { 515, ActionRunner.akvy(4), 3, 0 };
			runTable[34] = new int[4] { 523, ActionRunner.akvy(4), 7, 0 };
			runTable[35] = new int[3] { 0, 0, tkh.aeig };
			runTable = tkh.aeiw(runTable, 35);

			for (index = 0; index < total; index++)
			{
				symbolTable[index] = new int[4] { index, 0, 0, 0 };
			}

			index = 0;
			while (index < total)
			{
				// A decoded value up to 256 is stored directly. From 257 to 512 it repeats the
				// previous entry's value (value - 256) times, and above 512 it writes (value -
				// 512) zeros, both stopping at total. For example, 300 copies the previous value
				// into the next 44 entries, and 520 writes 8 zeros.
				int length = PageSizeCalc.aeiw(runTable).zaa();
				if (length <= 256)
				{
					symbolTable[index++][1] = length;
				}
				else if (length <= 512)
				{
					length -= 256;
					while (length != 0 && index < total)
					{
						symbolTable[index][1] = symbolTable[index - 1][1];
						index++;
						length--;
					}
				}
				else
				{
					length -= 512;
					while (length != 0 && index < total)
					{
						symbolTable[index++][1] = 0;
						length--;
					}
				}
			}

			// Entry total lies past the loop's range and becomes the terminator row before aeiw
			// processes the table.
			symbolTable[total][1] = 0;
			symbolTable[total][2] = tkh.aeig;
			symbolTable = tkh.aeiw(symbolTable, total);
			ActionRunner.akvx();
		}
		else
		{
			// Without huffman no symbol table is built, and PageIndex is set up with the bit width
			// computed above instead.
			symbolTable = null;
			PageIndex.yzr(bits);
			PageIndex.yzs();
		}

		bool refine = tkb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		int option1 = tkb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int option2 = tkb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int option3 = tkb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		bool toggle = tkb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		int option4 = tkb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int option5 = tkb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int option6 = tkb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));

		if (refine)
		{
			PageIndex.yze(option6, (Output)null);
		}

		Segment region = new Segment(oyn, oyo, PageIndex, PageSizeCalc, PageLimit);
		region.ajjz(huffman, refine, tkd, option1, total, symbolTable, bits, segments, option2, option3, toggle, option4, option5, table1, table2, table3, table4, table5, table6, table7, table8, option6, tkf, tkg, ActionRunner);

		// With attach, the region goes to the segment of the object that akvu returns. Otherwise
		// it takes its id from CountSource.mkz and is pushed through akvv.
		if (tke)
		{
			ObjectHandle handle = ActionRunner.akvu(CountSource.mlf());
			Segment target = handle.rus();
			int flagValue = oyr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			target.ajjz(region, oyp, oyq, (long)flagValue);
		}
		else
		{
			region.ajjx = CountSource.mkz();
			ActionRunner.akvv(region);
		}

		ActionRunner.akvx();
	}

	private void ReadFlags()
	{
		int key = 8;
		System.Int16[] a = new System.Int16[2];
		ActionRunner.akvv(a);
		int flags = tki.oyz(a);
		tkb.setFlags(flags);
		bool extended = tkb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		// tkc is loaded only when the extended flag is set; otherwise the selectors read the state
		// it had from the constructor.
		if (extended)
		{
			System.Int16[] more = new System.Int16[2];
			ActionRunner.akvv(more);
			flags = tki.oyz(more);
			tkc.setFlags(flags);
		}

		bool refine = tkb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		int template = tkb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		// kbx is called four times, and the results alternate between tkf and tkg, so reordering
		// these lines changes which array gets which value.
		if (refine && template == 0)
		{
			tkf[0] = kbx();
			tkg[0] = kbx();
			tkf[1] = kbx();
			tkg[1] = kbx();
		}
	}
}

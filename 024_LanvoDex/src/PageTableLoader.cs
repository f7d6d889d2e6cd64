/*
 * Builds one BitPlane from the blocks of referenced page decoders. Flags and a header are read
 * first. Then kind-0 referenced decoders are collected and their blocks concatenated. When Huffman
 * mode is set, tables are chosen and a per-block length table is decoded. Further flags are read,
 * everything is passed to BitPlane.accb, and the result is either drawn into a target plane or
 * stored through hfe.
 */
using System.Collections;
using LanvoDex.Actions;

internal partial class PageTableLoader : DecoderState
{
	/// <summary>
	/// A_1 is kept in old and decides at the end whether the plane is drawn into an existing target
	/// or stored as a new result.
	/// </summary>
	public PageTableLoader(DecodeContext A_0, bool A_1)
		: base(A_0)
	{
		this.ola = new PrimaryFlagStore();
		this.olb = new SecondaryFlagStore();
		this.ole = new short[2];
		this.olf = new short[2];
		this.olg = new TableProvider();
		this.olh = new CodeTable();
		this.oli = new HuffmanTables();
		this.old = A_1;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		int key = 11;
		// ReadFlags must run before any ola or olb query, because it loads their flag words.
		base.__n5feceb66ffc86f38d952786c();
		this.ReadFlags();
		short[] header = new short[4];
		this.hfe.adgy(header);
		this.olc = this.olh.lpe(header);
		// Only decoders reporting kind 0 contribute blocks. Kind 53 goes into others, and every
		// other kind is skipped.
		int count = this.hfa.jhb();
		int[] ids = this.hfa.jhc();
		ArrayList others = new ArrayList();
		ArrayList pages = new ArrayList();
		int blockCount = 0;
		for (int i = 0; i < count; i++)
		{
			DecoderBase decoder = this.hfe.adhc(ids[i]);
			int kind = decoder.hfa.jgz();
			if (kind == 0)
			{
				pages.Add(decoder);
				blockCount += ((PageDecoder)decoder).GetBlockCount();
			}
			else if (kind == 53)
			{
				others.Add(decoder);
			}
		}
		// Computes the smallest bits with 2^bits >= blockCount. For example, 5 blocks gives size
		// 1, 2, 4, 8 and bits 3, while 0 or 1 block gives bits 0.
		int bits = 0;
		int size = 1;
		while (size < blockCount)
		{
			bits++;
			size <<= 1;
		}
		int index = 0;
		BitPlane[] blocks = new BitPlane[blockCount];
		// Blocks are concatenated in reference order, so a block's index is its position across
		// all pages. The kind check repeats the counting filter, so exactly blockCount slots are
		// filled.
		foreach (object obj in pages)
		{
			DecoderBase page = (DecoderBase)obj;
			if (page.hfa.jgz() != 0)
			{
				continue;
			}
			BitPlane[] pageBlocks = ((PageDecoder)page).GetBlocks();
			for (int j = 0; j < pageBlocks.Length; j++)
			{
				blocks[index] = pageBlocks[j];
				index++;
			}
		}
		int[][] tableA = null;
		int[][] tableB = null;
		int[][] tableC = null;
		int[][] tableD = null;
		int[][] tableE = null;
		int[][] tableF = null;
		int[][] tableG = null;
		int[][] tableH = null;
		bool huffman = this.ola.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key)) != 0;
		// Each table slot takes one olb selection in this fixed order. A selection with no
		// matching branch leaves that slot null. Slots E, F and G choose from the same pair as D,
		// and tableH is set only for selection 0.
		if (huffman)
		{
			int selection = this.olb.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
			if (selection == 0)
			{
				tableA = this.olg.xpl;
			}
			else if (selection == 1)
			{
				tableA = this.olg.xpm;
			}
			selection = this.olb.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
			if (selection == 0)
			{
				tableB = this.olg.xpn;
			}
			else if (selection == 1)
			{
				tableB = this.olg.xpo;
			}
			else if (selection == 2)
			{
				tableB = this.olg.xpp;
			}
			selection = this.olb.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
			if (selection == 0)
			{
				tableC = this.olg.xpq;
			}
			else if (selection == 1)
			{
				tableC = this.olg.xpr;
			}
			else if (selection == 2)
			{
				tableC = this.olg.xps;
			}
			selection = this.olb.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
			if (selection == 0)
			{
				tableD = this.olg.xpt;
			}
			else if (selection == 1)
			{
				tableD = this.olg.xpu;
			}
			selection = this.olb.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
			if (selection == 0)
			{
				tableE = this.olg.xpt;
			}
			else if (selection == 1)
			{
				tableE = this.olg.xpu;
			}
			selection = this.olb.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
			if (selection == 0)
			{
				tableF = this.olg.xpt;
			}
			else if (selection == 1)
			{
				tableF = this.olg.xpu;
			}
			selection = this.olb.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
			if (selection == 0)
			{
				tableG = this.olg.xpt;
			}
			else if (selection == 1)
			{
				tableG = this.olg.xpu;
			}
			if (this.olb.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key)) == 0)
			{
				tableH = this.olg.xpg;
			}
		}
		// codeTable has 36 rows of four ints. lengths has one row per block plus a final
		// terminator row.
		int[][] codeTable = this.oli.lnl(36, 4);
		int[][] lengths = this.oli.lnl(blockCount + 1, 4);
		if (huffman)
		{
			this.hfe.adha();
			for (int i = 0; i < 32; i++)
			{
				// Rows 0–31 carry values 0–31, each with a 4-bit length read from the stream. Rows
				// 32–34 carry 259, 515 and 523 with third fields 2, 3 and 7. Row 35 ends the table
				// with xpf before xpv builds it.
				codeTable[i] = new int[] { i, this.hfe.adhb(4), 0, 0 };
			}
			codeTable[32] = new int[] { 259, this.hfe.adhb(4), 2, 0 };
			codeTable[33] = new int[] { 515, this.hfe.adhb(4), 3, 0 };
			codeTable[34] = new int[] { 523, this.hfe.adhb(4), 7, 0 };
			codeTable[35] = new int[] { 0, 0, this.olg.xpf };
			codeTable = this.olg.xpv(codeTable, 35);
			for (int i = 0; i < blockCount; i++)
			{
				lengths[i] = new int[] { i, 0, 0, 0 };
			}
			int position = 0;
			while (position < blockCount)
			{
				// A value up to 256 is the next block's length. A value of 257–512 repeats the
				// previous length (value − 256) times, and a value above 512 writes (value − 512)
				// zeros. For example, 259 copies the previous length three times. Every run is
				// capped at blockCount.
				int code = this.hfb.xpv(codeTable).sys();
				if (code <= 256)
				{
					lengths[position++][1] = code;
				}
				else if (code <= 512)
				{
					code -= 256;
					while (code != 0 && position < blockCount)
					{
						lengths[position][1] = lengths[position - 1][1];
						position++;
						code--;
					}
				}
				else
				{
					code -= 512;
					while (code != 0 && position < blockCount)
					{
						lengths[position++][1] = 0;
						code--;
					}
				}
			}
			// The extra row at index blockCount terminates the table with xpf, as row 35 does for
			// codeTable.
			lengths[blockCount][1] = 0;
			lengths[blockCount][2] = this.olg.xpf;
			lengths = this.olg.xpv(lengths, blockCount);
			this.hfe.adha();
		}
		else
		{
			// Without Huffman there is no length table; hfc is instead set up with the bit width
			// computed above.
			lengths = null;
			this.hfc.syj(bits);
			this.hfc.syk();
		}
		// These eight values are read in a fixed order and passed to accb by position.
		// contextValue also goes to hfc.sxw, but only when refine is set.
		bool refine = this.ola.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key)) != 0;
		int firstValue = this.ola.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
		int secondValue = this.ola.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
		int thirdValue = this.ola.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
		bool extraFlag = this.ola.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key)) != 0;
		int fourthValue = this.ola.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
		int fifthValue = this.ola.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
		int contextValue = this.ola.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
		if (refine)
		{
			this.hfc.sxw(contextValue, (NodeRef)null);
		}
		BitPlane plane = new BitPlane(this.lot, this.lou, this.hfc, this.hfb, this.hfd);
		plane.accb(huffman, refine, this.olc, firstValue, blockCount, lengths, bits, blocks, secondValue, thirdValue, extraFlag, fourthValue, fifthValue, tableA, tableB, tableC, tableD, tableE, tableF, tableG, tableH, contextValue, this.ole, this.olf, this.hfe);
		// With old set, the plane is drawn into the target plane from the factory, using lov, low
		// and a flag from lox. Otherwise it takes jgx() as acbz and is stored through adgy. Both
		// paths end with adha.
		if (this.old)
		{
			ContextFactory factory = this.hfe.adgx(this.hfa.jhd());
			BitPlane target = factory.ncv();
			int flag = this.lox.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
			target.accb(plane, this.lov, this.low, (long)flag);
		}
		else
		{
			plane.acbz = this.hfa.jgx();
			this.hfe.adgy(plane);
		}
		this.hfe.adha();
	}

	private void ReadFlags()
	{
		// The secondary flags are loaded only when a primary flag is set. The ole and olf pairs
		// are read only when enabled and mode is 0; otherwise they keep their zero defaults.
		int key = 15;
		short[] primary = new short[2];
		this.hfe.adgy(primary);
		int flags = this.olh.lpf(primary);
		this.ola.setFlags(flags);
		if (this.ola.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key)) != 0)
		{
			short[] secondary = new short[2];
			this.hfe.adgy(secondary);
			flags = this.olh.lpf(secondary);
			this.olb.setFlags(flags);
		}
		bool enabled = this.ola.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key)) != 0;
		int mode = this.ola.GetFlagValue(PdfNamedAction.b("TRM-D99P28I0Z1", key));
		if (enabled && mode == 0)
		{
			this.ole[0] = this.hfh();
			this.olf[0] = this.hfh();
			this.ole[1] = this.hfh();
			this.olf[1] = this.hfh();
		}
	}
}

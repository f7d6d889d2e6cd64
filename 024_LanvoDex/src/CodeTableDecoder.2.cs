/*
 * Builds one ContentBlock from the encoded stream. ReadFlags fills primaryFlags and secondaryFlags
 * first. The decode method then collects the elements of every item whose jhh() is zero and picks
 * code tables by flag values. When tables are enabled, it also reads a code-length table and
 * run-length decodes one length per element. The finished block is handed to BufferUtil or, when
 * useAlternate is set, merged into a block taken from a RenderFactory.
 */
using System.Collections;
using LanvoDex.Actions;

internal partial class CodeTableDecoder : EncoderBase
{
	/// <summary>
	/// Only allocates working objects; nothing is read until the decode method runs, and pairsHigh
	/// and pairsLow stay zero unless ReadFlags fills them.
	/// </summary>
	public CodeTableDecoder(EncoderSource source, bool useAlternate)
		: base(source)
	{
		primaryFlags = new spr1500();
		secondaryFlags = new spr2070();
		pairsHigh = new short[2];
		pairsLow = new short[2];
		tableSource = new ResourceTable();
		codeBuilder = new ValueDecoder();
		lengthTable = new ImageBitmapTable();
		this.useAlternate = useAlternate;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		// Must run before any flag lookup below, because both flag sets get their values there.
		ReadFlags();
		short[] array = new short[4];
		BufferUtil.adnb(array);
		tableKey = codeBuilder.lpu(array);
		int itemCount = ItemSource.jhj();
		int[] itemIds = ItemSource.jhk();
		ArrayList sources = new ArrayList();
		int num = 0;
		for (int g = 0; g < itemCount; g++)
		{
			DecoderBase item = BufferUtil.adnf(itemIds[g]);
			if (item.ItemSource.jhh() == 0)
			{
				sources.Add(item);
				num += ((ContentDecoder)item).SourceCount();
			}
		}

		// bits becomes the smallest count with 2^bits >= num. For num 5, m runs 1, 2, 4, giving 3;
		// num 0 or 1 gives 0.
		int bits = 0;
		for (int m = 1; m < num; m <<= 1)
		{
			bits++;
		}

		int n = 0;
		// Element arrays are copied back to back in item order, so an index into blocks matches
		// the position of the same element in dl.
		ContentBlock[] blocks = new ContentBlock[num];
		IEnumerator p = sources.GetEnumerator();
		while (p.MoveNext())
		{
			DecoderBase r = (DecoderBase)p.Current;
			if (r.ItemSource.jhh() != 0)
			{
				continue;
			}
			ContentBlock[] s = ((ContentDecoder)r).Elements();
			for (int t = 0; t < s.Length; t++)
			{
				blocks[n] = s[t];
				n++;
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
		// A switch leaves its table null when the flag value matches no case; all eight stay null
		// when hasTables is false.
		bool hasTables = primaryFlags.GetFlagValue(PdfNamedAction.b("", 11)) != 0;
		if (hasTables)
		{
			switch (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 11)))
			{
			case 0:
				table1 = tableSource.xvo;
				break;
			case 1:
				table1 = tableSource.xvp;
				break;
			}
			switch (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 11)))
			{
			case 0:
				table2 = tableSource.xvq;
				break;
			case 1:
				table2 = tableSource.xvr;
				break;
			case 2:
				table2 = tableSource.xvs;
				break;
			}
			switch (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 11)))
			{
			case 0:
				table3 = tableSource.xvt;
				break;
			case 1:
				table3 = tableSource.xvu;
				break;
			case 2:
				table3 = tableSource.xvv;
				break;
			}
			switch (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 11)))
			{
			case 0:
				table4 = tableSource.xvw;
				break;
			case 1:
				table4 = tableSource.xvx;
				break;
			}
			switch (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 11)))
			{
			case 0:
				table5 = tableSource.xvw;
				break;
			case 1:
				table5 = tableSource.xvx;
				break;
			}
			switch (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 11)))
			{
			case 0:
				table6 = tableSource.xvw;
				break;
			case 1:
				table6 = tableSource.xvx;
				break;
			}
			switch (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 11)))
			{
			case 0:
				table7 = tableSource.xvw;
				break;
			case 1:
				table7 = tableSource.xvx;
				break;
			}
			if (secondaryFlags.GetFlagValue(PdfNamedAction.b("", 11)) == 0)
			{
				table8 = tableSource.xvj;
			}
		}

		int[][] de = lengthTable.lnw(36, 4);
		int[][] dl = lengthTable.lnw(num + 1, 4);
		if (!hasTables)
		{
			// Without tables, dl is passed on as null and hfk receives the bit width instead.
			dl = null;
			hfk.tbk(bits);
			hfk.tbl();
		}
		else
		{
			BufferUtil.adnd();
			// Entries 0 to 31 are literal codes, each given a 4-bit length from the stream.
			// Entries 32 to 34 carry run codes 259, 515 and 523 with extra values 2, 3 and 7.
			// Entry 35 holds xvi in slot 2, just as dl[num] does below, before xvy builds the
			// lookup.
			for (int bs = 0; bs < 32; bs++)
			{
				de[bs] = new int[] { bs, BufferUtil.adne(4), 0, 0 };
			}
			de[32] = new int[] { 259, BufferUtil.adne(4), 2, 0 };
			de[33] = new int[] { 515, BufferUtil.adne(4), 3, 0 };
			de[34] = new int[] { 523, BufferUtil.adne(4), 7, 0 };
			de[35] = new int[3];
			de[35][2] = tableSource.xvi;
			de = tableSource.xvy(de, 35);

			for (int bs = 0; bs < num; bs++)
			{
				dl[bs] = new int[] { bs, 0, 0, 0 };
			}

			int pos = 0;
			while (pos < num)
			{
				// A code above 512 writes code-512 zero lengths, one above 256 repeats the
				// previous length code-256 times, and anything else is stored as the length
				// itself. For example, 515 writes three zeros. A run stops at num, so an overlong
				// run is cut short.
				int code = hfj.xvy(de).tbt();
				if (code > 512)
				{
					code -= 512;
					while (code != 0 && pos < num)
					{
						dl[pos++][1] = 0;
						code--;
					}
				}
				else if (code > 256)
				{
					code -= 256;
					while (code != 0 && pos < num)
					{
						dl[pos][1] = dl[pos - 1][1];
						pos++;
						code--;
					}
				}
				else
				{
					dl[pos++][1] = code;
				}
			}

			dl[num][1] = 0;
			dl[num][2] = tableSource.xvi;
			dl = tableSource.xvy(dl, num);
			BufferUtil.adnd();
		}

		bool dt = primaryFlags.GetFlagValue(PdfNamedAction.b("", 11)) != 0;
		int dw = primaryFlags.GetFlagValue(PdfNamedAction.b("", 11));
		int em = primaryFlags.GetFlagValue(PdfNamedAction.b("", 11));
		int fl = primaryFlags.GetFlagValue(PdfNamedAction.b("", 11));
		bool fp = primaryFlags.GetFlagValue(PdfNamedAction.b("", 11)) != 0;
		int fr = primaryFlags.GetFlagValue(PdfNamedAction.b("", 11));
		int fs = primaryFlags.GetFlagValue(PdfNamedAction.b("", 11));
		int gb = primaryFlags.GetFlagValue(PdfNamedAction.b("", 11));
		// gb is passed to hfk only when dt is set.
		if (dt)
		{
			hfk.tax(gb, (ObjectReference)null);
		}

		ContentBlock block = new ContentBlock(lpj, lpk, hfk, hfj, hfl);
		block.acif(hasTables, dt, tableKey, dw, num, dl, bits, blocks, em, fl, fp, fr, fs, table1, table2, table3, table4, table5, table6, table7, table8, gb, pairsHigh, pairsLow, BufferUtil);
		// Without useAlternate the block gets jhf() as acid and goes to BufferUtil; otherwise it
		// is merged into the factory's block along with a value read from lpn.
		if (!useAlternate)
		{
			block.acid = ItemSource.jhf();
			BufferUtil.adnb(block);
		}
		else
		{
			RenderFactory factory = BufferUtil.adna(ItemSource.jhl());
			ContentBlock target = factory.ndn();
			int flagValue = lpn.GetFlagValue(PdfNamedAction.b("", 11));
			target.acif(block, lpl, lpm, (long)flagValue);
		}
		BufferUtil.adnd();
	}

	private void ReadFlags()
	{
		short[] array = new short[2];
		BufferUtil.adnb(array);
		primaryFlags.setFlags(codeBuilder.lpv(array));
		// The second flag word is read only when this flag is nonzero.
		if (primaryFlags.GetFlagValue(PdfNamedAction.b("", 8)) != 0)
		{
			short[] array2 = new short[2];
			BufferUtil.adnb(array2);
			secondaryFlags.setFlags(codeBuilder.lpv(array2));
		}
		bool hasPairs = primaryFlags.GetFlagValue(PdfNamedAction.b("", 8)) != 0;
		int pairsMode = primaryFlags.GetFlagValue(PdfNamedAction.b("", 8));
		// The four hfp calls alternate high and low, so their order fixes which slot receives
		// which value.
		if (hasPairs && pairsMode == 0)
		{
			pairsHigh[0] = hfp();
			pairsLow[0] = hfp();
			pairsHigh[1] = hfp();
			pairsLow[1] = hfp();
		}
	}
}

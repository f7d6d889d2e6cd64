/*
 * Decodes one region: a flag header decides which options follow, the images of the referenced
 * instructions are gathered into one array, and an ImageData is built from them with either tables
 * coded in the stream or a fixed bit width. ReadFlags must fill vks and vkt before any option or
 * table choice is read from them. The finished image goes either to Diagnostics or into the image
 * of a renderer looked up through Limits.
 */
using System.Collections;

internal partial class ContextDecoder : DecoderBase
{
    public ContextDecoder(DecoderContext context, bool useRenderer)
		: base(context)
	{
		this.vks = new FlagStore();
		this.vkt = new FlagStoreSecondary();
		this.vkw = new short[2];
		this.vkx = new short[2];
		this.vky = new CodeTable();
		this.vkz = new BitReader();
		this.vla = new TableBuilder();
		this.vkv = useRenderer;
    }
    
	public override void __n5feceb66ffc86f38d952786c()
	{
		int stringKey = 3;
		base.__n5feceb66ffc86f38d952786c();
		this.ReadFlags();
		short[] array = new short[4];
		this.Diagnostics.apir(array);
		this.vku = this.vkz.qem(array);
		int count = this.Limits.njb();
		int[] ids = this.Limits.njc();
		ArrayList entries = new ArrayList();
		int total = 0;
		// Only instructions whose niz() is zero contribute, and total sums their qdk() counts;
		// checked makes an overflow throw OverflowException instead of wrapping.
		for (int index = 0; index < count; index++)
		{
			LoopInstructionBase instruction = this.Diagnostics.apiv(ids[index]);
			if (instruction.Limits.niz() == 0)
			{
				entries.Add(instruction);
				total = checked(total + ((ListEntry)(object)instruction).qdk());
			}
		}
		// bits becomes the exponent of the smallest power of two that is at least total: total 5
		// gives sizes 1, 2, 4, 8 and bits 3, while total 0 or 1 leaves bits 0.
		int bits = 0;
		long size = 1;
		while (size < total)
		{
			bits++;
			size <<= 1;
		}
		// The images array is sized from the qdk() sum, so the entries' qdn() arrays must together
		// hold no more than total images.
		int position = 0;
		ImageData[] images = new ImageData[total];
		IEnumerator enumerator = entries.GetEnumerator();
		while (enumerator.MoveNext())
		{
			LoopInstructionBase entry = (LoopInstructionBase)enumerator.Current;
			if (entry.Limits.niz() == 0)
			{
				ImageData[] entryImages = ((ListEntry)(object)entry).qdn();
				for (int j = 0; j < entryImages.Length; j++)
				{
					images[position] = entryImages[j];
					position++;
				}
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
		// When this flag is set, each of the eight tables is chosen by a selector read from vkt. A
		// selector with no matching branch leaves its table null, and table8 is set only for
		// selector 0.
		bool useTables = this.vks.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0;
		if (useTables)
		{
			int selector = this.vkt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			if (selector == 0)
			{
				table1 = this.vky.ahxg;
			}
			else if (selector == 1)
			{
				table1 = this.vky.ahxh;
			}
			selector = this.vkt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			if (selector == 0)
			{
				table2 = this.vky.ahxi;
			}
			else if (selector == 1)
			{
				table2 = this.vky.ahxj;
			}
			else if (selector == 2)
			{
				table2 = this.vky.ahxk;
			}
			selector = this.vkt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			if (selector == 0)
			{
				table3 = this.vky.ahxl;
			}
			else if (selector == 1)
			{
				table3 = this.vky.ahxm;
			}
			else if (selector == 2)
			{
				table3 = this.vky.ahxn;
			}
			selector = this.vkt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			if (selector == 0)
			{
				table4 = this.vky.ahxo;
			}
			else if (selector == 1)
			{
				table4 = this.vky.ahxp;
			}
			selector = this.vkt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			if (selector == 0)
			{
				table5 = this.vky.ahxo;
			}
			else if (selector == 1)
			{
				table5 = this.vky.ahxp;
			}
			selector = this.vkt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			if (selector == 0)
			{
				table6 = this.vky.ahxo;
			}
			else if (selector == 1)
			{
				table6 = this.vky.ahxp;
			}
			selector = this.vkt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			if (selector == 0)
			{
				table7 = this.vky.ahxo;
			}
			else if (selector == 1)
			{
				table7 = this.vky.ahxp;
			}
			selector = this.vkt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			if (selector == 0)
			{
				table8 = this.vky.ahxb;
			}
		}
		int[][] codeTable = this.vla.qcs(36, 4);
		int[][] contextTable = this.vla.qcs(total + 1, 4);
		if (useTables)
		{
			this.Diagnostics.apit();
			int i;
			// Rows 0 to 31 pair value i with a length read by apiu(4). Rows 32 to 34 add 259, 515
			// and 523 with extra fields 2, 3 and 7. Row 35 ends the table with vky.ahxa.
			for (i = 0; i < 32; i++)
			{
				codeTable[i] = new int[] { i, this.Diagnostics.apiu(4), 0, 0 };
			}
			codeTable[32] = new int[] { 259, this.Diagnostics.apiu(4), 2, 0 };
			codeTable[33] = new int[] { 515, this.Diagnostics.apiu(4), 3, 0 };
			codeTable[34] = new int[] { 523, this.Diagnostics.apiu(4), 7, 0 };
			codeTable[35] = new int[] { 0, 0, this.vky.ahxa };
			codeTable = this.vky.ahxq(codeTable, 35);
			for (i = 0; i < total; i++)
			{
				contextTable[i] = new int[] { i, 0, 0, 0 };
			}
			i = 0;
			// Each decoded value fills rows: up to 256 it is stored for one image; 257 to 512
			// copies the previous row's value (value − 256) times; above 512 writes (value − 512)
			// zeros. For example, 259 copies the previous value into the next three rows. Both
			// runs stop at total.
			while (i < total)
			{
				int length = this.kuj.ahxq(codeTable).abwc();
				if (length <= 256)
				{
					contextTable[i++][1] = length;
				}
				else if (length <= 512)
				{
					length -= 256;
					while (length != 0 && i < total)
					{
						contextTable[i][1] = contextTable[i - 1][1];
						i++;
						length--;
					}
				}
				else
				{
					length -= 512;
					while (length != 0 && i < total)
					{
						contextTable[i++][1] = 0;
						length--;
					}
				}
			}
			// The extra row is a terminator with value 0 and vky.ahxa, and ahxq receives total as
			// the entry count.
			contextTable[total][1] = 0;
			contextTable[total][2] = this.vky.ahxa;
			contextTable = this.vky.ahxq(contextTable, total);
			this.Diagnostics.apit();
		}
		else
		{
			// Without stream tables no context table exists, and kuk is set up from bits instead.
			contextTable = null;
			this.kuk.abvt(bits);
			this.kuk.abvu();
		}
		// These eight values are read from vks in this fixed order; when refine is set, kuk.abvg
		// receives resultId before the image is built.
		bool refine = this.vks.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0;
		int optionA = this.vks.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int optionB = this.vks.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int optionC = this.vks.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		bool thirdFlag = this.vks.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0;
		int optionD = this.vks.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int optionE = this.vks.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int resultId = this.vks.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		if (refine)
		{
			this.kuk.abvg(resultId, (ResultSink)null);
		}
		ImageData image = new ImageData(this.qeb, this.qec, this.kuk, this.kuj, this.kul);
		image.anpm(useTables, refine, this.vku, optionA, total, contextTable, bits, images, optionB, optionC, thirdFlag, optionD, optionE, table1, table2, table3, table4, table5, table6, table7, table8, resultId, this.vkw, this.vkx, this.Diagnostics);
		// Without a renderer the image takes anpk from Limits and is passed to Diagnostics. With
		// one, it is merged into the renderer's target image using qed, qee and a value read from
		// qef.
		if (!this.vkv)
		{
			image.anpk = this.Limits.nix();
			this.Diagnostics.apir(image);
		}
		else
		{
			Renderer renderer = this.Diagnostics.apiq(this.Limits.njd());
			ImageData target = renderer.tjk();
			int value = this.qef.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			target.anpm(image, this.qed, this.qee, (long)value);
		}
		this.Diagnostics.apit();
	}

	/// <summary>
	/// Reads one flag word into vks and, if a flag in it is set, a second word into vkt. Then, when
	/// one flag is set and another value is zero, four kup() values fill vkw and vkx alternately in
	/// the order vkw[0], vkx[0], vkw[1], vkx[1].
	/// </summary>
	private void ReadFlags()
	{
		int stringKey = 16;
		short[] array = new short[2];
		this.Diagnostics.apir(array);
		int flags = this.vkz.qen(array);
		this.vks.setFlags(flags);
		if (this.vks.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0)
		{
			short[] array2 = new short[2];
			this.Diagnostics.apir(array2);
			flags = this.vkz.qen(array2);
			this.vkt.setFlags(flags);
		}
		bool enabled = this.vks.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0;
		int value = this.vks.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		if (enabled && value == 0)
		{
			this.vkw[0] = this.kup();
			this.vkx[0] = this.kup();
			this.vkw[1] = this.kup();
			this.vkx[1] = this.kup();
		}
	}
}

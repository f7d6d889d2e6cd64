/*
 * Decodes a set of bitmap blocks by joining the blocks exported by referred LayoutBuilder elements
 * with newly decoded ones, then choosing which of them to export. LayoutEntries calls ReadHeader
 * first, which loads the flag word, the adaptive and refinement offsets, and the export and new
 * counts. It then gathers the input blocks and decodes the new blocks grouped by height, either
 * through han or, when the table flag is set, through ham with tables from TableProvider. Finally
 * it fills items from alternating skip and export runs. Builders that refer to this one later read
 * its itemCount, items and saved states.
 */
using System;

internal class LayoutBuilder : FormElement
{
	/// <summary>
	/// The offset arrays have fixed sizes, four adaptive pairs and two refinement pairs, and
	/// ReadHeader fills them in place.
	/// </summary>
	public LayoutBuilder(DocumentContext A_0) : base(A_0)
	{
		this.flags = new FlagCodec();
		this.tables = new TableProvider();
		this.bitReader = new BitReader();
		this.arrayFactory = new ArrayFactory();
		this.adaptiveX = new short[4];
		this.adaptiveY = new short[4];
		this.refinementX = new short[2];
		this.refinementY = new short[2];
	}

	internal int ItemCount
	{
		get
		{
			return this.itemCount;
		}
		set
		{
			this.itemCount = value;
		}
	}

	public override void LayoutEntries()
	{
		int num = 5;
		this.ReadHeader();
		int inputCount = 0;
		int referredCount = this.hal.jcm();
		int[] referred = this.hal.jcn();
		// Only referred elements whose hal.jck() is 0 are cast to LayoutBuilder and add their
		// export count to the input total.
		for (int k = 0; k < referredCount; k++)
		{
			FormElement element = this.hap.adaz(referred[k]);
			if (element.hal.jck() == 0)
			{
				inputCount += ((LayoutBuilder)element).itemCount;
			}
		}
		int codeLength = 0;
		// codeLength is the smallest n with 2^n >= inputCount + newCount: for 5 blocks, range goes
		// 1, 2, 4, 8 and gives 3; for 0 or 1 block it stays 0.
		for (int range = 1; range < inputCount + this.newCount; range <<= 1)
		{
			codeLength++;
		}
		// Input blocks fill the start of the array in referral order, and new blocks go at
		// inputCount + symbol.
		CodeBlock[] blocks = new CodeBlock[inputCount + this.newCount];
		int count = 0;
		LayoutBuilder lastInput = null;
		for (int k = 0; k < referredCount; k++)
		{
			FormElement element = this.hap.adaz(referred[k]);
			if (element.hal.jck() == 0)
			{
				// The last input builder seen supplies the saved states that are reused when
				// contextUsed is set.
				lastInput = (LayoutBuilder)element;
				for (int p = 0; p < lastInput.itemCount; p++)
				{
					blocks[count++] = lastInput.items[p];
				}
			}
		}
		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] bitmapSizeTable = null;
		int[][] aggregateTable = null;
		// Flag values come from the word that ReadHeader stored, so ReadHeader must run first;
		// useTables chooses between ham table decoding and han decoding for every later value.
		bool useTables = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num)) != 0;
		int heightSelection = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
		int widthSelection = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
		int bitmapSizeSelection = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
		int aggregateSelection = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
		if (useTables)
		{
			// Selection values other than the ones tested leave the table null.
			if (heightSelection == 0)
			{
				heightTable = this.tables.xjo;
			}
			else if (heightSelection == 1)
			{
				heightTable = this.tables.xjp;
			}
			if (widthSelection == 0)
			{
				widthTable = this.tables.xjm;
			}
			else if (widthSelection == 1)
			{
				widthTable = this.tables.xjn;
			}
			if (bitmapSizeSelection == 0)
			{
				bitmapSizeTable = this.tables.xjl;
			}
			if (aggregateSelection == 0)
			{
				aggregateTable = this.tables.xjl;
			}
		}
		int contextUsed = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
		int template = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
		// Without tables, han is set up with the template and either the last input's saved state
		// or none, then with codeLength.
		if (!useTables)
		{
			if (contextUsed != 0 && lastInput != null)
			{
				this.han.ssu(template, lastInput.primaryState);
			}
			else
			{
				this.han.ssu(template, (ObjectRef)null);
			}
			this.han.ssu(codeLength);
			this.han.ssv();
		}
		int refinement = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
		int refinementTemplate = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
		if (refinement != 0)
		{
			if (contextUsed != 0 && lastInput != null)
			{
				this.han.ssg(refinementTemplate, lastInput.refinementState);
			}
			else
			{
				this.han.ssg(refinementTemplate, (ObjectRef)null);
			}
		}
		int[] widths = new int[this.newCount];
		int height = 0;
		int symbol = 0;
		// Each outer pass decodes one height class: a height delta, then width deltas until ste()
		// returns false, with each width giving one new symbol.
		while (symbol < this.newCount)
		{
			int heightDelta;
			if (!useTables)
			{
				heightDelta = this.han.ssg(this.han.ssf()).std();
			}
			else
			{
				heightDelta = this.ham.xka(heightTable).std();
			}
			height += heightDelta;
			int width = 0;
			int totalWidth = 0;
			int first = symbol;
			while (true)
			{
				BitCursor value;
				if (!useTables)
				{
					value = this.han.ssg(this.han.ssg());
				}
				else
				{
					value = this.ham.xka(widthTable);
				}
				// When ste() is false the class ends without creating a symbol.
				if (!value.ste())
				{
					break;
				}
				width += value.std();
				// With tables and no refinement, the symbols of a class are only measured here and
				// are cut later from one shared bitmap.
				if (useTables && refinement == 0)
				{
					widths[symbol] = width;
					totalWidth += width;
				}
				else if (refinement != 1)
				{
					CodeBlock block = new CodeBlock(width, height, this.han, this.ham, this.hao);
					block.abvz(false, template, false, false, (CodeBlock)null, this.adaptiveX, this.adaptiveY, 0);
					blocks[inputCount + symbol] = block;
				}
				else
				{
					int instances;
					if (!useTables)
					{
						instances = this.han.ssg(this.han.brasatec()).std();
					}
					else
					{
						instances = this.ham.xka(aggregateTable).std();
					}
					// An instance count other than 1 decodes the symbol as an aggregate over
					// earlier blocks; a count of exactly 1 refines a single earlier block.
					if (instances != 1)
					{
						CodeBlock block = new CodeBlock(width, height, this.han, this.ham, this.hao);
						block.abvz(useTables, true, instances, 0, inputCount + symbol, (int[][])null, codeLength, blocks, 0, 0, false, 1, 0, this.tables.xjq, this.tables.xjs, this.tables.xjv, this.tables.xjz, this.tables.xjz, this.tables.xjz, this.tables.xjz, this.tables.xjl, refinementTemplate, this.refinementX, this.refinementY, this.hap);
						blocks[inputCount + symbol] = block;
					}
					else
					{
						int referenceIndex;
						int offsetX;
						int offsetY;
						if (!useTables)
						{
							referenceIndex = (int)this.han.ssu((long)codeLength, this.han.sst());
							offsetX = this.han.ssg(this.han.ssn()).std();
							offsetY = this.han.ssg(this.han.sso()).std();
						}
						else
						{
							referenceIndex = this.hap.aday(codeLength);
							offsetX = this.ham.xka(this.tables.xjz).std();
							offsetY = this.ham.xka(this.tables.xjz).std();
							this.hap.adax();
							this.han.ssv();
						}
						// The reference must be a block already filled, input or new, so its index
						// must lie below inputCount + symbol.
						if (referenceIndex < 0 || referenceIndex >= inputCount + symbol)
						{
							throw new InvalidOperationException();
						}
						CodeBlock reference = blocks[referenceIndex];
						CodeBlock block = new CodeBlock(width, height, this.han, this.ham, this.hao);
						block.abvz(refinementTemplate, false, reference, offsetX, offsetY, this.refinementX, this.refinementY);
						blocks[inputCount + symbol] = block;
					}
				}
				symbol++;
			}
			if (useTables && refinement == 0)
			{
				int bitmapSize = this.ham.xka(bitmapSizeTable).std();
				this.hap.adax();
				CodeBlock collective = new CodeBlock(totalWidth, height, this.han, this.ham, this.hao);
				// A nonzero size means the shared bitmap is encoded, and zero means raw rows
				// follow.
				if (bitmapSize != 0)
				{
					collective.abvz(true, 0, false, false, (CodeBlock)null, (short[])null, (short[])null, bitmapSize);
				}
				else
				{
					int lastBits = totalWidth % 8;
					// Each row takes whole bytes: a totalWidth of 10 gives rowBytes 2, so data
					// holds height * 2 values.
					int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
					short[] data = new short[height * (totalWidth + 7 >> 3)];
					this.hap.adav(data);
					short[][] rows = this.arrayFactory.ljc(height, rowBytes);
					int position = 0;
					for (int row = 0; row < height; row++)
					{
						for (int column = 0; column < rowBytes; column++)
						{
							rows[row][column] = data[position];
							position++;
						}
					}
					int y = 0;
					int x = 0;
					for (int row = 0; row < height; row++)
					{
						for (int column = 0; column < rowBytes; column++)
						{
							short current = rows[row][column];
							if (column != rowBytes - 1)
							{
								// Bits are placed most significant first, and x moves right by one
								// for each bit.
								for (int bit = 7; bit >= 0; bit--)
								{
									short mask = (short)(1 << bit);
									collective.abvz(x, y, (current & mask) >> bit);
									x++;
								}
							}
							else
							{
								// The last byte of a row stops at lastBits, then y advances and x
								// restarts at 0.
								for (int bit = 7; bit >= lastBits; bit--)
								{
									short mask = (short)(1 << bit);
									collective.abvz(x, y, (current & mask) >> bit);
									x++;
								}
								y++;
								x = 0;
							}
						}
					}
				}
				// Each symbol of the class gets the next slice of the shared bitmap: widths 3 and
				// 5 give slices at x 0 and x 3.
				int offset = 0;
				for (int column = first; column < symbol; column++)
				{
					blocks[inputCount + column] = collective.abvz(offset, 0, widths[column], height);
					offset += widths[column];
				}
			}
		}
		this.items = new CodeBlock[this.itemCount];
		int exported = 0;
		int index = 0;
		bool export = false;
		// Runs alternate between skipped and exported blocks, starting with skipped: for 6 blocks,
		// runs 2, 3, 1 export blocks 2 to 4.
		while (index < inputCount + this.newCount)
		{
			int run;
			if (!useTables)
			{
				run = this.han.ssg(this.han.ssh()).std();
			}
			else
			{
				run = this.ham.xka(this.tables.xjl).std();
			}
			// A run may not pass the end of the block list, and an exported run may not exceed the
			// room left in items.
			if (run < 0 || run > inputCount + this.newCount - index)
			{
				throw new InvalidOperationException();
			}
			if (!export)
			{
				index += run;
			}
			else
			{
				if (run > this.itemCount - exported)
				{
					throw new InvalidOperationException();
				}
				for (int n = 0; n < run; n++)
				{
					this.items[exported++] = blocks[index++];
				}
			}
			export = !export;
		}
		int retain = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
		// States are saved only on the han path and when retain is 1, so that referring builders
		// can reuse them through contextUsed.
		if (!useTables && retain == 1)
		{
			this.primaryState = this.primaryState.sta();
			if (refinement == 1)
			{
				this.refinementState = this.refinementState.sta();
			}
		}
		this.hap.adax();
	}

	/// <summary>
	/// Reads the header fields from hap in a fixed order: the flag word, the offsets, then the two
	/// counts that LayoutEntries uses to size its arrays and loops.
	/// </summary>
	private void ReadHeader()
	{
		int A_3 = 8;
		short[] rendererObject = new short[2];
		this.hap.adav(rendererObject);
		int flags = this.bitReader.lku(rendererObject);
		this.flags.setFlags(flags);
		int flagValue = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", A_3));
		int flagValue2 = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", A_3));
		// Adaptive offsets are read only when the first flag is 0: one pair if the second flag is
		// nonzero, otherwise four pairs.
		if (flagValue == 0)
		{
			if (flagValue2 != 0)
			{
				this.adaptiveX[0] = this.has();
				this.adaptiveY[0] = this.has();
			}
			else
			{
				this.adaptiveX[0] = this.has();
				this.adaptiveY[0] = this.has();
				this.adaptiveX[1] = this.has();
				this.adaptiveY[1] = this.has();
				this.adaptiveX[2] = this.has();
				this.adaptiveY[2] = this.has();
				this.adaptiveX[3] = this.has();
				this.adaptiveY[3] = this.has();
			}
		}
		int flagValue3 = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", A_3));
		int flagValue4 = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", A_3));
		// Refinement offsets are read only when the third flag is set and the fourth is 0.
		if (flagValue3 != 0 && flagValue4 == 0)
		{
			this.refinementX[0] = this.has();
			this.refinementY[0] = this.has();
			this.refinementX[1] = this.has();
			this.refinementY[1] = this.has();
		}
		short[] array = new short[4];
		this.hap.adav(array);
		// itemCount sizes items and bounds the exported runs, and newCount sets how many new
		// symbols LayoutEntries decodes.
		this.itemCount = this.bitReader.lkt(array);
		short[] array2 = new short[4];
		this.hap.adav(array2);
		this.newCount = this.bitReader.lkt(array2);
	}

	/// <summary>
	/// Returns null until LayoutEntries has run.
	/// </summary>
	public CodeBlock[] GetItems()
	{
		return this.items;
	}

	private int itemCount;

	private int newCount;

	private CodeBlock[] items;

	private FlagCodec flags;

	private ObjectRef primaryState;

	private ObjectRef refinementState;

	private ArrayFactory arrayFactory;

	private BitReader bitReader;

	private TableProvider tables;

	private short[] adaptiveX;

	private short[] adaptiveY;

	private short[] refinementX;

	private short[] refinementY;
}

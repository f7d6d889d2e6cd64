//=============================================================================

internal class ChangeContext
{
    internal bool IsVisible = true;

    internal bool IsEnabled = true;
}

//=============================================================================

internal class SearchOptions
{
	private bool ready;

	private MatchMode pageSource;

	private RangeBounds options;

	private bool dirty;

	private bool hidden = true;

	private bool enabled = true;

#if MELLARIO_SEARCHLOOKIN_UNUSED // the look-in kind: GetLayout/SetLayout are called by no file (CellFinder reads it as lmd(), held nowhere); ChartSeriesKind is held nowhere and no twin names it (MatchFinder.cs, out, has ScanState.GetLookIn, also held nowhere)
	private ChartSeriesKind layout;
#endif

	private bool locked;

	public bool GetReady()
	{
		return this.ready;
	}

	public void SetReady(bool value)
	{
		this.ready = value;
	}

	public bool PeekReady()
	{
		return this.ready;
	}

	public void PokeReady(bool value)
	{
		this.ready = value;
	}

	public MatchMode GetPageSource()
	{
		return this.pageSource;
	}

	public void SetPageSource(MatchMode value)
	{
		this.pageSource = value;
	}

	public RangeBounds GetOptions()
	{
		return this.options;
	}

	public void SetOptions(RangeBounds value)
	{
		this.options = value;
		this.dirty = true;
	}

	public bool GetDirty()
	{
		return this.dirty;
	}

	internal bool PeekDirty()
	{
		return this.dirty;
	}

	internal void SetDirty(bool value)
	{
		this.dirty = value;
	}

	public bool GetHidden()
	{
		return this.hidden;
	}

	public void SetHidden(bool value)
	{
		this.hidden = value;
	}

	public bool GetEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

#if MELLARIO_SEARCHLOOKIN_UNUSED
	public ChartSeriesKind GetLayout()
	{
		return this.layout;
	}

	public void SetLayout(ChartSeriesKind value)
	{
		this.layout = value;
	}
#endif

	public bool GetLocked()
	{
		return this.locked;
	}

	public void SetLocked(bool value)
	{
		this.locked = value;
	}
}

//=============================================================================

#if MELLARIO_HUFFMANTREE_UNUSED // named by no file (no caller of its trees or DecodeSymbol); its bit reader InflateReader is held nowhere
internal class HuffmanTree
{
	private static int maxBits;

	private short[] tree;

	private static HuffmanTree fixedLiteralTree;

	private static HuffmanTree fixedDistanceTree;

	static HuffmanTree()
	{
		maxBits = 15;

		byte[] lengths = new byte[288];
		int index = 0;
		while (index < 144)
		{
			lengths[index++] = 8;
		}
		while (index < 256)
		{
			lengths[index++] = 9;
		}
		while (index < 280)
		{
			lengths[index++] = 7;
		}
		while (index < 288)
		{
			lengths[index++] = 8;
		}
		fixedLiteralTree = new HuffmanTree(lengths);

		lengths = new byte[32];
		index = 0;
		while (index < 32)
		{
			lengths[index++] = 5;
		}
		fixedDistanceTree = new HuffmanTree(lengths);
	}

	public HuffmanTree(byte[] codeLengths)
	{
		this.BuildTree(codeLengths);
	}

	private int ComputeCodes(int[] lengthCounts, int[] nextCodes, byte[] codeLengths, out int treeSize)
	{
		int code = 0;
		treeSize = 512;
		for (int i = 0; i < codeLengths.Length; i++)
		{
			int bits = codeLengths[i];
			if (bits > 0)
			{
				lengthCounts[bits]++;
			}
		}

		for (int bits = 1; bits <= maxBits; bits++)
		{
			nextCodes[bits] = code;
			code += lengthCounts[bits] << 16 - bits;
			if (bits >= 10)
			{
				int start = nextCodes[bits] & 0x1FF80;
				int end = code & 0x1FF80;
				treeSize += end - start >> 16 - bits;
			}
		}

		return code;
	}

	private short[] FillTree(int[] lengthCounts, int[] nextCodes, byte[] codeLengths, int code, int treeSize)
	{
		short[] result = new short[treeSize];
		int treePointer = 512;
		int step = 128;
		for (int bits = maxBits; bits >= 10; bits--)
		{
			int end = code & 0x1FF80;
			code -= lengthCounts[bits] << 16 - bits;
			int start = code & 0x1FF80;
			for (int i = start; i < end; i += step)
			{
				result[BitReverser.wtm(i)] = (short)(-treePointer << 4 | bits);
				treePointer += 1 << bits - 9;
			}
		}

		for (int symbol = 0; symbol < codeLengths.Length; symbol++)
		{
			int bits = codeLengths[symbol];
			if (bits == 0)
			{
				continue;
			}

			code = nextCodes[bits];
			int reversed = BitReverser.wtm(code);
			if (bits <= 9)
			{
				do
				{
					result[reversed] = (short)(symbol << 4 | bits);
					reversed += 1 << bits;
				}
				while (reversed < 512);
			}
			else
			{
				int subTree = result[reversed & 511];
				int subTreeLength = 1 << (subTree & 15);
				subTree = -(subTree >> 4);
				do
				{
					result[subTree | reversed >> 9] = (short)(symbol << 4 | bits);
					reversed += 1 << bits;
				}
				while (reversed < subTreeLength);
			}

			nextCodes[bits] = code + (1 << 16 - bits);
		}

		return result;
	}

	private void BuildTree(byte[] codeLengths)
	{
		int[] lengthCounts = new int[maxBits + 1];
		int[] nextCodes = new int[maxBits + 1];
		int treeSize;
		int code = this.ComputeCodes(lengthCounts, nextCodes, codeLengths, out treeSize);
		tree = this.FillTree(lengthCounts, nextCodes, codeLengths, code, treeSize);
	}

	public int DecodeSymbol(InflateReader input)
	{
		int bits;
		int entry;
		if ((bits = input.awfb(9)) >= 0)
		{
			entry = tree[bits];
			if (entry >= 0)
			{
				input.awew(entry & 15);
				return entry >> 4;
			}

			int subTree = -(entry >> 4);
			int subBits = entry & 15;
			if ((bits = input.awfb(subBits)) >= 0)
			{
				entry = tree[subTree | bits >> 9];
				input.awew(entry & 15);
				return entry >> 4;
			}

			int available = input.awew();
			bits = input.awfb(available);
			entry = tree[subTree | bits >> 9];
			if ((entry & 15) > available)
			{
				return -1;
			}
			input.awew(entry & 15);
			return entry >> 4;
		}

		int remaining = input.awew();
		bits = input.awfb(remaining);
		entry = tree[bits];
		if (entry < 0)
		{
			return -1;
		}
		if ((entry & 15) > remaining)
		{
			return -1;
		}
		input.awew(entry & 15);
		return entry >> 4;
	}

	public static HuffmanTree GetFixedLiteralTree()
	{
		return fixedLiteralTree;
	}

	public static HuffmanTree GetFixedDistanceTree()
	{
		return fixedDistanceTree;
	}
}
#endif

/// <summary>
/// Builds fixed tables from one size at construction, in a set order: three consecutive entry codes
/// above 256, two eight-symbol PriorityQueues, a code PriorityQueue seeded with weighted updates,
/// and a 7168-byte pattern. Pattern returns the array itself, so a change by one caller is seen by
/// every later caller.
/// </summary>
internal class LzwCodeTables
{
	private const short BitsPerLevel = 3;

	private const short LevelShift = 3;

	private const long LevelBase = 1L;

	private readonly int size;

	private PriorityQueue firstTable;

	private int entryCodeA;

	private int entryCodeB;

	private int entryCodeC;

	private PriorityQueue secondTable;

	private byte[] pattern;

	private PriorityQueue codeTable;

	private int codeCount;

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] Pattern()
	{
		return pattern;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PriorityQueue FirstTable()
	{
		return firstTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PriorityQueue SecondTable()
	{
		return secondTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PriorityQueue CodeTable()
	{
		return codeTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int EntryCodeA()
	{
		return entryCodeA;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int EntryCodeB()
	{
		return entryCodeB;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int EntryCodeC()
	{
		return entryCodeC;
	}

	public LzwCodeTables(int size)
	{
		this.size = size;
		ComputeEntryCodes();
		BuildFirstTable();
		BuildSecondTable();
		BuildCodeTable();
		BuildPattern();
	}

	private void ComputeEntryCodes()
	{
		int num = 1;
		// num2 is 8 to the power num; for size 100 the loop stops at num 3 (8, 64, then 512),
		// giving entryCodeA 280, entryCodeB 281, entryCodeC 282 and codeCount 283.
		long num2 = 1L + (1 << 3 * num) - 1;
		while ((long)size > num2)
		{
			num++;
			num2 = 1L + (1 << 3 * num) - 1;
		}
		entryCodeA = 256 + 8 * num;
		entryCodeB = entryCodeA + 1;
		entryCodeC = entryCodeB + 1;
		codeCount = entryCodeC + 1;
	}

	private void BuildFirstTable()
	{
		firstTable = new PriorityQueue(8);
		for (int i = 0; i < 2; i++)
		{
			for (byte b = 0; b < 8; b = (byte)(b + 1))
			{
				// Each of the eight symbols is updated twice, in ascending order.
				firstTable.Update(b);
			}
		}
	}

	private void BuildSecondTable()
	{
		secondTable = new PriorityQueue(8);
		for (int i = 0; i < 2; i++)
		{
			for (byte b = 0; b < 8; b = (byte)(b + 1))
			{
				secondTable.Update(b);
			}
		}
	}

	private void BuildCodeTable()
	{
		// The queue is sized by codeCount, which is larger than entryCodeB, so ComputeEntryCodes
		// must run before this; codes 256 and 257 get one update each, entryCodeA twelve and
		// entryCodeB six.
		codeTable = new PriorityQueue(codeCount);
		codeTable.Update(256);
		codeTable.Update(257);
		for (int i = 0; i < 12; i++)
		{
			codeTable.Update(entryCodeA);
		}
		for (int i = 0; i < 6; i++)
		{
			codeTable.Update(entryCodeB);
		}
	}

	private void BuildPattern()
	{
		// The 7168 bytes are filled exactly: 32 times 96 two-byte pairs give 6144, then each of
		// the 256 byte values repeated four times adds 1024.
		pattern = new byte[7168];
		int num = 0;
		for (byte b = 0; b < 32; b = (byte)(b + 1))
		{
			for (byte c = 0; c < 96; c = (byte)(c + 1))
			{
				pattern[num++] = b;
				pattern[num++] = c;
			}
		}
		for (int i = 0; i < 256; i++)
		{
			pattern[num++] = (byte)i;
			pattern[num++] = (byte)i;
			pattern[num++] = (byte)i;
			pattern[num++] = (byte)i;
		}
	}
}

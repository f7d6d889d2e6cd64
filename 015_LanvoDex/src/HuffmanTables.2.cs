/// <summary>
/// Builds a set of code tables for a given code length, and the constructor's call order matters:
/// ComputeCodes must run first because BuildLiteralTree reads its results. ComputeCodes finds the
/// smallest bits of at least 1 with 1&lt;&lt;(3*bits) not below codeLength. For codeLength 100 it
/// tries 8 and 64 and stops at 512 with bits 3, which gives the values 280, 281 and 282 exposed by
/// the three code properties, and a literal tree size of 283. The length and distance heaps each
/// get indices 0 to 7 touched twice. BuildTable fills exactly 7168 bytes: 32×96 high/low pairs
/// (6144 bytes), then each byte value written four times (1024 bytes).
/// </summary>
internal class HuffmanTables
{
	private const short stClearCommand= 3;
	private const short stEoDCommand= 3;
	private const long stDicSrtPos= 1L;
	private readonly int oCodeLength;
	private IndexedHeap pTable;
	private int tClearCommand;
	private int tEoDCommand;
	private int tFirstAvailable;
	private IndexedHeap sTable;
	private byte[] wData;
	private IndexedHeap oTable32;
	private int oDataLength;
	/// <summary>
	/// 构造函数
	/// </summary>
	/// <param name="codeLength">原始字符长度</param>
	public HuffmanTables(int codeLength)
	{
		oCodeLength= codeLength;
		ComputeCodes();
		BuildLengthTree();
		BuildDistanceTree();
		BuildLiteralTree();
		BuildTable();
	}

	public byte[] Table
	{
		get { return wData; }
	}

	public IndexedHeap LengthTree
	{
		get { return pTable; }
	}

	public IndexedHeap DistanceTree
	{
		get { return sTable; }
	}

	public IndexedHeap LiteralTree
	{
		get { return oTable32; }
	}

	public int FirstDistanceCode
	{
		get { return tClearCommand; }
	}

	public int SecondDistanceCode
	{
		get { return tEoDCommand; }
	}

	public int ThirdDistanceCode
	{
		get { return tFirstAvailable; }
	}

	private void ComputeCodes()
	{
		int bits=1;
		long range=1L+(1<<(3*bits))-1L;
		while(range < oCodeLength)
		{
			bits++;
			range=1L+(1<<(3*bits))-1L;
		}
		tClearCommand=256+8*bits;
		tEoDCommand=tClearCommand+1;
		tFirstAvailable=tEoDCommand+1;
		oDataLength=tFirstAvailable+1;
	}

	private void BuildLengthTree()
	{
		pTable=new IndexedHeap(8);
		for(int i=0;i < 2;i++)
		{
			for(int j=0;j < 8;j++)
			{
				pTable.Touch(j);
			}
		}
	}

	private void BuildDistanceTree()
	{
		sTable=new IndexedHeap(8);
		for(int i=0;i < 2;i++)
		{
			for(int j=0;j < 8;j++)
			{
				sTable.Touch(j);
			}
		}
	}

	private void BuildLiteralTree()
	{
		oTable32=new IndexedHeap(oDataLength);
		oTable32.Touch(256);
		oTable32.Touch(257);
		for(int i=0;i < 12;i++)
		{
			oTable32.Touch(tClearCommand);
		}
		for(int j=0;j < 6;j++)
		{
			oTable32.Touch(tEoDCommand);
		}
	}

	private void BuildTable()
	{
		wData=new byte[7168];
		int pos=0;
		for(byte high=0;high < 32;high++)
		{
			for(byte low=0;low < 96;low++)
			{
				wData[pos++]=high;
				wData[pos++]=low;
			}
		}
		for(int value=0;value < 256;value++)
		{
			wData[pos++]=(byte)value;
			wData[pos++]=(byte)value;
			wData[pos++]=(byte)value;
			wData[pos++]=(byte)value;
		}
	}
}

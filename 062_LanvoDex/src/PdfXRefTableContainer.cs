/// <summary>
/// PdfXRefTableContainer
/// </summary>
internal class PdfXRefTableContainer
{
	#region constructor
	/// <summary>
	/// PdfXRefTableContainer
	/// </summary>
	public PdfXRefTableContainer(int maximumCharacter)
	{
		// Order matters: CreateCache sets clearMarkup, cidOffset and subLength, which
		// CreateRootTableNode reads. Called later, the root node would be built from zero values.
		this.maximumCharacter = maximumCharacter;
		CreateCache();
		CreateFixedLengthNode();
		CreateOneByteNode();
		CreateRootTableNode() ;
		CreateCidrTable();
	}
	#endregion

	#region fixed length encoding
	/// <summary>
	/// Create fixed length node
	/// </summary>
	private void CreateFixedLengthNode()
	{
		// Built the same way as the node in CreateOneByteNode: capacity 8, then SetNextByte with 0
		// through 7, repeated twice for 16 calls.
		this.fixedLengthNode = new PdfXRefTableNode(8);
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 8; j++)
			{
				fixedLengthNode.SetNextByte(j);
			}
		}
	}

	/// <summary>
	/// Create one byte node
	/// </summary>
	private void CreateOneByteNode()
	{
		this.oneByteNode = new PdfXRefTableNode(8);
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 8; j++)
			{
				oneByteNode.SetNextByte(j);
			}
		}
	}
	#endregion

	#region tree encoding
	/// <summary>
	/// Create root table node
	/// </summary>
	private void CreateRootTableNode()
	{
		// Sized subLength, which is clearMarkup + 3. It is fed 256, 257, then clearMarkup twelve
		// times and cidOffset six times, for 20 calls in all.
		this.rootTableNode = new PdfXRefTableNode(this.subLength);
		rootTableNode.SetNextByte(256);
		rootTableNode.SetNextByte(257);
		for (int i = 0; i < 12; i++)
		{
			rootTableNode.SetNextByte(clearMarkup);
		}
		for (int j = 0; j < 6; j++)
		{
			rootTableNode.SetNextByte(cidOffset);
		}
	}
	#endregion

	#region CIDR encoding
	/// <summary>
	/// Create the cidr table
	/// </summary>
	private void CreateCidrTable()
	{
		// The 7168 bytes are filled exactly. First come 32 × 96 pairs (b, b2) taking 6144 bytes,
		// so index 192 starts pair (1, 0). Then each value 0–255 is written four times in the last
		// 1024 bytes, so index 6148 holds 1.
		this.cidrTable = new byte[7168];
		int num = 0;
		byte b = 0;
		for (; b < 32; b++)
		{
			for (byte b2 = 0; b2 < 96; b2++)
			{
				cidrTable[num++] = b;
				cidrTable[num++] = b2;
			}
		}
		for (int i = 0; i < 256; i++)
		{
			cidrTable[num++] = (byte)i;
			cidrTable[num++] = (byte)i;
			cidrTable[num++] = (byte)i;
			cidrTable[num++] = (byte)i;
		}
	}
	#endregion

	#region Create Cache
	/// <summary>
	/// Create cache
	/// </summary>
	private void CreateCache()
	{
		int num = 1;
		// num2 equals 8^num, because the 1L and -1L cancel. The loop picks the smallest num ≥ 1
		// with 8^num ≥ maximumCharacter. For 100 it tries 8, 64, then 512, giving num = 3,
		// clearMarkup 280, cidOffset 281, cidLength 282 and subLength 283.
		long num2 = 1L + (1 << 3 * num) - 1L;
		while (num2 < (long)maximumCharacter)
		{
			num ++;
			num2 = 1L + (1 << 3 * num) - 1L;
		}
		this.clearMarkup = 256 + 8 * num;
		this.cidOffset = this.clearMarkup + 1;
		this.cidLength = this.cidOffset + 1;
		this.subLength = this.cidLength + 1;
	}
	#endregion

	#region public properties
	/// <summary>
	/// FixedCodes
	/// </summary>
	public byte[] FixedCodes
	{
		get
		{
			return this.cidrTable;
		}
	}

	/// <summary>
	/// FixedLiterals
	/// </summary>
	public PdfXRefTableNode FixedLiterals
	{
		get
		{
			return this.fixedLengthNode;
		}
	}

	/// <summary>
	/// FixedDistances
	/// </summary>
	public PdfXRefTableNode FixedDistances
	{
		get
		{
			return this.oneByteNode;
		}
	}

	/// <summary>
	/// LiteralLengths
	/// </summary>
	public PdfXRefTableNode LiteralLengths
	{
		get
		{
			return this.rootTableNode;
		}
	}

	/// <summary>
	/// LengthStart
	/// </summary>
	public int LengthStart
	{
		get
		{
			// LengthStart, LengthEnd and ReservedSymbol are consecutive: clearMarkup, clearMarkup
			// + 1 and clearMarkup + 2.
			return this.clearMarkup;
		}
	}

	/// <summary>
	/// LengthEnd
	/// </summary>
	public int LengthEnd
	{
		get
		{
			return this.cidOffset;
		}
	}

	/// <summary>
	/// ReservedSymbol
	/// </summary>
	public int ReservedSymbol
	{
		get
		{
			return this.cidLength;
		}
	}
	#endregion

	private const short basicCharLength = 3;

	private const short maximumAddedChar = 3;

	private const long startCharCount = 1L;

	private readonly int maximumCharacter;

	private PdfXRefTableNode fixedLengthNode;

	private int clearMarkup;

	private int cidOffset;

	private int cidLength;

	private PdfXRefTableNode oneByteNode;

	private byte[] cidrTable;

	private PdfXRefTableNode rootTableNode;

	private int subLength;
}

/*
 * Compresses the byte range of each Write call with variable-width LZW and packs the codes into
 * the output stream, most significant bit first. Write resets the bit state and the code table,
 * then Compress walks the input. FindEntry looks up prefix/byte pairs in an open-addressed hash
 * table, and WriteCode and WriteBit emit the codes. Each call gives a complete stream that opens
 * with a clear code and closes with the end-of-data code and a padded last byte.
 */
using System.IO;

internal class LzwEncoder : CompressionStream
{
	#region Constants
	private const int TableSize = 5021;
	private const int ClearCode = 256;
	private const int EndOfData = 257;
	private const int Unused = -1;
	private const int MaxCodeLength = 12;
	#endregion

	#region Variables

	private MemoryStream input;
	private LzwEntry[] table;
	private int bitBuffer;
	private byte bitMask;
	private int codeLength;
	#endregion

	#region Constructors

	public LzwEncoder(Stream A_0) : base(A_0)
	{
		this.outputStream = A_0;
		this.table = new LzwEntry[TableSize];
	}
	#endregion

	#region Methods
	public override void Write(byte[] A_0, int A_1, int A_2)
	{
		this.input = new MemoryStream(A_0, A_1, A_2);
		this.InitializeContext();
		this.ClearTable();
		this.Compress();
	}

	//initiate coding context
	private void InitializeContext()
	{
		this.bitBuffer = 0;
		this.bitMask = 128;
		this.codeLength = 9;
	}

	private void ClearTable()
	{
		int i;
		for(i = 0; i < this.table.Length; i++)
		{
			this.table[i].Code = Unused;
		}
	}

	//write remaining bits and flush the output
	private void FlushBits()
	{
		// Writes a partly filled last byte; its unused low bits stay zero.
		if(this.bitMask != 128)
		{
			this.outputStream.WriteByte((byte)this.bitBuffer);
		}
	}

	//Main output-bit function
	private void WriteBit(bool A_0)
	{
		if(A_0)
		{
			this.bitBuffer |= this.bitMask;
		}

		if((this.bitMask >>= 1) == 0)
		{
			this.outputStream.WriteByte((byte)this.bitBuffer);
			this.bitBuffer = 0;
			this.bitMask = 128;
		}
	}

	//Output the last nBits in value
	private void WriteCode(int A_0)
	{
		int mask;
		// Additive binds tighter than shift, so a 9-bit width starts the mask at 256.
		for(mask = 1 << this.codeLength - 1;mask != 0;mask >>= 1)
		{
			this.WriteBit((mask & A_0)!=0);
		}
	}

	//write the compressed data
	private void Compress()
	{
		int i, temp, next;
		int code;

		//Main encoding loop
		code = 258;

		temp = this.input.ReadByte();

		if(temp == -1)
		{
			temp = EndOfData;
		}

		this.WriteCode(ClearCode);

		while((next = this.input.ReadByte()) != -1)
		{
			i = this.FindEntry(temp, next);

			// The width grows when the next free code reaches 2^width, for example at 512 with 9
			// bits. At 12 bits the table is reset and a clear code is emitted instead.
			if(code == 1 << this.codeLength)
			{
				if(this.codeLength >= MaxCodeLength)
				{
					code = 258;

					this.ClearTable();

					this.WriteCode(ClearCode);
					this.codeLength = 9;
				}
				else
				{
					this.codeLength++;
				}
			}

			if(this.table[i].Code == Unused)
			{
				this.table[i].Code = code++;
				this.table[i].Prefix = temp;
				this.table[i].Suffix = (byte)next;

				this.WriteCode(temp);

				temp = next;
			}
			else
			{
				temp = this.table[i].Code;
			}

		}

		this.WriteCode(temp);
		this.WriteCode(EndOfData);

		this.FlushBits();
	}

	//returns position of the entry
	//this function is doing hash search
	private int FindEntry(int A_0, int A_1)
	{
		int i;
		int temp;

		// The hash is (next << (width-8)) ^ prefix. With 9 bits, next 65 and prefix 300 give
		// 130^300 = 430, and the probe step is 5021-430 = 4591.
		i = A_1 << this.codeLength - 8 ^ A_0;
		temp = 1;

		if(i != 0)
		{
			temp = TableSize - i;
		}

		do
		{

			// Probing always stops. At most codes 258 through 4095, which is 3838 entries, are
			// filled before a reset, so the 5021 slots keep at least one free.
			if(this.table[i].Code == Unused)
			{
				return i;
			}

			if(this.table[i].Prefix == A_0 &&
				this.table[i].Suffix == (byte)A_1)
			{
				return i;
			}

			i -= temp;

			if(i < 0) 
			{
				i += TableSize;
			}
		}
		while(true);		
	}
	#endregion
}

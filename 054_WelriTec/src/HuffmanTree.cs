using System;
#if !NETCOREAPP3_1_OR_GREATER

#endif

internal class HuffmanTree
{
	private static int	maxBits = 15;

	private short[]		tree;
	private static HuffmanTree	fixedLiterals;
	private static HuffmanTree	fixedDistances;

	static HuffmanTree()
	{
		try
		{
			byte[] bits = new byte[288];
			int i = 0;
			while( i < 144 )
				bits[i++] = 8;
			while( i < 256 )
				bits[i++] = 9;
			while( i < 280 )
				bits[i++] = 7;
			while( i < 288 )
				bits[i++] = 8;
			fixedLiterals = new HuffmanTree( bits );

			bits = new byte[32];
			i = 0;
			while( i < 32 )
				bits[i++] = 5;
			fixedDistances = new HuffmanTree( bits );
		}
		catch(System.Exception ex)
		{
			throw new System.Exception(ex.Message,ex);
		}
	}
	#region Costructors
	public HuffmanTree( byte[] codes)
	{
		this.Build(codes);
	}
	#endregion

	#region Inner operations
	/// <summary>
	/// Computes length frequences, the first code of each length and the table size.
	/// </summary>
	private int Build( int[] counts, int[] limits, byte[] codes, out int tableSize )
	{
		int code = 0;
		tableSize = 1<<9;

		#region Compute length frequences
		for( int i = 0; i < codes.Length; ++i )
		{
			int length = codes[i];
			if( length > 0 )
			{
				++counts[length];
			}
		}
		#endregion

		#region Find out first code for each length and table size
		for( int i = 1; i <= maxBits; ++i )
		{
			limits[i] = code;
			code += counts[i] << (16-i);
			if( i >= 10 )
			{
				int first = limits[i] & 0x1ff80;
				int last = code & 0x1ff80;
				tableSize += (last - first) >> (16-i);
			}
		}
		#endregion

		return code;
	}

	private short [] Build( int[] counts, int[] limits, byte[] codes, int code, int tableSize )
	{
		short[] table = new short[tableSize];

		int start = 1<<9;
		int step = 1<<7;

		for( int len = maxBits; len >= 10; --len )
		{
			int last = code & 0x1ff80;
			code -= counts[len] << (16 - len);
			int first = code & 0x1ff80;

			for( int i = first; i < last; i += step )
			{
				table[BitReverser.ReverseBits16(i)] = (short)((-start) << 4 | len);
				start += 1 << (len - 9);
			}
		}

		for( int symbol = 0; symbol < codes.Length; ++symbol )
		{
			int len = codes[symbol];
			if( len == 0 )
				continue;

			code = limits[len];
			int reversed = BitReverser.ReverseBits16(code);

			if( len <= 9 )
			{
				do
				{
					table[reversed] = (short)(symbol << 4 | len);
					reversed += 1 << len;
				}
				while( reversed < 1<<9 );
			}
			else
			{
				int subTable = table[reversed & 0x1ff];
				int subTableEnd = 1 << (subTable & 0xf);
				subTable = -(subTable >> 4);
				do
				{
					table[subTable | (reversed >> 9)] = (short)(symbol << 4 | len);
					reversed += 1 << len;
				}
				while( reversed < subTableEnd );
			}

			limits[len] = code + (1 << (16 - len));
		}

		return table;
	}


	private void Build( byte[] codes )
	{
		int[] counts = new int[maxBits+1];
		int[] limits = new int[maxBits+1];

		int tableSize;

		int code = this.Build( counts, limits, codes, out tableSize );

		this.tree = this.Build( counts, limits, codes, code, tableSize );
	}
	#endregion

	#region Public Methods

	/// <summary>
	/// Read the next encoded symbole from input stream.
	/// </summary>
	/// <returns>Next decoded symbole.</returns>
	public int Decode(DeflateCompressor input)
	{
		int lookahead, symbol;

		if( (lookahead = input.afkz(9) ) >= 0 )
		{
			symbol = this.tree[lookahead];
			if( symbol >= 0 )
			{
				input.afkx( symbol & 0xf );
				return symbol >> 4;
			}

			int subTable = -( symbol >> 4 );
			int length = symbol & 0xf;

			if( (lookahead = input.afkz(length)) >= 0 )
			{
				symbol = this.tree[subTable | ( lookahead >> 9 )];
				input.afkx( symbol & 0xf );
				return symbol >> 4;
			}

			int available = input.afku();
			lookahead = input.afkz(available);
			symbol = this.tree[subTable | ( lookahead >> 9 )];

			if( ( symbol & 0xf ) > available )
				return -1;

			input.afkx( symbol & 0xf );
			return symbol >> 4;
		}

		int bits = input.afku();
		lookahead = input.afkz(bits);
		symbol = this.tree[lookahead];

		if( symbol < 0 || ( symbol & 0xf ) > bits )
			return -1;

		input.afkx( symbol & 0xf );
		return symbol >> 4;
	}
	#endregion

	#region Properties
	public static HuffmanTree FixedLiterals
	{
		get
		{
			return fixedLiterals;
		}
	}
	public static HuffmanTree FixedDistances
	{
		get
		{
			return fixedDistances;
		}
	}
	#endregion
}

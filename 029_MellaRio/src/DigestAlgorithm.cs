internal class DigestAlgorithm
{
	private DigestAlgorithm()
	{
	}

	#region methods

	public static HashContext CreateContext(DataSource source)
	{
		// Stays null for any source other than Default, so callers must check the result before
		// passing it on.
		HashContext context = null;
		if (source == DataSource.Default)
			context = CreateNewContext();
		return context;
	}

	public static HashStatus ProcessBlocks(HashContext context, byte[] data, uint offset, uint length)
	{
		if (context == null || data == null)
			return HashStatus.InvalidArgument;
		if (context.afon.afod != DataSource.Default)
			return HashStatus.UnsupportedSource;
		// Zero length returns before the counters or the buffer are touched.
		if (length == 0u)
			return HashStatus.Success;

		DigestState state = context.afoo;
		// The count is kept in bits across two words, afol low and afom high; shifting by 3
		// multiplies by 8, and a sum smaller than the old low word means it wrapped, e.g. afol
		// 0xFFFFFFF8 plus 8 bits gives 0, so one is carried into afom.
		uint bitCount = state.afol + (length << 3);
		if (bitCount < state.afol)
			state.afom++; /* carry from low to high */
		// Adds the bits of length*8 that the shift above dropped, e.g. length 0x20000000 shifts to
		// 0 in the low word and adds 1 here.
		state.afom += length >> 29;
		state.afol = bitCount;

		// A nonzero afof means an earlier call left a block partly filled, and it must be
		// completed before any new block starts.
		if (state.afof != 0u)
		{
			uint bufferOffset = state.afof;
			uint freeSpace = 64u - state.afof;
			// Input that cannot fill the block is only appended, e.g. afof 60 with length 3 leaves
			// afof at 63 and runs no Transform.
			if (length < freeSpace)
			{
				MemoryCopier.aiie(state.afog, bufferOffset, data, offset, length);
				state.afof += length;
				return HashStatus.Success;
			}

			// Otherwise the gap is filled first, e.g. afof 60 with length 10 copies 4 bytes,
			// transforms, and leaves 6 bytes for the code below.
			MemoryCopier.aiie(state.afog, bufferOffset, data, offset, freeSpace);
			offset += freeSpace;
			length -= freeSpace;
			Transform(state);
			state.afof = 0u;
		}

		// Whole 64-byte blocks are copied to the start of the buffer and compressed one at a time.
		while (length >= 64u)
		{
			MemoryCopier.aiie(state.afog, 0u, data, offset, 64u);
			offset += 64u;
			length -= 64u;
			Transform(state);
		}

		// Fewer than 64 bytes remain; they wait for the next call, and afof records how many there
		// are.
		MemoryCopier.aiie(state.afog, 0u, data, offset, length);
		state.afof = length;
		return HashStatus.Success;
	}

	public static HashStatus ProcessFinal(HashContext context, byte[] output, uint outputLength)
	{
		uint offset = 0u;
		if (context == null || output == null)
			return HashStatus.InvalidArgument;
		if (context.afon.afod != DataSource.Default)
			return HashStatus.UnsupportedSource;
		// afoe is the digest size, 16 bytes as set in CreateNewContext; a shorter output buffer is
		// refused before any byte is written.
		if (context.afon.afoe > outputLength)
			return HashStatus.BufferTooSmall;

		DigestState state = context.afoo;
		// The four chaining words are written in this order, each low byte first, filling 16
		// bytes.
		WriteWord(state.afoh, output, ref offset);
		WriteWord(state.afoi, output, ref offset);
		WriteWord(state.afoj, output, ref offset);
		WriteWord(state.afok, output, ref offset);
		// InitState resets only the chaining words; the bit count and buffered bytes in the state
		// keep their values.
		InitState(state);
		return HashStatus.Success;
	}

	private static HashContext CreateNewContext()
	{
		HashContext context = new HashContext();
		context.afon.afod = DataSource.Default;
		context.afon.afoe = 16u;
		InitState(context.afoo);
		return context;
	}

	/// <summary>
	/// Loads the four starting chaining words, which Transform then adds to block by block.
	/// </summary>
	private static void InitState(DigestState state)
	{
		state.afoh = 0x67452301;
		state.afoi = 0xefcdab89;
		state.afoj = 0x98badcfe;
		state.afok = 0x10325476;
	}

	/// <summary>
	/// Takes c's bit where b is 1 and d's bit where b is 0.
	/// </summary>
	private static uint GenerateF(uint b, uint c, uint d)
	{
		return (((b) & (c)) | ((~b) & (d)));
	}

	/// <summary>
	/// Takes b's bit where d is 1 and c's bit where d is 0.
	/// </summary>
	private static uint GenerateG(uint b, uint c, uint d)
	{
		return (((b) & (d)) | ((c) & (~d)));
	}

	private static uint GenerateH(uint b, uint c, uint d)
	{
		return ((b) ^ (c) ^ (d));
	}

	private static uint GenerateI(uint b, uint c, uint d)
	{
		return ((c) ^ ((b) | (~d)));
	}

	/// <summary>
	/// Callers pass shift amounts from 4 to 23, so neither shift reaches 32.
	/// </summary>
	private static uint RotateLeft(uint x, int n)
	{
		return (((x) << (n)) | ((x) >> (32-(n))));
	}

	/// <summary>
	/// One step: a becomes b + rotl(a + F(b,c,d) + x + ac, s), with uint sums wrapping modulo 2^32;
	/// only a changes, and the GG, HH and II steps differ only in their mixing function.
	/// </summary>
	private static void GenerateFF(ref uint a, ref uint b, ref uint c, ref uint d, uint x, int s, uint ac)
	{
		a = a + GenerateF(b, c, d) + x + ac;
		a = RotateLeft(a, s);
		a += b;
	}

	private static void GenerateGG(ref uint a, ref uint b, ref uint c, ref uint d, uint x, int s, uint ac)
	{
		a = a + GenerateG(b, c, d) + x + ac;
		a = RotateLeft(a, s);
		a += b;
	}

	private static void GenerateHH(ref uint a, ref uint b, ref uint c, ref uint d, uint x, int s, uint ac)
	{
		a = a + GenerateH(b, c, d) + x + ac;
		a = RotateLeft(a, s);
		a += b;
	}

	private static void GenerateII(ref uint a, ref uint b, ref uint c, ref uint d, uint x, int s, uint ac)
	{
		a = a + GenerateI(b, c, d) + x + ac;
		a = RotateLeft(a, s);
		a += b;
	}

	/// <summary>
	/// Compresses the sixteen words in afog into the chaining words, so the block must be
	/// completely filled before the call.
	/// </summary>
	private static void Transform(DigestState state)
	{
		uint a = state.afoh;
		uint b = state.afoi;
		uint c = state.afoj;
		uint d = state.afok;
		uint[] x = state.afog;

		// Each step passes the registers in rotated order, so four lines in a row update a, d, c
		// and b in turn.
		GenerateFF (ref a, ref b, ref c, ref d, x[ 0], 7, 0xd76aa478);
		GenerateFF (ref d, ref a, ref b, ref c, x[ 1], 12, 0xe8c7b756);
		GenerateFF (ref c, ref d, ref a, ref b, x[ 2], 17, 0x242070db);
		GenerateFF (ref b, ref c, ref d, ref a, x[ 3], 22, 0xc1bdceee);
		GenerateFF (ref a, ref b, ref c, ref d, x[ 4], 7, 0xf57c0faf);
		GenerateFF (ref d, ref a, ref b, ref c, x[ 5], 12, 0x4787c62a);
		GenerateFF (ref c, ref d, ref a, ref b, x[ 6], 17, 0xa8304613);
		GenerateFF (ref b, ref c, ref d, ref a, x[ 7], 22, 0xfd469501);
		GenerateFF (ref a, ref b, ref c, ref d, x[ 8], 7, 0x698098d8);
		GenerateFF (ref d, ref a, ref b, ref c, x[ 9], 12, 0x8b44f7af);
		GenerateFF (ref c, ref d, ref a, ref b, x[10], 17, 0xffff5bb1);
		GenerateFF (ref b, ref c, ref d, ref a, x[11], 22, 0x895cd7be);
		GenerateFF (ref a, ref b, ref c, ref d, x[12], 7, 0x6b901122);
		GenerateFF (ref d, ref a, ref b, ref c, x[13], 12, 0xfd987193);
		GenerateFF (ref c, ref d, ref a, ref b, x[14], 17, 0xa679438e);
		GenerateFF (ref b, ref c, ref d, ref a, x[15], 22, 0x49b40821);

		// Round two reads the words starting at 1 and stepping by 5 modulo 16.
		GenerateGG (ref a, ref b, ref c, ref d, x[ 1], 5, 0xf61e2562);
		GenerateGG (ref d, ref a, ref b, ref c, x[ 6], 9, 0xc040b340);
		GenerateGG (ref c, ref d, ref a, ref b, x[11], 14, 0x265e5a51);
		GenerateGG (ref b, ref c, ref d, ref a, x[ 0], 20, 0xe9b6c7aa);
		GenerateGG (ref a, ref b, ref c, ref d, x[ 5], 5, 0xd62f105d);
		GenerateGG (ref d, ref a, ref b, ref c, x[10], 9, 0x2441453);
		GenerateGG (ref c, ref d, ref a, ref b, x[15], 14, 0xd8a1e681);
		GenerateGG (ref b, ref c, ref d, ref a, x[ 4], 20, 0xe7d3fbc8);
		GenerateGG (ref a, ref b, ref c, ref d, x[ 9], 5, 0x21e1cde6);
		GenerateGG (ref d, ref a, ref b, ref c, x[14], 9, 0xc33707d6);
		GenerateGG (ref c, ref d, ref a, ref b, x[ 3], 14, 0xf4d50d87);
		GenerateGG (ref b, ref c, ref d, ref a, x[ 8], 20, 0x455a14ed);
		GenerateGG (ref a, ref b, ref c, ref d, x[13], 5, 0xa9e3e905);
		GenerateGG (ref d, ref a, ref b, ref c, x[ 2], 9, 0xfcefa3f8);
		GenerateGG (ref c, ref d, ref a, ref b, x[ 7], 14, 0x676f02d9);
		GenerateGG (ref b, ref c, ref d, ref a, x[12], 20, 0x8d2a4c8a);

		// Round three starts at word 5 and steps by 3 modulo 16.
		GenerateHH (ref a, ref b, ref c, ref d, x[ 5], 4, 0xfffa3942);
		GenerateHH (ref d, ref a, ref b, ref c, x[ 8], 11, 0x8771f681);
		GenerateHH (ref c, ref d, ref a, ref b, x[11], 16, 0x6d9d6122);
		GenerateHH (ref b, ref c, ref d, ref a, x[14], 23, 0xfde5380c);
		GenerateHH (ref a, ref b, ref c, ref d, x[ 1], 4, 0xa4beea44);
		GenerateHH (ref d, ref a, ref b, ref c, x[ 4], 11, 0x4bdecfa9);
		GenerateHH (ref c, ref d, ref a, ref b, x[ 7], 16, 0xf6bb4b60);
		GenerateHH (ref b, ref c, ref d, ref a, x[10], 23, 0xbebfbc70);
		GenerateHH (ref a, ref b, ref c, ref d, x[13], 4, 0x289b7ec6);
		GenerateHH (ref d, ref a, ref b, ref c, x[ 0], 11, 0xeaa127fa);
		GenerateHH (ref c, ref d, ref a, ref b, x[ 3], 16, 0xd4ef3085);
		GenerateHH (ref b, ref c, ref d, ref a, x[ 6], 23, 0x4881d05);
		GenerateHH (ref a, ref b, ref c, ref d, x[ 9], 4, 0xd9d4d039);
		GenerateHH (ref d, ref a, ref b, ref c, x[12], 11, 0xe6db99e5);
		GenerateHH (ref c, ref d, ref a, ref b, x[15], 16, 0x1fa27cf8);
		GenerateHH (ref b, ref c, ref d, ref a, x[ 2], 23, 0xc4ac5665);

		// Round four starts at word 0 and steps by 7 modulo 16.
		GenerateII (ref a, ref b, ref c, ref d, x[ 0], 6, 0xf4292244);
		GenerateII (ref d, ref a, ref b, ref c, x[ 7], 10, 0x432aff97);
		GenerateII (ref c, ref d, ref a, ref b, x[14], 15, 0xab9423a7);
		GenerateII (ref b, ref c, ref d, ref a, x[ 5], 21, 0xfc93a039);
		GenerateII (ref a, ref b, ref c, ref d, x[12], 6, 0x655b59c3);
		GenerateII (ref d, ref a, ref b, ref c, x[ 3], 10, 0x8f0ccc92);
		GenerateII (ref c, ref d, ref a, ref b, x[10], 15, 0xffeff47d);
		GenerateII (ref b, ref c, ref d, ref a, x[ 1], 21, 0x85845dd1);
		GenerateII (ref a, ref b, ref c, ref d, x[ 8], 6, 0x6fa87e4f);
		GenerateII (ref d, ref a, ref b, ref c, x[15], 10, 0xfe2ce6e0);
		GenerateII (ref c, ref d, ref a, ref b, x[ 6], 15, 0xa3014314);
		GenerateII (ref b, ref c, ref d, ref a, x[13], 21, 0x4e0811a1);
		GenerateII (ref a, ref b, ref c, ref d, x[ 4], 6, 0xf7537e82);
		GenerateII (ref d, ref a, ref b, ref c, x[11], 10, 0xbd3af235);
		GenerateII (ref c, ref d, ref a, ref b, x[ 2], 15, 0x2ad7d2bb);
		GenerateII (ref b, ref c, ref d, ref a, x[ 9], 21, 0xeb86d391);

		// The block's result is added to the chaining words rather than stored over them, so each
		// block depends on all earlier ones.
		state.afoh += a;
		state.afoi += b;
		state.afoj += c;
		state.afok += d;
	}

	/// <summary>
	/// Writes value low byte first and advances offset by 4, e.g. 0x67452301 becomes 01 23 45 67.
	/// </summary>
	private static void WriteWord(uint value, byte[] output, ref uint offset)
	{
		output[offset++] = (byte)(value & 0xFF);
		output[offset++] = (byte)((value >> 8 )  & 0xFF);
		output[offset++] = (byte)((value >> 16 ) & 0xFF);
		output[offset++] = (byte)((value >> 24 ) & 0xFF);
	}

	#endregion
}

/*
 * Computes an MD5 digest incrementally. HashCore can be called repeatedly: it buffers bytes into
 * 64-byte blocks, packs each full block into sixteen little-endian words and passes them to
 * Transform, which mixes them into the four-word state. CompleteHash then pads the message,
 * appends its bit length and calls EncodeDigest, which writes the state low byte first into the
 * 16-byte digest. Nothing resets the instance, so each digest needs a fresh object, and the
 * accessors return the live arrays rather than copies.
 */
using System;

[CLSCompliant(false)]
internal class Md5Hasher
{
	/// <summary>
	/// Holds the message length in bits as a 64-bit count: element 0 has the low 32 bits and
	/// element 1 the high 32.
	/// </summary>
	private uint[] bitCount = new uint[2]
	{
		0u,
		0u
	};

	/// <summary>
	/// These are the standard MD5 initial chaining values, and Transform adds into them after every
	/// block.
	/// </summary>
	private uint[] state = new uint[4]
	{
		1732584193u,
		4023233417u,
		2562383102u,
		271733878u
	};

	private byte[] buffer = new byte[64];

	private byte[] digest = new byte[16];

	private static byte[] padding;

	static Md5Hasher()
	{
		byte[] array = new byte[64];
		// The padding is a single 0x80 byte followed by zeros, and at most 64 bytes of it are ever
		// used.
		array[0] = 128;
		padding = array;
	}

	internal uint[] BitCount()
	{
		return bitCount;
	}

	internal uint[] State()
	{
		return state;
	}

	internal byte[] Buffer()
	{
		return buffer;
	}

	internal byte[] Digest()
	{
		return digest;
	}

	internal void HashCore(byte[] data, uint length)
	{
		uint[] block = new uint[16];
		// This is the number of bytes already buffered, the byte count mod 64: after 100 bytes the
		// count is 800 bits, 800 >> 3 = 100, and 100 & 63 = 36.
		int index = (int)bitCount[0] >> 3 & 0x3F;
		// A sum that wraps comes out smaller than the old value, which signals a carry into the
		// high word.
		if (bitCount[0] + (length << 3) < bitCount[0])
		{
			bitCount[1]++;
		}
		bitCount[0] += length << 3;
		// Adds the bits of length << 3 that fall above 32 bits: for length 0x20000000, length << 3
		// wraps to 0 and length >> 29 adds 1 to the high word, which is 2^32 bits.
		bitCount[1] += length >> 29;
		for (uint i = 0u; i < length; i++)
		{
			buffer[index++] = data[i];
			if (index == 0x40)
			{
				for (uint word = 0u, offset = 0u; word < 16; word++, offset += 4u)
				{
					block[word] = ((uint)buffer[offset + 3] << 24) | ((uint)buffer[offset + 2] << 16) | ((uint)buffer[offset + 1] << 8) | buffer[offset];
				}
				Transform(block);
				index = 0;
			}
		}
	}

	internal void CompleteHash()
	{
		uint[] block = new uint[16];
		// The length is captured before padding, because the HashCore call below also advances
		// bitCount.
		block[14] = bitCount[0];
		block[15] = bitCount[1];
		uint index = bitCount[0] >> 3 & 0x3F;
		uint padLength;
		// Pads to 56 bytes mod 64, leaving 8 for the length. Index 36 pads 20 bytes. Index 60 pads
		// 60, so one block closes at 64 and the next reaches 56. Index 56 pads a full 64.
		if (index < 56)
		{
			padLength = 56 - index;
		}
		else
		{
			padLength = 120 - index;
		}
		HashCore(padding, padLength);
		// After padding, the buffer holds exactly 56 bytes of the final block, which fill words 0
		// to 13 beside the two length words.
		for (uint word = 0u, offset = 0u; word < 14; word++, offset += 4u)
		{
			block[word] = ((uint)buffer[offset + 3] << 24) | ((uint)buffer[offset + 2] << 16) | ((uint)buffer[offset + 1] << 8) | buffer[offset];
		}
		Transform(block);
		EncodeDigest();
	}

	internal void EncodeDigest()
	{
		for (uint word = 0u, offset = 0u; word < 4; word++, offset += 4u)
		{
			digest[offset] = (byte)(state[word] & 0xFF);
			digest[offset + 1] = (byte)((state[word] >> 8) & 0xFF);
			digest[offset + 2] = (byte)((state[word] >> 16) & 0xFF);
			digest[offset + 3] = (byte)((state[word] >> 24) & 0xFF);
		}
	}

	private uint F(uint x, uint y, uint z)
	{
		return (x & y) | (~x & z);
	}

	private uint G(uint x, uint y, uint z)
	{
		return (x & z) | (y & ~z);
	}

	private uint H(uint x, uint y, uint z)
	{
		return x ^ y ^ z;
	}

	private uint I(uint x, uint y, uint z)
	{
		return y ^ (x | ~z);
	}

	private uint RotateLeft(uint value, byte bits)
	{
		// The shift counts passed from Transform lie between 4 and 23, so both shifts stay below
		// 32.
		return (value << bits) | (value >> 32 - bits);
	}

	private void FF(ref uint a, uint b, uint c, uint d, uint x, byte s, uint ac)
	{
		a += F(b, c, d) + x + ac;
		a = RotateLeft(a, s);
		a += b;
	}

	private void GG(ref uint a, uint b, uint c, uint d, uint x, byte s, uint ac)
	{
		a += G(b, c, d) + x + ac;
		a = RotateLeft(a, s);
		a += b;
	}

	private void HH(ref uint a, uint b, uint c, uint d, uint x, byte s, uint ac)
	{
		a += H(b, c, d) + x + ac;
		a = RotateLeft(a, s);
		a += b;
	}

	private void II(ref uint a, uint b, uint c, uint d, uint x, byte s, uint ac)
	{
		a += I(b, c, d) + x + ac;
		a = RotateLeft(a, s);
		a += b;
	}

	private void Transform(uint[] x)
	{
		// Runs sixty-four steps in four rounds of sixteen, each round with its own function, word
		// order and shift pattern. The a, b, c, d roles rotate every step, and the results are
		// added back into state.
		uint a = state[0];
		uint b = state[1];
		uint c = state[2];
		uint d = state[3];
		FF(ref a, b, c, d, x[0], 7, 3614090360u);
		FF(ref d, a, b, c, x[1], 12, 3905402710u);
		FF(ref c, d, a, b, x[2], 17, 606105819u);
		FF(ref b, c, d, a, x[3], 22, 3250441966u);
		FF(ref a, b, c, d, x[4], 7, 4118548399u);
		FF(ref d, a, b, c, x[5], 12, 1200080426u);
		FF(ref c, d, a, b, x[6], 17, 2821735955u);
		FF(ref b, c, d, a, x[7], 22, 4249261313u);
		FF(ref a, b, c, d, x[8], 7, 1770035416u);
		FF(ref d, a, b, c, x[9], 12, 2336552879u);
		FF(ref c, d, a, b, x[10], 17, 4294925233u);
		FF(ref b, c, d, a, x[11], 22, 2304563134u);
		FF(ref a, b, c, d, x[12], 7, 1804603682u);
		FF(ref d, a, b, c, x[13], 12, 4254626195u);
		FF(ref c, d, a, b, x[14], 17, 2792965006u);
		FF(ref b, c, d, a, x[15], 22, 1236535329u);
		GG(ref a, b, c, d, x[1], 5, 4129170786u);
		GG(ref d, a, b, c, x[6], 9, 3225465664u);
		GG(ref c, d, a, b, x[11], 14, 643717713u);
		GG(ref b, c, d, a, x[0], 20, 3921069994u);
		GG(ref a, b, c, d, x[5], 5, 3593408605u);
		GG(ref d, a, b, c, x[10], 9, 38016083u);
		GG(ref c, d, a, b, x[15], 14, 3634488961u);
		GG(ref b, c, d, a, x[4], 20, 3889429448u);
		GG(ref a, b, c, d, x[9], 5, 568446438u);
		GG(ref d, a, b, c, x[14], 9, 3275163606u);
		GG(ref c, d, a, b, x[3], 14, 4107603335u);
		GG(ref b, c, d, a, x[8], 20, 1163531501u);
		GG(ref a, b, c, d, x[13], 5, 2850285829u);
		GG(ref d, a, b, c, x[2], 9, 4243563512u);
		GG(ref c, d, a, b, x[7], 14, 1735328473u);
		GG(ref b, c, d, a, x[12], 20, 2368359562u);
		HH(ref a, b, c, d, x[5], 4, 4294588738u);
		HH(ref d, a, b, c, x[8], 11, 2272392833u);
		HH(ref c, d, a, b, x[11], 16, 1839030562u);
		HH(ref b, c, d, a, x[14], 23, 4259657740u);
		HH(ref a, b, c, d, x[1], 4, 2763975236u);
		HH(ref d, a, b, c, x[4], 11, 1272893353u);
		HH(ref c, d, a, b, x[7], 16, 4139469664u);
		HH(ref b, c, d, a, x[10], 23, 3200236656u);
		HH(ref a, b, c, d, x[13], 4, 681279174u);
		HH(ref d, a, b, c, x[0], 11, 3936430074u);
		HH(ref c, d, a, b, x[3], 16, 3572445317u);
		HH(ref b, c, d, a, x[6], 23, 76029189u);
		HH(ref a, b, c, d, x[9], 4, 3654602809u);
		HH(ref d, a, b, c, x[12], 11, 3873151461u);
		HH(ref c, d, a, b, x[15], 16, 530742520u);
		HH(ref b, c, d, a, x[2], 23, 3299628645u);
		II(ref a, b, c, d, x[0], 6, 4096336452u);
		II(ref d, a, b, c, x[7], 10, 1126891415u);
		II(ref c, d, a, b, x[14], 15, 2878612391u);
		II(ref b, c, d, a, x[5], 21, 4237533241u);
		II(ref a, b, c, d, x[12], 6, 1700485571u);
		II(ref d, a, b, c, x[3], 10, 2399980690u);
		II(ref c, d, a, b, x[10], 15, 4293915773u);
		II(ref b, c, d, a, x[1], 21, 2240044497u);
		II(ref a, b, c, d, x[8], 6, 1873313359u);
		II(ref d, a, b, c, x[15], 10, 4264355552u);
		II(ref c, d, a, b, x[6], 15, 2734768916u);
		II(ref b, c, d, a, x[13], 21, 1309151649u);
		II(ref a, b, c, d, x[4], 6, 4149444226u);
		II(ref d, a, b, c, x[11], 10, 3174756917u);
		II(ref c, d, a, b, x[2], 15, 718787259u);
		II(ref b, c, d, a, x[9], 21, 3951481745u);
		state[0] += a;
		state[1] += b;
		state[2] += c;
		state[3] += d;
	}
}

/*
 * Computes a SHA-512 digest as a HashAlgorithm. HashCore streams the input, running ProcessBlock
 * on every full 128-byte block and keeping any leftover bytes in buffer. HashFinal hands that
 * leftover to ProcessFinalBlock, which adds padding and the length field, then turns the eight
 * chaining words into 64 big-endian bytes. ProcessBlock expands each block into 80 words and folds
 * 80 rounds into m_hash, the state all these steps share. Initialize must run before a new message
 * is hashed; the constructor calls it.
 */
using System;
using System.Collections.Generic;

internal class Sha512Hasher : System.Security.Cryptography.HashAlgorithm {
		/// <summary>
		/// Input is consumed in 128-byte blocks, and the final block keeps its last 16 bytes for
		/// the bit length, hence the 112 in ProcessFinalBlock.
		/// </summary>
		const int BLOCK_SIZE = 128;
		byte[] buffer;
		int bufferSize;
		/// <summary>
		/// Counts only bytes already passed to ProcessBlock as full blocks; bytes still waiting in
		/// buffer are tracked by bufferSize, and ProcessFinalBlock adds the two.
		/// </summary>
		ulong byteCount;
		/// <summary>
		/// The 80 per-round constants, indexed by round number in ProcessBlock.
		/// </summary>
		static ulong[] K = {
			0x428a2f98d728ae22, 0x7137449123ef65cd, 0xb5c0fbcfec4d3b2f, 0xe9b5dba58189dbbc, 
			0x3956c25bf348b538, 0x59f111f1b605d019, 0x923f82a4af194f9b, 0xab1c5ed5da6d8118,
			0xd807aa98a3030242, 0x12835b0145706fbe, 0x243185be4ee4b28c, 0x550c7dc3d5ffb4e2, 
			0x72be5d74f27b896f, 0x80deb1fe3b1696b1, 0x9bdc06a725c71235, 0xc19bf174cf692694,
			0xe49b69c19ef14ad2, 0xefbe4786384f25e3, 0x0fc19dc68b8cd5b5, 0x240ca1cc77ac9c65, 
			0x2de92c6f592b0275, 0x4a7484aa6ea6e483, 0x5cb0a9dcbd41fbd4, 0x76f988da831153b5,
			0x983e5152ee66dfab, 0xa831c66d2db43210, 0xb00327c898fb213f, 0xbf597fc7beef0ee4, 
			0xc6e00bf33da88fc2, 0xd5a79147930aa725, 0x06ca6351e003826f, 0x142929670a0e6e70,
			0x27b70a8546d22ffc, 0x2e1b21385c26c926, 0x4d2c6dfc5ac42aed, 0x53380d139d95b3df, 
			0x650a73548baf63de, 0x766a0abb3c77b2a8, 0x81c2c92e47edaee6, 0x92722c851482353b,
			0xa2bfe8a14cf10364, 0xa81a664bbc423001, 0xc24b8b70d0f89791, 0xc76c51a30654be30, 
			0xd192e819d6ef5218, 0xd69906245565a910, 0xf40e35855771202a, 0x106aa07032bbd1b8,
			0x19a4c116b8d2d0c8, 0x1e376c085141ab53, 0x2748774cdf8eeb99, 0x34b0bcb5e19b48a8, 
			0x391c0cb3c5c95a63, 0x4ed8aa4ae3418acb, 0x5b9cca4f7763e373, 0x682e6ff3d6b2b8a3,
			0x748f82ee5defb2fc, 0x78a5636f43172f60, 0x84c87814a1f0ab72, 0x8cc702081a6439ec, 
			0x90befffa23631e28, 0xa4506cebde82bde9, 0xbef9a3f7b2c67915, 0xc67178f2e372532b,
			0xca273eceea26619c, 0xd186b8c721c0c207, 0xeada7dd6cde0eb1e, 0xf57d4f7fee6ed178, 
			0x06f067aa72176fba, 0x0a637dc5a2c898a6, 0x113f9804bef90dae, 0x1b710b35131c471b,
			0x28db77f523047d84, 0x32caab7b40c72493, 0x3c9ebe0a15c9bebc, 0x431d67c49c100d4c, 
			0x4cc5d4becb3e42b6, 0x597f299cfc657e2a, 0x5fcb6fab3ad6faec, 0x6c44198c4a475817 };

		/// <summary>
		/// Resets the chaining words, the counters and the pending buffer so the instance can start
		/// a new message.
		/// </summary>
		public override void Initialize() {
			m_hash = new ulong[8] {
		0x6A09E667F3BCC908, 0xBB67AE8584CAA73B, 
		0x3C6EF372FE94F82B, 0xA54FF53A5F1D36F1, 
		0x510E527FADE682D1, 0x9B05688C2B3E6C1F, 
		0x1F83D9ABFB41BD6B, 0x5BE0CD19137E2179,
	};
			byteCount = 0;
			bufferSize = 0;
			buffer = new byte[BLOCK_SIZE];
		}
		/// <summary>
		/// First tops up a partly filled buffer: with bufferSize 100 and cbSize 50, 28 bytes
		/// complete the buffer, which is processed, and the loop below sees the other 22. If the
		/// input cannot fill the buffer, it is appended and the method returns.
		/// </summary>
		protected override void HashCore (byte[] rgb, int ibStart, int cbSize) {
			int i;
			if (bufferSize > 0) {
				if (cbSize >= BLOCK_SIZE - bufferSize) {
					i = BLOCK_SIZE - bufferSize;
					Buffer.BlockCopy(rgb, ibStart, buffer, bufferSize, i);
					ProcessBlock(buffer, 0);
					byteCount += BLOCK_SIZE;
					bufferSize = 0;
					ibStart += i;
					cbSize -= i;
				} else {
					Buffer.BlockCopy(rgb, ibStart, buffer, bufferSize, cbSize);
					bufferSize += cbSize;
					return;
				}
			}
			// Full blocks are hashed straight from rgb without copying; cbSize - cbSize % 128
			// rounds down to a whole number of blocks.
			for (i = 0; i < (cbSize - cbSize % BLOCK_SIZE); i += BLOCK_SIZE) {
				ProcessBlock(rgb, ibStart + i);
				byteCount += BLOCK_SIZE;
			}
			// A tail shorter than one block is saved at the start of buffer for the next call or
			// for HashFinal.
			int remainder = cbSize % BLOCK_SIZE;
			if (remainder != 0) {
				Buffer.BlockCopy(rgb, cbSize - remainder + ibStart, buffer, 0, remainder);
				bufferSize = remainder;
			}
		}
		protected override byte[] HashFinal () {
			return Final(buffer, 0, bufferSize);
		}
		ulong[] m_hash = new ulong[8] {
	0x6A09E667F3BCC908, 0xBB67AE8584CAA73B, 
	0x3C6EF372FE94F82B, 0xA54FF53A5F1D36F1, 
	0x510E527FADE682D1, 0x9B05688C2B3E6C1F, 
	0x1F83D9ABFB41BD6B, 0x5BE0CD19137E2179,
};
		public Sha512Hasher () {
			
			// SHA512 must be 512 bits
			HashSizeValue = 512;

			Initialize();
		}
		void ProcessBlock (byte[] inputBuffer, int inputOffset) {
			ulong a, b, c, d, e, f, g, h, t1, t2;
			ulong[] w = new ulong[80];

	a = m_hash[0];
	b = m_hash[1]; 
	c = m_hash[2];
	d = m_hash[3];
	e = m_hash[4];
	f = m_hash[5];
	g = m_hash[6];
	h = m_hash[7];
	// The block is read as 16 big-endian 64-bit words that fill w[0..15], and the loop below
	// derives w[16..79] from earlier words.
	ulong[] expanded = to64BitArray(inputBuffer, inputOffset, BLOCK_SIZE);
	Array.Copy(expanded, 0, w, 0, expanded.Length);

	int i = 16;
	
	for (; i < 80; i++) {
		w[i] = SSIG1(w[i-2]) + w[i-7] + SSIG0(w[i-15]) + w[i-16];
	}
	for (i = 0; i < 80; i++) {
	        t1 = h + ULSIG1(e) + Ch(e, f, g) + K[i] + w[i];
		t2 = ULSIG0(a) + Maj(a,b,c);
		h = g;
		g = f;
		f = e;
		e = d + t1;
		d = c;
		c = b;
		b = a;
		a = t1 + t2;
	}
	// Adding the round result to the previous state, rather than replacing it, chains this block
	// onto all earlier ones.
	m_hash[0] += a;
	m_hash[1] += b;
	m_hash[2] += c;
	m_hash[3] += d;
	m_hash[4] += e;
	m_hash[5] += f;
	m_hash[6] += g;
	m_hash[7] += h;
		}

		/// <summary>
		/// Each of the eight state words becomes eight big-endian bytes, giving the 64-byte digest.
		/// </summary>
		byte[] Final (byte[] inputBuffer, int inputOffset, int inputLength) {
			ProcessFinalBlock(inputBuffer, inputOffset, inputLength);
			List<byte> buf = new List<byte>();
			foreach (ulong x in m_hash) {
				byte[] b = to8BitArray(new ulong[] {x}, 0, 1);
				buf.AddRange(b);
			}
			return buf.ToArray();
		}

		void ProcessFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount) {
			byte[] buffer;

			// Padding is sized so the data plus a 0x80 byte and zeros ends 16 bytes short of a
			// block boundary. With 120 pending bytes and none before them, 112 - 120 = -8 becomes
			// 120, so length is 120 + 120 + 16 = 256, two blocks; with 0 pending bytes, length is
			// 128.
			int padding = (int)((byteCount + (ulong)inputCount) % BLOCK_SIZE);

			padding = 112 - padding;
			if (padding < 1)
				padding += BLOCK_SIZE;

			// Length of the final, padded buffer
			int length = inputCount + padding + 16;

			buffer = new byte [length];
			Array.Copy(inputBuffer, inputOffset, buffer, 0, inputCount);

			// Padding is at least 1, so this index is in range; the bytes after the 0x80 marker
			// stay zero from allocation, as do the upper 8 bytes of the 16-byte length field.
			buffer[inputCount] = 128;

			// Append the message length in bits at the end of the buffer
			ulong lo = ((ulong)byteCount + (ulong)inputCount) * 8;
			byte[] sizeBuffer = to8BitArray(new ulong[] { lo }, 0, 1);
			Array.Copy(sizeBuffer, 0, buffer, buffer.Length - 8, 8);

			ProcessBlock(buffer, 0);
			// HashFinal passes fewer than 128 bytes, so length is 128 or 256 and at most one extra
			// block is hashed.
			if (buffer.Length == 2 * BLOCK_SIZE)
				ProcessBlock(buffer, BLOCK_SIZE);
		}

		/// <summary>
		/// Packs count bytes from start into count/8 words, most significant byte first, and throws
		/// ArgumentException if the range runs past input or count is not a multiple of 8.
		/// </summary>
		static ulong[] to64BitArray(byte[] input, int start, int count) {
			if (input.Length < start + count) {
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("É回좻眦酷붦袱돆곌떬앀憸嘞", 15));
			}
			if (count % 8 != 0) {
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("É回좻眦酷붦袱돆곌떬앀憸嘞", 15));
			}

			int arrayLength = count/8;

			ulong[] output = new ulong[arrayLength];
			for (int i=start,j=0; j<output.Length; i+=8) { 
				output[j]= ((((ulong)input[i])   & 0xFF) << 56) |
					((((ulong)input[i+1]) & 0xFF) << 48) |
					((((ulong)input[i+2]) & 0xFF) << 40) |
					((((ulong)input[i+3]) & 0xFF) << 32) |
					((((ulong)input[i+4]) & 0xFF) << 24) |
					((((ulong)input[i+5]) & 0xFF) << 16) |
					((((ulong)input[i+6]) & 0xFF) << 8)  |
					(((ulong)input[i+7]) & 0xFF);
				j++;
			}
			return output;
		}
		/// <summary>
		/// Writes each word as eight bytes, most significant first, by storing the byte shifted
		/// down by j*8 at position 7 - j. The 0x0FFFFFFF limit keeps count*8 within int range.
		/// </summary>
		static byte[] to8BitArray(ulong[] input, int start, int count) {
			if (input.Length < start + count) {
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("Á", 17));
			}
			if (count > 0x0FFFFFFF) {
				throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("Á", 17));
			}

			byte[] output = new byte[count*8];
			int k=0;
			for (int i = start; i < start+count; i++) {
				for (int j = 0; j < 8; j++) { 
					output[k*8+(7-j)] = (byte) (input[i] >> (j*8));
				}

				k++;
			}

			return output;
		}

		/// <summary>
		/// Takes each bit from y where x has a 1 and from z where x has a 0.
		/// </summary>
		static ulong Ch (ulong x, ulong y, ulong z) {
			return (x & y) ^ (~x & z);
		}
		
		/// <summary>
		/// Each result bit is the value held by at least two of the three inputs.
		/// </summary>
		static ulong Maj (ulong x, ulong y, ulong z) {
			return (x & y) ^ (x & z) ^ (y & z);
		}

		static ulong ROTR (int n, ulong x) {
			return (x >> n) | (x << (64 - n));
		}
		
		/// <summary>
		/// Rotating left by 63 and by 56 equals rotating right by 1 and by 8.
		/// </summary>
		static ulong SSIG0 (ulong x) {
			return ROTL(63, x) ^ ROTL(56, x) ^ SHR(7, x);
		}
		
		static ulong SSIG1 (ulong x) {
			return ROTR(19, x) ^ ROTR(61, x) ^ SHR(6, x);
		}
		
		//Upper sigma stuff
		static ulong ULSIG0 (ulong x) {
			return ROTR(28, x) ^ ROTR(34, x) ^ ROTR(39, x);
		}
		
		static ulong ULSIG1 (ulong x) {
			return ROTR(14, x) ^ ROTR(18, x) ^ ROTR(41, x);
		}
		
		static ulong SHR (int n, ulong x) {
			return x >> n;
		}

		static ulong ROTL (int n, ulong x) {
			return (x << n) | (x >> (64 - n));
		}
	}

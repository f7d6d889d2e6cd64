/*
 * Computes a 160-bit SHA-1 digest as a HashAlgorithm. HashCore feeds input through a 64-byte
 * buffer and runs ProcessBlock on each full block to update the five chaining words in enabled.
 * HashFinal pads whatever is still buffered, processes one or two last blocks and emits the
 * chaining words big-endian. All calls share the chaining words, the byte count and the buffer, so
 * Initialize must run before the instance is reused.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

internal class Sha1Hash : HashAlgorithm
{
	private const int BlockSize = 64;

	/// <summary>
	/// Chaining words updated in place by every ProcessBlock; Initialize restores these same start
	/// values.
	/// </summary>
	private uint[] enabled = new uint[5] { 1732584193u, 4023233417u, 2562383102u, 271733878u, 3285377520u };

	private byte[] buffer;

	private int bufferLength;

	/// <summary>
	/// Bytes already compressed, always a multiple of 64; the final bit length is derived from it
	/// plus bufferLength.
	/// </summary>
	private long processedLength;

	public override void Initialize()
	{
		enabled = new uint[5] { 1732584193u, 4023233417u, 2562383102u, 271733878u, 3285377520u };
		processedLength = 0L;
		bufferLength = 0;
		buffer = new byte[BlockSize];
	}

	public Sha1Hash()
	{
		base.HashSizeValue = 160;
		Initialize();
	}

	protected override void HashCore(byte[] array, int ibStart, int cbSize)
	{
		int offset;
		if (bufferLength > 0)
		{
			// Input too short to fill the partial block is only appended; strict less-than sends
			// an exact fill on to be processed.
			if (cbSize < 64 - bufferLength)
			{
				Array.Copy(array, ibStart, buffer, bufferLength, cbSize);
				bufferLength += cbSize;
				return;
			}
			offset = 64 - bufferLength;
			Array.Copy(array, ibStart, buffer, bufferLength, offset);
			ProcessBlock(buffer, 0);
			processedLength += 64L;
			bufferLength = 0;
			ibStart += offset;
			cbSize -= offset;
		}
		// Covers whole blocks only; e.g. cbSize 150 processes offsets 0 and 64, leaving 22 bytes
		// for the buffer.
		for (offset = 0; offset < cbSize - cbSize % 64; offset += 64)
		{
			ProcessBlock(array, ibStart + offset);
			processedLength += 64L;
		}
		int remainder = cbSize % 64;
		if (remainder != 0)
		{
			// The leftover tail starts cbSize - remainder bytes past ibStart and becomes the new
			// buffer contents.
			Array.Copy(array, cbSize - remainder + ibStart, buffer, 0, remainder);
			bufferLength = remainder;
		}
	}

	protected override byte[] HashFinal()
	{
		return FinalizeHash(buffer, 0, bufferLength);
	}

	private void ProcessBlock(byte[] data, int offset)
	{
		uint[] words = new uint[80];
		uint a = enabled[0];
		uint b = enabled[1];
		uint c = enabled[2];
		uint d = enabled[3];
		uint e = enabled[4];
		uint[] blockWords = BytesToUInts(data, offset, 64);
		Array.Copy(blockWords, 0, words, 0, blockWords.Length);
		// Expands the 16 big-endian words to 80, each the XOR of four earlier words rotated left
		// by one.
		for (int i = 16; i < 80; i++)
		{
			uint mixed = words[i - 16] ^ words[i - 14] ^ words[i - 8] ^ words[i - 3];
			words[i] = (mixed << 1) | (mixed >> 31);
		}
		for (int i = 0; i < 80; i++)
		{
			uint function;
			uint constant;
			if (i < 20)
			{
				function = d ^ (b & (c ^ d));
				constant = 1518500249u;
			}
			else if (i < 40)
			{
				function = b ^ c ^ d;
				constant = 1859775393u;
			}
			else if (i < 60)
			{
				function = (b & c) | (d & (b | c));
				constant = 2400959708u;
			}
			else
			{
				function = b ^ c ^ d;
				constant = 3395469782u;
			}
			uint temp = ((a << 5) | (a >> 27)) + (function + constant) + e + words[i];
			e = d;
			d = c;
			c = (b << 30) | (b >> 2);
			b = a;
			a = temp;
		}
		// Adding the round result into the chaining words makes each block depend on all earlier
		// ones.
		enabled[0] += a;
		enabled[1] += b;
		enabled[2] += c;
		enabled[3] += d;
		enabled[4] += e;
	}

	private byte[] FinalizeHash(byte[] data, int offset, int length)
	{
		ProcessFinalBlock(data, offset, length);
		List<byte> list = new List<byte>();
		for (int i = 0; i < enabled.Length; i++)
		{
			uint word = enabled[i];
			// Each chaining word becomes four big-endian bytes, giving 20 bytes in total.
			byte[] bytes = UIntsToBytes(new uint[1] { word }, 0, 1);
			list.AddRange(bytes);
		}
		return list.ToArray();
	}

	private void ProcessFinalBlock(byte[] data, int offset, int length)
	{
		// Pads to 56 mod 64 so the 8-byte length ends a block; e.g. 60 buffered bytes give 56 - 60
		// = -4, plus 64 = 60, and 60 + 60 + 8 = 128 bytes.
		int padding = (int)((ulong)(length + processedLength) % 64ul);
		padding = 56 - padding;
		if (padding < 1)
		{
			padding += 64;
		}
		byte[] block = new byte[length + padding + 8];
		Array.Copy(data, offset, block, 0, length);
		// The marker byte always fits because padding is at least 1; the remaining pad bytes stay
		// zero from allocation.
		block[length] = 128;
		ulong bitLength = ((ulong)processedLength + (ulong)length) * 8ul;
		byte[] lengthBytes = ULongsToBytes(new ulong[1] { bitLength }, 0, 1);
		Array.Copy(lengthBytes, 0, block, block.Length - 8, 8);
		ProcessBlock(block, 0);
		// A second block exists only when the padding pushed the array to 128 bytes.
		if (block.Length == 128)
		{
			ProcessBlock(block, 64);
		}
	}

	private static uint[] BytesToUInts(byte[] data, int offset, int length)
	{
		if (length + offset > data.Length)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("熏煏煍煓煎燝熺煆熫熫熿樯樽槣槣槫槽樰樱糙", 10));
		}
		if (length % 4 != 0)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("熏煏煍煓煎燝熺煆熫熫熿樯樽槣槣槫槽樰樱糙", 10));
		}
		uint[] result = new uint[length / 4];
		int position = offset;
		for (int i = 0; i < result.Length; i++)
		{
			// Packs four bytes with the first as the most significant.
			result[i] = (uint)(((data[position++] & 0xFF) << 24) | ((data[position++] & 0xFF) << 16) | ((data[position++] & 0xFF) << 8)) | (data[position++] & 0xFFu);
		}
		return result;
	}

	private static byte[] ULongsToBytes(ulong[] data, int offset, int length)
	{
		if (length + offset > data.Length)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("儃凹偌側偣凳偌凰偣凷凬冨冸增墇墂", 18));
		}
		// The cap keeps length * 8 within int range.
		if (length > 268435455)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("悾渼惒嗙惈惔惃惟愚惎憞愼惇愭惞惇惖愺惞愵惛愸惗愩愱怍怎憻怋怄怏怆恈恆愄愆悾悯", 18));
		}
		byte[] result = new byte[length * 8];
		for (int i = offset; i < offset + length; i++)
		{
			for (int j = 0; j < 8; j++)
			{
				// Writes the most significant byte first, so the bit length lands big-endian.
				result[(i - offset) * 8 + (7 - j)] = (byte)(data[i] >> j * 8);
			}
		}
		return result;
	}

	private static byte[] UIntsToBytes(uint[] data, int offset, int length)
	{
		if (length + offset > data.Length)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("儃凹偌側偣凳偌凰偣凷凬冨冸增墇墂", 1));
		}
		// The cap keeps length * 4 within int range.
		if (length > 536870911)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("悾渼惒嗙惈惔惃惟愚惎憞愼惇愭惞惇惖愺惞愵惛愸惗愩愱怍怎憻怋怄怏怆恈恆愄愆悾悯", 1));
		}
		byte[] result = new byte[length * 4];
		for (int i = offset; i < offset + length; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				result[(i - offset) * 4 + (3 - j)] = (byte)(data[i] >> j * 8);
			}
		}
		return result;
	}
}

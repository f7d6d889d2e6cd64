/*
 * Compresses one byte per pixel with variable-width LZW and writes the result to a stream. Encode
 * writes the starting code size, resets the pixel cursor, runs Compress over width*height pixels
 * and ends with a zero byte. Compress reads pixels through NextPixel and looks up prefix+pixel
 * strings in an open-addressed hash table. It sends codes to WriteCode, which packs them
 * least-significant-bit first at the current width and widens them as the table fills. Packed
 * bytes pass through AddByte into blocks of at most 254 bytes, each with a length prefix.
 */
using System;
using System.IO;

internal class LzwEncoder
{
	/// <summary>
	/// The -1 sentinel can never equal a pixel value, since pixels are 0 to 255.
	/// </summary>
	private static readonly int EndOfFile;

	private int width;

	private int height;

	private byte[] pixels;

	private int initialCodeSize;

	private int remaining;

	private int currentPixel;

	private static readonly int MaxBits;

	private static readonly int HashSize;

	private int bitCount;

	private int maxBitCount = LzwEncoder.MaxBits;

	private int maxCode;

	/// <summary>
	/// With 12 bits as the cap, codes run up to 4096.
	/// </summary>
	private int maxMaxCode = 1 << LzwEncoder.MaxBits;

	/// <summary>
	/// hashTable holds the key (pixel &lt;&lt; 12) + prefix, with -1 marking an empty slot.
	/// codeTable at the same index holds the code assigned to that string.
	/// </summary>
	private int[] hashTable = new int[LzwEncoder.HashSize];

	private int[] codeTable = new int[LzwEncoder.HashSize];

	private int hashTableSize = LzwEncoder.HashSize;

	private int freeEntry;

	private bool clearFlag;

	private int initialBits;

	private int clearCode;

	private int endCode;

	private int accumulator;

	private int accumulatorBits;

	/// <summary>
	/// masks[n] keeps the low n bits of the accumulator.
	/// </summary>
	private int[] masks = new int[]{0, 1, 3, 7, 15, 31, 63, 127, 255, 511, 1023, 2047, 4095, 8191, 16383, 32767, 65535};

	private int byteCount;

	private byte[] buffer = new byte[256];

	public LzwEncoder(int width, int height, byte[] pixels, int colorDepth)
	{
		this.width = width;
		this.height = height;
		this.pixels = pixels;
		// The code size is at least 2. For example, colorDepth 1 gives 2, so Compress(3) sets the
		// clear code to 4.
		this.initialCodeSize = Math.Max(2, colorDepth);
	}

	private void AddByte(byte value, Stream output)
	{
		this.buffer[this.byteCount++] = value;
		// Flushing at 254 keeps every block's length within its one-byte prefix.
		if (this.byteCount >= 254)
		{
			this.FlushBlock(output);
		}
	}

	private void ClearBlock(Stream output)
	{
		this.ResetHashTable(this.hashTableSize);
		// After a clear, new codes restart just above the end code. clearFlag makes the next
		// WriteCode drop back to the starting width.
		this.freeEntry = this.clearCode + 2;
		this.clearFlag = true;
		this.WriteCode(this.clearCode, output);
	}

	private void ResetHashTable(int size)
	{
		for (int i = 0; i < size; i++)
		{
			this.hashTable[i] = -1;
		}
	}

	private void Compress(int initBits, Stream output)
	{
		this.initialBits = initBits;
		this.clearFlag = false;
		this.bitCount = this.initialBits;
		this.maxCode = this.GetMaxCode(this.bitCount);
		// Shift binds looser than subtraction. initBits 9 gives clear code 256, end code 257 and
		// first free code 258.
		this.clearCode = 1 << initBits - 1;
		this.endCode = this.clearCode + 1;
		this.freeEntry = this.clearCode + 2;
		this.byteCount = 0;

		int entry = this.NextPixel();
		int shift = 0;
		// With HashSize 5003 the loop runs four times (5003 to 80048), so shift is 4. index =
		// pixel<<4 ^ entry then stays below 4096, inside the table.
		for (int fcode = this.hashTableSize; fcode < 65536; fcode *= 2)
		{
			shift++;
		}
		shift = 8 - shift;
		int tableSize = this.hashTableSize;
		this.ResetHashTable(tableSize);
		this.WriteCode(this.clearCode, output);

		int pixel;
		while ((pixel = this.NextPixel()) != LzwEncoder.EndOfFile)
		{
			int code = (pixel << this.maxBitCount) + entry;
			int index = pixel << shift ^ entry;
			bool found = false;
			if (this.hashTable[index] == code)
			{
				found = true;
			}
			else if (this.hashTable[index] >= 0)
			{
				// The secondary probe steps back by tableSize - index and wraps around, until it
				// finds a match or an empty slot.
				int step = tableSize - index;
				if (index == 0)
				{
					step = 1;
				}
				do
				{
					if ((index -= step) < 0)
					{
						index += tableSize;
					}
					if (this.hashTable[index] == code)
					{
						found = true;
						break;
					}
				}
				while (this.hashTable[index] >= 0);
			}
			if (found)
			{
				entry = this.codeTable[index];
				continue;
			}
			// With no match, the code for the current prefix is written and this pixel starts a
			// new prefix. prefix+pixel is stored under the next free code, or once all 4096 codes
			// are used, the table is cleared instead.
			this.WriteCode(entry, output);
			entry = pixel;
			if (this.freeEntry < this.maxMaxCode)
			{
				this.codeTable[index] = this.freeEntry++;
				this.hashTable[index] = code;
			}
			else
			{
				this.ClearBlock(output);
			}
		}
		// The last prefix goes out, then the end code, which also flushes any leftover bits.
		this.WriteCode(entry, output);
		this.WriteCode(this.endCode, output);
	}

	public void Encode(Stream output)
	{
		output.WriteByte(Convert.ToByte(this.initialCodeSize));
		this.remaining = this.width * this.height;
		this.currentPixel = 0;
		this.Compress(this.initialCodeSize + 1, output);
		// A zero-length block ends the block sequence.
		output.WriteByte(0);
	}

	private void FlushBlock(Stream output)
	{
		if (this.byteCount > 0)
		{
			output.WriteByte(Convert.ToByte(this.byteCount));
			output.Write(this.buffer, 0, this.byteCount);
			this.byteCount = 0;
		}
	}

	private int GetMaxCode(int bits)
	{
		return (1 << bits) - 1;
	}

	private int NextPixel()
	{
		if (this.remaining == 0)
		{
			return LzwEncoder.EndOfFile;
		}
		this.remaining--;
		int next = this.currentPixel + 1;
		if (next >= this.pixels.GetUpperBound(0))
		{
			return 255;
		}
		byte value = this.pixels[this.currentPixel++];
		return value & 255;
	}

	private void WriteCode(int code, Stream output)
	{
		// Only the pending bits are kept before the new code is ORed above them. For example, 3
		// pending bits plus a 9-bit code make 12 bits: one byte is written and 4 bits remain.
		this.accumulator &= this.masks[this.accumulatorBits];
		if (this.accumulatorBits > 0)
		{
			this.accumulator |= code << this.accumulatorBits;
		}
		else
		{
			this.accumulator = code;
		}
		this.accumulatorBits += this.bitCount;
		while (this.accumulatorBits >= 8)
		{
			this.AddByte((byte)(this.accumulator & 255), output);
			this.accumulator >>= 8;
			this.accumulatorBits -= 8;
		}
		// The width grows once the next free code exceeds what the current width can hold, for
		// example at 9 bits when freeEntry reaches 512. At 12 bits maxCode becomes 4096, so the
		// width stops growing.
		if (this.freeEntry > this.maxCode || this.clearFlag)
		{
			if (this.clearFlag)
			{
				this.bitCount = this.initialBits;
				this.maxCode = this.GetMaxCode(this.bitCount);
				this.clearFlag = false;
			}
			else
			{
				this.bitCount++;
				if (this.bitCount == this.maxBitCount)
				{
					this.maxCode = this.maxMaxCode;
				}
				else
				{
					this.maxCode = this.GetMaxCode(this.bitCount);
				}
			}
		}
		// The end code writes out the remaining bits, rounded up to whole bytes, and then flushes
		// the partial block.
		if (code == this.endCode)
		{
			while (this.accumulatorBits > 0)
			{
				this.AddByte((byte)(this.accumulator & 255), output);
				this.accumulator >>= 8;
				this.accumulatorBits -= 8;
			}
			this.FlushBlock(output);
		}
	}

	static LzwEncoder()
	{
		LzwEncoder.EndOfFile = -1;
		LzwEncoder.MaxBits = 12;
		LzwEncoder.HashSize = 5003;
	}
}

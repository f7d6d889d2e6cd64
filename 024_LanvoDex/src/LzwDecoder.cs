/*
 * Implements LZW in both directions on the shared state in qit. Decoding reads 9- to 12-bit codes
 * from the byte array hyr at position hyt, using a 5119-entry string table. Encoding turns bytes
 * into codes through a 9001-slot hash table and packs them MSB-first into that same array. Reset
 * drops both tables and saves qit.hyh, which Close restores after releasing them. For decoding,
 * ProcessCode prepares each run and Decode, Decode3 or Decode6 reads the data; for encoding,
 * InitializeTable comes first, then Decode2, Decode4 or Decode5, then Flush.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal partial class LzwDecoder : DecoderBase {
	/// <summary>
	/// One decoded string per code: the code of its prefix string, its length, and its first and
	/// last bytes. Entries 0 to 255 are the single bytes.
	/// </summary>
	private struct StringTableEntry {
		public int PrefixCode;

		public short Length;

		public byte FirstByte;

		public byte LastByte;
	}

	/// <summary>
	/// One encoder slot: HashKey packs a byte and a prefix code, and is -1 when the slot is empty;
	/// HashCode is the code assigned to that string.
	/// </summary>
	private struct HashEntry {
		public int HashKey;

		public short HashCode;
	}

	private const short MinCodeLength = 9;

	/// <summary>
	/// Codes widen from 9 to 12 bits. Code 256 resets the table and 257 ends the data, so new codes
	/// start at 258.
	/// </summary>
	private const short MaxCodeLength = 12;

	private const short ClearCode = 256;

	private const short EndOfInformation = 257;

	private const short FirstFreeCode = 258;

	private const short MaxCodeValue = 4095;

	private const short InitialMaxCode = 511;

	private const int HashSize = 9001;

	private const int HashShift = 5;

	private const int TableSize = 5119;

	private const int CheckGap = 10000;

	/// <summary>
	/// Set once PrepareDecoding detects the alternate code layout; it selects the routine that the
	/// Decode methods call.
	/// </summary>
	private bool useCompatDecoder;

	private short codeLength;

	private short maxCode;

	private short nextCode;

	private int bitBuffer;

	private int bitCount;

	/// <summary>
	/// Copy of qit.hyh taken in Reset and written back in Close.
	/// </summary>
	private int savedState;

	private int codeMask;

	private int previousCode;

	/// <summary>
	/// Decoding budget in bits, set from the byte count qit.hyu. ReadCode returns code 257 once
	/// fewer bits than one code remain.
	/// </summary>
	private int bitsRemaining;

	private bool compatInitialized;

	private int reservedValue;

	private int lastCode;

	private int freeEntry;

	private int tableLimit;

	private StringTableEntry[] stringTable;

	/// <summary>
	/// Code of the string matched so far while encoding, or -1 when no byte has been taken since
	/// PrepareEncoding or the last Flush.
	/// </summary>
	private int currentPrefix;

	private int nextCheckpoint;

	/// <summary>
	/// Best input-to-output ratio seen so far, scaled by 256. The table is reset when a checkpoint
	/// shows no gain over it.
	/// </summary>
	private int compressionRatio;

	private int bytesIn;

	private int bitsOut;

	private int outputLimit;

	private HashEntry[] hashTable;

	private bool checkRemainingBits = true;

	public LzwDecoder(ByteToShortConverter converter, Compression compression, string name)
	: base(converter, compression, name)
	{
	}

	public override bool Reset()
	{
		this.stringTable = null;
		this.compatInitialized = false;
		this.hashTable = null;
		this.savedState = qit.hyh;
		this.useCompatDecoder = false;
		this.ydl((FilterParameters)null);
		return true;
	}

	public override bool IsAvailable()
	{
		return true;
	}

	public override bool IsComplete()
	{
		return true;
	}

	public override bool ProcessCode(
	  short value)
	{
		return this.PrepareDecoding(value);
	}

	public override bool InitializeTable(
	  short value)
	{
		return this.PrepareEncoding(value);
	}

	public override bool Flush()
	{
		return this.FinishEncoding();
	}

	public override void Close()
	{
		this.ReleaseTables();
		qit.hyh = this.savedState;
	}

	public override bool BuildBaseTable()
	{
		return this.CreateStringTable();
	}

	public override bool Decode(
	  byte[] data,
	  int offset,
	  int count,
	  short sample)
	{
		// All three decode entry points hand the data to the alternate routine once
		// useCompatDecoder is set, and to amjn otherwise.
		return this.useCompatDecoder ? this.__n5f9c4ab08cac7457e9111a30(data, offset, count, sample) : this.amjn(data, offset, count, sample);
	}

	public override bool Decode3(
	  byte[] data,
	  int offset,
	  int count,
	  short sample)
	{
		if (this.useCompatDecoder)
		{
			return this.__n5f9c4ab08cac7457e9111a30(data, offset, count, sample);
		}
		return this.amjn(data, offset, count, sample);
	}

	public override bool Decode6(
	  byte[] data,
	  int offset,
	  int count,
	  short sample)
	{
		return this.useCompatDecoder ? this.__n5f9c4ab08cac7457e9111a30(data, offset, count, sample) : this.amjn(data, offset, count, sample);
	}

	public override bool AllocateHashTable()
	{
		return this.CreateHashTable();
	}

	public override bool Decode2(
	  byte[] data,
	  int offset,
	  int count,
	  short sample)
	{
		// Decode2, Decode4 and Decode5 all encode; each call continues the string left in
		// currentPrefix.
		return this.EncodeData(data, offset, count, sample);
	}

	public override bool Decode5(
	  byte[] data,
	  int offset,
	  int count,
	  short sample)
	{
		return this.EncodeData(data, offset, count, sample);
	}

	public override bool Decode4(
	  byte[] data,
	  int offset,
	  int count,
	  short sample)
	{
		return this.EncodeData(data, offset, count, sample);
	}

	private bool CreateStringTable()
	{
		if (this.stringTable == null)
		{
			// Allocated only once. Codes 0 to 255 become one-byte strings with no prefix, and
			// entries 256 and 257, the clear and end codes, are zeroed.
			this.stringTable = new StringTableEntry[5119];
			for (int code = 255; code >= 0; code--)
			{
				this.stringTable[code].FirstByte = (byte)code;
				this.stringTable[code].LastByte = (byte)code;
				this.stringTable[code].Length = 1;
				this.stringTable[code].PrefixCode = -1;
			}
			Array.Clear(this.stringTable, 256, 2);
		}
		return true;
	}

	private bool PrepareDecoding(
	  short value)
	{
		if (this.stringTable == null)
		{
			this.__n624b60c58c9d8bfb6ff1886c();
		}
		// The compat decoder is chosen when the first data byte is 0 and the low bit of the second
		// is set. The report and switch happen once, until data without this pattern clears
		// compatInitialized.
		if (qit.hyr[0] == 0 && (qit.hyr[1] & 1) != 0)
		{
			if (!this.compatInitialized)
			{
				ByteToShortConverter.hzx(qit, qit.hyv, qit.hyg, PdfNamedAction.b("", 5), new object[0]);
				this.useCompatDecoder = true;
				this.__n624b60c58c9d8bfb6ff1886c();
				this.compatInitialized = true;
			}
			this.maxCode = 511;
		}
		else
		{
			this.maxCode = 510;
			this.compatInitialized = false;
		}
		this.codeLength = 9;
		this.bitCount = 0;
		this.bitBuffer = 0;
		this.previousCode = 0;
		this.codeMask = 511;
		// Converts the byte count to bits; e.g. 100 bytes give 800 bits.
		this.bitsRemaining = qit.hyu << 3;
		this.freeEntry = 258;
		// Clears entries 258 to 5118, since 258 + 4861 = 5119, and leaves the 258 base entries
		// intact.
		Array.Clear(this.stringTable, this.freeEntry, 4861);
		this.lastCode = -1;
		this.tableLimit = this.codeMask - 1;
		return true;
	}

	private bool CreateHashTable()
	{
		this.hashTable = new HashEntry[9001];
		return true;
	}

	private bool PrepareEncoding(
	  short value)
	{
		if (this.hashTable == null)
		{
			this.__neb1e33e8a81b697b75855af6();
		}
		this.codeLength = 9;
		this.maxCode = 511;
		this.nextCode = 258;
		this.bitCount = 0;
		this.bitBuffer = 0;
		this.nextCheckpoint = 10000;
		this.compressionRatio = 0;
		this.bytesIn = 0;
		this.bitsOut = 0;
		// The limit sits four bytes below the last index, hys - 1, which leaves room for codes
		// written after a limit check.
		this.outputLimit = qit.hys - 1 - 4;
		this.ClearHashTable();
		this.currentPrefix = -1;
		return true;
	}

	private bool FinishEncoding()
	{
		// Flushes a full buffer first so the pending prefix, the end code and the padding byte
		// have room.
		if (qit.hyt > this.outputLimit)
		{
			qit.hyu = qit.hyt;
			qit.ibs();
			qit.hyt = 0;
		}
		if (this.currentPrefix != -1)
		{
			this.WriteCode(this.currentPrefix);
			this.currentPrefix = -1;
		}
		this.WriteCode(257);
		if (this.bitCount > 0)
		{
			// Pads the last partial byte with zero bits on the right; e.g. 3 pending bits are
			// shifted left by 5 into the top of the byte.
			qit.hyr[qit.hyt] = (byte)(this.bitBuffer << 8 - this.bitCount);
			qit.hyt++;
		}
		qit.hyu = qit.hyt;
		return true;
	}

	private bool EncodeData(
	  byte[] data,
	  int offset,
	  int count,
	  short sample)
	{
		// A clear code opens the stream, and the first byte becomes the current string without a
		// lookup.
		if (this.currentPrefix == -1 && count > 0)
		{
			this.WriteCode(256);
			this.currentPrefix = data[offset];
			offset++;
			count--;
			this.bytesIn++;
		}
		while (count > 0)
		{
			int value = data[offset];
			offset++;
			count--;
			this.bytesIn++;
			// The key packs the new byte above the 12-bit prefix code. For example, prefix 65 and
			// byte 66 give key 66 * 4096 + 65 = 270401 and slot (66 << 5) ^ 65 = 2049.
			int key = (value << 12) + this.currentPrefix;
			int index = (value << 5) ^ this.currentPrefix;
			if (index >= 9001)
			{
				index -= 9001;
			}
			if (this.hashTable[index].HashKey == key)
			{
				this.currentPrefix = this.hashTable[index].HashCode;
				continue;
			}
			bool found = false;
			// A used slot holding another key starts a probe. The probe steps back by 9001 -
			// index, wrapping below zero, until it finds the key or an empty -1 slot.
			if (this.hashTable[index].HashKey >= 0)
			{
				int step = 9001 - index;
				if (index == 0)
				{
					step = 1;
				}
				do
				{
					index -= step;
					if (index < 0)
					{
						index += 9001;
					}
					if (this.hashTable[index].HashKey == key)
					{
						this.currentPrefix = this.hashTable[index].HashCode;
						found = true;
						break;
					}
				}
				while (this.hashTable[index].HashKey >= 0);
			}
			if (found)
			{
				continue;
			}
			if (qit.hyt > this.outputLimit)
			{
				qit.hyu = qit.hyt;
				qit.ibs();
				qit.hyt = 0;
			}
			// On a miss, the code for the known prefix is output and a new string starts at this
			// byte. The extended string is stored under the next free code, in the empty slot
			// where the lookup ended.
			this.WriteCode(this.currentPrefix);
			this.currentPrefix = value;
			this.hashTable[index].HashCode = this.nextCode;
			this.nextCode++;
			this.hashTable[index].HashKey = key;
			// Reaching code 4094 empties the table. A clear code is then sent at the current
			// width, and the width falls back to 9 bits.
			if (this.nextCode == 4094)
			{
				this.ClearHashTable();
				this.compressionRatio = 0;
				this.bytesIn = 0;
				this.bitsOut = 0;
				this.nextCode = 258;
				this.WriteCode(256);
				this.codeLength = 9;
				this.maxCode = 511;
				continue;
			}
			// Widens codes once the next code no longer fits; e.g. code 512 moves the width from 9
			// to 10 bits and maxCode to 1023.
			if (this.nextCode > this.maxCode)
			{
				this.codeLength++;
				this.maxCode = (short)GetMaxCode(this.codeLength);
				continue;
			}
			if (this.bytesIn < this.nextCheckpoint)
			{
				continue;
			}
			this.nextCheckpoint = this.bytesIn + 10000;
			int ratio;
			// Above 8388607 bytes, bytesIn << 8 would pass int.MaxValue, so bitsOut is scaled down
			// instead. For example, 10000 bytes in 40000 bits give a ratio of 10000 * 256 / 40000
			// = 64.
			if (this.bytesIn > 8388607)
			{
				ratio = this.bitsOut >> 8;
				ratio = ratio == 0 ? int.MaxValue : this.bytesIn / ratio;
			}
			else
			{
				ratio = (this.bytesIn << 8) / this.bitsOut;
			}
			if (ratio > this.compressionRatio)
			{
				this.compressionRatio = ratio;
			}
			else
			{
				this.ClearHashTable();
				this.compressionRatio = 0;
				this.bytesIn = 0;
				this.bitsOut = 0;
				this.nextCode = 258;
				this.WriteCode(256);
				this.codeLength = 9;
				this.maxCode = 511;
			}
		}
		return true;
	}

	private void ReleaseTables()
	{
		this.stringTable = null;
		this.hashTable = null;
	}

	private static int GetMaxCode(
	  int bits)
	{
		return (1 << bits) - 1;
	}

	private void WriteCode(
	  int code)
	{
		// Codes are packed MSB-first: each new code goes below the pending bits, and whole bytes
		// leave from the top. The byte cast drops older bits above them.
		this.bitBuffer = (this.bitBuffer << (int)this.codeLength) | code;
		this.bitCount += this.codeLength;
		while (this.bitCount >= 8)
		{
			qit.hyr[qit.hyt] = (byte)(this.bitBuffer >> this.bitCount - 8);
			qit.hyt++;
			this.bitCount -= 8;
		}
		this.bitsOut = (int)((long)this.bitsOut + (long)this.codeLength);
	}

	private void ClearHashTable()
	{
		// 1125 passes of eight clear indexes 9000 down to 1. The counter remaining then ends at 1,
		// so the tail loop clears index 0 and all 9001 keys become -1.
		int index = 9000;
		int remaining = 8993;
		do
		{
			remaining -= 8;
			this.hashTable[index - 7].HashKey = -1;
			this.hashTable[index - 6].HashKey = -1;
			this.hashTable[index - 5].HashKey = -1;
			this.hashTable[index - 4].HashKey = -1;
			this.hashTable[index - 3].HashKey = -1;
			this.hashTable[index - 2].HashKey = -1;
			this.hashTable[index - 1].HashKey = -1;
			this.hashTable[index].HashKey = -1;
			index -= 8;
		}
		while (remaining >= 0);
		remaining += 8;
		while (remaining > 0)
		{
			this.hashTable[index].HashKey = -1;
			remaining--;
			index--;
		}
	}

	private void ReadCode(
	  out short code,
	  bool lsbFirst)
	{
		if (!this.checkRemainingBits)
		{
			if (!lsbFirst)
			{
				this.ReadCodeMsbFirst(out code);
			}
			else
			{
				this.ReadCodeLsbFirst(out code);
			}
			return;
		}
		// With too few bits left for a full code, the method reports the problem and returns 257,
		// so the caller sees end of data.
		if (this.bitsRemaining < this.codeLength)
		{
			ByteToShortConverter.iab(qit, qit.hyv, qit.hyg, PdfNamedAction.b("", 14), new object[] { qit.hym });
			code = 257;
			return;
		}
		if (!lsbFirst)
		{
			this.ReadCodeMsbFirst(out code);
		}
		else
		{
			this.ReadCodeLsbFirst(out code);
		}
		this.bitsRemaining -= this.codeLength;
	}

	private void ReadCodeMsbFirst(
	  out short code)
	{
		// At most two bytes are read, because fewer than 8 bits are left over from the previous
		// code. For example, with none left and 9-bit codes, two bytes give 16 bits; the top 9
		// become the code and 7 remain.
		this.bitBuffer = (this.bitBuffer << 8) | qit.hyr[qit.hyt];
		qit.hyt++;
		this.bitCount += 8;
		if (this.bitCount < this.codeLength)
		{
			this.bitBuffer = (this.bitBuffer << 8) | qit.hyr[qit.hyt];
			qit.hyt++;
			this.bitCount += 8;
		}
		code = (short)(this.bitBuffer >> this.bitCount - this.codeLength & this.codeMask);
		this.bitCount -= this.codeLength;
	}

	private void ReadCodeLsbFirst(
	  out short code)
	{
		// New bytes go above the pending bits, the code is taken from the bottom, and then it is
		// shifted out.
		this.bitBuffer |= qit.hyr[qit.hyt] << this.bitCount;
		qit.hyt++;
		this.bitCount += 8;
		if (this.bitCount < this.codeLength)
		{
			this.bitBuffer |= qit.hyr[qit.hyt] << this.bitCount;
			qit.hyt++;
			this.bitCount += 8;
		}
		code = (short)(this.bitBuffer & this.codeMask);
		this.bitBuffer >>= this.codeLength;
		this.bitCount -= this.codeLength;
	}

	private void ReportInvalidData()
	{
		ByteToShortConverter.iab(qit, qit.hyv, qit.hyg, PdfNamedAction.b("", 19), new object[] { qit.hyl });
	}
}

/*
 * Caches float vectors under keys made by packing another float vector into 8-bit fields, with
 * 32-bit or 64-bit keys chosen once in the constructor. Encode quantizes each value to a byte and
 * writes it into the next fixed-size slot of 1024-slot byte blocks. Decode checks recentCache
 * first, then the dictionary, and rebuilds the floats from the slot.
 */
using System;
using System.Collections.Generic;

internal class Jbig2PatternCache
{
	private const int interpolationPolynom = 3;

	private int blockSize;

	private int entrySize;

	private spr⁔ recentCache;

	private bool useWideKeys;

	private Dictionary<uint, int> narrowEntries = new Dictionary<uint, int>();

	private Dictionary<ulong, int> wideEntries = new Dictionary<ulong, int>();

	private int lastEntry = -1;

	private List<byte[]> blocks = new List<byte[]>();

	private int maxEntries = 300000;

	internal Jbig2PatternCache()
		: this(4, 3)
	{
	}

	internal Jbig2PatternCache(int inputBits)
		: this(4, inputBits)
	{
	}

	/// <summary>
	/// A first argument above 4 selects 64-bit keys; inputBits is the byte width of each slot and
	/// so bounds value.Length.
	/// </summary>
	internal Jbig2PatternCache(int inputIntegralBits, int inputBits)
	{
		entrySize = inputBits;
		if (recentCache == null)
		{
			recentCache = new spr⁔(entrySize);
		}
		blockSize = 1024 * entrySize;
		if (inputIntegralBits > 4)
		{
			useWideKeys = true;
		}
		Reset();
	}

	private void Reset()
	{
		lastEntry = -1;
		blocks = new List<byte[]>();
		narrowEntries.Clear();
		wideEntries.Clear();
	}

	internal bool Decode(float[] decodingVector, float[] value)
	{
		if (!useWideKeys)
		{
			return TryGetNarrow(decodingVector, value);
		}
		return TryGetWide(decodingVector, value);
	}

	internal void Encode(float[] invertingVector, float[] value)
	{
		if (!useWideKeys)
		{
			StoreNarrow(invertingVector, value);
			return;
		}
		StoreWide(invertingVector, value);
	}

	private bool TryGetNarrow(float[] decodingVector, float[] value)
	{
		uint key = PackKeyNarrow(decodingVector);
		// When recentCache.ᜁ returns true the slot is not read and value is left as that call
		// leaves it.
		if (recentCache.ᜁ(key, value))
		{
			return true;
		}
		int entry;
		if (!narrowEntries.TryGetValue(key, out entry))
		{
			return false;
		}
		byte[] block;
		int offset;
		GetSlot(entry, out block, out offset);
		for (int i = 0; i < value.Length; i++)
		{
			// Undoes the store-side scaling; truncation there makes this lossy, e.g. 0.5 is stored
			// as 127 and read back as about 0.498.
			value[i] = (float)(block[offset + i] / 255.0);
		}
		recentCache.ᜀ(key, value);
		return true;
	}

	private bool TryGetWide(float[] decodingVector, float[] value)
	{
		ulong key = PackKeyWide(decodingVector);
		if (recentCache.ᜁ(key, value))
		{
			return true;
		}
		int entry;
		if (!wideEntries.TryGetValue(key, out entry))
		{
			return false;
		}
		byte[] block;
		int offset;
		GetSlot(entry, out block, out offset);
		for (int i = 0; i < value.Length; i++)
		{
			value[i] = (float)(block[offset + i] / 255.0);
		}
		recentCache.ᜀ(key, value);
		return true;
	}

	private void StoreNarrow(float[] invertingVector, float[] value)
	{
		uint key = PackKeyNarrow(invertingVector);
		// Once lastEntry reaches maxEntries, this store starts from an empty cache, so earlier
		// keys are no longer found.
		if (lastEntry >= maxEntries)
		{
			Reset();
		}
		lastEntry++;
		byte[] block;
		int offset;
		GetSlot(lastEntry, out block, out offset);
		for (int i = 0; i < value.Length; i++)
		{
			block[offset + i] = (byte)(value[i] * 255f);
		}
		// Dictionary.Add throws if the key is already present, so each key can be stored only once
		// between resets.
		narrowEntries.Add(key, lastEntry);
		recentCache.ᜀ(key, value);
	}

	private void StoreWide(float[] invertingVector, float[] value)
	{
		ulong key = PackKeyWide(invertingVector);
		if (lastEntry >= maxEntries)
		{
			Reset();
		}
		lastEntry++;
		byte[] block;
		int offset;
		GetSlot(lastEntry, out block, out offset);
		for (int i = 0; i < value.Length; i++)
		{
			block[offset + i] = (byte)(value[i] * 255f);
		}
		wideEntries.Add(key, lastEntry);
		recentCache.ᜀ(key, value);
	}

	private void GetSlot(int row, out byte[] bitmap, out int pos)
	{
		// Slots lie end to end across blocks; e.g. entrySize 3 gives blockSize 3072, and row 1500
		// maps to block 4500/3072 = 1 at offset 4500 - 3072 = 1428.
		int index = row * entrySize / blockSize;
		while (index >= blocks.Count)
		{
			blocks.Add(new byte[blockSize]);
		}
		pos = row * entrySize - blockSize * index;
		bitmap = blocks[index];
	}

	internal static uint PackKeyNarrow(float[] input)
	{
		uint num = 0u;
		for (int i = 0; i < input.Length; i++)
		{
			// Each element is scaled to 0..255, truncated and placed in its own byte, e.g. {1.0,
			// 0.5} gives 255 + (127 << 8) = 32767.
			num += (uint)(input[i] * 255f) << i * 8;
		}
		return num;
	}

	internal static ulong PackKeyWide(float[] input)
	{
		ulong num = 0uL;
		for (int i = 0; i < input.Length; i++)
		{
			num += (ulong)(input[i] * 255f) << i * 8;
		}
		return num;
	}
}

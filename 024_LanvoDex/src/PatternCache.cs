/*
 * Caches float vectors as bytes, keyed by another float vector packed into an integer. Encode
 * stores each output value times 255 as one byte in the next slot and maps the key to that slot.
 * TryDecode packs its input the same way, asks bufferPool.zyt first, and otherwise copies the slot
 * into the caller's output divided by 255.
 */
using System.Collections.Generic;

internal class PatternCache
{
	private const int DefaultEntrySize = 3;

	private Dictionary<uint, int> keys32 = new Dictionary<uint, int>();

	private Dictionary<ulong, int> keys64 = new Dictionary<ulong, int>();

	private int lastIndex = -1;

	private int blockSize;

	private int entrySize;

	private List<byte[]> blocks = new List<byte[]>();

	private BufferPool bufferPool;

	/// <summary>
	/// Once lastIndex reaches this value, the next Encode wipes all slots and keys, so at most
	/// 300001 entries exist between resets.
	/// </summary>
	private int maxEntries = 300000;

	private bool useWideKeys;

	internal PatternCache()
		: this(4, 3)
	{
	}

	internal PatternCache(int entrySize)
		: this(4, entrySize)
	{
	}

	internal PatternCache(int keyComponents, int entrySize)
	{
		this.entrySize = entrySize;
		if (bufferPool == null)
		{
			bufferPool = new BufferPool(this.entrySize);
		}
		// Each block holds 1024 slots of entrySize bytes; more than four key components switch to
		// 64-bit keys, which hold up to eight bytes.
		blockSize = 1024 * this.entrySize;
		if (keyComponents > 4)
		{
			useWideKeys = true;
		}
		this.Reset();
	}

	private void Reset()
	{
		lastIndex = -1;
		blocks = new List<byte[]>();
		keys32.Clear();
		keys64.Clear();
	}

	internal bool TryDecode(float[] input, float[] output)
	{
		if (!useWideKeys)
		{
			return TryDecode32(input, output);
		}
		return TryDecode64(input, output);
	}

	internal void Encode(float[] input, float[] output)
	{
		if (!useWideKeys)
		{
			this.Encode32(input, output);
		}
		else
		{
			this.Encode64(input, output);
		}
	}

	private bool TryDecode32(float[] input, float[] output)
	{
		uint key = PackKey32(input);
		// A true result from zyt ends the lookup without reading the slot store.
		if (bufferPool.zyt(key, output))
		{
			return true;
		}
		int index;
		if (!keys32.TryGetValue(key, out index))
		{
			output = null;
			return false;
		}
		byte[] block;
		int offset;
		this.GetSlot(index, out block, out offset);
		for (int i = 0; i < output.Length; i++)
		{
			// Each byte maps back to 0..1, so a stored 127 returns about 0.498; output.Length
			// above entrySize would read into the next slot.
			output[i] = (float)((double)(int)block[offset + i] / 255.0);
		}
		bufferPool.zyu(key, output);
		block = null;
		return true;
	}

	private bool TryDecode64(float[] input, float[] output)
	{
		ulong key = PackKey64(input);
		if (bufferPool.zyt(key, output))
		{
			return true;
		}
		int index;
		if (!keys64.TryGetValue(key, out index))
		{
			output = null;
			return false;
		}
		byte[] block;
		int offset;
		this.GetSlot(index, out block, out offset);
		for (int i = 0; i < output.Length; i++)
		{
			output[i] = (float)((double)(int)block[offset + i] / 255.0);
		}
		bufferPool.zyu(key, output);
		block = null;
		return true;
	}

	private void Encode32(float[] input, float[] output)
	{
		uint key = PackKey32(input);
		if (lastIndex >= maxEntries)
		{
			// Only the slots and key maps restart from slot 0; bufferPool is left as it is.
			this.Reset();
		}
		lastIndex++;
		byte[] block;
		int offset;
		this.GetSlot(lastIndex, out block, out offset);
		for (int i = 0; i < output.Length; i++)
		{
			block[offset + i] = (byte)(output[i] * 255f);
		}
		// Dictionary.Add throws if the same packed key was already encoded since the last reset.
		keys32.Add(key, lastIndex);
		bufferPool.zyu(key, output);
		block = null;
	}

	private void Encode64(float[] input, float[] output)
	{
		ulong key = PackKey64(input);
		if (lastIndex >= maxEntries)
		{
			this.Reset();
		}
		lastIndex++;
		byte[] block;
		int offset;
		this.GetSlot(lastIndex, out block, out offset);
		for (int i = 0; i < output.Length; i++)
		{
			block[offset + i] = (byte)(output[i] * 255f);
		}
		keys64.Add(key, lastIndex);
		bufferPool.zyu(key, output);
		block = null;
	}

	private void GetSlot(int index, out byte[] block, out int offset)
	{
		// This works out to index / 1024: with entrySize 3 and index 1500, 4500 / 3072 gives block
		// 1 and offset 1428.
		int blockIndex = index * entrySize / blockSize;
		while (blockIndex >= blocks.Count)
		{
			blocks.Add(new byte[blockSize]);
		}
		offset = index * entrySize - blockSize * blockIndex;
		block = blocks[blockIndex];
	}

	internal static uint PackKey32(float[] values)
	{
		uint key = 0u;
		for (int i = 0; i < values.Length; i++)
		{
			// Each value becomes one truncated byte at position i: {1.0, 0.5} gives 255 + (127 <<
			// 8) = 32767.
			key += (uint)(values[i] * 255f) << i * 8;
		}
		return key;
	}

	internal static ulong PackKey64(float[] values)
	{
		ulong key = 0ul;
		for (int i = 0; i < values.Length; i++)
		{
			key += (ulong)(values[i] * 255f) << i * 8;
		}
		return key;
	}
}

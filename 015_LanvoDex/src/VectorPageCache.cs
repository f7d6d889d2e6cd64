/*
 * Caches float output vectors under keys built from float inputs. Each input becomes an integer
 * key, and each output is stored as one byte per component in fixed-size byte pages. Save writes
 * to the next free slot and maps the key to that slot. TryGet asks the PageStore first and falls
 * back to decoding the pages. The narrow or wide key width is fixed at construction and chooses
 * the dictionary both paths use.
 */
using System.Collections.Generic;

internal class VectorPageCache
{
	private const int DefaultComponentCount = 3;

	private int pageSize;

	private int componentCount;

	private PageStore store;

	private bool useWideKeys;

	internal VectorPageCache()
		: this(4, 3)
	{
	}

	internal VectorPageCache(int outputCount)
		: this(4, outputCount)
	{
	}

	private Dictionary<uint, int> narrowIndex = new Dictionary<uint, int>();

	private Dictionary<ulong, int> wideIndex = new Dictionary<ulong, int>();

	private int lastSlot = -1;

	private List<byte[]> pages = new List<byte[]>();

	private int maxSlots = 300000;

	internal VectorPageCache(int inputCount, int outputCount)
	{
		componentCount = outputCount;
		if (store == null)
		{
			store = new PageStore(componentCount);
		}
		// Each page holds 1024 slots of componentCount bytes each.
		pageSize = 1024 * componentCount;
		// A uint key has room for four 8-bit components and a ulong for eight, so more than four
		// inputs need wide keys.
		if (inputCount > 4)
		{
			useWideKeys = true;
		}
		this.Reset();
	}

	private void Reset()
	{
		lastSlot = -1;
		pages = new List<byte[]>();
		narrowIndex.Clear();
		wideIndex.Clear();
	}

	internal bool TryGet(float[] input, float[] output)
	{
		if (!useWideKeys)
		{
			return this.TryGetNarrow(input, output);
		}
		return this.TryGetWide(input, output);
	}

	internal void Save(float[] input, float[] output)
	{
		if (useWideKeys)
		{
			this.SaveWide(input, output);
			return;
		}
		this.SaveNarrow(input, output);
	}

	private bool TryGetNarrow(float[] input, float[] output)
	{
		uint key = ComputeNarrowKey(input);
		if (store.ᜁ(key, output))
		{
			return true;
		}
		if (!narrowIndex.TryGetValue(key, out var slot))
		{
			output = null;
			return false;
		}
		this.Locate(slot, out var page, out var offset);
		for (int i = 0; i < output.Length; i++)
		{
			// Decodes a stored byte back into the range 0 to 1: an output of 0.5 was saved as 127
			// and reads back as about 0.498.
			output[i] = (float)((double)(int)page[offset + i] / 255.0);
		}
		store.ᜀ(key, output);
		page = null;
		return true;
	}

	private bool TryGetWide(float[] input, float[] output)
	{
		ulong key = ComputeWideKey(input);
		if (store.ᜁ(key, output))
		{
			return true;
		}
		if (!wideIndex.TryGetValue(key, out var slot))
		{
			output = null;
			return false;
		}
		this.Locate(slot, out var page, out var offset);
		for (int j = 0; j < output.Length; j++)
		{
			output[j] = (float)((double)(int)page[offset + j] / 255.0);
		}
		store.ᜀ(key, output);
		page = null;
		return true;
	}

	private void SaveNarrow(float[] input, float[] output)
	{
		uint key = ComputeNarrowKey(input);
		// Once the slot count reaches maxSlots, all pages and indexes are dropped and numbering
		// restarts at slot 0.
		if (lastSlot >= maxSlots)
		{
			this.Reset();
		}
		lastSlot++;
		this.Locate(lastSlot, out var page, out var offset);
		for (int j = 0; j < output.Length; j++)
		{
			page[offset + j] = (byte)(output[j] * 255f);
		}
		// Dictionary.Add throws if the key is already indexed, so each key can be saved only once
		// between resets.
		narrowIndex.Add(key, lastSlot);
		store.ᜀ(key, output);
		page = null;
	}

	private void SaveWide(float[] input, float[] output)
	{
		ulong key = ComputeWideKey(input);
		if (lastSlot >= maxSlots)
		{
			this.Reset();
		}
		lastSlot++;
		this.Locate(lastSlot, out var page, out var offset);
		for (int i = 0; i < output.Length; i++)
		{
			page[offset + i] = (byte)(output[i] * 255f);
		}
		wideIndex.Add(key, lastSlot);
		store.ᜀ(key, output);
		page = null;
	}

	private void Locate(int slot, out byte[] page, out int offset)
	{
		// Slots grow one at a time, so at most one new page is ever needed. With 3 components,
		// slot 1030 starts at byte 3090, which is page 1, offset 18.
		int num = slot * componentCount / pageSize;
		if (num >= pages.Count)
		{
			pages.Add(new byte[pageSize]);
		}
		offset = slot * componentCount - pageSize * num;
		page = pages[num];
	}

	internal static uint ComputeNarrowKey(float[] input)
	{
		uint num = 0u;
		for (int j = 0; j < input.Length; j++)
		{
			// Each component is scaled to 0..255, truncated, and placed in its own byte: inputs
			// {1, 0.5} give 255 + (127 << 8).
			num += (uint)(input[j] * 255f) << j * 8;
		}
		return num;
	}

	internal static ulong ComputeWideKey(float[] input)
	{
		ulong num = 0uL;
		for (int i = 0; i < input.Length; i++)
		{
			num += (ulong)(input[i] * 255f) << i * 8;
		}
		return num;
	}
}

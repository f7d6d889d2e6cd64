/*
 * Memoizes a float-vector mapping. Each input vector is packed into an integer key, and its output
 * vector is stored as one byte per component in pooled byte blocks. A lookup asks recentCache
 * first, then the key dictionary, and on a dictionary hit refills recentCache; a store writes a
 * new slot and also feeds recentCache. keyComponents selects 32-bit or 64-bit keys. Once the slot
 * count reaches maxSlots, the next store clears everything except recentCache.
 */
using LanvoDex.General.Render.Decode.JBIG2;
using System;
using System.Collections.Generic;

internal class FloatVectorCache
{
    private Dictionary<uint, int> shortKeySlots = new Dictionary<uint, int>();
    private Dictionary<ulong, int> longKeySlots = new Dictionary<ulong, int>();
    private int lastSlot = -1;
    private List<byte[]> blocks = new List<byte[]>();
    /// <summary>
    /// When lastSlot reaches this value, the next store calls Reset, and slots restart at 0.
    /// </summary>
    private int maxSlots = 300000;
    private const int DefaultComponentCount = 3;

    private int blockSize;
    private int componentCount;

    private spr2913 recentCache;

    private bool useLongKeys = false;

    internal FloatVectorCache() : this(4, 3)
    {
    }

    internal FloatVectorCache(int componentCount) : this(4, componentCount)
    {
    }

    internal FloatVectorCache(int keyComponents, int componentCount)
    {
        this.componentCount = componentCount;
        if (recentCache == null)
        {
            recentCache = new spr2913(this.componentCount);
        }
        // Each block holds 1024 slots of componentCount bytes.
        blockSize = 1024 * this.componentCount;
        // More than four 8-bit lanes do not fit in a uint, so the 64-bit key path is used.
        if (keyComponents > 4)
        {
            useLongKeys = true;
        }

        Reset();
    }

    private void Reset()
    {
        lastSlot = -1;
        blocks = new List<byte[]>();
        shortKeySlots.Clear();
        longKeySlots.Clear();
    }

    internal bool TryGetCached(float[] input, float[] output)
    {
        if (!useLongKeys)
        {
            return TryGetShortKey(input, output);
        }

        return TryGetLongKey(input, output);
    }

    internal void Store(float[] input, float[] output)
    {
        if (!useLongKeys)
        {
            StoreShortKey(input, output);
        }
        else
        {
            StoreLongKey(input, output);
        }
    }

    private bool TryGetShortKey(float[] input, float[] output)
    {
        uint key = ComputeKey32(input);
        if (recentCache.pij(key, output))
        {
            return true;
        }

        if (!shortKeySlots.TryGetValue(key, out var slot))
        {
            return false;
        }

        GetSlot(slot, out var block, out var offset);
        for (int i = 0; i < output.Length; i++)
        {
            // Stored bytes map back to 0..1; a value of 0.5 was stored as 127 and comes back as
            // about 0.498.
            output[i] = (float)(block[offset + i] / 255.0);
        }

        recentCache.pik(key, output);
        return true;
    }

    private bool TryGetLongKey(float[] input, float[] output)
    {
        ulong key = ComputeKey64(input);
        if (recentCache.pij(key, output))
        {
            return true;
        }

        if (!longKeySlots.TryGetValue(key, out var slot))
        {
            return false;
        }

        GetSlot(slot, out var block, out var offset);
        for (int i = 0; i < output.Length; i++)
        {
            output[i] = (float)(block[offset + i] / 255.0);
        }

        recentCache.pik(key, output);
        return true;
    }

    private void StoreShortKey(float[] input, float[] output)
    {
        uint key = ComputeKey32(input);
        if (lastSlot >= maxSlots)
        {
            Reset();
        }

        lastSlot++;
        GetSlot(lastSlot, out var block, out var offset);
        for (int i = 0; i < output.Length; i++)
        {
            // Output components are expected in 0..1, and the truncating cast stores 0.5 as 127.
            // Output must not be longer than componentCount, or it spills into the next slot.
            block[offset + i] = (byte)(output[i] * 255f);
        }

        // Dictionary.Add throws if the key is already present, so each key can be stored only once
        // between resets.
        shortKeySlots.Add(key, lastSlot);
        recentCache.pik(key, output);
    }

    private void StoreLongKey(float[] input, float[] output)
    {
        ulong key = ComputeKey64(input);
        if (lastSlot >= maxSlots)
        {
            Reset();
        }

        lastSlot++;
        GetSlot(lastSlot, out var block, out var offset);
        for (int i = 0; i < output.Length; i++)
        {
            block[offset + i] = (byte)(output[i] * 255f);
        }

        longKeySlots.Add(key, lastSlot);
        recentCache.pik(key, output);
    }

    private void GetSlot(int slot, out byte[] block, out int offset)
    {
        // Example with componentCount 3: slot 1500 starts at byte 4500, which falls in block 4500
        // / 3072 = 1 at offset 1428. Missing blocks are allocated on demand.
        int blockIndex = slot * componentCount / blockSize;
        while (blockIndex >= blocks.Count)
        {
            blocks.Add(new byte[blockSize]);
        }

        offset = slot * componentCount - blockSize * blockIndex;
        block = blocks[blockIndex];
    }

    internal static uint ComputeKey32(float[] values)
    {
        uint key = 0u;
        for (int i = 0; i < values.Length; i++)
        {
            // Each component is scaled to 0..255 and placed in its own byte, so {1.0, 0.5, 0}
            // gives 255 + (127 << 8) = 32767.
            key += (uint)(values[i] * 255f) << i * 8;
        }
        return key;
    }

    internal static ulong ComputeKey64(float[] values)
    {
        ulong key = 0uL;
        for (int i = 0; i < values.Length; i++)
        {
            key += (ulong)(values[i] * 255f) << i * 8;
        }
        return key;
    }
}

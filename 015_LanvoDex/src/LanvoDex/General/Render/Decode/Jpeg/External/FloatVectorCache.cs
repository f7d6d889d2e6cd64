/*
 * Caches float vectors computed for float inputs, keyed by an integer packed from the inputs
 * scaled to bytes. Store quantizes each output value to a byte inside fixed-size blocks and
 * records the slot number under the key in a dictionary. TryGet looks up that slot and scales the
 * bytes back into the caller's array. The recent VectorStore is checked before the dictionaries
 * and is updated on every store and every dictionary hit. Inputs of more than four values use
 * 64-bit keys, and smaller inputs use 32-bit keys.
 */
using System;
using System.Collections.Generic;

namespace LanvoDex.General.Render.Decode.Jpeg.External
{
    internal class FloatVectorCache
    {
        private const int DefaultEntrySize = 3;
        private int blockSize;
        private int entrySize;
        private VectorStore recent;
        private bool useLongKeys;
        internal FloatVectorCache()
            : this(4, 3)
        {
        }
        internal FloatVectorCache(int outputCount)
            : this(4, outputCount)
        {
        }

        private Dictionary<uint, int> shortKeyIndex = new Dictionary<uint, int>();
        private Dictionary<ulong, int> longKeyIndex = new Dictionary<ulong, int>();
        private int lastIndex = -1;
        private List<byte[]> blocks = new List<byte[]>();
        /// <summary>
        /// Once lastIndex reaches this count, the next store clears all slots and keys before
        /// continuing.
        /// </summary>
        private int maxEntries = 300000;
        internal FloatVectorCache(int inputCount, int outputCount)
        {
            entrySize = outputCount;
            if (recent == null)
            {
                recent = new VectorStore(entrySize);
            }
            // Each block holds 1024 entries, so an entry never spans two blocks.
            blockSize = 1024 * entrySize;
            // A 32-bit key packs at most four byte-sized values, so wider inputs need 64-bit keys.
            if (inputCount > 4)
            {
                useLongKeys = true;
            }
            Reset();
        }
        private void Reset()
        {
            lastIndex = -1;
            // Replacing the list drops the old blocks instead of reusing them, and resetting
            // lastIndex to -1 makes the next slot 0.
            blocks = new List<byte[]>();
            shortKeyIndex.Clear();
            longKeyIndex.Clear();
        }
        internal bool TryGet(float[] input, float[] output)
        {
            if (!useLongKeys)
            {
                return TryGetShort(input, output);
            }
            return TryGetLong(input, output);
        }
        internal void Store(float[] input, float[] output)
        {
            if (!useLongKeys)
            {
                StoreShort(input, output);
            }
            else
            {
                StoreLong(input, output);
            }
        }
        private bool TryGetShort(float[] input, float[] output)
        {
            uint key = ComputeKey32(input);
            // A hit in recent fills output and skips the dictionary.
            if (recent.ᜁ(key, output))
            {
                return true;
            }
            int slot;
            if (!shortKeyIndex.TryGetValue(key, out slot))
            {
                output = null;
                return false;
            }
            byte[] cache;
            int offset;
            this.GetSlot(slot, out cache, out offset);
            for (int i = 0; i < output.Length; i++)
            {
                // Bytes map back to the range 0 to 1, so stored values lose precision: 0.5 is
                // stored as 127 and read back as about 0.498.
                output[i] = (float)(cache[offset + i] / 255.0);
            }
            recent.ᜀ(key, output);
            cache = null;
            return true;
        }
        private bool TryGetLong(float[] input, float[] output)
        {
            ulong key = ComputeKey64(input);
            if (recent.ᜁ(key, output))
            {
                return true;
            }

            int slot;
            if (!longKeyIndex.TryGetValue(key, out slot))
            {
                output = null;
                return false;
            }
            byte[] cache;
            int offset;
            this.GetSlot(slot, out cache, out offset);
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = (float)(cache[offset + i] / 255.0);
            }
            recent.ᜀ(key, output);
            cache = null;
            return true;
        }
        private void StoreShort(float[] input, float[] output)
        {
            uint key = ComputeKey32(input);
            // Slots 0 through maxEntries are filled before the reset, which happens before the
            // next slot is taken.
            if (lastIndex >= maxEntries)
            {
                Reset();
            }
            lastIndex++;
            byte[] cache;
            int offset;
            this.GetSlot(lastIndex, out cache, out offset);
            for (int i = 0; i < output.Length; i++)
            {
                cache[offset + i] = (byte)(output[i] * 255f);
            }
            // Dictionary.Add throws on a key that is already present, so a key can be stored only
            // once between resets.
            shortKeyIndex.Add(key, lastIndex);
            recent.ᜀ(key, output);
            cache = null;
        }
        private void StoreLong(float[] input, float[] output)
        {
            ulong key = ComputeKey64(input);
            if (lastIndex >= maxEntries)
            {
                Reset();
            }
            lastIndex++;
            byte[] cache;
            int offset;
            this.GetSlot(lastIndex, out cache, out offset);
            for (int i = 0; i < output.Length; i++)
            {
                cache[offset + i] = (byte)(output[i] * 255f);
            }
            longKeyIndex.Add(key, lastIndex);
            recent.ᜀ(key, output);
            cache = null;
        }
        private void GetSlot(int index, out byte[] block, out int offset)
        {
            // With entrySize 3, index 2050 gives block 6150 / 3072 = 2 and offset 6150 - 6144 = 6;
            // missing blocks are appended first.
            int blockIndex = index * entrySize / blockSize;
            while (blockIndex >= blocks.Count)
            {
                blocks.Add(new byte[blockSize]);
            }
            offset = index * entrySize - blockSize * blockIndex;
            block = blocks[blockIndex];
        }
        internal static uint ComputeKey32(float[] values)
        {
            uint key = 0u;
            for (int i = 0; i < values.Length; i++)
            {
                // Each value is scaled by 255, truncated and placed in its own byte, so {1.0, 0.5,
                // 0} gives 255 + (127 << 8) = 32767.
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
}

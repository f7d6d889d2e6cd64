/*
 * Caches float output vectors for float input vectors. The key packs each input component,
 * quantized to 0..255, into one byte of a 32-bit key, or of a 64-bit key when there are more than
 * four inputs. Outputs are kept as one quantized byte per component in lazily grown byte blocks,
 * addressed by a running slot number that a dictionary maps from the key. Lookups ask the
 * PatternStore first, then fall back to the blocks and hand the decoded values to it.
 */
using System.Collections.Generic;

internal class FloatPatternCache {
    private const int DefaultOutputComponents = 3;
    private int blockSize;
    private int outputComponents;
    private PatternStore store;
    private bool useLongKeys;
    internal FloatPatternCache() : this(4, DefaultOutputComponents) {
    }
    internal FloatPatternCache(int outputCount) : this(4, outputCount) {
    }
    private Dictionary<uint, int> smallIndex = new Dictionary<uint, int>();
    private Dictionary<ulong, int> longIndex = new Dictionary<ulong, int>();
    private int lastSlot = -1;
    private List<byte[]> blocks = new List<byte[]>();
    /// <summary>
    /// Once lastSlot reaches this value, the next store clears every index and block, so at most
    /// 300001 entries are held at once.
    /// </summary>
    private int maxEntries = 300000;
    internal FloatPatternCache(int inputCount, int outputCount) {
        outputComponents = outputCount;
        if (store == null) {
            store = new PatternStore(outputComponents);
        }
        // Each block holds 1024 slots of outputComponents bytes, which is 3072 bytes for three
        // outputs.
        blockSize = 1024 * outputComponents;
        if (inputCount > 4) {
            useLongKeys = true;
        }
        Reset();
    }
    private void Reset() {
        lastSlot = -1;
        blocks = new List<byte[]>();
        smallIndex.Clear();
        longIndex.Clear();
    }
    internal bool TryLoad(float[] input, float[] output) {
        if (!useLongKeys) {
            return TryLoadSmall(input, output);
        }
        return TryLoadLong(input, output);
    }
    internal void Store(float[] input, float[] output) {
        if (!useLongKeys) {
            StoreSmall(input, output);
            return;
        }
        StoreLong(input, output);
    }
    private bool TryLoadSmall(float[] input, float[] output) {
        uint key = HashSmall(input);
        if (store.zyq(key, output)) {
            return true;
        }
        int slot;
        if (!smallIndex.TryGetValue(key, out slot)) {
            return false;
        }
        byte[] block;
        int offset;
        GetSlot(slot, out block, out offset);
        // Bytes are scaled back to 0..1, so precision is limited to steps of 1/255, and a stored
        // 127 reads as about 0.498.
        for (int i = 0; i < output.Length; i++) {
            output[i] = (float)(block[offset + i] / 255d);
        }
        store.zyr(key, output);
        return true;
    }
    private bool TryLoadLong(float[] input, float[] output) {
        ulong key = HashLong(input);
        if (store.zyq(key, output)) {
            return true;
        }
        int slot;
        if (!longIndex.TryGetValue(key, out slot)) {
            return false;
        }
        byte[] block;
        int offset;
        GetSlot(slot, out block, out offset);
        for (int i = 0; i < output.Length; i++) {
            output[i] = (float)(block[offset + i] / 255d);
        }
        store.zyr(key, output);
        return true;
    }
    private void StoreSmall(float[] input, float[] output) {
        uint key = HashSmall(input);
        // The whole cache is discarded at once rather than evicting single entries.
        if (lastSlot >= maxEntries) {
            Reset();
        }
        lastSlot++;
        byte[] block;
        int offset;
        GetSlot(lastSlot, out block, out offset);
        for (int i = 0; i < output.Length; i++) {
            // The cast truncates, so 0.5 gives 127.5, which is stored as 127.
            block[offset + i] = (byte)(output[i] * 255f);
        }
        // Add throws if the key is already indexed, so a store is expected only after TryLoad has
        // missed for that input.
        smallIndex.Add(key, lastSlot);
        store.zyr(key, output);
    }
    private void StoreLong(float[] input, float[] output) {
        ulong key = HashLong(input);
        if (lastSlot >= maxEntries) {
            Reset();
        }
        lastSlot++;
        byte[] block;
        int offset;
        GetSlot(lastSlot, out block, out offset);
        for (int i = 0; i < output.Length; i++) {
            block[offset + i] = (byte)(output[i] * 255f);
        }
        longIndex.Add(key, lastSlot);
        store.zyr(key, output);
    }
    private void GetSlot(int slot, out byte[] block, out int offset) {
        // Slot 1500 with 3 outputs gives 4500 / 3072 = block 1 and offset 4500 - 3072 = 1428.
        int blockIndex = slot * outputComponents / blockSize;
        while (blockIndex >= blocks.Count) {
            blocks.Add(new byte[blockSize]);
        }
        offset = slot * outputComponents - blockSize * blockIndex;
        block = blocks[blockIndex];
    }
    internal static uint HashSmall(float[] input) {
        uint hash = 0u;
        for (int i = 0; i < input.Length; i++) {
            // Each component takes its own byte position, so {0.5, 1, 0} gives 127 + (255 << 8) =
            // 65407.
            hash += (uint)(input[i] * 255f) << i * 8;
        }
        return hash;
    }
    internal static ulong HashLong(float[] input) {
        ulong hash = 0ul;
        for (int i = 0; i < input.Length; i++) {
            // This uses the same packing as HashSmall, with 64 bits leaving room for eight
            // one-byte components.
            hash += (ulong)(input[i] * 255f) << i * 8;
        }
        return hash;
    }
}

/*
 * Stores float vectors at one byte per value in consecutive slots of byte blocks, and finds them
 * again by a key packed into an integer. The constructor decides between 32-bit and 64-bit keys. A
 * write takes the next slot and records the slot under its key. A read checks the VectorCache
 * first, then the key index, then decodes the slot and refills the cache. The blocks and both
 * indexes are dropped together once the slot counter hits its limit.
 */
using System;
using System.Collections.Generic;

internal class PatternDictionaryEncoder
{
    private const int HASH_BITS = 3;
    private int blocksize;
    private int HUFFHASH_SIZE;
    private VectorCache cache;
    private bool is64Bit;

    internal PatternDictionaryEncoder()
        : this(4, PatternDictionaryEncoder.HASH_BITS)
    {
    }

    internal PatternDictionaryEncoder(int hash_bits)
        : this(4, hash_bits)
    {
    }

    internal PatternDictionaryEncoder(int huffhash_size, int hash_bits)
    {
        // The hash_bits argument sets the slot size in bytes, which is also the most values a
        // stored vector can hold; each block holds 1024 slots.
        HUFFHASH_SIZE = hash_bits;

        if (cache == null)
            cache = new VectorCache(HUFFHASH_SIZE);

        blocksize = 1024 * HUFFHASH_SIZE;

        // Only a huffhash_size above 4 switches to 64-bit key packing, so the default of 4 keeps
        // 32-bit keys.
        if (huffhash_size > 4)
            is64Bit = true;

        initBuffer();
    }

    private Dictionary<uint, int> hashcode = new Dictionary<uint, int>();
    private Dictionary<ulong, int> hashcode64 = new Dictionary<ulong, int>();
    private int blockpos = -1;
    private List<byte[]> blocks = new List<byte[]>();
    private int MAXBLOCKPOS = 300000;

    private void initBuffer()
    {
        blockpos = -1;
        blocks = new List<byte[]>();
        hashcode.Clear();
        hashcode64.Clear();
    }

    #region Public methodes
    internal bool TryGetPattern(float[] key, float[] data)
    {
        if (!is64Bit)
            return read32(key, data);
        else
            return read64(key, data);
    }

    internal void StorePattern(float[] key, float[] data)
    {
        if (is64Bit)
        {
            write64(key, data);
            return;
        }

        write32(key, data);
    }
    #endregion

    #region Private methodes

    private bool read32(float[] key, float[] data)
    {
        byte[] buffer;
        int block, pos;
        byte bdat;

        uint hashkey = PatternDictionaryEncoder.PackKeyUInt32(key);

        // A cache hit fills data and skips the block lookup; on a miss, the decoded vector is put
        // into the cache below.
        if (cache.TryGetCached(hashkey, data))
            return true;

        if (hashcode.TryGetValue(hashkey, out block))
        {
            GetBlockBuffer(block, out buffer, out pos);

            // get the data from block
            for (int i = 0; i < data.Length; i++)
            {
                bdat = buffer[pos + i];
                // Bytes map back into 0..1, so a stored 0.5 (written as 127) reads back as about
                // 0.498.
                data[i] = (float)(bdat / 255d);
            }

            cache.Store(hashkey, data);

            // clean-up
            buffer = null;
            return true;
        }

        return false;
    }

    private bool read64(float[] key, float[] data)
    {
        byte[] buffer;
        int block, pos;
        byte bdat;

        ulong hashkey = PatternDictionaryEncoder.PackKeyUInt64(key);

        if (cache.TryGetCached(hashkey, data))
            return true;

        if (hashcode64.TryGetValue(hashkey, out block))
        {
            GetBlockBuffer(block, out buffer, out pos);

            // get the data from block
            for (int i = 0; i < data.Length; i++)
            {
                bdat = buffer[pos + i];

                data[i] = (float)(bdat / 255d);
            }

            cache.Store(hashkey, data);

            // clean-up
            buffer = null;
            return true;
        }
        return false;
    }

    private void write32(float[] key, float[] data)
    {
        byte[] buffer;
        int pos;

        uint hashkey = PatternDictionaryEncoder.PackKeyUInt32(key);

        // At 300000 slots, all blocks and both key indexes are dropped and writing restarts at
        // slot 0; the VectorCache is not reset here.
        if (blockpos >= MAXBLOCKPOS)
            initBuffer();

        blockpos++;

        // write data into block
        GetBlockBuffer(blockpos, out buffer, out pos);

        for (int i = 0; i < data.Length; i++)
        {
            // Values are expected in 0..1, and the cast truncates, so 0.5 becomes 127.
            buffer[pos + i] = (byte)(data[i] * 255);
        }

        // Dictionary.Add throws ArgumentException for a key already indexed, so each packed key
        // can be written only once between resets.
        hashcode.Add(hashkey, blockpos);
        cache.Store(hashkey, data);

        buffer = null;
    }

    private void write64(float[] key, float[] data)
    {
        byte[] buffer;
        int pos;

        ulong hashkey = PatternDictionaryEncoder.PackKeyUInt64(key);

        if (blockpos >= MAXBLOCKPOS)
            initBuffer();

        blockpos++;

        // write data into block
        GetBlockBuffer(blockpos, out buffer, out pos);

        for (int i = 0; i < data.Length; i++)
        {
            buffer[pos + i] = (byte)(data[i] * 255);
        }

        hashcode64.Add(hashkey, blockpos);
        cache.Store(hashkey, data);
        buffer = null;
    }

    private void GetBlockBuffer(int pos, out byte[] data, out int start)
    {
        // With 3-byte slots, pos 1500 gives block 4500 / 3072 = 1 and start 4500 - 3072 = 1428;
        // appending one block suffices because writes take slots in order.
        int block = (pos * HUFFHASH_SIZE) / blocksize;

        if (block >= blocks.Count)
        {
            // Buffer allocate block
            blocks.Add(new byte[blocksize]);
        }

        start = (pos * HUFFHASH_SIZE) - (blocksize * block);
        data = blocks[block];
    }
    #endregion

    #region Calc-Function
    internal static uint PackKeyUInt32(float[] key)
    {
        uint ret = 0;
        for (int i = 0; i < key.Length; i++)
            ret += (uint)(key[i] * 255) << (i * 8);

        return ret;
    }

    internal static ulong PackKeyUInt64(float[] key)
    {
        ulong ret = 0;
        for (int i = 0; i < key.Length; i++)
            ret += (ulong)(key[i] * 255) << (i * 8);

        return ret;
    }
    #endregion
}

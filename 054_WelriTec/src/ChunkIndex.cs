/*
 * Keeps records sorted by integer level and moves them between this list and a stream. ReadBlocks
 * turns a run of 6-byte headers into ItemFlags or ByteBlobEntry records, then has each blob read
 * its payload. ReadChunks writes every record in key order, then each blob's payload, and returns
 * the number of bytes written.
 */
using System;
using System.IO;
using System.Security;
using System.Collections;
using System.Collections.Generic;

internal class ChunkIndex : SortedList<int, CompressibleRecord>
{
    public const int MaxChunkCount = 128;
    public const uint DefaultLimit = 12700u;
    public const float LoadFactor = 0.75f;
    public const uint HighMask = 4278190080u;
    public const uint FlagBitA = 524288u;
    public const uint FlagBitB = 1048592u;
    public const uint FlagBitC = 1048576u;
    public const uint FlagBitD = 2097184u;
    public const uint FlagBitE = 2097152u;
    public const uint FlagBitF = 131072u;
    public const uint FlagBitG = 262144u;
    public const uint FlagMaskA = 65537u;
    public const uint LowMask = 4294934528u;
    public const uint TagA = 655u;
    public const uint TagB = 64226u;
    public const uint TagC = 1310u;
    public const uint TagD = 393220u;
    public const uint TagE = 393222u;
    public const uint TagF = 65536u;

    /// <summary>
    /// Id of the last header parsed by ReadBlocks; it is kept between calls, so a later call
    /// compares its first id against it.
    /// </summary>
    private int lastId;

    public ChunkIndex()
    {
    }

    internal void AddChunk(CompressibleRecord A_0)
    {
        // SortedList.Add throws on a duplicate key, so two records with the same level cannot both
        // be added.
        this.Add(A_0.GetLevel(), A_0);
    }

    internal int ReadChunks(Stream A_0)
    {
        int num = (int)A_0.Position;
        foreach (CompressibleRecord record in Values)
        {
            // Keys above 10000 carry the offset added in ReadBlocks; a clone is written with it
            // removed, so 10003 is written as 3 and the stored record keeps its key.
            if (record.GetLevel() > 10000)
            {
                CompressibleRecord copy = record.Clone();
                copy.SetLevel(copy.GetLevel() - 10000);
                copy.WriteTo(A_0);
            }
            else
            {
                record.WriteTo(A_0);
            }
        }

        ByteBlobEntry kid = null;
        // Blob payloads are written after all headers, the same order ReadBlocks reads them in.
        foreach (CompressibleRecord item in Values)
        {
            kid = item as ByteBlobEntry;
            if (kid != null)
            {
                kid.pfm(A_0);
            }
        }

        return (int)(A_0.Position - num);
    }

    internal void ReadBlocks(Stream A_0, int A_1, int A_2)
    {
        long num = A_0.Position + A_2;
        while (A_0.Position < num)
        {
            byte[] array = new byte[4];
            A_0.Read(array, 0, 2);
            // Bits 0–13 are the id, bit 14 is a flag passed to the entry, and bit 15 marks a blob;
            // a 4-byte value follows.
            int num2 = (int)BitConverter.ToInt16(array, 0);
            int num3 = num2 & 0x3FFF;
            bool flag = ((num2 & 0x4000) != 0 ? true : false);
            bool flag2 = ((num2 & 0x8000) != 0 ? true : false);
            A_0.Read(array, 0, 4);
            uint num4 = BitConverter.ToUInt32(array, 0);
            if (flag2)
            {
                Add(num3, new ByteBlobEntry(num3, flag, (int)num4));
                // For a blob, the 4-byte value is subtracted from the end position, so the header
                // run ends that many bytes sooner.
                num -= num4;
                lastId = num3;
                continue;
            }

            // An id lower than the previous one is stored as id + 10000 so it sorts after them;
            // ids 5, 9, 3 give keys 5, 9, 10003.
            if (num3 < lastId)
            {
                lastId = num3;
                num3 += 10000;
            }
            else
            {
                lastId = num3;
            }
            Add(num3, new ItemFlags(num3, flag, num4));
        }

        foreach (object obj in Values)
        {
            ByteBlobEntry blob = obj as ByteBlobEntry;
            if (blob != null)
            {
                blob.pfk(A_0);
            }
        }
    }

    internal List<CompressibleRecord> GetChunkList()
    {
        List<CompressibleRecord> list = new List<CompressibleRecord>();
        using (IEnumerator<CompressibleRecord> enumerator = Values.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                CompressibleRecord record = enumerator.Current;
                // Only records below level 118 are returned, and level 4 is left out.
                if (record.GetLevel() >= 118)
                {
                    continue;
                }

                if (record.GetLevel() != 4)
                {
                    list.Add(record);
                }
            }
        }

        return list;
    }
}

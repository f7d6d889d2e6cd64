// Byte helpers the .msg and .pst code calls: joining arrays and the CRC-32 those formats use for
// named-property stream ids and block checks (reflected polynomial 0xEDB88320, started at 0 and
// not inverted at the end, as the .msg and .pst formats compute it).
internal static class ByteUtil
{
    private static readonly uint[] CrcTable = BuildCrcTable();

    private static uint[] BuildCrcTable()
    {
        uint[] table = new uint[256];
        for (uint n = 0; n < 256; n++)
        {
            uint c = n;
            for (int k = 0; k < 8; k++)
                c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            table[n] = c;
        }
        return table;
    }

    public static byte[] Concat(byte[] first, byte[] second)
    {
        if (first == null)
            first = new byte[0];
        if (second == null)
            second = new byte[0];
        byte[] result = new byte[first.Length + second.Length];
        System.Buffer.BlockCopy(first, 0, result, 0, first.Length);
        System.Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
        return result;
    }

    // The coded name the .pst code calls these helpers by: two arrays joined, one array's CRC, and a
    // property tag made of its id (high word) and type (low word).
    public static byte[] voj(byte[] first, byte[] second)
    {
        return Concat(first, second);
    }

    public static uint voj(byte[] data)
    {
        return ComputeCrc(data);
    }

    public static long voj(ushort high, ushort low)
    {
        return ((long)high << 16) | low;
    }

    // Other names the .pst code uses for the same helpers.
    public static byte[] Combine(byte[] first, byte[] second)
    {
        return Concat(first, second);
    }

    public static uint Combine(byte[] data)
    {
        return ComputeCrc(data);
    }

    public static long Combine(ushort high, ushort low)
    {
        return ((long)high << 16) | low;
    }

    public static long MakeTag(ushort id, ushort type)
    {
        return ((long)id << 16) | type;
    }

    public static byte[] vpd(byte[] first, byte[] second)
    {
        return Concat(first, second);
    }

    public static long vpd(ushort high, ushort low)
    {
        return ((long)high << 16) | low;
    }

    public static uint ToNodeId(byte[] entryId)
    {
        return GetNodeId(entryId);
    }

    /// <summary>
    /// A .pst block or page signature: the offset xor the block id, folded to 16 bits (high word
    /// xor low word), as the .pst format computes wSig.
    /// </summary>
    public static ushort ComputeSignature(long offset, long id)
    {
        long value = offset ^ id;
        return (ushort)((ushort)(value >> 16) ^ (ushort)value);
    }

    public static ushort ComputeSignature(ulong offset, ulong id)
    {
        ulong value = offset ^ id;
        return (ushort)((ushort)(value >> 16) ^ (ushort)value);
    }

    // The forms DataStore/DataBlock call it in: the block offset with the raw id, or with the block id itself.
    public static ushort ComputeSignature(long offset, ulong id)
    {
        return ComputeSignature((ulong)offset, id);
    }

    public static ushort ComputeSignature(long offset, AddressPair id)
    {
        return ComputeSignature((ulong)offset, id.Value);
    }

    /// <summary>
    /// The node id in a .pst entry id: 4 flag bytes, the store's 16-byte record key, then the
    /// 4-byte node id (little-endian) at offset 20.
    /// </summary>
    public static uint GetNodeId(byte[] entryId)
    {
        return System.BitConverter.ToUInt32(entryId, 20);
    }

    /// <summary>
    /// The entry id of a pst node (what GetNodeId reads back): 4 flag bytes (zero), the store's
    /// 16-byte record key (PR_RECORD_KEY), then the 32-bit node id.
    /// </summary>
    public static byte[] CreateEntryId(NodeId nodeId, byte[] recordKey)
    {
        byte[] entryId = new byte[24];
        if (recordKey != null)
            System.Buffer.BlockCopy(recordKey, 0, entryId, 4, System.Math.Min(16, recordKey.Length));
        System.Buffer.BlockCopy(System.BitConverter.GetBytes(nodeId.Id()), 0, entryId, 20, 4);
        return entryId;
    }

    public static byte[] ToEntryId(NodeId nodeId, byte[] recordKey)
    {
        return CreateEntryId(nodeId, recordKey);
    }

    /// <summary>
    /// A pst subject as stored: when it starts with the character 0x01, the next character is the
    /// length of the subject prefix ("RE: "), and the two marker characters are dropped (one byte each
    /// in ANSI files, two in Unicode files); other text is returned as is.
    /// </summary>
    public static byte[] TrimPrefix(byte[] data, VisibilityLevel level)
    {
        int charSize = level == VisibilityLevel.Unicode ? 2 : 1;
        if (data == null || data.Length < 2 * charSize || data[0] != 1 || (charSize == 2 && data[1] != 0))
            return data;
        byte[] result = new byte[data.Length - 2 * charSize];
        System.Buffer.BlockCopy(data, 2 * charSize, result, 0, result.Length);
        return result;
    }

    // The coded names PstStore and the twin MsgWriter call TrimPrefix by (subject bytes, file level).
    public static byte[] voj(byte[] data, VisibilityLevel level)
    {
        return TrimPrefix(data, level);
    }

    public static uint ComputeCrc(byte[] data)
    {
        return UpdateCrc(0, data);
    }

    // The same CRC-32 run from a given register value (Hasher starts it at other values).
    public static uint UpdateCrc(uint crc, byte[] data)
    {
        foreach (byte b in data)
            crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
        return crc;
    }

    public static uint ComputeCrc32(byte[] data)
    {
        return ComputeCrc(data);
    }

    public static uint Crc32(byte[] data)
    {
        return ComputeCrc(data);
    }
}

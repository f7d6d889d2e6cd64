/// <summary>
/// Loads a binary property: the raw bytes are always written under this payload's own kind, and
/// when they are non-empty and RtfCompression.TryDecompress succeeds, the decompressed bytes are
/// also written under ConstantTable.zyn.
/// </summary>
class RtfCompressedEncoder : BinaryPayload
{
    protected override void Load(byte[] data, IRangeCursor target)
    {
        target.Write(new PropertyValue(EntityVersion(), PropertyValue.DefaultKind, data), PropertyValue.DefaultKind, EntityVersion());
        // Null or empty data skips decompression, leaving only the raw write.
        if (data != null && data.Length > 0)
        {
            byte[] buff;

            if (RtfCompression.TryDecompress(data, out buff))
            {
                target.Write(new PropertyValue(ConstantTable.zyn, PropertyValue.DefaultKind, buff), PropertyValue.DefaultKind, ConstantTable.zyn);
            }
        }
    }

    /// <summary>
    /// Returns a fresh instance; the class holds no fields to copy.
    /// </summary>
    public override IRemoteEntity Clone()
    {
        return new RtfCompressedEncoder();

    }

    public static string DefaultName { get { return "RtfCompressed"; } }

    public static long DefaultKind { get { return ConstantTable.ztv; } }

    public override string EntityName() { return DefaultName; }

    public override long EntityVersion() { return DefaultKind; }
}

/// <summary>
/// Picks a sized-block writer when useSizedBlock is true, or else a table transform that is given
/// only data and start.
/// </summary>
internal class ByteTransforms
{
    internal static byte[] ProcessBytes(bool useSizedBlock, byte[] data, int start, int length, int blockSize, bool flag)
    {
        if (useSizedBlock)
        {
            return RecordCodec.WriteSizedBlock(data, start, length, blockSize, flag);
        }
        return TableEncoder.Transform(data, start);
    }
}

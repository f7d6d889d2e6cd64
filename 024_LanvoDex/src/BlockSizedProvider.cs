/// <summary>
/// Overrides the base provider's two hooks to create DefaultBlockHandle instances and report a
/// fixed block size of 8.
/// </summary>
internal class BlockSizedProvider : BlockProviderBase
{
    protected override RecordBase2 CreateBlockHandle()
    {
        return new DefaultBlockHandle();
    }

    protected override ushort BlockSize()
    {
        return 8;
    }
}

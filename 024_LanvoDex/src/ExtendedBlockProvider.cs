/// <summary>
/// Adds no members, so it inherits the DefaultBlockHandle factory and the block size of 8
/// unchanged.
/// </summary>
internal class ExtendedBlockProvider : BlockSizedProvider
{
}

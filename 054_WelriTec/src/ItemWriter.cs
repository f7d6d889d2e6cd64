/// <summary>
/// Looks up index through the provider's ItemInfo and passes the result to provider.xne()'s method.
/// </summary>
internal class ItemWriter : ItemBase
{
    protected override void WriteItem(IDocumentProvider provider, int index)
    {
        ItemInfo _spr4592_1 = provider.the();
        provider.xne().__n6b86b273ff34fce19d6b804e(_spr4592_1.adtl(index));
    }
    public ItemWriter()
    {
    }
}

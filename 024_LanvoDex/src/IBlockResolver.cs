/// <summary>
/// Resolves an item record from a key, optionally using source values.
/// </summary>
internal interface IBlockResolver
{
	ItemRecord Resolve(ItemKey key);

	ItemRecord Resolve(SourceValue[] values, ItemKey key);
}

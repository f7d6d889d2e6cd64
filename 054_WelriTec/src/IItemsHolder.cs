/// <summary>
/// Gives access to the compound entry holding the items.
/// </summary>
internal partial interface IItemsHolder
{
    CompoundEntry Entry();
}

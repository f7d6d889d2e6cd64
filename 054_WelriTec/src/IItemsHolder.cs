/// <summary>
/// Gives access to the compound entry holding the items.
/// </summary>
internal interface IItemsHolder
{
    CompoundEntry Entry();
}

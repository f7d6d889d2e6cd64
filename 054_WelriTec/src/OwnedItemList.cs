/// <summary>
/// Appends each item, then passes this list to that item's ᜀ, in that order.
/// </summary>
internal class OwnedItemList : System.Collections.Generic.List<sprⅴ>
{
  public void AddOwned(sprⅴ item)
  {
    this.Add(item);
    item.ᜀ(this);
  }
}

/// <summary>
/// Accepts an item only when mhx().kbx() is at most the Width of its zhl(), inclusive.
/// </summary>
internal class DeferredWidthCheck : WidthMatchFilter
{
  public DeferredWidthCheck(CssTokenReader first, CssTokenReader second)
    : base(first, second)
  {
  }

  public override bool __n5feceb66ffc86f38d952786c(AcceptItem item)
  {
    return this.mhx().kbx() <= item.zhl().Width;
  }
}

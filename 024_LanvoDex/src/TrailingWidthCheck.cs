/// <summary>
/// Passes an item only if mhx().kbx() is less than or equal to its zhl() Width.
/// </summary>
internal class TrailingWidthCheck : RangeConstraintBase
{
  public TrailingWidthCheck(CssTokenReader first, CssTokenReader second)
    : base(first, second)
  {
  }

  public override bool __n5feceb66ffc86f38d952786c(AcceptItem item)
  {
    return this.mhx().kbx() <= item.zhl().Width;
  }
}

/// <summary>
/// Reports a match only when kzt().iwu() exactly equals the given surface's Width.
/// </summary>
internal class SurfaceWidthCheck : spr2420, spr2642
{
  public SurfaceWidthCheck(CssContext first, CssContext second)
    : base(first, second)
  {
  }

  public override bool __n5feceb66ffc86f38d952786c(spr2873 surface)
  {
    // Uses plain equality, so any difference fails the check.
    return this.kzt().iwu() == surface.wmp().Width;
  }
}

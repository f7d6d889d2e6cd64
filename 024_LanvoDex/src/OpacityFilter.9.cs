/// <summary>
/// Rebuilds the given color with three of its parts unchanged and the third argument set from 255 ×
/// icc().afcg() through AngleUtil.afur.
/// </summary>
internal class OpacityFilter : Filter
{
  public override global::ArgbColor __n4e07408562bedb8b60ce05c1(global::ArgbColor A_0)
  {
    return new global::ArgbColor(A_0.ydh(), A_0.ydi(), global::AngleUtil.afur(
              255.0 * this.icc().afcg()), A_0.ydk());
  }

  protected override global::Filter __n4e07408562bedb8b60ce05c1()
  {
    // Returns a new, separate instance.
    return new global::OpacityFilter();
  }
}

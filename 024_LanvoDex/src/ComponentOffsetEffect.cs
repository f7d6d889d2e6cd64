/// <summary>
/// Returns the color with its second component raised by 255 times eub().adee(), passed through
/// ColorHelper.adpn; clones return fresh instances.
/// </summary>
internal class ComponentOffsetEffect : ColorEffect {
  public override Point2D __n4e07408562bedb8b60ce05c1(Point2D color) => new Point2D(color.aglc(), color.agld() + ColorHelper.adpn(255.0 * this.eub().adee()), color.agle(), color.aglf());

  protected override ColorEffect __n4e07408562bedb8b60ce05c1() => new ComponentOffsetEffect();
}

/// <summary>
/// Returns the color with its fourth component multiplied by eub().adee(), passed through
/// ColorHelper.adpn; clones return fresh, unconfigured instances.
/// </summary>
internal class ComponentScaleEffect : ColorEffect {
  public override Point2D __n4e07408562bedb8b60ce05c1(Point2D color) => new Point2D(color.aglc(), color.agld(), color.agle(), ColorHelper.adpn(color.aglf() * this.eub().adee()));

  protected override ColorEffect __n4e07408562bedb8b60ce05c1() => new ComponentScaleEffect();
}

/*
 * Rebuilds an ActionValue by scaling its second component, copying the rest.
 */
using System.Runtime.CompilerServices;

#nullable disable
internal class ScaleTransform2 : BoundsAdjuster
{
  public override ActionValue __n4e07408562bedb8b60ce05c1(ActionValue A_0)
  {
    // The second component is multiplied by jfo().aizm(), then passed through AngleMath.ajsm.
    return new ActionValue(A_0.abih(), AngleMath.ajsm(A_0.abii() * this.jfo().aizm()), A_0.abij(), A_0.abik());
  }

  /// <summary>
  /// Returns a new instance, not this one.
  /// </summary>
  protected override BoundsAdjuster __n4e07408562bedb8b60ce05c1() => new ScaleTransform2();
}

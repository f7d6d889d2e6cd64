/*
 * Keeps an action value's first three components and replaces the fourth with itself times the
 * context scale factor, normalized as an angle.
 */
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class ScaleTransformLayer : BoundsAdjuster {
  public override ActionValue Adjust(ActionValue A_0) {
    return new ActionValue(
        A_0.First(), A_0.Second(), A_0.Third(),
        AngleMath.Normalize(A_0.Fourth() * Context().ScaleFactor()));
  }

  protected override BoundsAdjuster CreateCopy() {
    return new ScaleTransformLayer();
  }
}

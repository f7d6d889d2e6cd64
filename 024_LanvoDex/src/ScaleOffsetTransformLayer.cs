/*
 * Scales an action value's first component by the context scale factor, normalizes it as an angle,
 * and pairs it with the original value; copies carry no state.
 */
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class ScaleOffsetTransformLayer : BoundsAdjuster {
  public override ActionValue Adjust(ActionValue A_0) {
    return new ActionValue(
        AngleMath.Normalize(A_0.First() * Context().ScaleFactor()), A_0);
  }

  protected override BoundsAdjuster CreateCopy() {
    return new ScaleOffsetTransformLayer();
  }
}

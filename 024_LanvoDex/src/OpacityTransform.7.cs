/// <summary>
/// Replaces alpha with the amount times 255, rounded, and keeps red, green and blue; for example,
/// an amount of 1 gives alpha 255.
/// </summary>
internal class OpacityTransform : TransformBase {
  public override GraphicsState ApplyOpacity(GraphicsState state) {
    return new GraphicsState(state.Red(), state.Green(), state.Blue(), AngleMath.Round(255 * Amount().Value()));
  }
  protected override TransformBase CreateCopy() {
    return new OpacityTransform();
  }
  public OpacityTransform() {
  }
}

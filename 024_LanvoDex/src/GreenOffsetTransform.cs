/// <summary>
/// Adds the amount times 255, rounded, to green and keeps red, blue and alpha unchanged; for
/// example, an amount of 0.2 adds 51.
/// </summary>
internal class GreenOffsetTransform : TransformBase {
  public override GraphicsState ApplyOpacity(GraphicsState state) {
    return new GraphicsState(state.Red(), state.Green() + AngleMath.Round(255 * Amount().Value()), state.Blue(), state.Alpha());
  }
  protected override TransformBase CreateCopy() {
    return new GreenOffsetTransform();
  }
  public GreenOffsetTransform() {
  }
}

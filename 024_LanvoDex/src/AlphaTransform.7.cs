/// <summary>
/// Builds a new graphics state from the incoming state and the amount times 255, rounded.
/// </summary>
internal class AlphaTransform : TransformBase {
  public override GraphicsState ApplyOpacity(GraphicsState state) {
    return new GraphicsState(AngleMath.Round(255 * Amount().Value()), state);
  }

  protected override TransformBase CreateCopy() {
    return new AlphaTransform();
  }

  public AlphaTransform() {
  }
}

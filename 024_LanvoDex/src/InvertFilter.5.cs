/// <summary>
/// Subtracts green, blue and alpha each from 255, so green 55 becomes 200, while red passes through
/// unchanged.
/// </summary>
internal class InvertFilter : ColorFilterBase {
  public override GraphicsState Invert(GraphicsState state) {
    return new GraphicsState(state.Red(), 255 - state.Green(), 255 - state.Blue(), 255 - state.Alpha());
  }
  public override FilterBase CreateCopy() {
    return new InvertFilter();
  }
  public InvertFilter() {
  }
}

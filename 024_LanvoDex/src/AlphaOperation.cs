/// <summary>
/// Builds a color whose alpha is 255 times the thickness value, rounded, while red, green and blue
/// are copied from the source; CreateInstance returns a fresh instance.
/// </summary>
internal class AlphaOperation : ColorOperation {
	public override ArgbColor Modify(ArgbColor source) {
		return new ArgbColor(MathUtil.RoundToInt(255.0 * GetThickness().Value()), source.Red, source.Green, source.Blue);
	}

	/// <summary>
	/// 同じものを複製
	/// </summary>
	protected override ColorOperation CreateInstance() {
		return new AlphaOperation();
	}
}

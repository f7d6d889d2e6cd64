/// <summary>
/// Holds no data; CreateCopy just returns a fresh empty instance.
/// </summary>
internal class EmptyCssValue: CssValue2, ColorModifier {
	public override ColorModifier CreateCopy() {
		return new EmptyCssValue();
	}

	public EmptyCssValue() {
	}
}

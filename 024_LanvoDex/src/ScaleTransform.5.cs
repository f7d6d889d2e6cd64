/// <summary>
/// Scale multiplies the FrameEncoder's ᜀ() value, built from A_0, by ᜂ().ᜀ(), then pairs A_0.ᜁ()
/// with the result in a new ColorValue.
/// </summary>
internal class ScaleTransform : ColorFilter {
	public ScaleTransform() {
	}

	public override ColorValue Scale(ColorValue A_0) {
		FrameEncoder encoder = new FrameEncoder(A_0);
		encoder.ᜁ(encoder.ᜀ() * ᜂ().ᜀ());
		return new ColorValue(A_0.ᜁ(), encoder.ᜁ());
	}

	protected override ColorFilter Clone()
	{
		return new ScaleTransform();
	}
}

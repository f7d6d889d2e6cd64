/// <summary>
/// Scale derives new Bounds from the input and a MathUtil-adjusted product; Create makes a fresh
/// ScaleOperation.
/// </summary>
internal class ScaleOperation : Operator {
	public override Bounds Scale(Bounds bounds) {
		return new Bounds(MathUtil.ᜂ(bounds.ᜁ() * ᜂ().ᜀ()), bounds);
	}

	protected override Operator Create() {
		return new ScaleOperation();
	}
}

/// <summary>
/// Adds AngleMath.ᜂ of 255 times base.ᜃ().ᜀ() to each point's third component.
/// </summary>
internal class OpacityEffect : Filter {
	public override Point Transform(Point A_0) {
		return new Point(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ() + AngleMath.ᜂ(255.0 * base.ᜃ().ᜀ()), A_0.ᜄ());
	}

	protected override Filter Clone() {
		return new OpacityEffect();
	}
}

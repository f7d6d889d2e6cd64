/// <summary>
/// Rebuilds an aqc, keeping three components and scaling the last by ᜂ().ᜀ() through bic.ᜂ.
/// </summary>
internal class ScaledComponentTransform : fe {
	public override aqc ᜀ(aqc value) {
        return new aqc(value.ᜁ(), value.ᜃ(), value.ᜆ(), bic.ᜂ(value.ᜄ() * ᜂ().ᜀ()));
	}

	protected override fe ᜀ() {
		return new ScaledComponentTransform();
	}
}

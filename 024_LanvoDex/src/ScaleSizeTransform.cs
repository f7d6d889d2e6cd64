/// <summary>
/// Rebuilds an asz with one value scaled, and ᜀ() returns new instances.
/// </summary>
internal class ScaleSizeTransform : eu {
	public override asz ᜀ(asz source) {
		// The second argument is source.ᜃ() times ᜂ().ᜀ(), passed through bmb.ᜂ; the other
		// arguments come straight from source.
		return new asz(source.ᜁ(), bmb.ᜂ(source.ᜃ() * ᜂ().ᜀ()), source.ᜆ(), source.ᜄ());
	}

	protected override eu ᜀ() {
		return new ScaleSizeTransform();
	}
}

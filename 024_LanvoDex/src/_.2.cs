/// <summary>
/// Wraps one optional inner sprᡸ; evaluation delegates to it, passing a null second argument, and
/// ᜁ() returns a new instance holding the inner object's __n9ba8e90e2376b82eff7294a5 result.
/// </summary>
internal class spr᳣ : ts, sprῊ {
	private sprᡸ inner;

	[System.Runtime.CompilerServices.SpecialName]
	public sprᡸ ᜀ() => this.inner;

	[System.Runtime.CompilerServices.SpecialName]
	public void ᜁ(sprᡸ value) => this.inner = value;

	protected override ado ᜀ(sprᷰ context) {
		if (ᜀ() != null) {
			return ᜀ().ᜀ(context, (sprᯇ)null);
		}
		// With no inner value set, evaluation falls back to ado.ទ.
		return ado.ទ;
	}

	public override sprᡸ ᜁ() {
		spr᳣ copy = new spr᳣();
		if (ᜀ() != null) {
			copy.ᜁ(ᜀ().__n9ba8e90e2376b82eff7294a5());
		}
		// The base class's ᜀ receives the copy after its inner value is set.
		base.ᜀ((ts)copy);
		return copy;
	}

	public override void ᜀ(sprᡸ source) => ᜁ(source);

}

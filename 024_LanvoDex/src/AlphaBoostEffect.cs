/// <summary>
/// Builds a new sprḑ from A_0's values, adding MathHelper.ᜂ(255 × this.ᜂ().ᜀ()) to the third
/// argument.
/// </summary>
internal class AlphaBoostEffect : sprḋ {
	public override sprḑ Apply(sprḑ A_0) {
		return new sprḑ(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ() + MathHelper.ᜂ(255.0 * this.ᜂ().ᜀ()), A_0.ᜄ());
	}
	protected override sprḋ Clone() {
		return new AlphaBoostEffect();
	}
}

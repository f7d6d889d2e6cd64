/// <summary>
/// Matches only when both sub-checks from the base pass, running both because &amp; does not
/// short-circuit; ToString2 concatenates their texts.
/// </summary>
internal class AndCondition : sprἱ {
	public AndCondition(Condition first, Condition second) : base(first, second) {
	}

	internal override bool Matches(DomElement element) {
		return ᜃ().ᜁ(element) & ᜂ().ᜁ(element);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string ToString2() {
		return ᜃ().ToString() + ᜂ().ToString();
	}
}

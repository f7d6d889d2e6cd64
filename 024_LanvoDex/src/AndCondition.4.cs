/// <summary>
/// Matches only when both operands match, using the non-short-circuit &amp; so both are always
/// evaluated; Description joins the two operand strings with no separator.
/// </summary>
internal class AndCondition : ConditionBase
{
	public AndCondition(sprṓ left, sprṓ right) : base(left, right)
	{
	}

	internal override bool Matches(ayp item)
	{
		return this.ᜃ().ᜁ(item) & this.ᜂ().ᜁ(item);
	}

	internal override string Description()
	{
		return this.ᜃ().ToString() + this.ᜂ().ToString();
	}
}

/*
 * Matches when the base ᜀ().ᜇ() value exactly equals the Width of the measure's ᜆ() value.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class SecondaryWidthMatchRule : RuleBase, IMatchRule
{
	public SecondaryWidthMatchRule(Descriptor A_0, Descriptor A_1) : base(A_0, A_1)
	{
	}

	public override bool ᜀ(Measure A_0)
	{
		return ᜀ().ᜇ() == A_0.ᜆ().Width;
	}
}

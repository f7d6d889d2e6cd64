/*
 * Three binary node types each pass two operands to a base constructor: one measures items as the
 * left result minus the right, one joins two checks with logical and, and one compares against a
 * width.
 */
using System.Runtime.CompilerServices;

internal class DifferenceExpression : BinaryExpression
{
    public DifferenceExpression(ActionTarget left, ActionTarget right) : base(left, right)
	{
	}

	protected internal override double Measure(ItemCollection2 items)
	{
		// Subtraction order matters, so swapping the operands negates the result.
		return ᜁ().Measure(items) - ᜂ().Measure(items);
	}

	public override string Describe()
	{
		return string.Concat(ᜁ(), "-", ᜂ());
	}
}
internal class AndCondition : ace
{
    public AndCondition(sprᡋ first, sprᡋ second) : base(first, second)
	{
	}

	internal override bool ᜀ(bho target)
	{
		// The non-short-circuit & evaluates both checks even when the first is false.
		return ᜃ().ᜁ(target) & ᜂ().ᜁ(target);
	}

	[SpecialName]
	internal override string ᜀ()
	{
		return string.Concat(ᜃ().ToString(), ᜂ().ToString());
	}
}
internal class MinimumWidthMatcher : sprₘ
{
	public MinimumWidthMatcher(TokenReader first, TokenReader second) : base(first, second)
	{
	}

	public override bool Matches(CssValue value)
	{
		// Equal values count as a match because the test uses >=.
		return ᜀ().ᜇ() >= value.ᜆ().Width;
	}
}

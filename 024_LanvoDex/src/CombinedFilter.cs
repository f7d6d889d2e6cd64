/*
 * Combines two operands so that a context passes only when both pass.
 */
using System.Text;

internal class CombinedFilter : FilterBase
{
	public CombinedFilter(FormulaOperand first, FormulaOperand second)
		: base(first, second)
	{
	}

	internal override bool ᜀ(FilterContext context)
	{
		// The non-short-circuit & evaluates both operands even when the first fails.
		return ᜃ().ᜁ(context) & ᜂ().ᜁ(context);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string ᜀ()
	{
		return new StringBuilder().Append(ᜃ().ToString()).Append(ᜂ().ToString())
			.ToString();
	}
}

/*
 * Count condition that throws ParseException on a negative parsed value and, in Evaluate, checks
 * A_0.ᜄ().ᜂ() for equality with base.ᜀ().
 */
namespace LanvoDex
{
	internal class EqualRule : CountConditionBase, sprể
	{
		public EqualRule(CssTokenReader A_0, CssTokenReader A_1) : base(A_0, A_1)
		{
			if (base.ᜀ() < 0)
			{
				throw new ParseException(A_1);
			}
		}

		public EqualRule(CssTokenReader A_0) : base(A_0, 0)
		{
		}

		public override bool Evaluate(EvaluationContext A_0)
		{
			// A zero value, which the one-argument constructor always sets, instead matches any
			// A_0.ᜄ().ᜂ() greater than zero.
			if (base.ᜀ() == 0)
			{
				return A_0.ᜄ().ᜂ() > base.ᜀ();
			}
			return A_0.ᜄ().ᜂ() == base.ᜀ();
		}
	}
}

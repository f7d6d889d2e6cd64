/*
 * Count condition that throws ParseException on a negative parsed value and holds when A_0.ᜄ().ᜂ()
 * is at most base.ᜀ().
 */
namespace LanvoDex
{
	internal class LessOrEqualRule : CountConditionBase, sprể
	{
		public LessOrEqualRule(CssTokenReader A_0, CssTokenReader A_1) : base(A_0, A_1)
		{
			if (base.ᜀ() < 0)
			{
				throw new ParseException(A_1);
			}
		}

		public override bool Evaluate(EvaluationContext A_0)
		{
			return A_0.ᜄ().ᜂ() <= base.ᜀ();
		}
	}
}

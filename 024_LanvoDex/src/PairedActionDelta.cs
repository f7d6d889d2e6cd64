/*
 * Builds an action from two conditions whose difference is the value of meo() minus the value of
 * mep().
 */
using LanvoDex.Actions;

internal class PairedActionDelta : ActionBase
{
	public PairedActionDelta(Condition left, Condition right) : base(left, right)
	{
	}

	protected internal override double GetDifference(RenderContext3 context)
	{
		// Operand order matters: values 5 and 3 give 2, not -2.
		return this.meo().Evaluate(context) - this.mep().Evaluate(context);
	}

	public override string ToString()
	{
		return this.meo() + " * " + this.mep();
	}
}

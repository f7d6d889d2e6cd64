/*
 * Pops two numbers and pushes true when the earlier-pushed one exceeds the top one.
 */
using System.Collections.Generic;

internal class GreaterThanOperator : OperatorBase, IOperator
{
		public override void execute(Stack<object> context)
		{
			double v = toDouble(context.Pop());
			double v2 = toDouble(context.Pop());
			context.Push(v2 > v);
		}
}

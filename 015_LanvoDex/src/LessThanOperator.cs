/*
 * Pops two numbers and pushes whether the deeper one is less than the top one, so 3 5 gives true.
 */
using System.Collections.Generic;

internal class LessThanOperator : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(Stack<object> stack)
	{
		double a = ConvertNumeric(stack.Pop());
		double a2 = ConvertNumeric(stack.Pop());
		stack.Push(a2 < a);
	}
}

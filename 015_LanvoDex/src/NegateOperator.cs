/*
 * Replaces the top of the stack with its numeric negation as a double.
 */
using System.Collections.Generic;

internal class NegateOperator : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(Stack<object> stack)
	{
		stack.Push(-ConvertNumeric(stack.Pop()));
	}
}

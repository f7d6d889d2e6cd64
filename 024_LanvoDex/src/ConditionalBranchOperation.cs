/*
 * Pops the else target, then the then target, then a boolean condition, and runs the then target
 * if the condition is true, otherwise the else target.
 */
using System.Collections.Generic;

internal class ConditionalBranchOperation : OperationBase, IOperator
{
	public override void Execute(Stack<object> stack)
	{
		object obj = stack.Pop();
		object obj2 = stack.Pop();
		object obj3 = stack.Pop();
		bool flag = (bool)obj3;
		if (flag)
		{
			((IBranchTarget)obj2).Execute(stack);
		}
		else
		{
			((IBranchTarget)obj).Execute(stack);
		}
	}
}

using System.Collections;
using System.Collections.Generic;

internal class IdentityOperator : OperationBase, IStackOperator
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(ToDouble(stack.Pop()));
	}
}

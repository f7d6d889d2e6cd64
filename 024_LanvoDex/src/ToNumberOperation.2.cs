using System.Collections.Generic;

internal class ToNumberOperation : OperationBase, IOperator
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(ToDouble(stack.Pop()));
	}
}

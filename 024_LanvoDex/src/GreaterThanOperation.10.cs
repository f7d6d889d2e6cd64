using System.Collections.Generic;

internal class GreaterThanOperation : StackOperation, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		double right = ToDouble(stack.Pop());
		double left = ToDouble(stack.Pop());
		stack.Push(left > right);
	}

	public GreaterThanOperation()
	{
	}
}

using System.Collections.Generic;

internal class ConvertOperation : StackOperation, IEqualityOperator
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(ToDouble(stack.Pop()));
	}

	public ConvertOperation()
	{
	}
}

using System.Collections.Generic;

internal class PushFalseOperator : ArgumentConverterBase, IStackVisitor
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(false);
	}
}

internal class ExpOperator : ActionOperandBase, IStackConsumer
{
	public override void Execute(System.Collections.Generic.Stack<object> stack)
	{
		stack.Push(System.Math.Exp(ToDouble(stack.Pop())));
	}
}

internal class RoundOperator : ActionOperandBase, IStackConsumer
{
	public override void Execute(System.Collections.Generic.Stack<object> stack)
	{
		stack.Push(System.Math.Round(ToDouble(stack.Pop())));
	}
}

/// <summary>
/// Pops the right then left operand, converts both with hcp, and pushes left &lt;= right.
/// </summary>
internal class LessOrEqualInstruction : StackOperation, IStackConsumer
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
	{
		double right = hcp(stack.Pop());
		double left = hcp(stack.Pop());
		stack.Push(left <= right);
	}
}

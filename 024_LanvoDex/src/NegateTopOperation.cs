/// <summary>
/// Pops the stack's top value, negates the result of cer on it, and pushes that back.
/// </summary>
internal class NegateTopOperation : Operation2, IStackOperator
{

	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
	{
		// An empty stack makes Pop throw InvalidOperationException.
		stack.Push(-cer(stack.Pop()));
	}

}

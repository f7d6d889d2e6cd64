/// <summary>
/// Replaces the top stack value, passed through gzi, with e raised to it; an empty stack makes Pop
/// throw.
/// </summary>
internal class ExpOperation : OperatorBase, IStackOperation {
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
		stack.Push(System.Math.Exp(gzi(stack.Pop())));
	}
	public ExpOperation()
	{
	}
}

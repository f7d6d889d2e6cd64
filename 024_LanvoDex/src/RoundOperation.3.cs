/// <summary>
/// Replaces the top stack value, passed through gzi, with its nearest whole number; ties go to
/// even, so 2.5 becomes 2.
/// </summary>
internal class RoundOperation : OperatorBase, IStackOperation {
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
		stack.Push(System.Math.Round(gzi(stack.Pop())));
	}
	public RoundOperation()
	{
	}
}

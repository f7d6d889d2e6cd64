/// <summary>
/// Pops the right operand and then the left, converts each with gzb, and pushes the boolean left
/// &gt; right.
/// </summary>
internal class GreaterThanOperator : OperationBase, IStackOperation {
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
		double right = gzb(stack.Pop());
		double left = gzb(stack.Pop());
		stack.Push((object)(left > right));
	}
	public GreaterThanOperator() {
	}
}

/// <summary>
/// Pops one operand and pushes its ceiling, rounding toward positive infinity.
/// </summary>
internal class CeilingOperation : OperationBase, IOperation {
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
		// For example, 2.1 becomes 3 and -1.5 becomes -1.
		stack.Push(System.Math.Ceiling(gtg(stack.Pop())));
	}
}

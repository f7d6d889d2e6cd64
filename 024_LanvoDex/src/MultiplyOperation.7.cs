/// <summary>
/// Pops two values, converts each to double with gvj, and pushes their product.
/// </summary>
internal class MultiplyOperation : StackOperationBase, IStackInstruction {
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
		double val = base.gvj(A_0.Pop());
		double val3 = base.gvj(A_0.Pop());
		A_0.Push(val3 * val);
	}
}

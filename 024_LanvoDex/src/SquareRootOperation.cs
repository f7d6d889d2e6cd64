/// <summary>
/// Replaces the top stack value with its square root; negative values give NaN.
/// </summary>
internal class SquareRootOperation : StackOperation, IStackOperator {
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
		A_0.Push((object)System.Math.Sqrt(gvv(A_0.Pop())));
	}
}

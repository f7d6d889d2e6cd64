/// <summary>
/// Pops the top stack value, converts it with hbt, and pushes its exponential.
/// </summary>
internal class ExpOperator : OperationBase, IEqualityOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
        A_0.Push(System.Math.Exp(hbt(A_0.Pop())));
    }
}

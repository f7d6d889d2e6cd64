/// <summary>
/// Pops the top stack value, converts it with hbt, and pushes it rounded, with halves going to
/// even.
/// </summary>
internal class RoundOperator : OperationBase, IEqualityOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
        A_0.Push(System.Math.Round(hbt(A_0.Pop())));
    }
}

/// <summary>
/// Replaces the top stack value with its ceiling as a double, so 2.1 becomes 3.
/// </summary>
internal class CeilingOperation : StackOperationBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> A_0) {
        A_0.Push((object)System.Math.Ceiling(ToDouble(A_0.Pop())));
    }

    public CeilingOperation() {
    }
}

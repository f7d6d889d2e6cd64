/// <summary>
/// Replaces the stack's top value with its ceiling, after passing it through evz.
/// </summary>
internal class CeilingOperation : StackOperationBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> A_0) {
        A_0.Push((object)System.Math.Ceiling(evz(A_0.Pop())));
    }
    public CeilingOperation() {
    }
}

/// <summary>
/// Pops the top value, passes it through esj, and pushes its floor back.
/// </summary>
internal class FloorOperation : StackOperation, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Push(System.Math.Floor(esj(stack.Pop())));
    }
    public FloorOperation() {
    }
}

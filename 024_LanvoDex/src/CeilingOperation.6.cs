/// <summary>
/// Replaces the stack's top value with its ceiling, pushed back as a double.
/// </summary>
internal class CeilingOperation : StackOperation, IStackOperation {
    public override void ApplyCeiling(System.Collections.Generic.Stack<object> stack) {
        // Pop throws on an empty stack; 2.1 becomes 3 and -2.1 becomes -2.
        stack.Push(System.Math.Ceiling(ToDouble(stack.Pop())));
    }
    public CeilingOperation() {
    }
}

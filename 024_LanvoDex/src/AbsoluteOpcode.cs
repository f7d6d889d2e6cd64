/// <summary>
/// Pops one value, converts it to a number and pushes its absolute value.
/// </summary>
internal class AbsoluteOpcode : OperationBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Push(System.Math.Abs(ToNumber(stack.Pop())));
    }
}

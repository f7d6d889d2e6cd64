/// <summary>
/// Pops one value, converts it to double and pushes its ceiling, so 2.1 becomes 3.
/// </summary>
internal class CeilingOperator : Operation2, IStackOperator {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Push(System.Math.Ceiling(ToDouble(stack.Pop())));
    }
}

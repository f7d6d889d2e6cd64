/// <summary>
/// Pops one value and pushes it back converted to double.
/// </summary>
internal class IdentityOperator : Operation2, IStackOperator {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Push(ToDouble(stack.Pop()));
    }
}

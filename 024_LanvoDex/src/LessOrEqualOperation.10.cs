/// <summary>
/// Pops the right operand first, then the left, and pushes left &lt;= right. For example, pushing 2
/// and then 5 yields true.
/// </summary>
internal class LessOrEqualOperation : StackInstruction, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        double right = ToNumber(stack.Pop());
        double left = ToNumber(stack.Pop());
        stack.Push(left <= right);
    }

    public LessOrEqualOperation() { }
}

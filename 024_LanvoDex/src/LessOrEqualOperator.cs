/// <summary>
/// Pops the right operand, then the left, both as doubles, and pushes left &lt;= right; pushing 3
/// then 5 yields true.
/// </summary>
internal class LessOrEqualOperator : Operation2, IStackOperator {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        double right;
        right = ToDouble(stack.Pop());
        double left;
        left = ToDouble(stack.Pop());
        stack.Push(left <= right);
    }
}

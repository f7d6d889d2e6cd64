/// <summary>
/// Pops two values as doubles and pushes true when the earlier-pushed one is greater.
/// </summary>
internal class GreaterThanOperation : OperationBase, IOperator {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        double a = ToDouble(stack.Pop());
        double b = ToDouble(stack.Pop());
        // Pushing 5 then 3 pushes 5 > 3, which is true.
        stack.Push(b > a);
    }
    public GreaterThanOperation() {
    }
}

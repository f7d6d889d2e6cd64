/// <summary>
/// Replaces the top stack value with its square root, as a double; negatives give NaN.
/// </summary>
internal class SqrtOperator : OperationBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Push(System.Math.Sqrt(GetDouble(stack.Pop())));
    }
    public SqrtOperator() {
    }
}

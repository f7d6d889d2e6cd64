/// <summary>
/// Replaces the top stack value with e raised to it, via eql.
/// </summary>
internal class ExponentialOperation : StackOperation, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        // Pop then push keeps depth unchanged; an empty stack makes Pop throw.
        stack.Push((object)System.Math.Exp(eql(stack.Pop())));
    }
    public ExponentialOperation() {
    }
}

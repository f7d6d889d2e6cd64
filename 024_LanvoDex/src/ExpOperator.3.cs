/// <summary>
/// Replaces the top operand, converted by hch, with e raised to it.
/// </summary>
internal class ExpOperator : OpcodeBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Push(System.Math.Exp(hch(stack.Pop())));
    }
    public ExpOperator() {
    }
}

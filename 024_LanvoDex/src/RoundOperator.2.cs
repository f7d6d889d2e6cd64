/// <summary>
/// Replaces the top operand with its value rounded by Math.Round, where halves go to the even
/// neighbour, so 2.5 becomes 2.
/// </summary>
internal class RoundOperator : OpcodeBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Push(System.Math.Round(hch(stack.Pop())));
    }
    public RoundOperator() {
    }
}

/// <summary>
/// Pushes true when the second-popped value, as a double, is at most the first-popped one.
/// </summary>
internal class LessOrEqualInstruction : StackOperation, IStackOperator
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        double val = ToDouble(stack.Pop());
        double val2 = ToDouble(stack.Pop());
        stack.Push(val2 <= val);
    }
}

/// <summary>
/// Pops two values as doubles and pushes their sum, with the second-popped value as the left
/// operand.
/// </summary>
internal class AddOperator : OperationBase, IStackOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        double val1 = ToDouble(stack.Pop());
        double val2 = ToDouble(stack.Pop());

        stack.Push(val2 + val1);
    }
    public AddOperator() { }
}

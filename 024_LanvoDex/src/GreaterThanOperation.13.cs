/// <summary>
/// Pops the right operand and then the left, converts both to double, and pushes whether left is
/// greater than right.
/// </summary>
class GreaterThanOperation : StackOperation, IStackOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        double right = ToDouble(stack.Pop());
        double left = ToDouble(stack.Pop());
        stack.Push(left > right);
    }
}

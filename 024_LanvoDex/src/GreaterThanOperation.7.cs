/// <summary>
/// gt (Greater Than) 
/// </summary>
internal class GreaterThanOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> operands)
    {
        double a, b;

        // The top operand is the right-hand side, so the result is true when the deeper operand is
        // greater.
        a = hay(operands.Pop());
        b = hay(operands.Pop());
        operands.Push(b > a);
        return;
    }
}

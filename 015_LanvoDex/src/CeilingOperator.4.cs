/// <summary>
/// Pops one operand, converts it to a double, and pushes the smallest whole number not below it.
/// </summary>
internal class CeilingOperator : OperandConverter, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(System.Math.Ceiling(ToDouble(stack.Pop())));
    }

    public CeilingOperator() { }
}

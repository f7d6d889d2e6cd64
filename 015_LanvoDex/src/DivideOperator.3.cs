internal class DivideOperator : OperandConverter, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double divisor = ToDouble(stack.Pop());
        stack.Push(ToDouble(stack.Pop()) / divisor);
    }

    public DivideOperator() { }
}

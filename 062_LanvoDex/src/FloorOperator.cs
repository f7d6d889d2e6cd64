/// <summary>
/// Pops one operand, converts it to double and pushes its floor, so 2.7 gives 2 and -2.3 gives -3.
/// </summary>
internal class FloorOperator : OperationBase, IOperation
{
    public override void Serialize(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(System.Math.Floor(ConvertToDouble(stack.Pop())));
    }

    void IOperation.Serialize(System.Collections.Generic.Stack<object> stack)
    {
        this.Serialize(stack);
    }
}

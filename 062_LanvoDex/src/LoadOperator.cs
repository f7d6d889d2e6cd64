/// <summary>
/// Pops one operand and pushes its logarithm with base e given explicitly, so 1 gives 0.
/// </summary>
internal class LoadOperator : OperationBase, IOperation
{
    public override void Serialize(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(System.Math.Log(ConvertToDouble(stack.Pop()), 2.718281828459045));
    }

    void IOperation.Serialize(System.Collections.Generic.Stack<object> stack)
    {
        this.Serialize(stack);
    }
}

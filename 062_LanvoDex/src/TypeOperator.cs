/// <summary>
/// Pops a shift count, then a value, and truncates both to int. A non-negative count shifts left
/// and a negative one shifts right, so value 8 with count -2 gives 2.
/// </summary>
internal class TypeOperator : OperationBase, IOperation
{
    public override void Serialize(System.Collections.Generic.Stack<object> stack)
    {
        int shift = (int)ConvertToDouble(stack.Pop());
        int value = (int)ConvertToDouble(stack.Pop());
        if (shift < 0)
        {
            stack.Push(value >> -shift);
        }
        else
        {
            stack.Push(value << shift);
        }
    }

    void IOperation.Serialize(System.Collections.Generic.Stack<object> stack)
    {
        this.Serialize(stack);
    }
}

/// <summary>
/// Discards the top stack element without reading it; an empty stack makes Pop throw
/// InvalidOperationException.
/// </summary>
internal class StringOperator : OperationBase, IOperation
{
    public override void Serialize(System.Collections.Generic.Stack<object> stack)
    {
        stack.Pop();
    }

    void IOperation.Serialize(System.Collections.Generic.Stack<object> stack)
    {
        this.Serialize(stack);
    }
}

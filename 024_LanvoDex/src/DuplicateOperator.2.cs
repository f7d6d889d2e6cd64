/// <summary>
/// Pops the top value and pushes it twice, so the same object sits twice on top.
/// </summary>
internal class DuplicateOperator : OperationBase, IStackOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        object val = stack.Pop();
        stack.Push(val);
        stack.Push(val);
    }
    public DuplicateOperator() { }
}

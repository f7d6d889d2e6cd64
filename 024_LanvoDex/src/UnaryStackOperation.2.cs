/// <summary>
/// Replaces the top stack value with the result of passing it to eod.
/// </summary>
internal class UnaryStackOperation : FunctionBase, IFunctionOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(eod(stack.Pop()));
    }

    public UnaryStackOperation()
    {
    }
}

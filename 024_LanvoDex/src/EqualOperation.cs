/// <summary>
/// Pops two values and pushes whether the top one Equals the next.
/// </summary>
internal class EqualOperation
    : StackOperation
    , IStackOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
}

/// <summary>
/// Pops the top stack value, passes it through ejs, and pushes its ceiling back boxed; an empty
/// stack makes Pop throw.
/// </summary>
internal class CeilingOperation : StackOperation, IStackOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push((object)System.Math.Ceiling(ejs(stack.Pop())));
    }
}

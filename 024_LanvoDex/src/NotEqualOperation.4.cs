/// <summary>
/// Pops two values and pushes true unless the top value's Equals accepts the other, so a boxed int
/// 1 and a boxed double 1.0 count as unequal.
/// </summary>
internal class NotEqualOperation : Operation2, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push((object)!stack.Pop().Equals(stack.Pop()));
    }
    public NotEqualOperation()
    {
    }
}

/// <summary>
/// Pops two values and pushes a boxed bool saying whether they are equal.
/// </summary>
internal class VoidSegment : OpcodeBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        // The top value's Equals decides; a null top value or fewer than two items throws.
        stack.Push((object)stack.Pop().Equals(stack.Pop()));
    }
}

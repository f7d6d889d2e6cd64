/// <summary>
/// Pops the false-branch program block, then the true-branch block, then a bool condition, and
/// passes the stack to the chosen block.
/// </summary>
internal class ConditionalBranchOperation : StackOperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        object array = stack.Pop();
        object obj = stack.Pop();
        object blank = stack.Pop();
        if ((bool)blank)
        {
            ((IProgramBlock)obj).__n4fc82b26aecb47d2868c4efb(stack);
            return;
        }
        ((IProgramBlock)array).__n4fc82b26aecb47d2868c4efb(stack);
    }
}

/// <summary>
/// Pops two values converted by gzz and pushes whether the deeper one is at most the top one.
/// </summary>
internal class LessOrEqualInstruction : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(global::System.Collections.Generic.Stack<object> stack)
    {
        // Pop order matters: pushing 3 then 5 gives 3 <= 5, which is true.
        double top = gzz(stack.Pop());
        double below = gzz(stack.Pop());
        stack.Push((object)(below <= top));
    }
    public LessOrEqualInstruction() : base()
    {
    }
}

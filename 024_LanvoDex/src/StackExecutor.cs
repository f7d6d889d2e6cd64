/// <summary>
/// Pops a target and then a boolean condition off the stack, and runs the target as a branch on
/// that same stack only when the condition is true.
/// </summary>
internal class StackExecutor : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        var target = stack.Pop();
        // The condition must sit directly beneath the target, and the cast fails if that value is
        // not a bool.
        var condition = (bool)stack.Pop();
        if (condition)
        {
            ((BranchOperation)target).__n3fdba35f04dc8c462986c992(stack);
        }
        return;
    }
}

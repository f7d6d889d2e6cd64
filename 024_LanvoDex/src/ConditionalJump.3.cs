/// <summary>
/// Pops the else block, then the then block, then the condition, so callers push the condition
/// first. The condition must be a boxed bool, and the chosen InstructionBlock runs on the same
/// stack.
/// </summary>
internal class ConditionalJump : StackOperationBase, IStackInstruction
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        var elseBlock = stack.Pop();
        var thenBlock = stack.Pop();
        var condition = stack.Pop();
        var isTrue = (bool)condition;
        
        if (isTrue)
        {
            ((InstructionBlock)thenBlock).__n3fdba35f04dc8c462986c992(stack);
        }
        else
        {
            ((InstructionBlock)elseBlock).__n3fdba35f04dc8c462986c992(stack);
        }
    }
}

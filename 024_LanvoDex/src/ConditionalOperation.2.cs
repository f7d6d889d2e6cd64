/// <summary>
/// Pops an else block, a then block and a condition in that order, casts the condition to bool, and
/// runs only the chosen OperationBlock on the same stack.
/// </summary>
internal class ConditionalOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        object elseBlock = stack.Pop();
        object thenBlock = stack.Pop();
        object condition = stack.Pop();
        if ((bool)condition) {
            ((OperationBlock)thenBlock).__n3fdba35f04dc8c462986c992(stack);
            return;
        }
        ((OperationBlock)elseBlock).__n3fdba35f04dc8c462986c992(stack);
    }
}

/*
 * Pops the else branch, then branch and condition, top first; casts the condition to bool and runs
 * the chosen Operation against the same stack.
 */
using System.Collections.Generic;

internal class ConditionalBranch : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object elseBranch = stack.Pop();
        object thenBranch = stack.Pop();
        object conditionValue = stack.Pop();
        bool condition = (bool)conditionValue;
        if (condition)
        {
            ((Operation)thenBranch).__n3fdba35f04dc8c462986c992(stack);
        }
        else
        {
            ((Operation)elseBranch).__n3fdba35f04dc8c462986c992(stack);
        }
    }
}

/*
 * Pops an else branch, a then branch and a condition from the stack. It then runs only the chosen
 * branch's expression node against the same stack.
 */
using System;
using System.Collections.Generic;

class ConditionalOperator : StackOperation, IOperation
{
    public ConditionalOperator()
    {
    }

    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // Pops run in reverse push order, so the condition must be pushed first and the else
        // branch last.
        var elseBranch = stack.Pop();
        var thenBranch = stack.Pop();
        var condition = stack.Pop();
        // Unboxing throws if the condition is not a boxed Boolean.
        var isTrue = (Boolean)condition;

        if (isTrue)
        {
            ((ExpressionNode)thenBranch).__n3fdba35f04dc8c462986c992(stack);
        }
        else
        {
            ((ExpressionNode)elseBranch).__n3fdba35f04dc8c462986c992(stack);
        }
    }

}

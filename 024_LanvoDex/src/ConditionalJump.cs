/*
 * Runs one of two stacked operations on the same stack, chosen by a stacked boolean.
 */
using System.Collections.Generic;
internal class ConditionalJump : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        // Pop order is the reverse of push order: else is on top, then below it, and the condition
        // deepest.
        object elseOperation = stack.Pop();
        object thenOperation = stack.Pop();
        object conditionValue = stack.Pop();
        bool condition = (bool)conditionValue;
        if (condition)
        {
            ((Operation)thenOperation).Run(stack);
        }
        else
        {
            ((Operation)elseOperation).Run(stack);
        }
    }
}

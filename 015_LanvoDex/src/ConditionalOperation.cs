/*
 * Pops an else-block, then a then-block, then a boolean condition from the stack, and applies
 * whichever block the condition selects to that same stack.
 */
using System.Collections.Generic;

internal class ConditionalOperation : OperandConverter, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        object obj2 = stack.Pop();
        object obj3 = stack.Pop();
        object obj4 = stack.Pop();
        bool boolValue = (bool) obj4;
        if (boolValue)
        {
            ((OperationBlock) obj3).ApplyToStack(stack);
        }
        else
        {
            ((OperationBlock) obj2).ApplyToStack(stack);
        }
    }
}

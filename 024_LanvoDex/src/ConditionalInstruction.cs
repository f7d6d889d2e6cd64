/*
 * Chooses between two procedures on the stack by a popped boolean, invoking the chosen one on the
 * same stack, like if-else.
 */
using System.Collections.Generic;

internal class ConditionalInstruction : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        // Pops in reverse push order: else on top, then the then-procedure, then the condition.
        object elseProcedure = stack.Pop();
        object thenProcedure = stack.Pop();
        object conditionValue = stack.Pop();
        bool condition = (bool)conditionValue;
        if(condition)
        {
            ((OperandInstruction)thenProcedure).Invoke(stack);
            return;
        }
        ((OperandInstruction)elseProcedure).Invoke(stack);
    }
}

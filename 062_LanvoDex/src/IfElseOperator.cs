/*
 * Picks one of two procedures using a boolean condition, then runs the chosen one's Serialize
 * against the same stack, so its results land where the three operands were.
 */
using System.Collections.Generic;

internal class IfElseOperator : OperationBase, IOperation
{
    // Methods
    public override void Serialize(Stack<object> stack)
    {
        // Operands come off in reverse push order, so the condition must lie deepest. A condition
        // that is not a boxed bool throws at the cast.
        object elseProcedure = stack.Pop();
        object thenProcedure = stack.Pop();
        object condition = stack.Pop();
        bool flag = (bool) condition;
        if (flag)
        {
            ((Procedure) thenProcedure).Serialize(stack);
            return;
        }
        ((Procedure) elseProcedure).Serialize(stack);
    }

    void IOperation.Serialize(Stack<object> stack)
    {
        this.Serialize(stack);
    }
}

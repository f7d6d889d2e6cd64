using System.Collections.Generic;


/// <summary>
/// ifelse => Runs one of two procedures, depending on a boolean operand.
/// </summary>
///<remarks>
/// The operands are the condition, the procedure run when it is true and
/// the procedure run when it is false.
///</remarks>
internal class ConditionalDispatch : OperatorBase, IStackOperation
{
    #region IStackOperation Members

    public override void Execute(Stack<object> stack)
    {
        object elseProcedure = stack.Pop();
        object thenProcedure = stack.Pop();
        object condition = stack.Pop();
        bool flag = (bool)condition;
        if (flag)
        {
            ((DeferredOperation)thenProcedure).Execute(stack);
            return;
        }
        ((DeferredOperation)elseProcedure).Execute(stack);
    }

    #endregion
}

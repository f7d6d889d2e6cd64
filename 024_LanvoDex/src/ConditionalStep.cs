/*
 * Pops a command, then a boolean, and runs the command on the stack only when the boolean is true.
 */
using System.Collections.Generic;

internal class ConditionalStep : StackOperation, IStackOperation
{
    #region Public Methods
    public override void Execute(Stack<object> stack)
    {
        object command = stack.Pop();
        bool condition = (bool)stack.Pop();
        if (!condition)
        {
            return;
        }
        ((StackCommand)command).__ndaa8f60f065c43639695d66b(stack);
    }
    #endregion
}

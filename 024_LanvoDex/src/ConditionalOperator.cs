/*
 * Pops a script block and the boolean beneath it, then runs the block on this same stack only if
 * the boolean is true.
 */
using System.Collections.Generic;
internal class ConditionalOperator : OperatorBase, IStackOperation
{
    /// <summary>
    /// Executes this command.
    /// </summary>
    /// <param name="stack"></param>
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        object block = stack.Pop();
        object condition = stack.Pop();
        // A non-boolean condition throws InvalidCastException here.
        bool flag = (bool)condition;
        if (flag)
        {
            ((ScriptBlock)block).Run(stack);
        }
    }
}

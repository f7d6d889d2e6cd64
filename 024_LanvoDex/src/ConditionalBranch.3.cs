/*
 * Pops two branches and a boolean off the stack, then runs the chosen branch on that same stack.
 */
using System.Collections.Generic;

internal class ConditionalBranch : OpcodeBase, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        // The else branch must be on top, above the then branch, with the condition below them.
        object elseProc = stack.Pop();
        object thenProc = stack.Pop();
        object conditionValue = stack.Pop();
        bool condition = (bool)conditionValue;
        if (condition)
        {
            ((ExecutableNode)thenProc).Execute(stack);
        }
        else
        {
            ((ExecutableNode)elseProc).Execute(stack);
        }
    }
}

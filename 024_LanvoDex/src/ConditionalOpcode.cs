/*
 * Pops an else branch, a then branch and a boolean condition, then runs only the chosen branch
 * against the same stack.
 */
using System.Collections.Generic;

internal class ConditionalOpcode : OpcodeBase, IOpcode
{
    public override void Execute(Stack<object> stack)
    {
        // Pops come in reverse push order, so the condition was pushed first.
        object elseBranch = stack.Pop();
        object thenBranch = stack.Pop();
        object condition = stack.Pop();
        bool isTrue = (bool)condition;
        if (isTrue)
        {
            ((IStackExecutable)thenBranch).Execute(stack);
            return;
        }
        ((IStackExecutable)elseBranch).Execute(stack);
    }
}

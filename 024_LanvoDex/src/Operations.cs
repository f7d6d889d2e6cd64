/*
 * Stack-machine instructions that pop their operands from a shared object stack and push any
 * result back onto it. Operands come off in reverse order, so the value pushed last is the
 * right-hand or else operand.
 */
using System.Collections.Generic;

internal class ConvertOperation : Operation, IInstruction
{
    public override void Execute(System.Collections.Generic.Stack<object> A_0)
    {
        // Replaces the top value with its result from ᜀ, which leaves the stack depth unchanged.
        A_0.Push(ᜀ(A_0.Pop()));
    }
}

internal class ConditionalOperation : Operation, IInstruction
{
    public override void Execute(System.Collections.Generic.Stack<object> A_0)
    {
        // Expects the condition, the then-branch and the else-branch to be pushed in that order.
        // The chosen branch then runs on the same stack.
        object elseBranch = A_0.Pop();
        object thenBranch = A_0.Pop();
        bool condition = (bool)A_0.Pop();
        if (condition)
        {
            ((IExecutable)thenBranch).__ndaa8f60f065c43639695d66b(A_0);
        }
        else
        {
            ((IExecutable)elseBranch).__ndaa8f60f065c43639695d66b(A_0);
        }
    }
}

internal class LessOrEqualOperation : Operation, IInstruction
{
    public override void Execute(System.Collections.Generic.Stack<object> A_0)
    {
        // Both operands are turned into doubles by ᜀ. For example, pushing 2 and then 3 pushes
        // true, because 2 <= 3.
        double right = ᜀ(A_0.Pop());
        double left = ᜀ(A_0.Pop());
        A_0.Push(left <= right);
    }
}

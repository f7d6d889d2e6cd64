/*
 * Pops the top two stack values, passes each through ᜀ, and pushes their sum.
 */
using System.Collections.Generic;

internal class AddOperation : Operation, IInstruction
{
    public override void Evaluate(Stack<object> A_0)
    {
        double a = ᜀ(A_0.Pop());
        double b = ᜀ(A_0.Pop());
        A_0.Push(b + a);
    }
}

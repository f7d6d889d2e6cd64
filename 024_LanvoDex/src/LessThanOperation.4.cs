/*
 * Pops the top value a, then b beneath it, and pushes b < a, so pushing 3 then 5 yields true.
 */
using System.Collections.Generic;

internal class LessThanOperation : StackOperation, IOperation
{
    public override void Execute(Stack<object> A_0)
    {
        double a = ᜀ(A_0.Pop());
        double b = ᜀ(A_0.Pop());
        A_0.Push(b < a);
    }

    public LessThanOperation()
        : base()
    {
    }
}

/*
 * Pops two values and pushes their bitwise OR if the deeper one is an int, otherwise their logical
 * OR as bools.
 */
using System.Collections.Generic;

internal class OrOperation : Operation, IInstruction
{
    public override void Evaluate(Stack<object> A_0)
    {
        object a = A_0.Pop();
        object b = A_0.Pop();
        // Only the type of the deeper operand picks the branch.
        if (b.GetType() == typeof(int))
        {
            int a2 = (int)ᜀ(a);
            int num = (int)ᜀ(b);
            A_0.Push(a2 | num);
        }
        else
        {
            bool flag = (bool)a;
            bool flag2 = (bool)b;
            A_0.Push(flag || flag2);
        }
    }
}

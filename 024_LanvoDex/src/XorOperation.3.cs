/*
 * Pops the top two stack values and pushes their exclusive-or, as an integer or a boolean
 * depending on the type of the deeper value.
 */
using System.Collections.Generic;

internal class XorOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        object a = A_0.Pop();
        object b = A_0.Pop();
        int num;
        int num2;
        // Only b, which was deeper in the stack, picks the branch; any b that is not an int goes
        // to the boolean casts.
        if (b.GetType() == typeof(int))
        {
            num = (int)hcq(b);
            num2 = (int)hcq(a);
            A_0.Push(num ^ num2);
        }
        else
        {
            bool flag = (bool)b;
            bool flag2 = (bool)a;
            A_0.Push(flag ^ flag2);
        }
    }
}

/*
 * Pops two values, with the top value as the right operand. If the deeper value is an int, both go
 * through cer and are combined with XOR, so 6 and 3 give 5. Otherwise both are cast to bool, and
 * true with true gives false.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Collections;
using LanvoDex;
using LanvoDex.Lists;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Exceptions;

class XorOperation : Operation2, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object obj = stack.Pop();
        object obj2 = stack.Pop();
        if (obj2.GetType() == typeof(int))
        {
            int left = (int)cer(obj2);
            int right = (int)cer(obj);
            stack.Push((object)(left ^ right));
        }
        else
        {
            bool flag = (bool)obj2;
            bool flag2 = (bool)obj;
            stack.Push((object)(flag ^ flag2));
        }
    }
}
